/*
 * Runs the info tab of the GVG screen. When the owning tab raises "NextFrame", it refreshes the
 * localized labels, asks the server for GVG info and binds both apply buttons. A successful reply
 * fills the rule text with five schedule times and shows either the champion details or the empty
 * panel. It then sets the apply widgets from the sign-up state, the player's society duty, whether
 * the fight has begun and whether the player is in a society. Each apply-state change is made
 * twice, once on the detail panel's widgets and once on the empty panel's copies, so both layouts
 * stay in step.
 */
using UnityEngine;
using System;


public class GVGInfoController : MonoBehaviour 
{
    public GameObject societyLogoObj;
    public GameObject kingView;

    public UITexture societyLogo;
    public UILabel nameLabel;
    public UILabel serivceNameLabel;
    public UILabel enterTimeLabel;
    public UILabel applyNum;
    public LanguageGVGTextPair titleTxt;
    public LanguageGVGTextPair lastKingTxt;
    public LanguageGVGTextPair enterTimeTxt;
    public LanguageGVGTextPair serivceTxt;
    public LanguageGVGTextPair rulesTxt;
    public LanguageGVGTextPair applyTxt;
    public LanguageGVGTextPair applyNumTxt;
    public LanguageGVGTextPair noApplyTxt;
    public LanguageGVGTextPair hasApplyTxt;
    public WidgetsSequence applyNumSeq;

    public UIScrollView contentDragPanel;
    public UITable uiGrid;
    public UILabel ruleContentLabel;
    public GameObject applyBtnObj;
    public GameObject noApplyObj;
    public GameObject hasApplyObj;
    public GameObject detailObj;
    public GameObject nullObj;
    public LanguageGVGTextPair nullRulesTxt;
    public UILabel nullRuleContentLabel;
    public LanguageGVGTextPair nullApplyTxt;
    public LanguageGVGTextPair nullNoApplyTxt;
    public LanguageGVGTextPair nullHasApplyTxt;
    public GameObject nullApplyBtnObj;
    public GameObject nullNoApplyObj;
    public GameObject nullHasApplyObj;

    /// <summary>
    /// NGUI colour markup; {0} receives the whole formatted rule text, so the entire block renders
    /// black.
    /// </summary>
    public const string SET_COLOR_BLACK = "[000000]{0}[-]";

