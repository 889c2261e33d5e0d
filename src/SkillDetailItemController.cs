/*
 * Builds one row of a skill detail list from the SkillDetailItem prefab under Resources. Each
 * Create instantiates the prefab, parents it under the given object and runs the matching Init.
 * The two-string form shows a label followed by a colon beside a value. The one-string form shows
 * a single content text. Only the children that the chosen Init sets active are switched on.
 */
using UnityEngine;

public class SkillDetailItemController : MonoBehaviour {

    private const string GUI_PATH = "GUI/Skill/SkillDetailItem";
    private const string LABEL_FORMAT = "{0}:";

    public Transform labelTrans;
    public Transform valueTrans;
    public Transform contentTrans;

    public static SkillDetailItemController Create(string label, string val, GameObject parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);

        // The prefab has to carry this component, or ctl is null and Init throws.
        SkillDetailItemController ctl = go.GetComponent<SkillDetailItemController>();

        ctl.Init(label, val);

        return ctl;
    }

    public static SkillDetailItemController Create(string val, GameObject parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);

        SkillDetailItemController ctl = go.GetComponent<SkillDetailItemController>();

        ctl.Init(val);

        return ctl;
    }

    public void Init(string label, string val)
    {
        NGUITools.SetActive(labelTrans.gameObject, true);

        NGUITools.SetActive(valueTrans.gameObject, true);


        // For example, a label of "Range" is shown as "Range:".
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);

        NGUIUtility.SetLabelText(val, valueTrans);
    }

    public void Init(string val)
    {
        NGUITools.SetActive(contentTrans.gameObject, true);

        NGUIUtility.SetLabelText(val, contentTrans);
    }
}
