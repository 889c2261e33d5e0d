/*
 * Runs the create-society page: the player enters a name and a description, picks a logo from a
 * grid of free logos and presses create. Awake wires the inputs and the button and fills in the
 * placeholders and the cost. Start builds the logo grid and shows a level notice.
 * OnCreateEventHandler checks level, name, logo and coins in that order before it sends the create
 * request. OnEnable and OnDisable reset the logo choice, the placeholders and the highlight, so
 * each time the page is shown it starts blank.
 */
using UnityEngine;
using MiniJson;
using System;

// @简介:公会创建面板

public class SocietyCreatorController : MonoBehaviour
{
    public GameObject logoPrefab = null;
    public GameObject btnCreate = null;
    
    /// 用来填写公会名字
    public UIInput inputName;

    /// 用来填写公会简介
    public UIInput inputDesc;

    public UILabel labCost;

    public LanguageSocietyTextPair tagSocietyName = null;

    public LanguageSocietyTextPair tagSocietyCreate = null;

    public LanguageSocietyTextPair tagSocietyCreateBtn = null;

    public LanguageSocietyTextPair tagInputNameTip = null;

    public LanguageSocietyTextPair tagInputDescTip = null;

    public UITable buildTable = null;

    public Transform createTitleTrans = null;

    private GameObject curLogo = null;

    /// <summary>
    /// The logo item that is highlighted now; the next pick and OnDisable clear its highlight
    /// through it.
    /// </summary>
    private SocietyLogoContent lastLogo = null;

    private string societyName = string.Empty;

    private string societyRemark = string.Empty;

    /// <summary>
    /// -1 means no logo has been picked; OnEnable resets it and creation is refused while it stays
    /// -1.
    /// </summary>
    private int logoID = -1;

    /// <summary>
    /// These two flags stay true until the first click on each input; that click raises the label
    /// alpha from the dimmed placeholder level to 1.
    /// </summary>
    private bool societyNameEmpty = true;

    private bool societyDescEmpty = true;

    private bool firstInputDesc = true;

    public void Awake()
    {
        // 创建
        UIEventListener.Get(this.btnCreate).onClick = this.OnCreateEventHandler;

        UIEventListener.Get(this.inputName.gameObject).onClick  = this.OnInputNameClickEventHandler;
        UIEventListener.Get(this.inputDesc.gameObject).onClick = this.OnIputDescClickEventHandler;
        
        this.tagSocietyName.Refresh();
        this.tagSocietyCreate.Refresh();
        this.tagSocietyCreateBtn.Refresh();
        this.tagInputNameTip.Refresh();
        this.tagInputDescTip.Refresh();

        this.inputName.label.text = LanguageManager.GetInstance().GetText("society_society_name_tip");
        // The eight leading spaces indent the placeholder; OnDisable writes the same two strings
        // back, so both places must change together.
        this.inputDesc.label.text = "        " + LanguageManager.GetInstance().GetText("society_society_desc_tip");

        // Shows the same config constant that OnCreateEventHandler checks with IsCoinEnough,
        // shortened by CutDownNum.
        this.labCost.text = CurrencyUtility.CutDownNum(GlobalConfigManager.CostCoinOfCreateSociety);
        this.buildTable.Reposition();
    }