    /// <summary>
    /// Found in Awake on the same GameObject; without a TabItemController there, Awake throws at
    /// AddEventListener.
    /// </summary>
    TabItemController root_;
    private string kingId_;
    /// <summary>
    /// Both fields are overwritten from each successful info reply; the count is also replaced by
    /// the apply reply.
    /// </summary>
    private bool signUpState_;
    private int signUpCount_;

    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // The listener key is this component's instance id, so several controllers can listen on
        // one tab.
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    }

    /// <summary>
    /// Assigning onClick replaces any earlier delegate, so repeated NextFrame events do not stack
    /// OnApply handlers.
    /// </summary>
    public void NextFrame(GameObject go)
    {
        OnInfoRequest();
        UIEventListener.Get(applyBtnObj).onClick = OnApply;
        UIEventListener.Get(nullApplyBtnObj).onClick = OnApply;
    }

    public void OnInfoRequest()
    {
        // The static texts are refreshed before the request, so they appear even if the request
        // fails.
        lastKingTxt.Refresh();
        rulesTxt.Refresh();
        applyTxt.Refresh();
        enterTimeTxt.Refresh();
        serivceTxt.Refresh();
        applyNumTxt.Refresh();
        nullRulesTxt.Refresh();
        nullApplyTxt.Refresh();
        nullNoApplyTxt.Refresh();
        nullHasApplyTxt.Refresh();

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_GVG_INFO, new CSharpCallbackFun(OnInfoSuccess), new CSharpCallbackFun(OnInfoFailed));
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// The server value is multiplied by 1000 before HTUtility.ToDataTime, then shifted to local
    /// time, giving text such as "2024-01-31 18:00:00".
    /// </summary>
    private string GetTime(long time)
    {
        System.DateTime date1 = HTUtility.ToDataTime(time * 1000L);
        string str = date1.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        return str;
    }

    void RefreshChampion(MiniJson.JsonValue json) 
    {
        // The rule text is built on every reply, even when there is no champion, because both
        // panels show it.
        MiniJson.JsonValue timeInfo = json.Get("timeInfo");
        long sixteenTime = timeInfo.Get("worldGvg16StrongerJobTime").GetLong();
        string sixteenTimeStr = GetTime(sixteenTime);
        long oneTime = timeInfo.Get("worldGvgStronger168JobTime").GetLong();
        string oneTimeStr = GetTime(oneTime);
        long eightTime = timeInfo.Get("worldGvgStronger84JobTime").GetLong();
        string eightTimeStr = GetTime(eightTime);
        long fourTime = timeInfo.Get("worldGvgStronger42JobTime").GetLong();
        string fourTimeStr = GetTime(fourTime);
        long twoTime = timeInfo.Get("worldGvgStronger21JobTime").GetLong();
        string twoTimeStr = GetTime(twoTime);
        string strOne = LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_rule_content.ToString());
        // The placeholders are filled in this order: {0} from the 16 key, {1} from the 168 key,
        // {2} from 84, {3} from 42 and {4} from 21.
        strOne = string.Format(strOne, sixteenTimeStr, oneTimeStr, eightTimeStr, fourTimeStr, twoTimeStr);
        strOne = string.Format(SET_COLOR_BLACK, strOne);
        ruleContentLabel.text = strOne;
        nullRuleContentLabel.text = strOne;
        // The new label text can change its height, so the table is laid out again.
        uiGrid.Reposition();

        MiniJson.JsonValue championInfo = json.Get("championInfo");
        // A missing key and an explicit JSON null are both treated as having no champion.
        if (championInfo == null || championInfo.IsNull())
        {
            nullObj.SetActive(true);
            detailObj.SetActive(false);
            societyLogo.gameObject.SetActive(false);
        }
        else
        {
            nullObj.SetActive(false);
            detailObj.SetActive(true);
            nameLabel.text = championInfo.Get("name").GetString();
            // Logo 0 hides the logo and kingView. A non-zero logo with no matching badge part
            // changes neither, so they keep their previous visibility.
            if (championInfo.Get("logo").GetInt() != 0)
            {
                int logo = championInfo.Get("logo").GetInt();
                SailPartType sailPart = SailFactory.GetInstance().GetBadgePart(logo);
                if (sailPart != null)
                {
                    societyLogoObj.SetActive(true);
                    societyLogo.mainTexture = Resources.Load(sailPart.texturePath_) as Texture;
                    kingView.SetActive(true);
                }
            }
            else
            {
                societyLogoObj.SetActive(false);
                kingView.SetActive(false);
            }

            enterTimeLabel.text = championInfo.Get("16StrongerCount").GetInt().ToString();
            // A null or empty area name falls back to the shared not_available text.
            if(championInfo.Get("areaName").GetString() == null||championInfo.Get("areaName").GetString()==string.Empty)
            {
                serivceNameLabel.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString());
            }
            else
            {
                serivceNameLabel.text = championInfo.Get("areaName").GetString();
            }
            kingId_ = championInfo.Get("societyId").GetString();
        }
    }

    private void OnInfoSuccess(MiniJson.JsonValue json)
    {
        RefreshChampion(json);
        // The same session number titles the tab and is stored in GVGManager for other screens.
        titleTxt.Refresh(json.Get("session").GetInt().ToString());
        GVGManager.GetInstance().SetCurrentSession(json.Get("session").GetInt());
        signUpState_ = json.Get("isSignUp").GetBoolean();
        signUpCount_ = json.Get("signUpCount").GetInt();
        applyNum.text = signUpCount_.ToString();
        applyNumSeq.Refresh();

        // Signed up: only the "has applied" widget shows, on both panels.
        if (signUpState_)
        {
            applyBtnObj.SetActive(false);
            noApplyObj.SetActive(false);
            hasApplyObj.SetActive(true);

            nullApplyBtnObj.SetActive(false);
            nullNoApplyObj.SetActive(false);
            nullHasApplyObj.SetActive(true);
        }
        else
        {
            // Not signed up: only a society president gets the apply button; everyone else sees
            // the "no apply" widget.
            if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)SocietyDuty.SD_PRESIDENT)
            {
                noApplyObj.SetActive(false);
                applyBtnObj.SetActive(true);

                nullNoApplyObj.SetActive(false);
                nullApplyBtnObj.SetActive(true);
            }
            else
            {
                noApplyObj.SetActive(true);
                applyBtnObj.SetActive(false);

                nullNoApplyObj.SetActive(true);
                nullApplyBtnObj.SetActive(false);
            }
            hasApplyObj.SetActive(false);
            nullHasApplyObj.SetActive(false);
        }

        // This check runs last and overrides the branches above. For example, a president who has
        // not signed up has the button turned on above, then hidden here if isFightBegin is true.
        if (json.Get("isFightBegin").GetBoolean() || !SocietyManager.GetInstance().IsJoinSociety())
        {
            applyBtnObj.SetActive(false);
            hasApplyObj.SetActive(false);
            noApplyObj.SetActive(false);

            nullApplyBtnObj.SetActive(false);
            nullHasApplyObj.SetActive(false);
            nullNoApplyObj.SetActive(false);
        }

    }

    /// <summary>
    /// Any failure, whatever its status code, switches to the empty panel; the apply widgets keep
    /// their last state.
    /// </summary>
    private void OnInfoFailed(MiniJson.JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        nullObj.SetActive(true);
        detailObj.SetActive(false);
        societyLogo.gameObject.SetActive(false);
    }

    /// <summary>
    /// The dialog shows the full sign-up cost, shortened by CutDownNum; confirming it calls
    /// ApplyRequest.
    /// </summary>
    public void OnApply(GameObject go)
    {
        string strOne = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_apply_cost.ToString()), CurrencyUtility.CutDownNum(GlobalConfigManager.WorldGvgSignUpCostCoin));
        ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm(ApplyRequest, null, strOne, true);
    }

    private void ApplyRequest(GameObject go)
    {
        // The coin check uses the discounted cost from SessionManager, not the full cost shown in
        // the dialog.
        int discountRes = SessionManager.GetInstance().GetDiscountResult((int)SessionConfig.CONFIRM_OP.ACTIVITY_GVG_SIGN_UP, GlobalConfigManager.WorldGvgSignUpCostCoin);
        if (PlayerInfo.GetInstance().GetCoin() < discountRes)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            // With too few coins, only a tip is shown and no request is sent.
            return;
        }
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_GVG_APPLY, new CSharpCallbackFun(OnApplySuccess), new CSharpCallbackFun(OnApplyFailed));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(command);
    }

    private void OnApplySuccess(MiniJson.JsonValue json)
    {
        // The reply's currency changes are applied first, then the widgets switch to the signed-up
        // state on both panels.
        NetUtility.ProcessCurrency(json, true);
        applyBtnObj.SetActive(false);
        noApplyObj.SetActive(false);
        hasApplyObj.SetActive(true);

        nullApplyBtnObj.SetActive(false);
        nullNoApplyObj.SetActive(false);
        nullHasApplyObj.SetActive(true);
        // The displayed count comes from the server reply rather than being incremented locally.
        signUpCount_ = json.Get("signUpCount").GetInt();
        applyNum.text = signUpCount_.ToString();
        applyNumSeq.Refresh();
    }

    private void OnApplyFailed(MiniJson.JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        // Each known code is checked separately; any other code shows no tip.
        if (code == NetStatusCode.GVG_PAUSE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_pause.ToString()));
        }
        if (code == NetStatusCode.GVG_APPLY_OVERDUE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_apply_overdue.ToString()));
        }
        if (code == NetStatusCode.GVG_HAS_APPLY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_has_apply.ToString()));
        }
        if (code == NetStatusCode.GVG_NO_SOCIETY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_society.ToString()));
        }
        if (code == NetStatusCode.GVG_NO_PERMISSION)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_permission.ToString()));
        }
    }
}
