/*
 * One label row of a pet attribute panel, made of a title, a value and an optional star-lock note.
 * Each static Create method instantiates a copy of the given object, takes its controller and
 * calls the matching Init. That Init writes the title with a trailing colon, sets the value text
 * and color, and hides the lock note. SetLock shows the note and reports an x for it, and
 * SetLockPositionX moves it there. The copy is not parented here, so the caller must do that.
 */
using UnityEngine;

public class PetAttItemController : MonoBehaviour
{
    public Transform titleTrans;
    public Transform valueTrans;
    public Transform lockTrans;
    public Color skillAbilityColor;
    public Color normalColor;
    /// <summary>
    /// Used for every title: a caption X is shown as "X:".
    /// </summary>
    private static string FORMAT = "{0}:";

    private void Awake()
    {
    }

    public static PetAttItemController CreateSkillText(GameObject preObj, PetConfig petConfig)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preObj);
        PetAttItemController conrroller = obj.GetComponent<PetAttItemController>();
        conrroller.InitSkillText(petConfig);
        return conrroller;
    }

    public static PetAttItemController CreatePropAddText(GameObject preObj, PetAttribute petAtt, int num)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preObj);
        PetAttItemController conrroller = obj.GetComponent<PetAttItemController>();
        conrroller.InitPropAddText(petAtt, num);
        return conrroller;
    }

    public static PetAttItemController CreatePropRateText(GameObject preObj, PetAttribute petAtt, int num)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preObj);
        PetAttItemController conrroller = obj.GetComponent<PetAttItemController>();
        conrroller.InitPropRateText(petAtt, num);
        return conrroller;
    }

    public static PetAttItemController CreateAllPropRateText(GameObject preObj, int num)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preObj);
        PetAttItemController conrroller = obj.GetComponent<PetAttItemController>();
        conrroller.InitAllPropRateText(num);
        return conrroller;
    }

    public static PetAttItemController CreateAllSkillRateText(GameObject preObj, int num)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preObj);
        PetAttItemController conrroller = obj.GetComponent<PetAttItemController>();
        conrroller.InitAllSkillRateText(num);
        return conrroller;
    }

    #region Interface

    public void InitSkillText(PetConfig petConfig)
    {
        NGUIUtility.SetLabelText(string.Format(FORMAT, LanguageManager.GetInstance().GetText("sailor_attribute_ability")), titleTrans);
        string skillConfigTitleName = LanguageManager.GetInstance().GetText(GlobalConfig.GetPassiveSkillTitleName(petConfig.GetSkillAddID()));
        // GetSkillAddRate turns the config's per-mille value into a fraction, and multiplying by
        // 100 gives a percentage: a stored 150 becomes 0.15 and then 15. The skill title and this
        // number are passed as the first and second format arguments.
        float skillRate = petConfig.GetSkillAddRate() * 100;
        string skillAddText = string.Format(LanguageManager.GetInstance().GetText("dialog_pet_skill_add_name"), skillConfigTitleName, skillRate);
        SetText(skillAddText, valueTrans);
        NGUIUtility.SetLabelColor(skillAbilityColor, valueTrans);
        NGUITools.SetActive(lockTrans.gameObject, false);
    }

    void InitPropAddText(PetAttribute petAtt, int num)
    {
        NGUIUtility.SetLabelText(string.Format(FORMAT, GlobalConfig.GetPetPropByType((int)petAtt)), titleTrans);
        SetText(num.ToString(), valueTrans);
        NGUIUtility.SetLabelColor(normalColor, valueTrans);
        NGUITools.SetActive(lockTrans.gameObject, false);

    }

    void InitPropRateText(PetAttribute petAtt, int num)
    {
        NGUIUtility.SetLabelText(string.Format(FORMAT, GlobalConfig.GetPetPropAdd((int)petAtt)), titleTrans);
        // num is in tenths of a percent: 125 displays as "12.5%" and 100 as "10%".
        SetText(num / 10f + "%", valueTrans);
        NGUIUtility.SetLabelColor(normalColor, valueTrans);
        NGUITools.SetActive(lockTrans.gameObject, false);
    }

    void InitAllPropRateText(int num)
    {
        NGUIUtility.SetLabelText(string.Format(FORMAT, LanguageManager.GetInstance().GetText("dialog_pet_all_prop_rate_add")), titleTrans);
        SetText(num / 10f + "%", valueTrans);
        NGUIUtility.SetLabelColor(normalColor, valueTrans);
        NGUITools.SetActive(lockTrans.gameObject, false);
    }

    void InitAllSkillRateText(int num)
    {
        NGUIUtility.SetLabelText(string.Format(FORMAT, LanguageManager.GetInstance().GetText("dialog_pet_all_skill_prop_rate_add")), titleTrans);
        // Unlike the other rate rows, this value is shown as the raw integer, with no scaling and
        // no percent sign.
        SetText(num.ToString(), valueTrans);
        NGUIUtility.SetLabelColor(normalColor, valueTrans);
        NGUITools.SetActive(lockTrans.gameObject, false);
    }

    void SetTextByKey(string lanKey, Transform trans)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(lanKey), trans);
    }

    void SetText(string str, Transform trans)
    {
        NGUIUtility.SetLabelText(str, trans);
    }

    public float SetLock(int star)
    {
        // Adds the title's local x, the title's width plus a 10-unit gap, and the value's width
        // plus 35, giving an x just past the value. For example, a title at 0 with widths 60 and
        // 40 yields 145. The note is shown and its text set but it is not moved; the caller passes
        // this or another value to SetLockPositionX.
        float lockLength = titleTrans.transform.localPosition.x;
        lockLength += titleTrans.GetComponent<UILabel>().width + 10;
        lockLength += valueTrans.GetComponent<UILabel>().width + 35;
        NGUITools.SetActive(lockTrans.gameObject, true);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pet_star_lock_name"), star), lockTrans);
        return lockLength;
    }

    public void SetLockPositionX(float length)
    {
        // Only x changes; y and z keep their current values.
        Vector3 pos = lockTrans.localPosition;
        pos.x = length;
        lockTrans.localPosition = pos;
    }
    #endregion

}
