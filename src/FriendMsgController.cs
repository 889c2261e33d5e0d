/*
 * Runs the friend message panel, a prefab instance built by Create that reacts to its tab's
 * NextFrame event. On that event it sets up the invite widgets and asks the server for new friend
 * requests and messages. The reply goes to FriendManager, which merges and saves messages and
 * replaces the request list. RefreshList then rebuilds one row per request followed by one per
 * message in a shared grid. Deleting a row removes it from FriendManager and from the view, and
 * the count label and no-data panel are updated after every rebuild or delete.
 */
using System;
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class FriendMsgController : MonoBehaviour
{
    private const short FRIEND_REQ_INFO_COMMAND = 22000;

    public Transform countLabelTrans;
    public UIGrid uiGrid;
    public GameObject preMsgObj;
    public GameObject preReqObj;
    public GameObject velneviaInvite;
    public GameObject garvofenInvite;
    public GameObject inviteButtonObj;
    public Transform inviteButtonLabel;
        
    private NoDataController noDataController_;
    private TabItemController root_;
    /// <summary>
    /// Live row controllers; RefreshList ends and rebuilds both lists, and their combined count
    /// drives the label and the no-data panel.
    /// </summary>
    List<FriendMsgListItemController> items_ = new List<FriendMsgListItemController>();
    List<FriendRequestListItemController> reqItems_ = new List<FriendRequestListItemController>();

    
    private static string GUI_PATH = "GUI/Friend/FriendMsgPanel";
    private static string COUNT_LABEL_FORMAT = "{0}: {1}/{2}";

    public static FriendMsgController Create()
    {
        // Loads the prefab from Resources and takes its FriendMsgController; Init only clears the
        // count label.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
        FriendMsgController controller = go.GetComponent<FriendMsgController>();
        controller.Init();
        return controller;
    }

    public void Awake()
    {
        root_ = this.gameObject.GetComponent<TabItemController>();
        // The listener key is this component's instance id, so each panel instance registers its
        // own NextFrame handler.
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(string.Empty,countLabelTrans);
    }

    public void NextFrame(GameObject gameObj)
    {
        garvofenInvite.active = false;
        velneviaInvite.active = true;
        // The invite button shows only when social features are open and the platform check
        // passes.
        if (SessionManager.GetInstance().IsOpenSocial() && GamePlatform.GetInstance().IsSytaLiaPlatform())
        {
            NGUITools.SetActive(inviteButtonObj, true);
        }
        else
        {
            NGUITools.SetActive(inviteButtonObj, false);
        }
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_invite_friends"), inviteButtonLabel);
        LoadFriendMsgs();
    }

    public void LoadFriendMsgs()
    {
        // Same command number as FriendManager's background request, but here the reply is stored
        // rather than only flagged; lastTime comes from the newest message held.
        SocketNetCommand command = new SocketNetCommand(this, FRIEND_REQ_INFO_COMMAND, LoadFriendMsgsSuccess);
        command.AddField("lastTime", FriendManager.GetInstance().GetLastTime());
        SocketManager.GetInstance().Send(command);
    }

    private void LoadFriendMsgsSuccess(JsonValue jsonData)
    {
        // Messages are merged and saved and requests replace the previous list; then the
        // new-message flag is cleared and the red tip reset before the rows are rebuilt.
        FriendManager.GetInstance().AddMsgs(jsonData.Get("msgList"), true);
        FriendManager.GetInstance().AddFriend(jsonData.Get("friends"));
        FriendManager.GetInstance().SetHasNewMsg(false);
        RedTipManager.GetInstance().ResetFriendRed();
        RefreshList();
    }

    public void RefreshList()
    {
        // Existing rows are ended and forgotten first so a refresh does not duplicate them.
        foreach (FriendRequestListItemController reqItem in reqItems_)
        {
            reqItem.End();
        }
        reqItems_.Clear();

        foreach (FriendMsgListItemController item in items_)
        {
            item.End();
        }
        items_.Clear();
        
        // Each template is switched on only while rows are cloned from it and switched off
        // afterwards, so the template itself stays hidden.
        NGUITools.SetActive(preReqObj.gameObject, true);
       
        // Request rows are created before message rows.
        foreach (FriendInfo info in FriendManager.GetInstance().GetFriendData())
        {
            FriendRequestListItemController reqItem =  FriendRequestListItemController.Create(info, OnDeleteItem, preReqObj.gameObject, uiGrid.gameObject);
            reqItems_.Add(reqItem);
            
        }
        NGUITools.SetActive(preReqObj.gameObject, false);
        NGUITools.SetActive(preMsgObj.gameObject, true);

        foreach (FriendMsgInfo info in FriendManager.GetInstance().GetMsgData())
        {
            FriendMsgListItemController item = FriendMsgListItemController.Create(info, OnDeleteItem, preMsgObj.gameObject, uiGrid.gameObject);
            items_.Add(item);
        }
        NGUITools.SetActive(preMsgObj.gameObject, false);
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    public void OnDeleteItem(FriendRequestListItemController item)
    {
        // Request rows are removed from FriendManager in memory only; nothing is saved.
        FriendManager.GetInstance().RemoveFriend(item.GetData());
        this.reqItems_.Remove(item);
        item.End();
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    public void OnDeleteItem(FriendMsgListItemController item)
    {
        FriendManager.GetInstance().RemoveMsg(item.GetData());
        this.items_.Remove(item);
        item.End();
        // Message deletes are saved at once so the removed message is not restored from the file
        // at the next login.
        FriendManager.GetInstance().SaveMsgData();
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    private void RefreshDataPanel()
    {
        if ((reqItems_.Count + items_.Count) == 0)
        {
            AddNoDataPanel();
        }
        else
        {
            RemoveNoDataPanel();
        }
    }

    public void RefreshCountLabel()
    {
        // Shows requests plus messages against MsgMaxCount, e.g. 2 requests and 3 messages with a
        // cap of 50 give the label text followed by 5/50.
        NGUIUtility.SetLabelText(string.Format(COUNT_LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_msg"), (reqItems_.Count + items_.Count), GlobalConfigManager.MsgMaxCount), countLabelTrans);
    }

    private void AddNoDataPanel()
    {
        // Guarded so repeated empty refreshes create only one no-data panel.
        if (noDataController_ != null)
        {
            return;
        }
        noDataController_ = NoDataController.Create(this.gameObject);
    }

    private void RemoveNoDataPanel()
    {
        if (noDataController_ != null)
        {
            noDataController_.End();
        }
        noDataController_ = null;
    }

    public void OnInvite()
    {
        SocialManager.GetInstance().InviteFriends();
    }
}
