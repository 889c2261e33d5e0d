/*
 * Drives one row of the rob log: it fills labels, colors and an optional star prefab from a
 * RobLogInfo, and turns the row's buttons into replay, visit and revenge actions. Revenge runs as
 * a chain of socket commands. An info request opens RobRevenageController, whose callback checks
 * shield time and the remaining rob count, may buy a speed-up, and then sends the revenge request;
 * its success loads the battle scene. Init sets robLogInfo_ and robLogType_, and every handler
 * reads them, so Init must run before any button is used. One handler maps server failure codes
 * from both requests to tips.
 */
using UnityEngine;

public class RobInfoItemController : MonoBehaviour
{
    public Color failColor;
    public Color winColor;
    public ImageWordsShift wordsShift;
    public RobLogView robLogView;
    public UILabel resultLabel;
    public GameObject resultStarPoint;
    public UILabel replayBtnLabel;
    public GameObject replayBtnObj;
    public UILabel revenageBtnLabel;
    public GameObject revenageBtnObj;
    public UILabel timeLabel;
    public UILabel titleLabel;
    public LanguageFriendSocialTextPair peepLabel_;
    public GameObject vistObj;

    private RobLogInfo robLogInfo_;
    private RobLogType robLogType_;

    /// <summary>
    /// Command ids passed to SocketNetCommand. The info and revenge commands carry the same five
    /// fields; the speed-up command carries only the player id.
    /// </summary>
    private const short REVENGE_INFO_COMMAND = 21913;
    private const short SPEED_UP_ROB_COMMAND = 21906;
    private const short REVENGE_ROB_COMMAND = 21902;

    /// <summary>
    /// Status codes recognised by OnRevenageFail; any other code falls through with no tip.
    /// </summary>
    private const int STATUS_ROB_IN_SHIELD = 1032;
    private const int STATUS_ROB_TOO_FAST_PVP = 1033;
    private const int STATUS_ROB_NO_AVAILABLE_COUNT = 1040;
    private const int STATUS_ROB_HAS_REVENAGE = 1051;

    /// <summary>
    /// Clones the prefab under parent and moves it to z = -1 in local space. The clone must carry a
    /// RobInfoItemController, which Init then fills.
    /// </summary>
    public static RobInfoItemController Create( GameObject preItemObj, RobLogInfo robLogInfo,
                                                GameObject parent, RobLogType defaultType)
    {
        GameObject itemObj = ( GameObject)Instantiate( preItemObj);
        NGUIUtility.SetParent( itemObj, parent);

        Vector3 localPos = itemObj.transform.localPosition;
        // Only z is overwritten, so x and y keep whatever they are after parenting.
        localPos.z = -1;
        itemObj.transform.localPosition = localPos;

        RobInfoItemController controller = itemObj.GetComponent<RobInfoItemController>();

        controller.Init( robLogInfo, defaultType);
        return controller;
    }

    /// <summary>
    /// Called by Create, and also directly by RobInfoListController for each row its scroller
    /// supplies. The log and tab type are stored before RefreshContent reads them.
    /// </summary>
    public void Init( RobLogInfo robLogInfo, RobLogType defaultType)
    {
        robLogInfo_ = robLogInfo;
        robLogType_ = defaultType;
        RefreshContent();

        peepLabel_.Refresh();
    }

    public void OnReplay()
    {
        LogReplayHelper helper = new LogReplayHelper( robLogInfo_, true);

        helper.OnReplay();
    }

