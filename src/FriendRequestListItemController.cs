/*
 * Renders one incoming friend request, showing the requester's name, level, icon, ranks and four
 * stats, and offers agree, reject and visit actions. Create instantiates the prefab under the
 * parent, sets z to -1 and passes the data and a callback to Init. Agree and reject each send a
 * request with the entry's ID. On success, and on any failure code not given a tip, the row passes
 * itself to the callback. End detaches and destroys the row.
 */
using System;
using UnityEngine;

public class FriendRequestListItemController : MonoBehaviour 
{
	/// <summary>
	/// Joins a prefix and a value with nothing between; here it combines a rank label ending in a
	/// colon with a rank number or the no-times text.
	/// </summary>
	private const string LEVEL_FORMAT = "{0}{1}";

	public Transform titleTrans;
	public Transform nameTrans;
	public Transform levelTrans;
	public Transform iconTrans;

	public Transform arenaLabelTrans;
	public Transform robLabelTrans;
	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	public Transform enterLabelTrans;
	public Transform deleteLabelTrans;
	public Transform peepLaberlTrans;

	private FriendInfo data_;
	
	/// <summary>
	/// Receives this row after an agree, a reject or an unhandled failure. It is invoked without a
	/// null check, so Create needs a non-null callback.
	/// </summary>
	private FriendRequestDelegate finalCallback_;

	private static string GUI_PATH = "GUI/Friend/FriendRequestListItem";
	private static string LABEL_FORMAT = "{0}:";
	
	public delegate void FriendRequestDelegate(FriendRequestListItemController item);
	
	public static FriendRequestListItemController Create(FriendInfo data,FriendRequestDelegate callback,GameObject preObj,GameObject parent)
	{
		GameObject obj = Instantiate(preObj) as GameObject;
		NGUIUtility.SetParent(obj,parent);

		Vector3 pos = obj.transform.localPosition;
		// Only z changes; x and y keep the local position the row has after parenting.
		pos.z = -1f;
		obj.transform.localPosition = pos;

		FriendRequestListItemController contrl = obj.GetComponent<FriendRequestListItemController>();


		
		contrl.Init(data,callback);

		return contrl;
	}
	
	private void Init(FriendInfo data,FriendRequestDelegate callback)
	{
		data_ = data;
		finalCallback_ = callback;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_add_request_name"),titleTrans);
		NameIconHelper.GetInstance().SetName(data_.GetName(),data_.GetNobility(),nameTrans);
		NGUIUtility.SetLabelText(data_.GetLevel().ToString(),levelTrans);

		NGUIUtility.SetPlayerIcon(iconTrans,data_.GetIcon());
		
		string arenaLabel = string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("arena_rank_name"));
		// A rank of -1 shows the localized no-times text instead of a number. For example, -1
		// renders the arena label followed by that text, while 15 renders it followed by "15".
		if(data_.GetArenaRank() == -1)
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT,arenaLabel,LanguageManager.GetInstance().GetText("rank_rob_no_times")),arenaLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT,arenaLabel,data_.GetArenaRank().ToString()),arenaLabelTrans);
		}

		string robLabel = string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("rob_rank_name"));
		if(data_.GetPillageRank() == -1)
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT,robLabel,LanguageManager.GetInstance().GetText("rank_rob_no_times")),robLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT,robLabel,data_.GetPillageRank().ToString()),robLabelTrans);
		}

	
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_hp")),hpLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_armor")),armorLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_motion")),motionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_attack")),attackLabelTrans);

		NGUIUtility.SetLabelText(data_.GetHp().ToString(),hpTrans);
		NGUIUtility.SetLabelText(data_.GetArmor().ToString(),armorTrans);
		NGUIUtility.SetLabelText(data_.GetMotion().ToString(),motionTrans);
		NGUIUtility.SetLabelText(data_.GetAttack().ToString(),attackTrans);

		// The stat values were just set, so each stat's parent table is laid out again when it has
		// a UITable.
		Reposition(hpTrans.parent);
		Reposition(armorTrans.parent);
		Reposition(motionTrans.parent);
		Reposition(attackTrans.parent);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_agree"),enterLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_delete"),deleteLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_peep_ship"), peepLaberlTrans);
	}

	public void Reposition(Transform tableObj)
	{
		// Does nothing when the transform carries no UITable component.
		UITable table = tableObj.GetComponent<UITable>();
		if(table != null)
		{
			table.Reposition();
		}
	}
	
	public void OnEnter()
	{
		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_FRIEND_AGREE,RequestAgreeSuccess,RequestFail);
		command.AddField("id", data_.GetID());
		SocketManager.GetInstance().Send(command);
	}
	
	private void RequestAgreeSuccess(MiniJson.JsonValue jsonData)
	{
		WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_agree_notify"),
		                                       data_.GetName()));
		// After the tip, the owner receives this row, and then RedTipManager resets the friend red
		// tip.
		finalCallback_(this);
		RedTipManager.GetInstance ().ResetFriendRed ();
	}

	
	public void OnDelete()
	{

		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_FRIEND_REJECT,RequestRejectSuccess,RequestFail);
		command.AddField("id", data_.GetID());
		SocketManager.GetInstance().Send(command);
	}

	public void OnPeep()
	{
		// Visiting proceeds only in peep scene mode, and only when FriendManager is not already in
		// friend peep mode. Outside the guide, the friend tab's main apply view is recorded as the
		// page to return to.
		if(HTSceneManager.GetInstance().isPeepMode)
		{
			if(!FriendManager.GetInstance().IsFriendPeepMode())
			{
				if(!GuideManager.GetInstance().IsWorking())
				{
					SessionManager.GetInstance().SetStepsPage(new FriendTabPage((int)FriendTabApplyType.MAIN_APPLY));
				}
				
				FriendManager.GetInstance().FetchFriendData(data_.GetGpID());
				
			}
		}
	}
	
	
	private void RequestRejectSuccess(MiniJson.JsonValue jsonData)
	{
		WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_reject_notify"),
		                                       data_.GetName()));
		finalCallback_(this);
		RedTipManager.GetInstance ().ResetFriendRed ();
	}
	private void RequestFail(MiniJson.JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);
		
		if(statusCode == NetStatusCode.HAS_BEEN_FRIEND)
		{
		
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"),
			                                       data_.GetName()));
		}
		else if(statusCode == NetStatusCode.PLAYER_ISNT_EXIST)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"),
			                                       data_.GetName()));
		}
		else if(statusCode == NetStatusCode.FRIEND_COUNT_LIMIT)
		{
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
		}
		else if(statusCode == NetStatusCode.YOUR_FRIEND_COUNT_LIMIT)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_your_friend_count_limit"));
		}
		else
		{
			// Any other status code still passes the row to the callback, as a success does, but
			// shows no tip.
			finalCallback_(this);
		}
		
		
	}
	
	public FriendInfo GetData()
	{
		return data_;
	}
	
	public void End()
	{
		// Detaching takes the row out of its parent at once, because Destroy only takes effect at
		// the end of the frame.
		transform.parent = null;
		UnityEngine.Object.Destroy(gameObject);
	}
}
