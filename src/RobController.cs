/*
 * Runs the rob panel. It shows the player's own rob data and one enemy candidate, sends socket
 * requests to search for an enemy, rob it or buy a speedup, and switches widget visibility through
 * a small state machine. ActiveTab and OnResume call StartTab, which enters fetchNet and asks
 * RobManager to pull data. The callback, OnFetchRobInfo, lets RefreshLocalInfo pick noTime,
 * noCandidate or hasCandidate, and SetIsRobEnemy then restores a candidate searched under 120
 * seconds ago. Each frame, Update refreshes the shield and count texts, drops the candidate after
 * 120 seconds and leaves noTime once robbing is permitted. A successful rob loads a battle scene
 * built from the server log.
 */
using UnityEngine;
using System;

using MiniJson;
public class RobController : TabItemController
{
    public RobPlayerView myRobPlayerView_;
    public RobEnemyView enemyRobPlayerView_;
    public UnityEngine.Transform rankListBtnTrans_;
    public UnityEngine.Transform queryBtnLabelTrans_;
    public UnityEngine.Transform queryFeeLabelTrans_;
    public UnityEngine.Transform robBtnLabelTrans_;
    public UnityEngine.Transform robBtnLabelGreyTrans_;
    public UnityEngine.Transform robBtnTimeLabelTrans_;
    public UnityEngine.Transform robSpeedupLabelTrans_;
    public UnityEngine.Transform rankLabelTrans;
    public UnityEngine.Transform rankTrans;
    public WidgetsSequence rankSeq;
    public UnityEngine.Transform robFameLabelTrans;
    public GameObject robSpeedupObj_;
    public GameObject robObj_;
    public GameObject cannotRobObj_;
    public GameObject enemyDetailBG;
    public UILabel noEenemyLabel;
    public UnityEngine.Transform remainCountLabel_;
    public GameObject enemyInfoBar_;
    public GameObject[] robInfoSimpleObjects_;
    public GameObject preRobInfoSimpleItem_;
    public GameObject preRobInfoItem_;
    public GameObject propInfoBar_;
    public GameObject nullIcon_;
    public GameObject myDataObj_;
    public LanguageBasicTextPair moreInfoTxt_;
    public UILabel lbRobShield_;
    public GameObject robShieldObj_;
    public GameObject robShieldBtnObj_;
    /// <summary>
    /// Position of remainCountLabel_ captured in Init; hasCandidate puts the label back here after
    /// RefreshNoEemenyInfo has moved it to noEenemyPos.
    /// </summary>
    private Vector3 enemyLabelPos_;
    private RobEnemyInfo enemyRobPlayerInfo_;
    private RobPlayerInfo myRobPlayerInfo_;
    /// <summary>
    /// Game time of the last enemy search. It is compared with the current time to expire the
    /// candidate after 120 seconds, and it is also stored in RobManager so a reopened tab can
    /// resume the same candidate.
    /// </summary>
    private long lastQueryTime_;
    private RobTabController robTabPanel_;
    /// <summary>
    /// SetState ignores a request equal to this value, which is why StartTab resets it to start
    /// before entering fetchNet.
    /// </summary>
    public RobState state_;
    private bool isPermitRob_ = true;
    /// <summary>
    /// Resources path of the prefab that Create instantiates; the prefab must carry a RobController
    /// component or Create fails on the null result.
    /// </summary>
    private static string ROB_PATH = "GUI/Warfare/Pirate/RobPanel";
    /// <summary>
    /// Hours, minutes and seconds as two-digit fields; e.g. 3725 seconds of shield shows 01:02:05.
    /// </summary>
    private static string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
    /// <summary>
    /// Instantiates the prefab and runs Init on its controller. Init fetches nothing; fetching
    /// starts only when ActiveTab or OnResume runs StartTab.
    /// </summary>
    public static RobController Create(RobTabController robTabPanel)
    {
        GameObject cObj = GameObject.Instantiate(UnityEngine.Resources.Load(ROB_PATH)) as GameObject;
        RobController controller = cObj.GetComponent<RobController>();
        controller.Init(robTabPanel);
        return controller;
    }
    /// <summary>
    /// Looks up a localized string by key and writes it to the label under the given transform.
    /// </summary>
    void SetLabelText(string key, Transform label)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(key), label);
    }

    /// <summary>
    /// Caches the label position, fills the static localized texts and starts in the empty look
    /// (null icon shown, no enemy detail) before any server data arrives.
    /// </summary>
    void Init(RobTabController robTabPanel)
    {
        robTabPanel_ = robTabPanel;
        enemyRobPlayerInfo_ = null;
        myRobPlayerInfo_ = null;
        enemyLabelPos_ = remainCountLabel_.localPosition;
        
        SetLabelText("rob_rank_List_name", rankListBtnTrans_);
        SetLabelText("rob_query_btn_name", queryBtnLabelTrans_);
        SetLabelText("rob_btn_name", robBtnLabelTrans_);
        SetLabelText("rob_btn_name", robBtnLabelGreyTrans_);
        SetLabelText("dialog_rob_speedup_btn", robSpeedupLabelTrans_);
        SetLabelText("rob_shield_label", shieldValue.gameObject.transform);
        noEenemyLabel.text = LanguageManager.GetInstance().GetText("rob_no_enemy");

        propInfoBar_.SetActive(false);
        noEenemyLabel.gameObject.SetActive(false);
        nullIcon_.SetActive(true);
        enemyDetailBG.SetActive(false);
        // Fills the defend log bar from whatever RobManager already holds, so the bar shows data
        // before the fetch completes.
        robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetDefendRobLogInfoList(),robInfoSimpleObjects_);
        moreInfoTxt_.Refresh();
    }
    /// <summary>
    /// Restores a candidate kept in RobManager when the tab reopens. It does nothing once a rob is
    /// marked over. Otherwise it needs a stored candidate searched under 120 seconds ago; e.g. last
    /// search at 1000 and now 1090 gives cTime 90. That candidate is then re-registered, shown, and
    /// the state moves to hasCandidate.
    /// </summary>
    public void SetIsRobEnemy()
    {
        if (RobManager.GetInstance().GetIsRobOver())
        {
            BJDebug.Log("--------------------");
            return;
        }
        BJDebug.Log("show-----------------");
        lastQueryTime_ = RobManager.GetInstance().GetRobLastTime();
        long cTime = GameManager.GetInstance().GetCurrentTime() - lastQueryTime_;
        enemyRobPlayerInfo_ = RobManager.GetInstance().GetRobEnemyInfo();
        
        if (cTime < 120 && enemyRobPlayerInfo_ != null)
        {
            RobManager.GetInstance().AddEnemyInfo(enemyRobPlayerInfo_);
            RobManager.GetInstance().AddRobEnemyInfo(enemyRobPlayerInfo_);
            enemyRobPlayerView_.SetIsRob(true);
            enemyRobPlayerView_.RefreshContent(enemyRobPlayerInfo_);

            SetState(RobState.hasCandidate);
        }
    }
    /// <summary>
    /// Activates the object before base.ActiveTab and hides own data until RefreshLocalInfo shows
    /// it again, then restarts the fetch cycle.
    /// </summary>
    public override void ActiveTab()
    {
        gameObject.SetActive(true);
        base.ActiveTab();

        myDataObj_.SetActive(false);
        StartTab();
    }
    public override void InActiveTab()
    {   
        base.InActiveTab();

        // Clears the previous-enemy list that OnRequest sends as preGpIds.
        RobManager.GetInstance().ClearPreEnemies();
        gameObject.SetActive(false);
    }

    public override void End()
    {
        HideAnimation();
    }
    public void HideAnimation()
    {
    }

    /// <summary>
    /// Switches widget visibility for the new state and records it; a repeat of the current state
    /// does nothing. Entering fetchNet only starts the request and leaves the widgets as they were.
    /// state_ is stored only after the switch runs.
    /// </summary>
    public void SetState(RobState state)
    {
        if (state_ == state)
        {
            return;
        }
        switch (state)
        {
            case RobState.fetchNet:
                OnRequestFetchRobInfo();
                break;
            // No enemy: hides the rob button and enemy details, shows the disabled button and
            // clears the countdown text.
            case RobState.noCandidate:
                propInfoBar_.SetActive(false);
                noEenemyLabel.gameObject.SetActive(false);
                robSpeedupObj_.SetActive(false);
                robObj_.SetActive(false);
                cannotRobObj_.SetActive(true);
                NGUIUtility.SetLabelText(string.Empty,robBtnTimeLabelTrans_);
                nullIcon_.SetActive(true);
                enemyDetailBG.SetActive(false);
                break;
            // Moves the remaining-count label back to its Init position and shows the enemy
            // details with the active rob button.
            case RobState.hasCandidate:
                remainCountLabel_.localPosition = enemyLabelPos_;
                propInfoBar_.SetActive(true);
                noEenemyLabel.gameObject.SetActive(false);
                robSpeedupObj_.SetActive(false);
                robObj_.SetActive(true);
                cannotRobObj_.SetActive(false);
                nullIcon_.SetActive(false);
                enemyDetailBG.SetActive(true);
                break;
            // Out of attempts: shows the speedup button and the no-enemy label over the detail
            // background, with the disabled rob button.
            case RobState.noTime:
                propInfoBar_.SetActive(false);
                noEenemyLabel.gameObject.SetActive(true);
                robSpeedupObj_.SetActive(true);
                robObj_.SetActive(false);
                cannotRobObj_.SetActive(true);
                nullIcon_.SetActive(false);
                enemyDetailBG.SetActive(true);
                break;
        }
        state_ = state;
    }
    /// <summary>
    /// Where RefreshNoEemenyInfo places remainCountLabel_.
    /// </summary>
    public Vector3 noEenemyPos;
    /// <summary>
    /// Moves the remaining-count label and fills the rank and fame labels with the no-times text,
    /// then refreshes rankSeq after the texts change.
    /// </summary>
    void RefreshNoEemenyInfo()
    {
        remainCountLabel_.localPosition = noEenemyPos;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_rob_name"), rankLabelTrans);
        String text = LanguageManager.GetInstance().GetText("rank_rob_no_times");
        NGUIUtility.SetLabelText(text, rankTrans);

        // The fame label's localized format receives the same no-times text as its argument.
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("rank_rob_fame_name"), text), robFameLabelTrans);

        rankSeq.Refresh();
    }
    /// <summary>
    /// Reloads own rob data from RobManager into myRobPlayerView_ and updates the search fee. It
    /// then picks the state: noTime when RobManager forbids robbing, otherwise noCandidate or
    /// hasCandidate depending on whether an enemy is held. It returns early when myDataObj_ is
    /// null.
    /// </summary>
    void RefreshLocalInfo()
    {
        if (myDataObj_ == null)
        {
            return;
        }
        myDataObj_.SetActive(true);

        myRobPlayerInfo_ = RobManager.GetInstance().GetMyRobPlayerInfo();
        myRobPlayerInfo_.RefreshMySelf();
        myRobPlayerView_.SetIsMine(true);
        myRobPlayerView_.SetIsRob(true);
        myRobPlayerView_.RefreshContent(myRobPlayerInfo_);

        BJDebug.Log(enemyRobPlayerInfo_ + " <<<<<<<<<<< myRobPlayerInfo_ .GetName()");


        // The fee depends on the player's search count; OnRequest checks the player's coins
        // against the same value.
        NGUIUtility.SetLabelText((GlobalConfigManager.GetCoinNumOfPillageSearch(myRobPlayerInfo_.GetSearchCount())).ToString(), queryFeeLabelTrans_);

        if (!RobManager.GetInstance().IsPermitRob())
        {
            SetState(RobState.noTime);
            // noTime and noCandidate both fill the rank texts with the no-times message.
            RefreshNoEemenyInfo();
        }
        else if (enemyRobPlayerInfo_ == null)
        {
            SetState(RobState.noCandidate);
            RefreshNoEemenyInfo();
        }
        else
        {
            SetState(RobState.hasCandidate);
        }

        robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetDefendRobLogInfoList(),robInfoSimpleObjects_);
    }

    /// <summary>
    /// Asks RobManager to pull the player's rob data, with OnFetchRobInfo as the callback.
    /// </summary>
    void OnRequestFetchRobInfo()
    {
        RobManager.GetInstance().PullLocalInfo(this, new CSharpEventCallback(new SystemDelegate.VoidDelegate(OnFetchRobInfo)));
    }
    
    /// <summary>
    /// The order matters. RefreshLocalInfo first picks the state from the enemy currently held.
    /// SetIsRobEnemy may then replace that with a still-fresh candidate and switch to hasCandidate.
    /// </summary>
    public void OnFetchRobInfo()
    {
        robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetDefendRobLogInfoList(),robInfoSimpleObjects_);
		RefreshLocalInfo();
		SetIsRobEnemy();
    }
    /// <summary>
    /// Runs every frame. It refreshes the shield countdown and the remaining-count text, then
    /// advances the states that depend on time.
    /// </summary>
    public void Update()
    {	
        ShieldTime();
        NGUIUtility.SetLabelText(GetUpIntro(), remainCountLabel_);
        if (state_ == RobState.hasCandidate)
        {
            // The candidate lasts 120 seconds from the last search. E.g. for a search at 500, the
            // button shows 60 at 560; past 620 the candidate is dropped and the state becomes
            // noCandidate.
            long cTime = GameManager.GetInstance().GetCurrentTime() - lastQueryTime_;
            
            if (cTime > 120)
            {
                enemyRobPlayerInfo_ = null;
                SetState(RobState.noCandidate);
            }
            else
            {
                NGUIUtility.SetLabelText((120-cTime).ToString(), robBtnTimeLabelTrans_);
            }
        }
        else if (state_ == RobState.noTime)
        {
            // Leaves noTime as soon as RobManager permits robbing again.
            if (RobManager.GetInstance().IsPermitRob())
            {
                SetState(RobState.noCandidate);
            }
        }
    }
	
	/// <summary>
	/// While the shield end time is in the future, shows the remaining time and hides the shield
	/// button; otherwise shows the button instead. Only the hours, minutes and seconds parts of the
	/// span are formatted.
	/// </summary>
	public void ShieldTime() {
		
		long shield_surplus = PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime ();
		
		if(shield_surplus > 0) {
            robShieldObj_.SetActive(true);
            robShieldBtnObj_.SetActive(false);

            TimeSpan ts = TimeSpan.FromSeconds(shield_surplus);
            string shieldText = string.Format(SHIELD_TIME_FORMAT, ts.Hours, ts.Minutes , ts.Seconds);
            string tshieldText = string.Format (LanguageManager.GetInstance().GetText("light_tip_fame_name"), shieldText);
			lbRobShield_.text = tshieldText;
		} else {
            robShieldObj_.SetActive(false);
            robShieldBtnObj_.SetActive(true);
		}
	}

    /// <summary>
    /// True when the knapsack holds at least one bronze, silver or gold shield item; a null item
    /// counts as none.
    /// </summary>
    bool HasRobShields()
    {
        KnapsackType[] shieldTypes = new KnapsackType[] { KnapsackType.BronzeShield, KnapsackType.SilverShield, KnapsackType.GoldShield };

        foreach(KnapsackType shieldType in shieldTypes){

            KnapsackItem item = KnapsackManager.GetInstance().Get(shieldType);
            if ( item != null && item.GetNum() >0)
            {
                return true;
            }
        }
        return false;
    }
    public GameObject preShieldPanel;
    public UILabel shieldValue;
    /// <summary>
    /// Opens the shield panel when any shield item is owned, otherwise shows a tip that none is in
    /// the bag.
    /// </summary>
    void OnUseShield()
    {
        if (HasRobShields())
        {
            UIRootComponent.Create(preShieldPanel);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_no_in_bag.ToString()));
        }
    }

    /// <summary>
    /// Builds the text for remainCountLabel_. Outside noTime it shows the remaining count, and adds
    /// the recovery countdown only while the player's available count is below MaxTimesOfPillage.
    /// In noTime it shows just the countdown. The countdown is recover time minus now, formatted by
    /// TimeSpan.ToString; e.g. 90 seconds gives 00:01:30.
    /// </summary>
    string GetUpIntro()
    {
        String text = GetRemainCountText();
        TimeSpan ts = TimeSpan.FromSeconds(RobManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime());
        String recoverText = LanguageManager.GetInstance().GetText("rob_next_time_name");
        recoverText = String.Format(recoverText, ts.ToString());

        if (state_ != RobState.noTime)
        {
            string unionText;
            if (PlayerInfo.GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
            {
                unionText = text; 
            }
            else
            {
                unionText = text + ", " + recoverText;
            }
            return unionText;
        }
        return recoverText;

    }

    /// <summary>
    /// start is never shown; it lets StartTab force SetState to run the fetchNet branch even when
    /// the panel is already in fetchNet.
    /// </summary>
    public enum RobState
    {
        start,
        fetchNet,
        noCandidate,
        hasCandidate,
        noTime,

    }

    public void OnQueryEnemy()
    {
        OnRequest(gameObject);
    }
    /// <summary>
    /// Sends the enemy search. It is ignored in noTime and refused with a tip when coins are below
    /// the search fee. It needs myRobPlayerInfo_, which RefreshLocalInfo sets. The request carries
    /// the player's id and the previous enemies as preGpIds; the reply goes to OnRequestQueryEnemy
    /// or OnFailQueryEnemy.
    /// </summary>
    public void OnRequest(GameObject go)
    {
        if (state_ == RobState.noTime)
        {
            return;
        }
        if (PlayerInfo.GetInstance().GetCoin() < GlobalConfigManager.GetCoinNumOfPillageSearch(myRobPlayerInfo_.GetSearchCount()))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_QUERY_ROB_ENEMY, new SystemDelegate.NetDelegate(OnRequestQueryEnemy), new SystemDelegate.NetDelegate(OnFailQueryEnemy));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("preGpIds", RobManager.GetInstance().GetPreEnemiesJson());
        SocketManager.GetInstance().Send(cmd);
    }
	
    /// <summary>
    /// Builds the candidate from the reply's player object, registers it with RobManager through
    /// both add calls and shows it. It also applies the currency change and stores the new search
    /// count. The 120-second window starts by recording the search time both here and in
    /// RobManager.
    /// </summary>
    void OnRequestQueryEnemy(JsonValue json)
    {
        enemyRobPlayerInfo_ = new RobEnemyInfo();
        enemyRobPlayerInfo_.InitEnemy(json.Get("player"));

        RobManager.GetInstance().AddEnemyInfo(enemyRobPlayerInfo_);
        RobManager.GetInstance().AddRobEnemyInfo(enemyRobPlayerInfo_);

        enemyRobPlayerView_.SetIsRob(true);
        enemyRobPlayerView_.RefreshContent(enemyRobPlayerInfo_);

        NetUtility.ProcessCurrency(json, true);
        int searchCount = json.Get("searchCount").GetInt();
        myRobPlayerInfo_.SetSearchCount(searchCount);

        lastQueryTime_ = GameManager.GetInstance().GetCurrentTime();
        RobManager.GetInstance().SetRobLastTime(lastQueryTime_);
        // RefreshLocalInfo runs after the state change so the fee label picks up the new search
        // count. It keeps hasCandidate because an enemy is now held, unless robbing is no longer
        // permitted.
        SetState(RobState.hasCandidate);
        RefreshLocalInfo();
    }
    /// <summary>
    /// Shows a not-found tip for that status, then lets OnNetNoPermitRob handle running out of
    /// attempts.
    /// </summary>
    void OnFailQueryEnemy(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == NetStatusCode.UNFOUND_PILLAGE_ENEMY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_no_found_enemy"));
        }
        OnNetNoPermitRob(statusCode);
    }
    /// <summary>
    /// On the no-available-count status, zeroes the local count and refreshes, so RefreshLocalInfo
    /// re-evaluates permission and may switch to noTime.
    /// </summary>
    public void OnNetNoPermitRob(int statusCode)
    {
        if (statusCode == NetStatusCode.NO_ENOUGH_AVAILABLE_ROB_COUNT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_count"));
            
            PlayerInfo.GetInstance().SetRobAvailableCount(0);
            RefreshLocalInfo();
        }
    }
    /// <summary>
    /// Guards the rob request. It is ignored while a scene is loading and blocked when coins are
    /// full. When coins are within FullCoinDiff of full, a confirmation comes first. If the
    /// player's own shield is still active, a second confirmation warns before OnRequestRob, since
    /// a successful rob resets the shield.
    /// </summary>
    public void OnRob()
    {
        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            return;
        }
        if (PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
            return;
        }
        if (PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.FullCoinDiff))
        {
            UIConfirmController.CreateWithText(delegate(GameObject go) {
                if (GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime())
                {
                    UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnRequestRob), null, LanguageManager.GetInstance().GetText("dialog_rob_shield_finish"));
                }
                else
                {
                    OnRequestRob(gameObject);
                }
            }, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
            return;
        }
        if (GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime())
        {
            UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate (OnRequestRob), null, LanguageManager.GetInstance().GetText("dialog_rob_shield_finish"));
        }else
        {
             OnRequestRob(gameObject);
        }
        
    }
    /// <summary>
    /// Sends the rob for the held candidate with its user and area ids. Nothing is sent if the
    /// candidate has already expired to null. Replies go to OnRobSuccess or OnRobFail.
    /// </summary>
    public void OnRequestRob(GameObject go)
    {
        if (enemyRobPlayerInfo_ == null)
        {
            return;
        }
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ROB, new SystemDelegate.NetDelegate(OnRobSuccess), new SystemDelegate.NetDelegate(OnRobFail));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("targetGpId", enemyRobPlayerInfo_.GetUserId());
        cmd.AddField("targetAreaId", enemyRobPlayerInfo_.GetAreaId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Applies the result locally: available count, recovery time and robbed coin. It then clears
    /// previous enemies and marks the rob over, so SetIsRobEnemy will not restore this candidate
    /// later.
    /// </summary>
    void OnRobSuccess(JsonValue json)
    {
        int lossCoinX = json.Get("addCoin").GetInt();
        RobManager.GetInstance().SetAvailableCount(json.Get("availableCount").GetInt());
        RobManager.GetInstance().SetRecoverTime(json.Get("recoverTime").GetLong());
        RobPlayerInfo myPlayerInfo = RobManager.GetInstance().GetMyRobPlayerInfo();
        myPlayerInfo.AddRobCoin(lossCoinX);
        RobManager.GetInstance().ClearPreEnemies();
        RobManager.GetInstance().SetIsRobOver(true);

        // createdAt and lossCoin are added to the reply before currency processing and before the
        // log is wrapped into battle data.
        json.Add("createdAt", GameManager.GetInstance().GetCurrentTime());
        json.Add("lossCoin", lossCoinX);

        JsonValue preReward = JsonValue.Array();
        RewardInfo rewardInfo = NetUtility.ProcessCurrency(json);

        // The session page is set to Rob only while no guide is running.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Rob);
        }

        PlayerInfo.GetInstance().ResetShieldTime();

        // Pending socket tasks are dropped before the battle scene loads.
        SocketManager.GetInstance().ClearAllTasks();

        // The log is wrapped into battle data, the processed reward is appended, and the scene id
        // inside it picks which battle scene to load.
        JsonValue battleJson = BattleArenaController.Wrap(json.Get("log"), 0);
        battleJson.Get("reward").Add(rewardInfo.ToJson());
        string sceneName = BattleSceneFactory.GetSceneName(battleJson.Get("battleInfo").Get("scene").GetInt());
        BattleScene battleScene = new BattleScene(battleJson, sceneName);
        HTSceneManager.GetInstance().LoadScene(battleScene);

    }
    /// <summary>
    /// Shows a tip for a shielded target or for status 1033, then handles the out-of-attempts case
    /// through OnNetNoPermitRob.
    /// </summary>
    void OnRobFail(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == NetStatusCode.SHIELD_OF_PILLAGE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_in_shield"));
        }
        else if (statusCode == 1033)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_online_enemy"));
        }
        OnNetNoPermitRob(statusCode);
    }

    /// <summary>
    /// Restarts the fetch cycle on resume, the same way ActiveTab does.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        StartTab();
    }

    /// <summary>
    /// Resetting to start first makes SetState(fetchNet) always issue a fresh fetch, even when the
    /// last state was fetchNet.
    /// </summary>
    void StartTab()
    {
        state_ = RobState.start;
        SetState(RobState.fetchNet);
    }
    public void OnRank()
    {
        
        RobRankListController.CreateRobRankList(robTabPanel_.preRankList);
    }
    public void OnMoreInfo()
    {
        RobInfoListController.Create(robTabPanel_.preRobInfoItem, RobLogType.defend);
    }

    /// <summary>
    /// Works only in noTime. The fee depends on how many speedups the player has bought; if money
    /// is enough, a confirmation with the fee in its text leads to OnRequestSpeedupRob.
    /// </summary>
    public void OnSpeedUpRob()
    {
        if (state_ != RobState.noTime)
        {
            return;
        }
        int speedUpFee = GlobalConfigManager.GetSpeedUpOfPillageDiamond(PlayerInfo.GetInstance().GetSpeedUpOfPillageCount());
        if (!PlayerInfo.GetInstance().IsMoneyEnough(speedUpFee))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
        string text = LanguageManager.GetInstance().GetText("dialog_rob_speedup_confirm");
        text = String.Format(text, speedUpFee);
        UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnRequestSpeedupRob), null, text);
    }
    public void OnRequestSpeedupRob(GameObject go)
    {
        BJDebug.Log("request spped up");
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ROB_SPEEDUP, new SystemDelegate.NetDelegate(OnSpeedupRobSuccess), new SystemDelegate.NetDelegate(OnSpeedupRobFail));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// Applies the new available count and recovery time and refreshes, which re-evaluates
    /// permission. It then raises the speedup count, so the next fee is computed from the new
    /// count.
    /// </summary>
    void OnSpeedupRobSuccess(JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        RobManager.GetInstance().SetAvailableCount(json.Get("availableCount").GetInt());
        RobManager.GetInstance().SetRecoverTime(json.Get("recoverTime").GetLong());
        RefreshLocalInfo();
        PlayerInfo.GetInstance().IncSpeedUpOfPillageCount();
    }
    void OnSpeedupRobFail(JsonValue json)
    {
        // Every failure is reported as not enough money.
        WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
    }

    /// <summary>
    /// Formats the guard line for the current candidate with the guard's name, level and win count;
    /// returns empty when there is no candidate or it has no guard.
    /// </summary>
    public string OnGetGuardStr()
    {
        if (enemyRobPlayerInfo_ !=null)
        {
            if (enemyRobPlayerInfo_.IsGuard())
            {
                String text = LanguageManager.GetInstance().GetText("dialog_rob_show_guard");
                string name = NameIconHelper.GetInstance().GetName(enemyRobPlayerInfo_.GetGuardName(), enemyRobPlayerInfo_.GetGuardNobility());
                text = String.Format(text, name, enemyRobPlayerInfo_.GetGuardLevel(), enemyRobPlayerInfo_.GetGuardWinCount());
                return text;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Inserts RobManager's available count into the localized remaining-count format.
    /// </summary>
    string GetRemainCountText()
    {
        String text = LanguageManager.GetInstance().GetText("rob_remain_count_intro");
        int count = RobManager.GetInstance().GetAvailableCount();
        text = String.Format(text, count.ToString());

        return text;
    }

}