    /// <summary>
    /// The visit is refused with a tip when the enemy's area differs from the player's last area.
    /// Outside a guide, a RobInfoStepsPage for the current tab is registered before the
    /// system-account check, so it is set even when that check then stops the visit.
    /// </summary>
    public void OnPeep()
    {
        if ( robLogInfo_.GetEnemy().GetAreaId() != SessionManager.GetInstance().GetLastAreaId())
        {
            WeakTipController.Create( LanguageManager.GetInstance().GetText("visit_deny"));
            return;
        }

        if ( !GuideManager.GetInstance().IsWorking())
        {
            RobInfoStepsPage task = new RobInfoStepsPage( robLogType_);
            SessionManager.GetInstance().SetStepsPage( task);
        }
            
        if ( robLogInfo_.GetEnemy().IsSysAccount())
        {
            WeakTipController.Create( LanguageManager.GetInstance().GetText( LanguageFriendSocialKey.friend_social_log_system_enemy.ToString()));
            return;
        }

        // Both branches end in FetchFriendData for the enemy; the first waits until the friend
        // list has loaded, through LoadFriendsSuccess.
        if ( !FriendManager.GetInstance().IsLoadFriendData())
        {
            FriendFetchHelper.LoadFriends( this, LoadFriendsSuccess);
        }
        else
        {
            FriendManager.GetInstance().FetchFriendData( robLogInfo_.GetEnemy().GetUserId());
        }
    }

    void LoadFriendsSuccess()
    {
        FriendManager.GetInstance().FetchFriendData( robLogInfo_.GetEnemy().GetUserId());
    }
        
    /// <summary>
    /// First revenge step: asks the server for target info with the same fields as the final
    /// revenge request. Success opens the revenge dialog; failure goes to the shared
    /// OnRevenageFail.
    /// </summary>
    public void OnRevenageClick()
    {
        BJDebug.Log( "OnRevenageClick");
        var cmd = new SocketNetCommand( this, REVENGE_INFO_COMMAND, OnRequestSuccess, OnRevenageFail);
        cmd.AddField( "gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField( "targetGpId", robLogInfo_.GetEnemy().GetUserId());
        cmd.AddField( "targetAreaId", robLogInfo_.GetEnemy().GetAreaId());
        // isRevenge is sent as 1, and logId ties the request to this log entry.
        cmd.AddField( "isRevenge", 1);
        cmd.AddField( "logId", robLogInfo_.GetId());
         BJDebug.Log( "enemy id is " + robLogInfo_.GetEnemy().GetUserId());
        SocketManager.GetInstance().Send( cmd);
    }

    public void OnRequestSuccess( MiniJson.JsonValue json)
    { 
        BJDebug.Log( "get OnRequestSuccess");
        // OnRevenage is handed to the revenge dialog as the callback that continues the chain.
        RobRevenageController.Create( json, OnRevenage);
    }

    public void OnRevenage()
    {
        // Ignored while a scene is loading. If the player's shield time is still ahead of the
        // current time, a confirm dialog warns about losing the shield and continues through
        // OnCheckRevenageRob as its callback. Otherwise the check runs at once with this
        // gameObject as its argument.
        if ( HTSceneManager.GetInstance().IsLoadingScene()) return;

        if ( GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime())
        {
            UIConfirmController.CreateWithText( OnCheckRevenageRob, null, LanguageManager.GetInstance().GetText( "dialog_rob_shield_finish"));
        }
        else
        {
            OnCheckRevenageRob( gameObject);   
        }
    }

    public void OnCheckRevenageRob( GameObject go)
    {
        // When RobManager permits no rob, the player is offered a paid speed-up. Its diamond price
        // comes from the number of speed-ups already bought and is formatted into the localized
        // text.
        if ( !RobManager.GetInstance().IsPermitRob())
        {
            string tmpStr = LanguageManager.GetInstance().GetText( "dialog_rob_revenage_no_time");
            int price = GlobalConfigManager.GetSpeedUpOfPillageDiamond( PlayerInfo.GetInstance().GetSpeedUpOfPillageCount());
            tmpStr = string.Format( tmpStr, price);
            UIConfirmController.CreateWithText( OnSpeedUpForRevenage, null, tmpStr);
        }
        else 
        {
            OnRequestRevenage();
        }
    }

    public void OnSpeedUpForRevenage( GameObject go)
    {
        // The price is recomputed from the same count the dialog used. The handler stops with a
        // tip if the player cannot pay; otherwise it sends the speed-up command.
        int price = GlobalConfigManager.GetSpeedUpOfPillageDiamond( PlayerInfo.GetInstance().GetSpeedUpOfPillageCount());
        if ( !PlayerInfo.GetInstance().IsMoneyEnough( price)) 
        {
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "basic_no_enough_money"));
            return;
        }
        var cmd = new SocketNetCommand( this, SPEED_UP_ROB_COMMAND, OnSpeedupRobSuccess, OnSpeedupRobFail);
        cmd.AddField( "gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send( cmd);
    }

