/*
 * Drives the tournament intro tab: on the tab's NextFrame event it fills the rules text, wires the
 * buttons and requests the current champion and sign-up state. The view has two layouts, detailObj
 * when a champion is shown and nullObj otherwise, and each carries its own apply and get-attribute
 * buttons, which are switched in step. Viewing the champion runs a chain of requests (peep, an
 * optional like, a friend list load) guarded by isView_; ActiveTab resets that flag together with
 * the stored like reply. Applying and fetching attributes are single requests whose replies update
 * the buttons, the sign-up count and the update-time text.
 */
using UnityEngine;
using MiniJson;

public class BudoIntroController : MonoBehaviour {

    /// <summary>
    /// Wraps text in an NGUI colour tag for the two rules labels.
    /// </summary>
    private const string STR_FORMAT = "[000000]{0}[-]";
    public UISprite headIcon;

    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel societyNameLabel;
    public UILabel enterTimeLabel;
    public UILabel applyNum;

    public LanguageBudoTextPair titleTxt;
    public LanguageBudoTextPair lastKingTxt;
    public LanguageBudoTextPair enterTimeTxt;
    public LanguageBudoTextPair viewTxt;
    public LanguageBudoTextPair rulesTxt;
    public LanguageBudoTextPair updateTimeTxt;
    public LanguageBudoTextPair applyTxt;
    public LanguageBudoTextPair getAttrTxt;
    public LanguageBudoTextPair applyNumTxt;

    public WidgetsSequence applyNumSeq;

    public UIScrollView contentDragPanel;
    public UITable uiGrid;
    public UILabel ruleContentLabel;

    public GameObject viewBtnObj;
    public GameObject applyBtnObj;
    public GameObject getAttrBtnObj;

    public GameObject detailObj;

    public GameObject nullObj;

    public LanguageBudoTextPair nullRulesTxt;
    public UILabel nullRuleContentLabel;
    public LanguageBudoTextPair nullApplyTxt;
    public LanguageBudoTextPair nullGetAttrTxt;
    public GameObject nullApplyBtnObj;
    public GameObject nullGetAttrBtnObj;


    private TabItemController root_;

    /// <summary>
    /// The champion's id, set only when a champion is rendered; otherwise it keeps its previous
    /// value. OnView and the peep and like requests all use it.
    /// </summary>
    private string kingId_;
    private bool signUpState_;
    private int signUpCount_;

    /// <summary>
    /// True while the view chain is running; it blocks a second OnView until the chain clears it or
    /// the tab is reactivated.
    /// </summary>
    private bool isView_;

