/*
 * Builds one selectable entry in a small sailor list from a prefab and reports clicks to its
 * owner. Create loads and parents the prefab, then Init stores the sailor and callback and fills
 * in the visuals. The owner highlights the entry with SetSelect and removes it with End.
 */
using UnityEngine;

public class SailorSmallListItemController : MonoBehaviour
{
    public delegate void SailorSmallDelegate(SailorSmallListItemController item);


    private static string GUI_PATH = "GUI/Sailor/SailorSmallListItem";

    public Transform backgroundTrans;
    public GameObject perfectObj;

    private SailorInfo sailor_;
    private SailorSmallDelegate callback_;

    public static SailorSmallListItemController Create(SailorInfo sailor, SailorSmallDelegate callback, GameObject parent)
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(go, parent);
        Vector3 pos = go.transform.localPosition;
        // Keeps the x and y set by parenting and only moves the item to z -1.
        pos.z = -1;
        go.transform.localPosition = pos;
        SailorSmallListItemController controller = go.GetComponent<SailorSmallListItemController>();
        controller.Init(sailor, callback);
        return controller;
    }

    private void Init(SailorInfo sailor, SailorSmallDelegate callback)
    {
        sailor_ = sailor;
        callback_ = callback;
        SailorUtility.Assemble(transform, sailor_);
        // perfectObj is shown only while the sailor reports IsAtDreamWork.
        NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
    }

    public void Refresh()
    {
        SailorUtility.Assemble(transform, sailor_);
    }

    public void SetSelect(bool val)
    {
        if (val)
        {
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
        }
        else
        {
            NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
        }
    }

    public SailorInfo GetSailor()
    {
        return sailor_;
    }

    public void OnButtonDown(GameObject sender)
    {
        // An item created without a callback ignores clicks.
        if (callback_ == null)
        {
            return;
        }

        callback_(this);
    }

    public void End()
    {
        // Destroy takes effect at the end of the frame, so detaching first removes the item from
        // its parent's children right away.
        this.transform.parent = null;
        Destroy(this.gameObject);
    }
}
