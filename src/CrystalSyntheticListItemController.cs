/*
 * One entry in the merge list. It is created from a prefab under a given parent and shows a
 * crystal's icon, count and name. It swaps background sprites to show selection and reports clicks
 * to its owner through a delegate. Refresh hides the entry whenever the crystal count is not
 * positive.
 */
using UnityEngine;

/**
 * 可合成的水晶列表项
 */
public class CrystalSyntheticListItemController : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Crystal/CrystalSyntheticListItem";
    private const string COLOR_FORMAT = "[8cc763]{0}[-]";
    public Transform iconTrans;
    public Transform titleTrans;

    public UILabel lbName;

    public Transform backgroundTrans;
    public Transform iconBackgroundTrans;

    private CrystalItem item_;
    private CrystalSyntheticDelegate callback_;

    private const string BACKGROUND_SELECT_SPRITE = "jingshi_hc_bg02";
    private const string BACKGROUND_UNSELECT_SPRITE = "jingshi_hc_bg01";

    private const string ICONBACKGROUND_SELECT_SPRITE = "jingshi_hc_aocao02";
    private const string ICONBACKGROUND_UNSELECT_SPRITE = "jingshi_hc_aocao01";

    public delegate void CrystalSyntheticDelegate(CrystalSyntheticListItemController item);

    //工厂方法
    public static CrystalSyntheticListItemController Create(CrystalItem item, CrystalSyntheticDelegate callback, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));

        NGUIUtility.SetParent(obj, parent);

        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);

        CrystalSyntheticListItemController c = obj.GetComponent<CrystalSyntheticListItemController>();
        c.Init(item, callback);
        return c;
    }

    /// <summary>
    /// Init must run before Refresh, because item_ is read without a null check.
    /// </summary>
    public void Init(CrystalItem item, CrystalSyntheticDelegate callback)
    {
        item_ = item;
        callback_ = callback;
        Refresh();
    }

    public void Refresh()
    {
        // A count of zero or less deactivates the entry instead of showing x0.
        if (item_.GetNum() > 0)
        {
            NGUITools.SetActive(gameObject, true);
            NGUIUtility.SetSprite(KnapsackItemHelper.Create(item_.GetItem()).GetIcon(), iconTrans, true);
            // The count label shows, for example, x5 for five crystals.
            NGUIUtility.SetLabelText(string.Format("x{0}", item_.GetNum().ToString()), titleTrans);

            KnapsackItemHelper helper = KnapsackItemHelper.Create(item_.GetItem());
            NGUIUtility.SetLabelText(helper.GetName(), lbName.transform);
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

    /// <summary>
    /// Selection only swaps the two background sprites; no selected flag is kept.
    /// </summary>
    public void SetSelect(bool val)
    {
        if (val)
        {
            NGUIUtility.SetSprite(BACKGROUND_SELECT_SPRITE, backgroundTrans);
            NGUIUtility.SetSprite(ICONBACKGROUND_SELECT_SPRITE, iconBackgroundTrans);
        }
        else
        {
            NGUIUtility.SetSprite(BACKGROUND_UNSELECT_SPRITE, backgroundTrans);
            NGUIUtility.SetSprite(ICONBACKGROUND_UNSELECT_SPRITE, iconBackgroundTrans);
        }
    }

    public CrystalItem GetItem()
    {
        return item_;
    }

    public void OnButtonDown(GameObject sender)
    {
        // An entry built without a callback ignores clicks.
        if (callback_ == null)
        {
            return;
        }

        callback_(this);
    }

    public void End()
    {
        // Detaches the object first, because Unity's Destroy takes effect only later in the frame.
        transform.parent = null;

        Destroy(gameObject);
    }

}
