/*
 * Drives a tab that applies one warship's experience to another. The left slot holds the source
 * ship and the right slot the receiving ship. Arrow buttons cycle each slot through the
 * WarShipManager list, and a dot row marks the current position. TabItemController events load the
 * list on NextFrame and reset flags on ActiveTab; they also refuse switching or closing while
 * isAnim_ is set. Confirming an inherit checks level, coins and experience, then sends
 * ON_SHIP_INHERIT. On success the left ship resets to its first level config and plays a
 * shrink-and-grow tween that swaps the model midway, and isInherit_ decides which panels the
 * finish handlers show afterwards.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

public class WarShipInheritController : MonoBehaviour {
    public GameObject rightStartObj;
    public GameObject rightBefInheritObj;
    public GameObject rightFinishInheritObj;
    public GameObject rightShipInfoObj;
    public WarShipChangePropView leftChangePropView;
    public WarShipChangePropView rightChangePropView;
    
    public LanguageWarshipTextPair leftBuildStepLabel;
    public LanguageWarshipTextPair rightBuildsteplabel;
    public WarShipPropView leftPropView;
    public WarShipPropView rightPropView;
   
    public LanguageTitlesTextPair inheritLabel;
    public LanguageWarshipTextPair shipInfoLabel;
    public GameObject inheritBtnObj;
    public GameObject leftLeftBtnObj;
    public GameObject leftRightBtnObj;
    public GameObject rightLeftBtnObj;
    public GameObject rightRrightBtnObj;
    public UILabel leftNameLevel;
    public UILabel rightNameLevel;
    public UILabel leftNewLevel;
    public UILabel rightNewLevel;
    public UILabel befInheritLabel;
    public UILabel aftInheritLabel;
    public UIShipContainer leftShip_;
    public UIShipContainer rightShip_;
    public WidgetsSequence leftSequence;
    public WidgetsSequence rightSequence;
    public GameObject leftClaspSprite;
    public GameObject rightClaspSprite;
    //选择点颜色
    public Color leftShipSelectColor;
    public UILabel leftShipPointLabel;
    public Color rightShipSelectColor;
    public UILabel rightShipPointLabel;
    public UILabel  propertyLabel;
    public UILabel  rightTitleLabel;
    public UILabel  knapsackNum;//仓库材料数量
    public UILabel  nowShipinfo;
    /// <summary>
    /// NGUI color markup around one dot: {0} receives the hex text from NGUITools.EncodeColor, and
    /// [-] restores the previous color after the dot.
    /// </summary>
    private string POINT_SELECT_FORMAT = "[{0}].[-]";
    private string KNAPSACK_NUM_FORMAT = "x{0}";
    private TabItemController   root_;
    private RequireConfig       leftTypeConfig_;
    private WarShipLevelConfig  leftLevelConfig_;
    private WarShipLevelConfig  leftChanLevelConfig_;
    private WarShipAttrChanInfo leftAttrInfo_;
    private RequireConfig       rightTypeConfig_;
    private WarShipLevelConfig  rightLevelConfig_;
    private WarShipLevelConfig  rightChanLevelConfig_;
    private WarShipAttrChanInfo rightAttrInfo_;
    private List<WarShipInfo>   warShipInfos_;
    private WarShipInfo         leftShipInfo_;
    private WarShipInfo         rightShipInfo_;
    /// <summary>
    /// Society logo id passed to each ShipFactory.BuildShip call here, so rebuilt models keep the
    /// same badge.
    /// </summary>
    private int                 badgeId_;
    /// <summary>
    /// Set by a successful inherit. Any arrow press clears it, and so does OnRightAnimFinish. It
    /// decides whether the finish handlers show the after-inherit panels.
    /// </summary>
    private bool                isInherit_;
    /// <summary>
    /// True while a replace tween or an inherit is running. The arrow handlers, PreSwitchTab and
    /// OnClose all refuse to act while it is set. OnLeftAnimFinish or OnRightAnimFinish clears it.
    /// </summary>
    private bool                isAnim_;
    /// <summary>
    /// Stays true until the right side first changes ship. That first change skips the right tween
    /// and calls the disappear and finish handlers directly.
    /// </summary>
    private bool                isFirst_ = true;
    public float                playSpeed_;
	/// <summary>
	/// Factor applied to the container's normal scale to get the shrunk size that the replace tween
	/// passes through.
	/// </summary>
	public float				startScale_;	
	private EaseType			scaleEaseType_;
	public float				playScaleSpeed_;
	
    /// <summary>
    /// Listener ids come from the instance id. The notification listener added here is removed
    /// again in OnDestroy.
    /// </summary>
    public void Awake() {
        root_ = this.gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", new GUIEvent.FrameDelegate(NextFrame), GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", new GUIEvent.FrameDelegate(ActiveTab), GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", new GUIEvent.FrameDelegate(PreSwitchTab), GetInstanceID().ToString());
        root_.SetCloseFun(new TabItemController.BoolDelegate(OnClose));
        EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);
        
        inheritLabel.Refresh();
        shipInfoLabel.Refresh();
        leftBuildStepLabel.Refresh();

        UIEventListener.Get(inheritBtnObj).onClick   = OnInherit;
        UIEventListener.Get(leftLeftBtnObj).onClick  = OnLeftPre;
        UIEventListener.Get(leftRightBtnObj).onClick = OnLeftNext;
        UIEventListener.Get(rightLeftBtnObj).onClick  = OnRightPre;
        UIEventListener.Get(rightRrightBtnObj).onClick = OnRightNext;

        // The left side starts in the plain property view. ActiveTab later swaps it to the change
        // view.
        leftChangePropView.gameObject.SetActive(false);
        leftPropView.gameObject.SetActive(true);

        leftClaspSprite.SetActive(false);


        
        nowShipinfo.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_info.ToString()); 
        propertyLabel.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.battle_info_prop_intro.ToString());
        rightTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.dialog_get_material_label.ToString());
    }

    /// <summary>
    /// Each activation clears both flags, so the arrows respond again. It also resets the before
    /// and after labels, with the after label left empty until a right ship is chosen.
    /// </summary>
    private void ActiveTab(GameObject go) {
        leftClaspSprite.SetActive(false);
        leftChangePropView.gameObject.SetActive(true);
        leftPropView.gameObject.SetActive(false);
        isInherit_ = false;
        isAnim_ = false;
        befInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.befer_inherit.ToString());
        aftInheritLabel.text = string.Empty;
    }

    /// <summary>
    /// Tab switching is allowed only when no tween or inherit is running.
    /// </summary>
    private void PreSwitchTab(GameObject go) {
        BJDebug.Log("PreSwitchTab");
        if (isAnim_) {
            root_.SetPermiteSwitch(false);
        } else {
            root_.SetPermiteSwitch(true);
        }
    }

    /// <summary>
    /// Returning false keeps the tab open during an animation. Otherwise the carpenter ship choice
    /// is reset before the tab closes.
    /// </summary>
    private bool OnClose() {
        BJDebug.Log("close it ");
        if (isAnim_) {
            return false;
        }
        WarShipManager.GetInstance().ResetCarpenterShipId();
        return true;
    }

    /// <summary>
    /// Reloads the ship list and chooses the left ship. With a carpenter id of 0 it uses the
    /// selected ship, otherwise the carpenter's choice. A missing or empty list hides the whole tab
    /// instead.
    /// </summary>
    private void NextFrame(GameObject go) {
        warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
        if (warShipInfos_ == null || warShipInfos_.Count == 0) {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        BJDebug.Log("CarpenterId: " + WarShipManager.GetInstance().GetCarpenterId());
        if (WarShipManager.GetInstance().GetCarpenterId() == 0) {
            leftShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
        } else {
            leftShipInfo_ = WarShipManager.GetInstance().GetCarpenterSelectedShipInfo();
        }

        badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        // A non-warship falls back to the first list entry. For a warship, the clasp marks an
        // equipped ship; it is only switched on here, having been switched off in Awake and
        // ActiveTab.
        if (!leftShipInfo_.IsWarShip()) {
            leftShipInfo_ = warShipInfos_[0];
        }
        else if (WarShipManager.GetInstance().IsEquiped(leftShipInfo_))
        {
            leftClaspSprite.SetActive(true);
        }

        BJDebug.Log("inherit-nextFrame-id: " + leftShipInfo_.GetId() + "0"+leftShipInfo_.GetLevel()+"0"+leftShipInfo_.GetStep());
        leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
        
        if (leftShip_ != null) {
            leftShip_.DestroyShip();
        }

        // IndexOf returns -1 if the chosen ship is not in the list. SetLeftShipPoint then matches
        // no position and highlights no dot.
        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);
        // The first model is built at level 0. Later rebuilds in OnDisappearLeftShip use the
        // current config level.
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(leftShipInfo_, badgeId_, 0, 0);
        leftShip_.SetShipBehaviour(ship.gameObject);

        SetLeftShipDetail();
    }

    /// <summary>
    /// Fills the left side according to which view is active. The plain property view shows the
    /// current config. The change view compares the current config with the first level config for
    /// the same id and shows that first level as the new level.
    /// </summary>
    private void SetLeftShipDetail() {

        // Shows the stored material count for the left config, using the "x{0}" format.
        knapsackNum.text = string.Format(KNAPSACK_NUM_FORMAT, WarShipManager.GetInstance().GetKnaspackNumTotle(leftLevelConfig_));

        if (leftPropView.active) {
            leftPropView.Refresh(leftLevelConfig_);
            string name = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                                        LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(leftLevelConfig_.GetId())),
                                        leftLevelConfig_.GetLevel().ToString());

            leftNameLevel.text = name;
            // sailorQualityColors is indexed by level, so every level shown here must be a valid
            // index into that array.
            leftNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftLevelConfig_.GetLevel()];
        } else {
            befInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.after_inherit.ToString());
            leftChanLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(leftLevelConfig_.GetId());
            leftAttrInfo_= WarShipManager.GetInstance().GetChangeAttr(leftLevelConfig_, leftChanLevelConfig_);
            leftChangePropView.Refresh(leftLevelConfig_, leftChanLevelConfig_);
            string newLevel = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_level.ToString()), leftChanLevelConfig_.GetLevel().ToString());
            leftNewLevel.text = newLevel;
            leftNewLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftChanLevelConfig_.GetLevel()];
            string name = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                                        LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(leftLevelConfig_.GetId())),
                                        leftLevelConfig_.GetLevel().ToString());

            leftNameLevel.text = name;
            leftNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftLevelConfig_.GetLevel()];
            // Redraws the widget sequence after its labels have changed.
            leftSequence.Refresh();
        }
    }

    /// <summary>
    /// Returns early while the start panel is showing, which is the state before any receiving ship
    /// has been chosen. After an inherit, the plain view shows the right ship's config. Otherwise
    /// the change view previews the config the right ship would reach with the left ship's
    /// experience.
    /// </summary>
    private void SetRightShipDetail() {
        if (rightStartObj.active) {
            return;
        }

        if (rightPropView.active && rightFinishInheritObj.active) {
            rightPropView.Refresh(rightLevelConfig_);
            string name = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                                        LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(rightLevelConfig_.GetId())),
                                        rightLevelConfig_.GetLevel().ToString());

            rightNameLevel.text = name;
            rightNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightLevelConfig_.GetLevel()];
        } else {
            aftInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.after_inherit.ToString());
            // Level 1 step 0 is the same state that OnInherit rejects. In that case the preview
            // keeps the right config unchanged instead of converting experience.
            if (leftLevelConfig_.GetLevel() == 1 && leftLevelConfig_.GetStep() == 0) {
                rightChanLevelConfig_ = rightLevelConfig_;
            } else {
                // ExpToLevelConfig receives the right ship's current config and the left ship's
                // experience. The result is both the "new level" label and the second config in
                // the attribute comparison.
                rightChanLevelConfig_ = WarShipManager.GetInstance().ExpToLevelConfig(rightLevelConfig_, leftLevelConfig_.GetExp());
            }
            rightAttrInfo_ = WarShipManager.GetInstance().GetChangeAttr(rightLevelConfig_, rightChanLevelConfig_);
            rightChangePropView.Refresh(rightLevelConfig_, rightChanLevelConfig_);
            string newLevel = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_level.ToString()), rightChanLevelConfig_.GetLevel().ToString());
            rightNewLevel.text = newLevel;
            rightNewLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightChanLevelConfig_.GetLevel()];

            string name = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                                        LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(rightLevelConfig_.GetId())),
                                        rightLevelConfig_.GetLevel().ToString());

            rightNameLevel.text = name;
            rightNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightLevelConfig_.GetLevel()];

            rightSequence.Refresh();
        }
    }

    /// <summary>
    /// Checks the inherit before sending it. A receiving ship must be chosen, a left config must
    /// exist, and the left ship must be above level 1 step 0. Only then does a confirm dialog show
    /// the coin cost and lead on to InheritRequest.
    /// </summary>
    private void OnInherit(GameObject go) {
        if (rightStartObj.active) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.select_receive_warship.ToString()));
            return;
        }

        if (leftLevelConfig_ == null) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.select_receive_warship.ToString()));
            return;
        }

        if (leftLevelConfig_.GetLevel() == 1 && leftLevelConfig_.GetStep() == 0) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_lowset_level_step.ToString()));
            return;
        }
        
        string content = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.inherit_cost.ToString()), leftLevelConfig_.GetInHeritCoin());
        ConfirmDlg.CreateHtmlConfirm(InheritRequest, null, content, true);
    }

    /// <summary>
    /// Coins are checked only after the first confirmation. If WarShipManager reports full
    /// experience, a second confirm must pass before the request goes out. Otherwise the request is
    /// sent at once.
    /// </summary>
    private void InheritRequest(GameObject go) {
        if (PlayerInfo.GetInstance().GetCoin () < leftLevelConfig_.GetInHeritCoin ()) {// no coins
            WeakTipController.Create(LanguageManager.GetInstance().GetText ("basic_no_coin"));
            return ;
        }

        if (WarShipManager.GetInstance().HasExpFull()) {
            ConfirmDlg.CreateConfirm(SureInheritRequest, null, LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_exp_full.ToString()), true);
            return;
        }
        SureInheritRequest(this.gameObject);
    }

    private void SureInheritRequest(GameObject go) {
        // The request carries only gpId and the left config id as shipId. The reply is routed to
        // InheritSuccess or InheritFail.
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_SHIP_INHERIT, new CSharpCallbackFun(InheritSuccess), new CSharpCallbackFun(InheritFail));
        netCommand.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
        netCommand.AddField("shipId", leftLevelConfig_.GetId());
        SocketManager.GetInstance().Send(netCommand);
    }
    
    /// <summary>
    /// Both flags are set before the tween starts. This makes OnLeftAnimFinish take its inherit
    /// branch, which hands over to OnRightAnimFinish to show the finished panel. The left config is
    /// reset first, so the rebuilt model uses the first level.
    /// </summary>
    private void InheritSuccess(MiniJson.JsonValue jsonData) {
        isInherit_ = true;
        isAnim_ = true;
        NetUtility.ProcessCurrency(jsonData, true);
        leftLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(WarShipManager.GetInstance().GetTypeConfig(leftLevelConfig_.GetId()));
        leftShipInfo_.Deplete();
        StartCoroutine(LeftPlayReplaceAction());
    }

    /// <summary>
    /// Maps four known status codes to localized tips. Any other code shows nothing.
    /// </summary>
    private void InheritFail(MiniJson.JsonValue jsonData) {
        int errorCode = NetUtility.GetStatusCode(jsonData);
        if (errorCode == NetStatusCode.NOT_FIND_RECEIVE_SHIP)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_find_receive_ship.ToString()));
        }
        else if (errorCode == NetStatusCode.HAS_HIGHEST_LEVEL_INHERIT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_highest_level.ToString()));
        }
        else if (errorCode == NetStatusCode.NOT_ENOUGH_WARSHIP_EXP)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_exp.ToString()));
        }
        else if (errorCode == NetStatusCode.NOT_ENOUGH_NOBILITY )
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_nobility.ToString()));
        }
    }

    /// <summary>
    /// isInherit_ is cleared even when the press is then ignored. The search skips the right ship's
    /// position. Getting the current id back means there is nowhere else to go.
    /// </summary>
    private void OnLeftPre(GameObject go) {
        isInherit_ = false;
        if (isAnim_) {
            return;
        }
        if (!leftShipInfo_.IsWarShip()) {
            return;
        }
        WarShipInfo tmpShipInfo = leftShipInfo_;
        WarShipInfo warShipInfo = GetPreShipInfo(leftShipInfo_, rightShipInfo_);
        if (warShipInfo.GetId() == leftShipInfo_.GetId()) {
            return;
        }
        // The left ship changes before the tween, so OnDisappearLeftShip, which runs when the
        // shrink completes, builds the new ship's model.
        OnLeftChangeShip(warShipInfo);

        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);

        isAnim_ = true;
        StartCoroutine(LeftPlayReplaceAction());
    }

    /// <summary>
    /// Forward counterpart of OnLeftPre, skipping the right ship in the same way.
    /// </summary>
    private void OnLeftNext(GameObject go) {
        isInherit_ = false;
        if (isAnim_) {
            return;
        }
        if (!leftShipInfo_.IsWarShip()) {
            return;
        }
        WarShipInfo tmpShipInfo = leftShipInfo_;
        WarShipInfo warShipInfo = GetNextShipInfo(leftShipInfo_, rightShipInfo_);
        if (warShipInfo.GetId() == leftShipInfo_.GetId()) {
            return;
        }
        OnLeftChangeShip(warShipInfo);
        
        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);

        isAnim_ = true;
        StartCoroutine(LeftPlayReplaceAction());
    }

    /// <summary>
    /// Before any right ship exists, the search starts from the left ship and excludes it, so the
    /// first pick is a neighbour of the left ship. Later searches start from the right ship and
    /// skip the left ship's position.
    /// </summary>
    private void OnRightPre(GameObject go) {
        isInherit_ = false;
        if (isAnim_) {
            return;
        }
        WarShipInfo tmpShipInfo;
        WarShipInfo warShipInfo;
        
        if(rightShipInfo_ == null)
        {
            tmpShipInfo = leftShipInfo_;
            warShipInfo = GetPreShipInfo(leftShipInfo_,leftShipInfo_);

            if (warShipInfo.GetId() == leftShipInfo_.GetId()) {
                return;
            }
        }
        else
        {
            tmpShipInfo = rightShipInfo_;
            warShipInfo = GetPreShipInfo(rightShipInfo_,leftShipInfo_);

            if (warShipInfo.GetId() == rightShipInfo_.GetId()) {
                return;
            }
        }


        isAnim_ = true;
        OnRightChangeShip(warShipInfo);
        int index = warShipInfos_.IndexOf(rightShipInfo_);
        SetRightShipPoint(index, warShipInfos_.Count);
        // The first right-side change skips the tween. It runs the disappear and finish handlers
        // directly, which clears isFirst_, shows the before-inherit panel and fills both sides.
        if (isFirst_) {
            OnDisappearRightShip();
            OnRightAnimFinish();
        } else {
            StartCoroutine(RightPlayReplaceAction());
        }
    }

    /// <summary>
    /// Forward counterpart of OnRightPre, with the same first-use shortcut.
    /// </summary>
    private void OnRightNext(GameObject go) {
        isInherit_ = false;
        if (isAnim_) {
            return;
        }
        
        WarShipInfo tmpShipInfo;
        WarShipInfo warShipInfo;
        
        if(rightShipInfo_ == null)
        {
            tmpShipInfo = leftShipInfo_;
            warShipInfo = GetNextShipInfo(leftShipInfo_,leftShipInfo_);
            if (warShipInfo.GetId() == leftShipInfo_.GetId()) {
                return;
            }
        }
        else
        {
            tmpShipInfo = rightShipInfo_;
            warShipInfo = GetNextShipInfo(rightShipInfo_,leftShipInfo_);
            if (warShipInfo.GetId() == rightShipInfo_.GetId()) {
                return;
            }
        }
        OnRightChangeShip(warShipInfo);

        isAnim_ = true;
        int index = warShipInfos_.IndexOf(rightShipInfo_);
        SetRightShipPoint(index, warShipInfos_.Count);
        if (isFirst_) {
            OnDisappearRightShip();
            OnRightAnimFinish();
        } else {
            StartCoroutine(RightPlayReplaceAction());
        }
    }

    /// <summary>
    /// Shrinks the left model to startScale_ times its normal scale over playScaleSpeed_ seconds,
    /// and the new model is swapped in when the shrink completes. After waiting the same time, it
    /// grows the model back to normal and finishes in OnLeftAnimFinish. Example: a normal scale of
    /// (1,1,1) with startScale_ 0.5 goes to (0.5,0.5,0.5) and back.
    /// </summary>
    private IEnumerator LeftPlayReplaceAction() {
		Vector3 startScaleVec = leftShip_.GetScale();
		startScaleVec       *= startScale_;
		
		HOTween.To(leftShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", startScaleVec).OnComplete(OnDisappearLeftShip)).Play ();	
		yield return new WaitForSeconds(playScaleSpeed_);
		
		// Puts the current model at the shrunk size before the grow tween starts. Without this the
		// grow would begin from whatever scale the model has, such as the zero scale set in
		// OnDisappearLeftShip.
		leftShip_.GetShipModel().localScale = startScaleVec;
		HOTween.To(leftShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", leftShip_.GetScale()).OnComplete(OnLeftAnimFinish).Ease (scaleEaseType_)).Play ();	
    }

    /// <summary>
    /// Builds the replacement at the current left config level, destroys the old model and installs
    /// the new one. Its scale is set to zero so it stays hidden until the grow phase.
    /// </summary>
    private void OnDisappearLeftShip() {
        ShipBehaviour four = ShipFactory.GetInstance().BuildShip(leftShipInfo_, badgeId_, leftLevelConfig_.GetLevel(), 0);
        leftShip_.DestroyShip();
        leftShip_.SetShipBehaviour(four.gameObject);
        four.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Once a right ship has been chosen, the left side uses the change view. After an inherit it
    /// returns to the plain view and passes control to OnRightAnimFinish, which redraws both sides
    /// and clears isAnim_. Otherwise only the left side is redrawn here.
    /// </summary>
    private void OnLeftAnimFinish() {
        if (!rightStartObj.active) {
            leftChangePropView.gameObject.SetActive(true);
            leftPropView.gameObject.SetActive(false);
        }
        if (isInherit_) {
            leftChangePropView.gameObject.SetActive(false);
            leftPropView.gameObject.SetActive(true);
            OnRightAnimFinish();
            return;
        }

        SetLeftShipDetail();
        isAnim_ = false;
    }

    /// <summary>
    /// Right-side counterpart of LeftPlayReplaceAction. Its completion callback for the shrink
    /// phase only clears isFirst_.
    /// </summary>
    private IEnumerator RightPlayReplaceAction() {
		Vector3 startScaleVec = rightShip_.GetScale();
		startScaleVec       *= startScale_;
		HOTween.To(rightShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", startScaleVec).OnComplete(OnDisappearRightShip)).Play ();	
		
		yield return new WaitForSeconds(playScaleSpeed_);
		
		rightShip_.GetShipModel().localScale = startScaleVec;
		HOTween.To(rightShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", rightShip_.GetScale()).OnComplete(OnRightAnimFinish).Ease (scaleEaseType_)).Play ();	

    }

    private void OnDisappearRightShip() {
        isFirst_ = false;
    }

    /// <summary>
    /// After an inherit it shows the finished panel and clears isInherit_. Otherwise it shows the
    /// before-inherit panel, with the left side in its change view. In both cases it then redraws
    /// both sides and clears isAnim_, which unlocks the arrows and the tab.
    /// </summary>
    private void OnRightAnimFinish() {
        if (isInherit_) {
            rightStartObj.SetActive(false);
            rightBefInheritObj.SetActive(false);
            rightFinishInheritObj.SetActive(true);
            isInherit_ = false;
        } else {
            rightStartObj.SetActive(false);
            rightBefInheritObj.SetActive(true);
            rightFinishInheritObj.SetActive(false);
            leftChangePropView.gameObject.SetActive(true);
            leftPropView.gameObject.SetActive(false);
        }

        SetLeftShipDetail();
        SetRightShipDetail();
        isAnim_ = false;
    }

    /// <summary>
    /// Replaces the config only for warships, so a non-warship keeps the previous config. The new
    /// ship is also recorded as WarShipManager's carpenter ship. Here the clasp marks the selected
    /// ship, whereas NextFrame uses IsEquiped.
    /// </summary>
    private void OnLeftChangeShip(WarShipInfo newShipInfo) {
        leftShipInfo_ = newShipInfo;
        if (leftShipInfo_.IsWarShip()) {
            leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
        }
        WarShipManager.GetInstance().SetCarpenterShipId(leftShipInfo_);
        if (leftShipInfo_.GetId() == WarShipManager.GetInstance().GetSelectedShipInfo().GetId())
        {
            leftClaspSprite.SetActive(true);
        }
        else 
        {
            leftClaspSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Right-side counterpart of OnLeftChangeShip, except it does not record a carpenter ship.
    /// </summary>
    private void OnRightChangeShip(WarShipInfo newShipInfo) {
        rightShipInfo_ = newShipInfo;
        if (rightShipInfo_.IsWarShip()) {
            rightLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(rightShipInfo_);
        }
        if (rightShipInfo_.GetId() == WarShipManager.GetInstance().GetSelectedShipInfo().GetId())
        {
            rightClaspSprite.SetActive(true);
        }
        else 
        {
            rightClaspSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Walks forward cyclically from curShip, skips comShip's position and returns the first other
    /// entry. Example: with 3 ships, cur at 2 and com at 0, the index goes to 0 (skipped) and then
    /// 1, giving ship 1. With only cur and com in the list, or with cur equal to com, it returns
    /// curShip, which callers treat as no move.
    /// </summary>
    private WarShipInfo GetNextShipInfo(WarShipInfo curShip, WarShipInfo comShip) {
        int index = warShipInfos_.IndexOf(curShip);
        int comIndex = warShipInfos_.IndexOf(comShip);
        for (int i = 0; i < warShipInfos_.Count; i++) {
            ++index;
            if (index >= warShipInfos_.Count) {
                index -= warShipInfos_.Count;
            }
            if (index == comIndex) {
                continue;
            }
            WarShipInfo warShipInfo = warShipInfos_[index];
            return warShipInfo;
        }
        return curShip;
    }

    /// <summary>
    /// Backward mirror of GetNextShipInfo. An index below zero wraps by adding Count, so -1 with 4
    /// ships becomes 3.
    /// </summary>
    private WarShipInfo GetPreShipInfo(WarShipInfo curShip, WarShipInfo comShip) {
        int index = warShipInfos_.IndexOf(curShip);
        int comIndex = warShipInfos_.IndexOf(comShip);
        for (int i = 0; i < warShipInfos_.Count; i++) {
            --index;
            if (index < 0) {
                index = warShipInfos_.Count + index;
            }
            if (index == comIndex) {
                continue;
            }
            WarShipInfo warShipInfo = warShipInfos_[index];
            return warShipInfo;
        }
        return curShip;
    }

    /// <summary>
    /// Builds one dot per ship and colors the dot at curIndex. Example: 4 ships with curIndex 1
    /// give "." + "[hex].[-]" + "..". A curIndex of -1 colors none.
    /// </summary>
    public void SetLeftShipPoint(int curIndex, int total){
        string name = string.Empty;
        for (int i = 0; i < total; i++) {
            if (curIndex == i) {
                name += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(leftShipSelectColor));
            } else {
                name += ".";
            }
        }
        leftShipPointLabel.text = name;
    }

    /// <summary>
    /// Same dot row for the right side, using its own color and label.
    /// </summary>
    public void SetRightShipPoint(int curIndex, int total){
        string name = string.Empty;
        for (int i = 0; i < total; i++) {
            if (curIndex == i) {
                name += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(rightShipSelectColor));
            } else {
                name += ".";
            }
        }
        rightShipPointLabel.text = name;
    }

    /// <summary>
    /// Ships are found again by list position, so a refresh that reorders the list picks other
    /// ships, and one that loses a shown position is skipped.
    /// </summary>
    private void RefreshData() {
        if (warShipInfos_ == null) {
            return;
        }

        int index1 = warShipInfos_.IndexOf(leftShipInfo_);
        List<WarShipInfo> newInfos = WarShipManager.GetInstance().GetWarShipInfo();
        // Both positions are taken from the old list. Each is checked against the new list's
        // length before being used to index it.
        if (newInfos == null || index1 < 0 || index1 >= newInfos.Count) {
            return;
        }
        if (rightShipInfo_ == null) {
            warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
            leftShipInfo_ = warShipInfos_[index1];
            leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
        } else {
            int index2 = warShipInfos_.IndexOf(rightShipInfo_);
            if (index2 < 0 || index2 >= newInfos.Count) {
                return;
            }

            warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
            leftShipInfo_ = warShipInfos_[index1];
            leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
            rightShipInfo_ = warShipInfos_[index2];
            rightLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(rightShipInfo_);
        }
        // leftChanLevelConfig_ is the value stored by the last SetLeftShipDetail change view, not
        // one recomputed for the new left config.
        leftChangePropView.Refresh(leftLevelConfig_, leftChanLevelConfig_);
    }

    private void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
    }

    /// <summary>
    /// Shows a tip at the clicked object's position, in 14-point text, with the description of the
    /// knapsack item of type BuildMater1.
    /// </summary>
    public void DisassimbleDesc(GameObject go){
        KnapsackItem knapsackItem = KnapsackManager.GetInstance().Get(KnapsackType.BuildMater1);
        KnapsackItemHelper knapsackItemhelper = KnapsackItemHelper.Create(knapsackItem);
        string text = knapsackItemhelper.GetDesc();
        int fontSize = 14;
        LightTipController.Create(text, fontSize, go.transform.position);
    }
    
}