    public void Start()
    {
        // init logo
        GameObject go = null;

        Transform logoParentTansform = this.logoPrefab.transform.parent;
        GameObject logoParentObj = logoParentTansform.gameObject;        
        SocietyLogoConfig[] logos = SocietyManager.GetInstance().GetLogoConfigArray();

        for (int i = 0; i < logos.Length; i++)
        {
            // Logos with a money count above zero are left out, so the grid only offers logos that
            // cost nothing.
            if (logos[i].GetMoneyCount() > 0)
            {
                continue;
            }
            go = NGUITools.AddChild(logoParentObj, this.logoPrefab);
            go.SetActive(true);            
            // Each clone is named by its logo id; the click handler reads the id from
            // SocietyLogoContent, not from this name.
            go.transform.name = logos[i].GetLogoId().ToString();

            go.GetComponent<SocietyLogoContent>().SetLogo(logos[i].GetLogoId());
            UIEventListener.Get(go).onClick = this.OnLogoClickEventHandler;

        }

        // Asks the grid to lay out the newly added children again.
        logoParentObj.GetComponent<UIGrid>().repositionNow = true;

        NGUITools.SetActive(createTitleTrans.gameObject, false);

        // Example: if entering needs level 10 and creating needs 20, a level-5 player sees the
        // entry notice, a level-15 player sees the create notice, and at 20 or above the title
        // stays hidden.
        int level = PlayerInfo.GetInstance().GetLevel();
        if (level < GlobalConfigManager.BaseLevelOfEnterSociety)
        {
            NGUITools.SetActive(createTitleTrans.gameObject, true);

            NGUIUtility.SetLabelText(
                string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_enter_by_level.ToString()), GlobalConfigManager.BaseLevelOfEnterSociety),
                createTitleTrans);
        }

        if (level >= GlobalConfigManager.BaseLevelOfEnterSociety && level < GlobalConfigManager.BaseLevelOfCreateSociety)
        {
            NGUITools.SetActive(createTitleTrans.gameObject, true);

            NGUIUtility.SetLabelText(
                string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_create_by_level.ToString()), GlobalConfigManager.BaseLevelOfCreateSociety),
                createTitleTrans);
        }
    }

    public void OnEnable()
    {
        // Clears the logo choice each time the page is shown again, so an earlier pick cannot be
        // reused without a new click.
        logoID = -1;
    }

    public void OnDisable()
    {
        this.inputName.label.text = LanguageManager.GetInstance().GetText("society_society_name_tip");
        this.inputDesc.label.text = "        " + LanguageManager.GetInstance().GetText("society_society_desc_tip");

        // The labels go back to the dimmed 0.5 alpha that marks placeholder text.
        this.inputName.label.alpha = 0.5f;
        this.inputDesc.label.alpha = 0.5f;

        if (this.lastLogo)
        {
            this.lastLogo.SelectItem(false);
        }
    }
    // 创建公会
    private void OnCreateEventHandler(GameObject go)
    {
        // 玩家等级限制
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfCreateSociety)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_society_no_enough_level"), 
                                                   GlobalConfigManager.BaseLevelOfCreateSociety));
            return;
        }

        // The input values are read here; the description is not checked and may be empty.
        this.societyName = this.inputName.text;
        this.societyRemark = this.inputDesc.text;
        BJDebug.Log(this.societyName + " " + this.societyRemark); 
        if ( string.IsNullOrEmpty(this.societyName) )
        { // 输入的公会名字不能为空  
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_name_cant_be_null"));
            return;
        }

        if (this.logoID == -1)
        { // 未选择公会标示，不能创建公会
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_log_cant_be_null"));
            return;
        }

        if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.CostCoinOfCreateSociety))
        { // 玩家身上没钱了
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_money_is_not_enough"));
            return;
        }

        // All local checks passed; creating the society is left to SocietyManager.
        SocietyManager.GetInstance().PullSocietyCreateInfo(this.logoID, this.societyName, this.societyRemark);
    }

    private void OnInputNameClickEventHandler(GameObject go)
    {
        if (this.societyNameEmpty)
        {
            string s = this.inputName.label.text.Trim();
            this.inputName.label.alpha = 1;
            this.societyNameEmpty = false;
        }
    }

    private void OnIputDescClickEventHandler(GameObject go)
    {
        if (this.societyDescEmpty)
        {
            string s = this.inputDesc.label.text.Trim();
            this.inputDesc.label.alpha = 1;
            this.societyDescEmpty = false;
        }
        
    }

    private void OnInputEventHandler(GameObject go, string desc)
    {

    }

    private void OnLogoClickEventHandler(GameObject go)
    {
        SocietyLogoContent sc = go.GetComponent<SocietyLogoContent>();
        if (sc)
        {
            // An item without SocietyLogoContent leaves logoID unchanged, and lastLogo then
            // becomes null, so the old highlight is cleared and no new one is set.
            this.logoID = sc.GetId();
        }

        // 还原上一个选择
        if (this.lastLogo)
        {
            this.lastLogo.SelectItem(false);
        }

        this.lastLogo = sc;

        // 下一个选择
        if (this.lastLogo)
        {
            this.lastLogo.SelectItem(true);
        }
    }

    private void OnDestroy()
    {

    }
}
