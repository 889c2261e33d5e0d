/*
 * Serves as the base for the ship tab panels. CreateWarShip records the grid and item prefab and
 * empties the grid; subclasses then fill items_ and override the hooks. PlayReplaceAction runs the
 * disappear and finish hooks only when CheckTouchEnabled allows it, and the base check never does.
 * SelectShip marks the matching token as selected and clears all the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class WarShipBasicTab : MonoBehaviour {

    public Color normalWhite;
    public Color normalGreen;
    public GameObject usedState;

    protected WarShipInfo curShipInfo_;
    protected WarShipLevelConfig curLevelConfig_;
    protected bool isAnim_;
    public float playScaleSpeed_ = 0.5f;
    protected UIGrid shipGrid_;
    protected GameObject preItem_;
    protected List<WarShipTokenItemController> items_ = new List<WarShipTokenItemController>();
    public UIShipContainer curShip;	// the container for holding shipBehaviour GameObject
    
    public virtual void CreateWarShip(UIGrid uiGrid, GameObject preWarShipItem)
    {
        shipGrid_ = uiGrid;
        preItem_ = preWarShipItem;

        HTUtility.PurgeChildren(uiGrid.gameObject);
    }

    public virtual void Refresh(){ }

    public virtual void Clear() { }

    protected virtual bool CheckTouchEnabled()
    {
        return false;
    }

    protected virtual IEnumerator PlayReplaceAction()
    {
        // The base check returns false, so this coroutine does nothing unless a subclass overrides
        // CheckTouchEnabled.
        if (false == CheckTouchEnabled()) 
			{ yield break; }

        OnDisappearLastShip();
        OnPageAnimFinish();
    }

    protected virtual void OnDisappearLastShip()
    { }

    protected virtual void OnPageAnimFinish()
    { }

    public virtual void RefreshShip(int level = 0)
    {
        int logoId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        if (curShip != null)
        {
            curShip.DestroyShip();
        }
        
        // The ship is built from curShipInfo_, so that field must be set first; the current
        // society logo and the given level go into the build.
        var shipBehaviour = ShipFactory.GetInstance().BuildShip(curShipInfo_, logoId, level);
        curShip.SetShipBehaviour(shipBehaviour.gameObject);
    }
    
    public virtual void OnSelectShip(int shipId)
    { }

    public void SelectShip(int id)
    {
        foreach(var item in items_)
        {
            // Every token is refreshed, so only tokens with the matching id show as selected, and
            // an id that matches none clears them all.
            bool select = (item.GetShipID() == id);
            item.Refresh(select);
        }
    }
}