    void OnSpeedupRobSuccess( MiniJson.JsonValue json)
    {
        // The reply's rob count and recover time are applied before the revenge request is sent.
        // The speed-up count is raised afterwards, so the next price is looked up with the higher
        // count.
        NetUtility.ProcessCurrency( json, true);
        RobManager.GetInstance().SetAvailableCount( json.Get( "availableCount").GetInt());
        RobManager.GetInstance().SetRecoverTime( json.Get( "recoverTime").GetLong());

        OnRequestRevenage();
        PlayerInfo.GetInstance().IncSpeedUpOfPillageCount();
    }

    void OnSpeedupRobFail( MiniJson.JsonValue json)
    {
        // Every speed-up failure shows the not-enough-money tip, whatever the status code.
        WeakTipController.Create( LanguageManager.GetInstance().GetText( "basic_no_enough_money"));
    }

    /// <summary>
    /// Final revenge request, reached either directly or after a speed-up. It sends the same fields
    /// as the info request under a different command id.
    /// </summary>
    public void OnRequestRevenage()
    {
        var cmd = new SocketNetCommand( this, REVENGE_ROB_COMMAND, OnRevenageSuccess, OnRevenageFail);
        cmd.AddField( "gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField( "targetGpId", robLogInfo_.GetEnemy().GetUserId());
        cmd.AddField( "targetAreaId", robLogInfo_.GetEnemy().GetAreaId());
        cmd.AddField( "isRevenge", 1);
        cmd.AddField( "logId", robLogInfo_.GetId());
        SocketManager.GetInstance().Send( cmd);
    }

    /// <summary>
    /// Updates currency, rob count and recover time from the reply, marks this log as revenged and
    /// saves RobManager, then builds and loads the battle scene from the reply's log.
    /// </summary>
    void OnRevenageSuccess( MiniJson.JsonValue json)
    {
        BJDebug.Log( "in success");
BJDebug.LogCR( "revenage json is " + MiniJson.JsonUtility.ToString( json));
        RewardInfo rewardInfo = NetUtility.ProcessCurrency( json);

        RobManager.GetInstance().SetAvailableCount( json.Get( "availableCount").GetInt());

        RobManager.GetInstance().SetRecoverTime( json.Get( "recoverTime").GetLong());

        // createdAt is stamped on the reply json with the client's current game time.
        json.Add( "createdAt", GameManager.GetInstance().GetCurrentTime());
        robLogInfo_.SetIsRevenage( true);
        RobManager.GetInstance().Save();

        // Outside a guide, the session page is set to Rob before the battle loads.
        if ( !GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage( SessionManager.Page.Rob);
        }

        // The reward returned by ProcessCurrency is added to the wrapped scene's reward entry. The
        // scene number inside battleInfo selects the scene name.
        MiniJson.JsonValue scene = BattleArenaController.Wrap( json.Get( "log"), 0);
        scene.Get( "reward").Add( rewardInfo.ToJson());      
        string sceneName = BattleSceneFactory.GetSceneName( scene.Get("battleInfo").Get( "scene").GetInt());

        PlayerInfo.GetInstance().ResetShieldTime();
        BattleScene battleScene = new BattleScene( scene, sceneName);

        HTSceneManager.GetInstance().LoadScene( battleScene);
    }

    /// <summary>
    /// Shared by the info request and the revenge request. Each known code logs and shows its tip.
    /// No-available-count also sets the local count to 0. Has-revenged marks the log revenged,
    /// saves, and hides the button so the row cannot send the request again.
    /// </summary>
    void OnRevenageFail( MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode( json);

        if ( statusCode == STATUS_ROB_IN_SHIELD)
        {
            BJDebug.Log( LanguageManager.GetInstance().GetText( "dialog_rob_in_shield"));
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "dialog_rob_in_shield"));
        }
        else if ( statusCode == STATUS_ROB_TOO_FAST_PVP)
        {
            BJDebug.Log( LanguageManager.GetInstance().GetText( "dialog_rob_online_enemy"));
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "dialog_rob_online_enemy"));
        }
        else if ( statusCode == STATUS_ROB_NO_AVAILABLE_COUNT)
        {
            BJDebug.Log( LanguageManager.GetInstance().GetText( "dialog_rob_no_enough_count"));
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "dialog_rob_no_enough_count"));
            RobManager.GetInstance().SetAvailableCount( 0);
        }
        else if ( statusCode == STATUS_ROB_HAS_REVENAGE)
        {
            BJDebug.Log( LanguageManager.GetInstance().GetText( "rob_has_revenage_tip"));
            WeakTipController.Create( LanguageManager.GetInstance().GetText( "rob_has_revenage_tip"));
            robLogInfo_.SetIsRevenage( true);
            RobManager.GetInstance().Save();
            revenageBtnObj.SetActive( false);
        }
    }

    /// <summary>
    /// Attacks show rob success or fail and always hide the revenge button. Defences show defend
    /// success or fail and show the button only while the log is not yet revenged. IsWinForMe picks
    /// winColor or failColor.
    /// </summary>
    void RefreshContent()
    {
        robLogView.SetIsRob( false);
        robLogView.RefreshContent( robLogInfo_);

        SetLabelText( "arena_info_btn_replay", replayBtnLabel);
        SetLabelText( "rob_info_revenage_btn_name", revenageBtnLabel);

        if ( robLogInfo_.IsAttack())
        {
            if ( robLogInfo_.IsWinForMe())
            {
                resultLabel.text = LanguageManager.GetInstance().GetText( "rob_info_result_rob_success");
                NGUIUtility.SetLabelColor( winColor, resultLabel.transform);
            }
            else
            {
                resultLabel.text = LanguageManager.GetInstance().GetText( "rob_info_result_rob_fail");
                NGUIUtility.SetLabelColor( failColor, resultLabel.transform);
            }

            titleLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_target");
            revenageBtnObj.SetActive( false);
        }
        else
        {
            if ( robLogInfo_.IsWinForMe())
            {
                resultLabel.text = LanguageManager.GetInstance().GetText( "rob_info_result_defend_success");
                NGUIUtility.SetLabelColor( winColor, resultLabel.transform);
            }
            else
            {
                resultLabel.text = LanguageManager.GetInstance().GetText( "rob_info_result_defend_fail");
                NGUIUtility.SetLabelColor( failColor, resultLabel.transform);
            }
            if ( !robLogInfo_.IsRevenge())
            {
                revenageBtnObj.SetActive( true);
            }
            else
            {
                revenageBtnObj.SetActive( false);
            }

            titleLabel.text = LanguageManager.GetInstance().GetText( "dialog_defend_target");
        }

        // A star prefab is added only when IsWin is true and the star count is above zero. It is
        // loaded from Resources by the path GlobalConfig returns for that count.
        if ( robLogInfo_.IsWin() && robLogInfo_.GetStar() > 0)
        {
            BJDebug.Log( "the star is " + robLogInfo_.GetStar());
            GameObject starObj = (GameObject)Instantiate( ( GameObject)Resources.Load( GlobalConfig.GetRobStarPrefab( robLogInfo_.GetStar())));
            NGUIUtility.SetParent( starObj, resultStarPoint);
        }

        // vistObj is optional. It is hidden when the enemy is outside the player's last area, the
        // same test OnPeep refuses on, or when the enemy's user id is "robot".
        if ( vistObj != null)
        {
            if ( robLogInfo_.GetEnemy().GetAreaId() != SessionManager.GetInstance().GetLastAreaId() ||
                robLogInfo_.GetEnemy().GetUserId() == "robot")
            {
                NGUITools.SetActive( vistObj.gameObject, false);
            }
        }
            
        // Relative time text comes from the log's creation time compared with the current game
        // time.
        string timeStr = TimeUtility.GetTimeInfoText( robLogInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime());
        NGUIUtility.SetLabelText( timeStr, timeLabel.transform);
    }

    private void SetLabelText( string key, UILabel label)
    {
        label.text = LanguageManager.GetInstance().GetText( key);
    }
}
