/*
 * Renders one entry of the friend message list and handles its buttons. Create clones a prefab
 * under a parent, and Init fills the labels from a FriendMsgInfo and picks which of reply, delete
 * and accept are visible by message type. Reply passes a FriendInfo to
 * FriendSendMsgController.Create. Delete and accept go through a confirm step where needed, then
 * send a socket command. finalCallback_ is how the item reports it is finished: it is invoked with
 * this item after a non-friend delete, after either delete reply, after a successful accept and
 * after one accept failure status, leaving removal to the caller, which can then call End.
 */
using UnityEngine;
using MiniJson;

public class FriendMsgListItemController : MonoBehaviour {

  private static string GUI_PATH = "GUI/Friend/FriendMsgListItem";
  /// <summary>
  /// Turns a localized caption X into "X: " for the sender line.
  /// </summary>
  private static string LABEL_FORMAT = "{0}: ";
  
  public Transform nameLabelTrans;
  public Transform nameTrans;
  public Transform timeTrans;
  public Transform contentTrans;

  public Transform contentLabel;
  public Transform timeLabel;

  public GameObject replyObj;
  public Transform replyLabelTrans;

  public GameObject deleteObj;
  public Transform deleteLabelTrans;
  
  public GameObject acceptObj;
  public Transform acceptTrans;

  public GameObject preObj;
  public UIGrid rewardGrid;

  public delegate void FriendMsgDelegate(FriendMsgListItemController item);

  private FriendMsgInfo data_;
  /// <summary>
  /// Owner's handler for this item, stored by Init. It must be set before any button handler runs,
  /// since none of them checks it for null.
  /// </summary>
  private FriendMsgDelegate finalCallback_;

  /// <summary>
  /// Clones preObj, attaches the clone under parent, and then changes only its local z to -1,
  /// keeping x and y from the attach. The prefab must carry a FriendMsgListItemController;
  /// otherwise GetComponent returns null and the Init call throws.
  /// </summary>
  public static FriendMsgListItemController Create(FriendMsgInfo data,
                                              FriendMsgDelegate callback, 
                                              GameObject preObj, 
                                              GameObject parent) { 
    GameObject go = (GameObject)GameObject.Instantiate(preObj);
    NGUIUtility.SetParent(go, parent);
    Vector3 localPos = go.transform.localPosition;
    localPos.z = -1.0f;
    go.transform.localPosition = localPos;
    FriendMsgListItemController comp = go.GetComponent<FriendMsgListItemController>();
    comp.Init(data, callback);
    return comp;
  }
  
