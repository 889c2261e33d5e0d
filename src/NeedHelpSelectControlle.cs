/*
 * Shows a dialog for choosing friends to ask for help with one tribute. The left table lists
 * friends who can help and meet the tribute's VIP requirement; clicking a row moves it to the
 * right table, up to five picks. Confirm sends the tribute id and the chosen friends' ids. On
 * success the dialog closes, and when social features are open on a matching platform, it forwards
 * the returned ids as a message to those friends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class NeedHelpSelectControlle : UIComponent
{
	private static string  GUI_PATH = "GUI/Friend/NeedHelpSelectPanel";
	/// <summary>
	/// Upper limit on picked friends, shared by the count title and the check in OnSelectItem.
	/// </summary>
	private static int max_can_invite = 5;
	public Transform leftTitleTrans;
	public Transform rightTitleTrans;
	public Transform confirmTrans;
	public UITable leftTable;
	public UITable rightTable;
	public GameObject preObj;

	private TributeInfo tributeInfo_;
	private int id_;
	private List<FriendInfo> leftData_ = new List<FriendInfo> ();
	/// <summary>
	/// Keyed by friend gpID; rows stay in these maps and are hidden or shown, not destroyed, as
	/// they move between tables.
	/// </summary>
	private Dictionary<string, FriendSelectItem> leftItems_ = new Dictionary<string, FriendSelectItem>();
	private Dictionary<string, FriendSelectItem> rightItems_ = new Dictionary<string, FriendSelectItem>();
	/// <summary>
	/// Tracks the number of picks; it rises and falls together with additions to and removals from
	/// friendGpids_.
	/// </summary>
	private int curCount = 0;
	private List<string> friendGpids_ = new List<string> ();

	public static NeedHelpSelectControlle Create(TributeInfo tributeInfo)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NeedHelpSelectControlle script = go.GetComponent<NeedHelpSelectControlle>();
		script.Init (tributeInfo);
		return script;
	}

	/// <summary>
	/// Must run before NextFrame, which reads the tribute's VIP requirement.
	/// </summary>
	public void Init (TributeInfo tributeInfo) {
		tributeInfo_ = tributeInfo;
		id_ = tributeInfo_.GetID ();
	}

	public override void NextFrame () {
		leftData_ = FriendManager.GetInstance ().GetCanHelpFriends ();
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_can_do_help_friends"), leftTitleTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("basic_confirm"), confirmTrans);
		SetRightTitle ();
		InitLeftList ();
	}

	private void SetRightTitle () {
		string right_label_text = LanguageManager.GetInstance ().GetText ("dialog_had_select_friends");
		NGUIUtility.SetLabelText (string.Format(right_label_text, curCount, max_can_invite ), rightTitleTrans);
	}

	/// <summary>
	/// The template preObj is active only while rows are cloned from it. Friends below the
	/// tribute's VIP level are skipped, and a repeated gpID would make Dictionary.Add throw.
	/// </summary>
	private void InitLeftList () {
		NGUITools.SetActive (preObj.gameObject, true);
		foreach (FriendInfo info in leftData_) {
			if (info.GetVipLevel() >= tributeInfo_.GetVip()) {
				FriendSelectItem item = FriendSelectItem.Create(info , preObj, leftTable.gameObject , OnSelectItem , false);
				leftItems_.Add (info.GetGpID (), item);
			}
		}
		NGUITools.SetActive (preObj.gameObject, false);
		leftTable.Reposition ();
	}

	/// <summary>
	/// isRight tells which table the clicked row belongs to. Example: with five picked, a sixth
	/// left click shows the limit tip and moves nothing. A right-table row is created the first
	/// time a friend is picked and only shown again after that.
	/// </summary>
	void OnSelectItem (FriendInfo friendInfo, bool isRight) {
		//right to left
		if (isRight) {
			if (rightItems_.ContainsKey (friendInfo.GetGpID ())) {
				NGUITools.SetActive(rightItems_[friendInfo.GetGpID()].gameObject, false);
				NGUITools.SetActive(leftItems_[friendInfo.GetGpID()].gameObject, true);
				leftTable.Reposition();
				rightTable.Reposition();
				curCount--;
				friendGpids_.Remove(friendInfo.GetGpID());
			}
			
		} 
		//left to right
		else {
			if (curCount >= max_can_invite) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_no_enough_num_for_invite"));
				return;
			}
			NGUITools.SetActive (leftItems_[friendInfo.GetGpID()].gameObject, false);
			leftTable.Reposition();
			if(!rightItems_.ContainsKey (friendInfo.GetGpID ())) {
				NGUITools.SetActive (preObj.gameObject, true);
				FriendSelectItem item = FriendSelectItem.Create(friendInfo , preObj, rightTable.gameObject , OnSelectItem , true);
				rightItems_.Add (friendInfo.GetGpID (), item);
				NGUITools.SetActive (preObj.gameObject, false);
			}
			else {
				NGUITools.SetActive(rightItems_[friendInfo.GetGpID()].gameObject, true);
			}
			rightTable.Reposition();
			curCount++;
			friendGpids_.Add (friendInfo.GetGpID());
		}
		SetRightTitle ();
	}

	/// <summary>
	/// Builds a new array from friendGpids_ on each call.
	/// </summary>
	public MiniJson.JsonValue GetInviteJson () {
		MiniJson.JsonValue json = MiniJson.JsonValue.Array ();
		foreach (string gpID in friendGpids_) {
			json.Add (gpID);
		}
		return json;
	}

	/// <summary>
	/// With nothing picked, the dialog just closes without sending a request.
	/// </summary>
	public void OnConfrim () {
		if (GetInviteJson().GetLength() <= 0) {
			End();
			return;
		}
		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_INVITE_FIREND_HELP, ConfirmSuccess, ConfirmFail);
		net.AddField ("productId", id_);
		net.AddField ("fGpIds" , GetInviteJson ());
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// Serialises the returned facebookIds before End closes the dialog, then passes that string on
	/// to SocialManager.
	/// </summary>
	public void ConfirmSuccess (MiniJson.JsonValue jsonData) {
		MiniJson.JsonValue fbIds = jsonData.Get ("facebookIds");
		string jsonString = MiniJson.JsonUtility.ToString(fbIds);
		WeakTipController.Create (LanguageManager.GetInstance().GetText ("dialog_invite_friends_success"));
		End ();
		
		if (SessionManager.GetInstance ().IsOpenSocial () && GamePlatform.GetInstance ().IsSytaLiaPlatform ()) {
			string titles = LanguageManager.GetInstance ().GetText ("dialog_fb_ask_for_friend_title");
			string message = LanguageManager.GetInstance ().GetText ("dialog_fb_ask_for_friend_message");
			SocialManager.GetInstance().SendMsgToFriend (jsonString, titles, message, 2);
		}
	}

	/// <summary>
	/// Every failure closes the dialog; only the help-state failure shows a tip first.
	/// </summary>
	public void ConfirmFail (MiniJson.JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode (jsonData);
		if (statusCode == NetStatusCode.FRIEND_TRIBUTE_HELP_STATE_FAIL) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText ("dialog_no_right_state_restart"));
		}
		End ();
	}

	public void OnClose () {
		End ();
	}
	
}
