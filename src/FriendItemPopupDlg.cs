/*
 * Drives the action popup for one friend: each button opens another dialog, sends a socket request
 * or changes scene, and most handlers hide the popup through InActive. The friend comes from
 * SetFriendInfo, and Init and SetPPState read it, so SetFriendInfo has to run first. Start binds
 * click handlers and localized labels only for buttons assigned in the inspector. Deleting goes
 * through a confirm dialog before the request is sent. A completed deletion, or one for a friend
 * already gone, is reported back through the final callback.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class FriendItemPopupDlg : MonoBehaviour
{
    public GameObject btnDriftBox;
    public GameObject btnSendPP;
    public GameObject btnSendedPP;
    public GameObject btnVisit;
    public GameObject btnSendMsg;
    public GameObject btnBattle;
    public GameObject btnFriendShop;
    public GameObject btnDeleteFriend;

    public UILabel driftBoxLabel;
    public UILabel sendPPLabel;
    public UILabel sendedPPLabel;
    public UILabel visitLabel;
    public UILabel sendMsgLabel;
    public UILabel battleLabel;
    public UILabel friendShopLabel;
    public UILabel deleteFriendLabel;

    public UISprite communionSpr;
    public UIGrid   communionGrid;

    private FriendInfo friendInfo_;
    /// <summary>
    /// Set when a fight request is sent and cleared only by FightFail, so after a successful fight
    /// any further OnBattle call on this instance returns early.
    /// </summary>
    private bool       isLockFight_;
    /// <summary>
    /// Called with the friend when a delete reply arrives, without a null check, so it must be set
    /// before a delete can be confirmed.
    /// </summary>
    private PopupDlgDelegate finalCallback_;
    /// <summary>
    /// Passed unchanged to the drift box dialog.
    /// </summary>
    private SystemDelegate.VoidDelegate refreshFriendshipPoint_;
	
    public delegate void PopupDlgDelegate(FriendInfo info);

    /// <summary>
    /// Each block runs only when its button is assigned, and then its matching label field is used
    /// without a check. Both send buttons share OnSendPP and the same text.
    /// </summary>
    void Start()
    {
        // 漂流瓶
        if (btnDriftBox != null)
        {
            UIEventListener.Get(btnDriftBox).onClick = OnDrifBox;
            driftBoxLabel.text = LanguageManager.GetInstance ().GetText (LanguageTitlesKey.friend_social_drift_title.ToString ());
        }

        // 赠送
        if (btnSendPP != null)
        {
            UIEventListener.Get(btnSendPP).onClick = OnSendPP;
            sendPPLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_send_pp");
        }

        // 赠送
        if (btnSendedPP != null)
        {
            UIEventListener.Get(btnSendedPP).onClick = OnSendPP;
            sendedPPLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_send_pp");
        }

        // 拜访
        if (btnVisit != null)
        {
            UIEventListener.Get(btnVisit).onClick = OnVisit;
            visitLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
        }


        // 发送留言
        if (btnSendMsg != null)
        {
            UIEventListener.Get(btnSendMsg).onClick = OnSendMsg;
            sendMsgLabel.text = LanguageManager.GetInstance().GetText("dialog_button_send_msg");
        }

        // 战斗
        if (btnBattle != null)
        {
            UIEventListener.Get(btnBattle).onClick = OnBattle;
            battleLabel.text = LanguageManager.GetInstance().GetText("dialog_button_fight_friend");
        }

        // 奶酪店
        if (btnFriendShop != null)
        {
            UIEventListener.Get(btnFriendShop).onClick = OnFriendShop;
            friendShopLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_shop");
        }

        // 删除好友
        if (btnDeleteFriend != null)
        {
            UIEventListener.Get(btnDeleteFriend).onClick = OnDeleteFriend;
            deleteFriendLabel.text = LanguageManager.GetInstance().GetText("dialog_button_delete_friend");
        }
    }

    public void Init()
    {
        // The system friend, whose configured id is compared as a string with the GpID, gets no
        // delete button and a 160-high background. Any other friend gets the message and delete
        // buttons and a 210-high background. The grid is repositioned afterwards so the layout
        // follows the buttons that are active.
        if (GlobalConfigManager.SystemFriendGpId.ToString() == friendInfo_.GetGpID())
        {
            if (btnDeleteFriend != null)
            {
                btnDeleteFriend.SetActive(false);
            }
            if (communionSpr != null)
            {
                communionSpr.height = 160;
            }
        }
        else
        {
            if (btnSendMsg != null)
            {
                btnSendMsg.SetActive(true);
            }
            if (btnDeleteFriend != null)
            {
                btnDeleteFriend.SetActive(true);
            }
            if (communionSpr != null)
            {
                communionSpr.height = 210;
            }
        }
        if (communionGrid != null)
        {
            communionGrid.Reposition();
        }
    }

    public void SetPPState()
    {
        // Shows exactly one of the two send buttons, depending on whether friendInfo_ records
        // points as already sent. Unlike Start, this method uses both buttons without a null
        // check.
        if (friendInfo_.GetIsSendedPP())
        {
            NGUITools.SetActive(btnSendedPP.gameObject, true);
            NGUITools.SetActive(btnSendPP.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(btnSendedPP.gameObject, false);
            NGUITools.SetActive(btnSendPP.gameObject, true);
        }
    }

    public void SetFriendInfo(FriendInfo friendInfo)
    {
        friendInfo_ = friendInfo;
    }

    public void SetFinalCallBack(PopupDlgDelegate finalCallback)
    {
        finalCallback_ = finalCallback;
    }
    public void SetRefreshFriendshipPoint(SystemDelegate.VoidDelegate refreshFriendshipPoint)
    {
        refreshFriendshipPoint_ = refreshFriendshipPoint;
    }


    /// <summary>
    /// 漂流瓶
    /// </summary>
    /// <param name="go">漂流瓶按钮</param>
    public void OnDrifBox(GameObject go)
    {
        Debug.Log("OnDrifBox------------------");

        FriendDriftBox.Create(friendInfo_, refreshFriendshipPoint_);

        InActive();
    }

    /// <summary>
    /// 发起赠送
    /// </summary>
    /// <param name="go">邀请赠送按钮</param>
    public void OnSendPP(GameObject go)
    {
        Debug.Log("OnSendPP------------------");
        InActive();
        // InActive runs first, so the popup closes even when the already-sent tip is shown and no
        // request goes out.
        if (friendInfo_.GetIsSendedPP())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("cur_day_had_send_friend_pp"));
            return;
        }

		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SEND_FRIEND_PP, SendPPSuccess, SendPPFail);
        cmd.AddField("fGpId", friendInfo_.GetGpID());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// 赠送友情点成功
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void SendPPSuccess(JsonValue jsonData)
    {
        // The server's presentCount decides the flag: a count above zero marks the friend as sent
        // in FriendManager, so presentCount 1 gives true and 0 gives false.
        FriendManager.GetInstance().SetIsSendedPPByID(friendInfo_.GetGpID(), jsonData.Get("presentCount").GetInt() > 0 ? true : false);
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_pp_success"));
    }
    /// <summary>
    /// 赠送友情点失败
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void SendPPFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // Only status code 8302 produces a tip, and it reuses the already-sent text. Any other
        // failure shows nothing here.
        if (statusCode == 8302)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("cur_day_had_send_friend_pp"));
        }
    }

    /// <summary>
    /// 发起拜访
    /// </summary>
    /// <param name="go">发起拜访按钮</param>
    public void OnVisit(GameObject go)
    {
        Debug.Log("OnVisit------------------");
        // A visit goes ahead only when the scene manager is in peep mode and FriendManager is not
        // already in friend peep mode; otherwise the popup just closes. Outside a running guide, a
        // FriendTabPage(1) is recorded as the steps page before the fetch.
        if (HTSceneManager.GetInstance().isPeepMode && !FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (!GuideManager.GetInstance().IsWorking())
            {
                SessionManager.GetInstance().SetStepsPage(new FriendTabPage(1));
            }
            FriendManager.GetInstance().FetchFriendData(friendInfo_.GetGpID());
        }

        InActive();
    }

    /// <summary>
    /// 发起发送留言
    /// </summary>
    /// <param name="go">发起发送留言按钮</param>
    public void OnSendMsg(GameObject go)
    {
        Debug.Log("OnSendMsg------------------");
        FriendSendMsgController.Create(friendInfo_);
        InActive();
    }

    /// <summary>
    /// 发起战斗
    /// </summary>
    /// <param name="go">发起战斗按钮</param>
    public void OnBattle(GameObject go)
    {
        Debug.Log("OnBattle------------------");

        // The lock stops repeated taps from sending a second fight request while one is already
        // pending.
        if (isLockFight_)
        {
            return;
        }

        isLockFight_ = true;
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_FRIEND_FIGHT, FightSuccess, FightFail);
        cmd.AddField("fGpId", friendInfo_.GetGpID());
        SocketManager.GetInstance().Send(cmd);
        InActive();
    }
    /// <summary>
    /// 战斗发起成功
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void FightSuccess(JsonValue jsonData)
    {
        string fbId = string.Empty;
        // The facebookId from the reply is used only on the platform checked here, and only when
        // it is present and non-empty. Otherwise an empty id is passed to the battle log wrapper.
        if (GamePlatform.GetInstance().IsSytaLiaPlatform() && jsonData.Get("facebookId") != null && jsonData.Get("facebookId").GetString() != string.Empty)
        {
            fbId = jsonData.Get("facebookId").GetString();
        }
        Debug.Log("FightSuccess fbId: " + fbId);

        NetUtility.ProcessCurrency(jsonData, true);
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new FriendTabPage(1));   
        }

        // The log is wrapped, and its battleInfo.scene number is mapped to a scene name. The
        // coroutine is started on SocietyManager because this popup was already deactivated by
        // InActive, and Unity cannot start a coroutine on an inactive object.
        JsonValue tempLog = BattleArenaController.Wrap(jsonData.Get("log"), fbId, 0);
        string battleScene = BattleSceneFactory.GetSceneName(tempLog.Get("battleInfo").Get("scene").GetInt());
        BattleScene battlePlayerScene = new BattleScene(tempLog, battleScene);
        SocietyManager.GetInstance().StartCoroutine(FightStep(battlePlayerScene));
    }
    /// <summary>
    /// 发起战斗失败
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void FightFail(JsonValue jsonData)
    {
        isLockFight_ = false;
    }

    /// <summary>
    /// 延迟进入战斗场景
    /// </summary>
    /// <returns>The step.</returns>
    public IEnumerator FightStep(HTScene battlePlayerScene)
    {
        // Waits half a second before loading the battle scene.
        yield return new WaitForSeconds(0.5f);
        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }

    /// <summary>
    /// 进入好友奶酪店
    /// </summary>
    /// <param name="go">好友奶酪店按钮</param>
    public void OnFriendShop(GameObject go)
    {
        Debug.Log("OnFriendShop------------------");
        InActive();
        
        if (!friendInfo_.GetIsHasCheeseCabin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_not_build_store"));
            
            return;
        }

        FriendStore.Create(friendInfo_);
    }

    /// <summary>
    /// 发起删除好友
    /// </summary>
    /// <param name="go">发起删除好友按钮</param>
    public void OnDeleteFriend(GameObject go)
    {
        Debug.Log("OnDeleteFriend------------------");
        // System friends cannot be deleted: a tip is shown and no confirm dialog opens.
        if (friendInfo_.GetIsSysFriend())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_this_friend_can_not_delete"));
            InActive();
            return;
        }

        // Accepting the confirm dialog calls OnDeleteConfirm. The popup is hidden right away while
        // the dialog stays on screen.
        UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnDeleteConfirm), 
                                           null, 
                                           string.Format(LanguageManager.GetInstance().GetText("dialog_friend_delete_confirm_notify"), friendInfo_.GetName()));
        InActive();
    }

    /// <summary>
    /// 发送删除好友请求
    /// </summary>
    /// <param name="target"></param>
    public void OnDeleteConfirm(GameObject target)
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_FRIEND_DELETE, DeleteFriendSuccess, DeleteFriendFail);
        // This request sends the GpID under the field name id, whereas the send and fight requests
        // use fGpId.
        cmd.AddField("id", friendInfo_.GetGpID());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// 删除好友成功
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void DeleteFriendSuccess(JsonValue jsonData)
    {
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_delete_notify"), friendInfo_.GetName()));
        // Reports the deleted friend to whoever set the final callback.
        finalCallback_(friendInfo_);
    }
    /// <summary>
    /// 删除好友失败
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void DeleteFriendFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // A friend that no longer exists on the server is handled like a successful delete. Status
        // code 2013 only shows the deletion notice, and any other code is ignored.
        if (statusCode == NetStatusCode.NO_EXISTED_FRIEND)
        {
            finalCallback_(friendInfo_);
            InActive();
        }
        else if (statusCode == 2013)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_delete_notify"), friendInfo_.GetName()));
        }
    }

    /// <summary>
    /// 自己不见
    /// </summary>
    public void InActive()
    {
        // Hides the popup rather than destroying it, so friendInfo_ and the fight lock keep their
        // values.
        NGUITools.SetActive(this.gameObject, false);
    }
}