    /// <summary>
    /// Reply of the like request, if one was sent. When it is set, the friend info takes its liked
    /// flag and praise count from it after loading.
    /// </summary>
    private MiniJson.JsonValue likeJson_;


    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    public void NextFrame(GameObject go)
    {
        ruleContentLabel.text = string.Format(STR_FORMAT, LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_rules.ToString()));
        nullRuleContentLabel.text = string.Format(STR_FORMAT, LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_rules.ToString()));
        uiGrid.Reposition();
        OnInfoRequest();
        // Handlers are assigned rather than added, so repeated NextFrame events replace them
        // instead of stacking; the null layout's buttons share the same handlers.
        UIEventListener.Get(viewBtnObj).onClick = OnView;
        UIEventListener.Get(applyBtnObj).onClick = OnApply;
        UIEventListener.Get(getAttrBtnObj).onClick = OnGetAttr;

        UIEventListener.Get(nullApplyBtnObj).onClick = OnApply;
        UIEventListener.Get(nullGetAttrBtnObj).onClick = OnGetAttr;
    }

    private void ActiveTab(GameObject go)
    {
        isView_ = false;
        likeJson_ = null;
    }
    //请求当前冠军信息
    public void OnInfoRequest()
    {
        // All localized labels are refreshed before the request, so both layouts show text even if
        // the request fails.
        lastKingTxt.Refresh(); rulesTxt.Refresh(); viewTxt.Refresh(); applyTxt.Refresh();
        getAttrTxt.Refresh(); enterTimeTxt.Refresh(); applyNumTxt.Refresh();

        nullRulesTxt.Refresh(); nullApplyTxt.Refresh(); nullGetAttrTxt.Refresh();


        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_BUDO_INFO, new CSharpCallbackFun(OnInfoSuccess), new CSharpCallbackFun(OnInfoFailed));
        netCommand.AddField<string>("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(netCommand);
    }

    private void RefreshChampion(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue member = json.Get("champion");
        // A reply with no champion, or with session 2, falls back to the null layout.
        if (member == null || member.IsNull() || json.Get("session").GetInt() == 2)
        {
            nullObj.SetActive(true);
            detailObj.SetActive(false);
            headIcon.gameObject.SetActive(false);
        }
        else
        {
            detailObj.SetActive(true);
            nullObj.SetActive(false);
            nameLabel.text = member.Get("name").GetString();
            nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(member.Get("nobility").GetInt());
            levelLabel.text = member.Get("level").GetString();

            // An icon id of 0 hides the head icon instead of loading one.
            if (member.Get("icon").GetInt() == 0)
            {
                headIcon.gameObject.SetActive(false);
            }
            else
            {
                headIcon.gameObject.SetActive(true);
                NGUIUtility.SetPlayerIcon(headIcon.transform, (int)member.Get("icon").GetInt(), false);
            }
            enterTimeLabel.text = member.Get("16StrongerCount").GetInt().ToString();
            // A null or empty society name shows the localized not-available text.
            if (member.Get("societyName").GetString() == null || member.Get("societyName").GetString() == string.Empty)
            {
                societyNameLabel.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString());
            }
            else
            {
                societyNameLabel.text = member.Get("societyName").GetString();
            }
            kingId_ = member.Get("gpId").GetString();
        }
    }

    private void OnInfoSuccess(MiniJson.JsonValue json)
    {
        RefreshChampion(json);
        // The title text is refreshed with the session number from the reply.
        titleTxt.Refresh(json.Get("session").GetInt().ToString());

        long updatedAt = json.Get("updatedAt").GetLong();
        // A zero updatedAt leaves the update-time text untouched. Otherwise the value is stored in
        // BudoManager, where UpdateAttrTime reads it back later.
        if (updatedAt != 0)
        {
            updateTimeTxt.Active(true);
            BudoManager.GetInstance().SetUpdateAt(updatedAt);
            updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(updatedAt, GameManager.GetInstance().GetCurrentTime()));
       
        }

        signUpState_ = json.Get("signUp").GetBoolean();
        signUpCount_ = json.Get("signUpCount").GetInt();

        applyNum.text = signUpCount_.ToString();
        applyNumSeq.Refresh();

        // Signed-up players see the get-attribute button in place of apply in both layouts, and
        // only they are shown the update-time text.
        if (signUpState_)
        {
            applyBtnObj.SetActive(false);
            getAttrBtnObj.SetActive(true);
            updateTimeTxt.Active(true);

            nullApplyBtnObj.SetActive(false);
            nullGetAttrBtnObj.SetActive(true);
        }
        else
        {
            applyBtnObj.SetActive(true);
            getAttrBtnObj.SetActive(false);
            updateTimeTxt.Active(false);

            nullApplyBtnObj.SetActive(true);
            nullGetAttrBtnObj.SetActive(false);
        }

        // Applied last, so when begin is true all four buttons are hidden whatever the sign-up
        // state.
        if (json.Get("begin").GetBoolean())
        {
            applyBtnObj.SetActive(false);
            getAttrBtnObj.SetActive(false);

            nullApplyBtnObj.SetActive(false);
            nullGetAttrBtnObj.SetActive(false);
        }
    }

    //请求当前冠军信息 - 错误处理
    private void OnInfoFailed(MiniJson.JsonValue json)
    {
        int status = NetUtility.GetStatusCode(json);
        // On failure the detail layout and the head icon are hidden; only the NO_INFORMATION_TEMP
        // status shows a tip, and other codes stay silent.
        detailObj.SetActive(false);
        headIcon.gameObject.SetActive(false);

        if (status == NetStatusCode.NO_INFORMATION_TEMP)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_info.ToString()));
        }    
    }

    public void OnView(GameObject go)
    {
        if(isView_)
        {
            return;
        }
        
        // Viewing oneself is refused with a tip before any dialog opens.
        if (PlayerInfo.GetInstance().GetUserId() == kingId_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_view_last_king_dialog1.ToString()));
            return;
        }

        string confirmContent = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_view_last_king_dialog2.ToString());
        // Cancel has no handler, so declining leaves isView_ false and nothing is sent.
        UIEventListener.VoidDelegate onConfirm = OnViewSuccess;
        ConfirmDlg dlg = ConfirmDlg.CreateConfirm(onConfirm, null, confirmContent, true);
    }

    private void OnViewSuccess(GameObject go)
    {
        // Set here rather than in OnView, so the guard engages only after the player confirms.
        isView_ = true;
        SocketNetCommand loadCommand = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_PEEP, new CSharpCallbackFun(GetFriendsSuccess), new CSharpCallbackFun(FailGetFriend));
        loadCommand.AddField<string>("fGpId", kingId_);
        SocketManager.GetInstance().Send(loadCommand);
    }

    private void GetFriendsSuccess(MiniJson.JsonValue json)
    {
        // A positive availPraisedCount goes straight to OnPeep. A count of zero first sends a like
        // request, whose success stores its reply in likeJson_ and then calls OnPeep.
        bool isLike = json.Get("availPraisedCount").GetInt() > 0;

        if (isLike)
        {
            BJDebug.Log("isLike = true");
            OnPeep();
        }
        else
        {
            BJDebug.Log("isLike = false");
            SocketNetCommand likeRequest = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_LIKE, new CSharpCallbackFun(OnLikeSuccess));
            likeRequest.AddField<string>("fGpId", kingId_);
            SocketManager.GetInstance().Send(likeRequest);
        }
    }

    private void FailGetFriend(MiniJson.JsonValue json)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_fetch_friend_error.ToString()));
        // Clears the guard so the player can try viewing again.
        isView_ = false;
    }

    private void OnLikeSuccess(MiniJson.JsonValue likeJson)
    {
        likeJson_ = likeJson;
        OnPeep();
    }

    private void OnPeep()
    {
        // The live page is queued only outside a running guide; the friend data fetch below
        // happens in both cases.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new BudoLivePage(0));
        }

        // If friend data is not loaded yet, the same finishing steps run in LoadFriendsSuccess
        // once loading completes; either path ends by clearing isView_.
        if (!FriendManager.GetInstance().IsLoadFriendData())
        {
            FriendFetchHelper.LoadFriends(this, new CSharpEventCallback(LoadFriendsSuccess));
        }
        else
        {
            FriendManager.GetInstance().FetchFriendData(kingId_);
            if (likeJson_ != null)
            {
                FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
                FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson_.Get("praiseCount").GetInt());
            }
            isView_ = false;
        }
    }

    /// <summary>
    /// Mirrors the loaded branch of OnPeep, so the two must be kept in step.
    /// </summary>
    private void LoadFriendsSuccess()
    {
        FriendManager.GetInstance().FetchFriendData(kingId_);
        if (likeJson_ != null)
        {
            FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
            FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson_.Get("praiseCount").GetInt());
        }
        isView_ = false;
    }

    public void OnApply(GameObject go)
    {
        // The confirmation text shows the sign-up cost shortened by CurrencyUtility.CutDownNum;
        // the coin check itself waits until the player confirms.
        string confirmContent = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.apply_cost.ToString()), CurrencyUtility.CutDownNum(GlobalConfigManager.BudoSignUpCostCoin));
        ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(ApplyRequest, null, confirmContent, true);
    }

    private void ApplyRequest(GameObject go)
    {
        // Checked locally against the same GlobalConfigManager cost before any request is sent.
        if (PlayerInfo.GetInstance().GetCoin() < GlobalConfigManager.BudoSignUpCostCoin)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }

        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_BUDO_APPLY, new CSharpCallbackFun(OnApplySuccess), new CSharpCallbackFun(OnApplyFailed));
        netCommand.AddField<string>("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(netCommand);
    }

    //成功报名，返回报名时间
    private void OnApplySuccess(MiniJson.JsonValue json)
    {
        // Currency in the reply is applied before the buttons in both layouts are swapped to the
        // signed-up state.
        NetUtility.ProcessCurrency(json, true);

        applyBtnObj.SetActive(false);
        getAttrBtnObj.SetActive(true);

        nullApplyBtnObj.SetActive(false);
        nullGetAttrBtnObj.SetActive(true);

        long updatedAt = json.Get("updatedAt").GetLong();
        if (updatedAt != 0)
        {
            updateTimeTxt.Active(true);
            BudoManager.GetInstance().SetUpdateAt(updatedAt);
            updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(updatedAt, GameManager.GetInstance().GetCurrentTime()));
        }

        signUpCount_ = json.Get("signUpCount").GetInt();

        applyNum.text = signUpCount_.ToString();
        applyNumSeq.Refresh();
    }

    //报名-错误
    private void OnApplyFailed(MiniJson.JsonValue json)
    {
        // Each known status shows its own tip; a status that matches none of them shows nothing.
        int status = NetUtility.GetStatusCode(json);
        if (status == NetStatusCode.NOT_ENOUGH_PLAYER_LEVEL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.player_not_enough_level.ToString()));
        }

        if (status == NetStatusCode.BUDO_APPLY_STOP)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_apply_stop.ToString()));
        }

        if (status == 3701)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_apply.ToString()));
        }

        if (status == NetStatusCode.BUDO_STOP)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_stop.ToString()));
        }
    }

    public void OnGetAttr(GameObject go)
    {
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_GET_ATTR, new CSharpCallbackFun(OnGetSuccess), new CSharpCallbackFun(OnGetFailed));
        netCommand.AddField<string>("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(netCommand);
    }

    private void OnGetSuccess(MiniJson.JsonValue json)
    {
        // Opens the attribute view from the reply; when it finishes, UpdateAttrTime re-renders the
        // update time.
        ViewPropController viewProp = ViewPropController.Create(json);
        viewProp.SetFinishCallback(UpdateAttrTime);
    }

    private void OnGetFailed(MiniJson.JsonValue json)
    {
        int status = NetUtility.GetStatusCode(json);
        if (status == NetStatusCode.BUDO_NOT_APPLY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_apply.ToString()));
        }
    }

    private void UpdateAttrTime()
    {
        // Uses the time BudoManager stored from the last info or apply reply, measured against the
        // game's current time.
        updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(BudoManager.GetInstance().GetUpdateAt(), GameManager.GetInstance().GetCurrentTime()));
    }
}
