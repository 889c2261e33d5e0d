/*
 * A cabin-specific sailor list item, created from a GUI prefab under a parent at a given local
 * position and initialised on creation. Selecting a working sailor starts the fire flow. On
 * success the sailor is removed through SailorManager, currency in the response is applied and the
 * refresh callback runs. Button presses go to the callback given by SetCallback.
 */
using UnityEngine;

public class CabinSailorItemController : SailorListItemController
{
    public UnityEngine.Transform recruitButtonLabelTrans; 
    public delegate void CabinSailorDelegate(CabinSailorItemController item);

    private static string GUI_PATH = "GUI/Cabin/CabinSailorItem";
    public static CabinSailorItemController Create(GameObject parent, Vector3 position)
	{
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(go, parent); 
		go.transform.localPosition = position; 
       
        CabinSailorItemController controller = go.GetComponent<CabinSailorItemController>();
		controller.Init();
        return controller;
	}

    private CabinSailorDelegate callback_;
    public void SetCallback(CabinSailorDelegate callback)
    {
        callback_ = callback; 
    }

    public override void OnSelectSailor(GameObject target)
    {
        if (sailor_.IsWorking())
        {
            OnFireSailor(); 
        }
    }
	/// <summary>
	/// Does nothing until SetCallback has supplied a handler.
	/// </summary>
	public override void OnButtonDown(GameObject sender)
	{
        if (callback_ == null)
        {
            return; 
        }
		callback_(this); 
	}

    protected override void OnFireSuccess(MiniJson.JsonValue json)
    {
        SailorManager.GetInstance().FireSailor(sailor_);
        NetUtility.ProcessCurrency(json, true);
        if (refreshCallback_ != null)
        {
            refreshCallback_();
        }
    }

    /// <summary>
    /// Shows the empty-slot view, hides the data view and enables the empty view's collider.
    /// </summary>
    public override void SetNoData()
    {
        state_ = ItemState.NoData;
        sailor_ = null;
        noDataTrans.gameObject.GetComponent<SailorNoDetailController>().InitGUI();
        NGUITools.SetActive(dataObj, false);
        NGUITools.SetActive(noDataTrans.gameObject, true);
        HTUtility.EnableCollider(noDataTrans);
    }
}
