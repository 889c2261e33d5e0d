/*
 * Shows one crystal cell, used both as a bag entry and as an inlay slot. It stores a crystal item,
 * a lock flag, a selected flag and a slot index, and Refresh redraws the icon, count and lock
 * overlay from them. The setters only store values, so callers must call Refresh afterwards to see
 * any change.
 */
using UnityEngine;

public class CrystalInlayListItemController : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Crystal/CrystalInlayListItem";

    private CrystalItem item_;
    private bool isLock_;
    private bool isSelected_;
    private int index_;

    public Transform iconTrans;
    public Transform numTrans;
    public GameObject lockObj;
    public GameObject animObj;

    public static CrystalInlayListItemController Create(CrystalItem item, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        Vector3 local = obj.transform.localPosition;
        // After parenting, only local z is set to -1, keeping x and y.
        local.z = -1;
        obj.transform.localPosition = local;
        CrystalInlayListItemController ctrl = obj.GetComponent<CrystalInlayListItemController>();
        ctrl.Init(item);
        return ctrl;
    }

    public void Init(CrystalItem item)
    {
        isSelected_ = false;
        isLock_ = false;
        item_ = item;
        // Index -1 marks a cell not bound to a slot; slot cells get 0 to 3 through SetIndex.
        index_ = -1;
        Refresh();
    }

    public void Refresh()
    {
        // The icon and count show only for a count above zero, so an item with count 0 looks
        // empty.
        if (item_ != null && item_.GetNum() > 0)
        {
            string spriteName = KnapsackManager.GetInstance().GetIcon(item_.GetItem().GetItemType());
            NGUIUtility.SetSprite(spriteName, iconTrans, true);
            NGUITools.SetActive(iconTrans.gameObject, true);

            // numTrans and lockObj are optional and skipped when unassigned.
            if (numTrans != null)
            {
                NGUIUtility.SetLabelText(item_.GetNum().ToString(), numTrans);
            }
        }
        else
        {
            NGUITools.SetActive(iconTrans.gameObject, false);
            if (numTrans != null)
            {
                NGUIUtility.SetLabelText(string.Empty, numTrans);
            }
        }

        if (lockObj != null)
        {
            NGUITools.SetActive(lockObj, isLock_);
        }
    }

    public void SetLock(bool val)
    {
        isLock_ = val;
    }

    public bool IsLock()
    {
        return isLock_;
    }

    public void SetSelected(bool val)
    {
        isSelected_ = val;
    }

    public bool IsSelected()
    {
        return isSelected_;
    }

    public void SetItem(CrystalItem item)
    {
        item_ = item;
    }

    public CrystalItem GetItem()
    {
        return item_;
    }

    /// <summary>
    /// True for any non-null item even with count 0, unlike HasItemInBag.
    /// </summary>
    public bool HasItem()
    {
        return !(item_ == null);
    }

    public bool HasItemInBag()
    {
        return item_ != null && item_.GetNum() > 0;
    }

    public void SetIndex(int val)
    {
        index_ = val;
    }

    public int GetIndex()
    {
        return index_;
    }

    public void DoAnim()
    {
        NGUITools.SetActive(animObj, true);
    }

    public void FinishAnim()
    {
        NGUITools.SetActive(animObj, false);
    }
}