  private void Init(FriendMsgInfo data, FriendMsgDelegate callback) {
    data_ = data;
    finalCallback_ = callback;
    NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_from")), nameLabelTrans);
    NameIconHelper.GetInstance().SetName(data_.GetName(), data_.GetNobility(), nameTrans, false);
    NGUIUtility.SetLabelText(data_.GetTimeStr(), timeTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_time"), timeLabel);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_content"), contentLabel);
    NGUIUtility.SetLabelText(data_.GetContent(), contentTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_reply"), replyLabelTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_delete"), deleteLabelTrans);
    // Reply starts visible only for friend and system messages; the friend request branch below
    // overrides this.
    NGUITools.SetActive(replyObj, data_.IsFriendType() || data_.IsSystemType());
    // Tables are repositioned after their labels get text, so rows are laid out for the new label
    // sizes; a parent without a UITable is skipped by Reposition.
    Reposition(timeLabel.parent);
    Reposition(contentTrans.parent);
    NGUITools.SetActive(acceptObj, false);
    // A friend request hides reply, shows delete and accept, relabels delete with the cancel text,
    // and lists the request's rewards.
    if (data_.IsFriendRequest()) {
      NGUITools.SetActive(replyObj, false);
      NGUITools.SetActive(deleteObj, true);
      NGUITools.SetActive(acceptObj, true);
      NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_accept"), acceptTrans);
      NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_button_rate_app_cancel"), deleteLabelTrans);
      InitReward();
    }
  }

  private void InitReward() {
    // The template is activated only while cloning, so the copies are created active; it is then
    // hidden again so the template itself stays out of sight.
    NGUITools.SetActive(preObj, true);
    foreach(KnapsackItem item in data_.GetReward().GetItems()) {
      StoryRewardController input = StoryRewardController.CreateByPrefab(preObj, item, false);
      NGUIUtility.SetParent(input.gameObject, rewardGrid.gameObject);
    }
    NGUITools.SetActive(preObj, false);
  }

  public void Reposition(Transform tableObj) {
    UITable table = tableObj.GetComponent<UITable>();
    if (table != null) {
      table.Reposition();
    }
  }

  public void OnReply() {
    FriendInfo info = new FriendInfo();
    if (data_.IsFriendType()) {
      info.SetGpID(data_.GetGpID());
      info.SetName(data_.GetName());
    } else {
      // Any message that is not friend type is answered as the system sender, using this fixed id
      // and the localized system nickname.
      info.SetGpID("10000");
      info.SetName(LanguageManager.GetInstance().GetText("system_nickname"));
    }

    FriendSendMsgController.Create(info);
  }

  public void OnDelete() {
    // Non-friend messages are removed at once through the callback, with no confirmation and no
    // server request.
    if (!data_.IsFriendType()) {
      finalCallback_(this);
      return;
    }
    UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnDeleteConfirm), null, 
                                       LanguageManager.GetInstance().GetText("dialog_friend_delete_msg_confirm_notify"));
  }
  
  public void OnDeleteConfirm(GameObject target) {
    SocketNetCommand command = new SocketNetCommand(this,
                                                    NetProtocol.ON_FRIEND_DELETE_MSG,
                                                    DeleteMsgSuccess,
                                                    DeleteMsgFail);
    // The server deletes by message id.
    command.AddField("id", data_.GetID());
    SocketManager.GetInstance().Send(command);
  }
  
  private void DeleteMsgSuccess(JsonValue jsonData) {
    finalCallback_(this);
  }
  
  /// <summary>
  /// Same as DeleteMsgSuccess: the item is handed back whatever the server replied, so a failed
  /// delete still leaves the list.
  /// </summary>
  private void DeleteMsgFail(JsonValue jsonData) {
    finalCallback_(this);
  }

  public FriendMsgInfo GetData() {
    return data_;
  }

  public void OnAccept() {
    // A request with a positive cost first checks the player's balance, then asks for confirmation
    // showing the amount and currency icon. A cost of zero or less sends the request directly,
    // passing null as the unused target.
    if (data_.GetMoney() > 0) {
      if (!PlayerInfo.GetInstance().IsMoneyEnough(data_.GetMoney())) {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
        return;
      }
      ConfirmDlg.CreateHtmlConfirm(new UIEventListener.VoidDelegate(OnAcceptRequest), null,
                                   string.Format(LanguageManager.GetInstance().GetText("dialog_spend_money_for_your_friend"),
                                                 data_.GetMoney(),
                                                 MoneyTypeHelper.GetCurrencyIconState(data_.GetMoneyType())),
                                   true);
      return;
    }
    OnAcceptRequest(null);
  }
  
  private void OnAcceptRequest(GameObject go) {
    SocketNetCommand command = new SocketNetCommand(this,
                                                    NetProtocol.ON_FRIEND_SOCIAL_HELP_TA,
                                                    AcceptSuccess,
                                                    AcceptFail);
    string gpID = data_.GetGpID();
    // The server gets the requester's id and the product id carried by the message.
    command.AddField("fGpId", gpID);
    command.AddField("productId",data_.GetProductId());
    SocketManager.GetInstance().Send(command);
  }
  
  private void AcceptSuccess(JsonValue jsonData) {
    // Currency values in the reply are applied before any tip shows.
    NetUtility.ProcessCurrency(jsonData, true);
    
    int num = 0;
    num = jsonData.Get("addFriendshipPoint").GetInt();
    
    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_btn_helped.ToString()));
    // A non-positive addFriendshipPoint means no points were granted, so the friendship-point-max
    // tip follows the helped tip.
    if (num <= 0) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_tip_get_friendshippoint_max"));
    }

    finalCallback_(this);
  }
  
  private void AcceptFail(JsonValue jsonData) {
    int status = NetUtility.GetStatusCode(jsonData);

    if (status == NetStatusCode.FRIEND_TRIBUTE_NO_ENOUGH_TIME_FAIL) {//2701：今日助力次数已满
      WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
    }

    // Only this status hands the item back. The other handled status shows a tip and keeps the
    // item, and any other status is ignored.
    if (status == NetStatusCode.FRIEND_TRIBUTE_HELP_STATE_FAIL) {//2702：该助力请求已被处理
      WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_tribute_help_state_fail.ToString()));
      finalCallback_(this);
    }
  }

  public void End() {
    // Detaching first removes the object from its parent right away, since Destroy only removes it
    // at the end of the frame.
    transform.parent = null;
    Destroy(gameObject);
  }
}
