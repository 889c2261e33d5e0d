/*
 * One selectable cloth-ship cell. Create loads the prefab, parents it and calls Init. Init shows
 * the cloth sprite, shows an equipped flag when WarShipManager's current cloth ID matches, and
 * shows a lock when the cloth is not bought. Clicks are passed back through the stored delegate
 * together with the cell itself.
 */
using UnityEngine;

public class ShipClothItemController : MonoBehaviour
{

    private static string GUI_PATH = "GUI/Suit/ShipClothItem";

    /// <summary>
    /// Receives the clicked cell and whether the press was down; OnButtonDown only passes true.
    /// </summary>
    public delegate void ShipClothIllDelegate(ShipClothItemController item, bool isButtonDown);

    public Transform shipClothTrans;
    public Transform selectTrans;

    /// <summary>
    /// equipedFlagObj 标记为装备
    /// </summary>
    public GameObject equipedFlagObj;
    public GameObject lockObj;

    private ShipClothInfo item_;
    private ShipClothIllDelegate callback_;

    public static ShipClothItemController Create(ShipClothInfo item, ShipClothIllDelegate callback, GameObject parent)
    {
        // Each call loads the prefab from Resources and instantiates a fresh copy.
        GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(go, parent);
        ShipClothItemController shipClothItemCtrl = go.GetComponent<ShipClothItemController>();
        shipClothItemCtrl.Init(item, callback);
        return shipClothItemCtrl;
    }

    public void Init(ShipClothInfo item, ShipClothIllDelegate callback)
    {
        item_ = item;
        callback_ = callback;

        NGUIUtility.SetSprite(item_.GetId().ToString(), shipClothTrans);
        if (WarShipManager.GetInstance().GetClothId() == item_.GetId())
        {
            equipedFlagObj.SetActive(true);
        }
        else
        {
            equipedFlagObj.SetActive(false);
        }
        if (item_.IsBought())
        {
            lockObj.SetActive(false);
        }
        else
        {
            lockObj.SetActive(true);
        }
    }

    /// <summary>
    /// Only toggles this cell's highlight; selecting one cell does not clear others, so the caller
    /// has to deselect the previous cell.
    /// </summary>
    public void SetSelect(bool val)
    {
        if (val)
        {
            NGUITools.SetActive(selectTrans.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(selectTrans.gameObject, false);
        }
    }

    public ShipClothInfo GetData()
    {
        return item_;
    }

    public void OnButtonDown(GameObject sender)
    {
        // Without a callback the press is ignored.
        if (callback_ == null)
        {
            return;
        }
        callback_(this, true);
        
    }
}
