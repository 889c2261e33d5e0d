/*
 * One row in a chatter list. Create instantiates the prefab under a parent, sets its local z, and
 * fills in name, level and icon. Tapping the row (OnShow) highlights it, blocks chat refresh and
 * opens a ChatterWidgetController menu. That menu calls back into OnPrivateChat, OnAddFriend or
 * OnVisite, and the private chat action goes to the callback given at creation.
 */
using UnityEngine;

using MiniJson;

public class ChatterListItemController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Chat/ChatterListItem";
	
	public Transform nameTrans;
	public Transform levelTrans;
	public Transform iconTrans;
	public Transform selectBackgroundTrans;
	
	public delegate void ChatterDelegate(ChatterInfo chatter);
	
	private ChatterInfo chatter_;
	private ChatterDelegate chatCallback_;

	public static ChatterListItemController Create(ChatterInfo chatter, ChatterDelegate callback, GameObject parent)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		
		Vector3 pos = obj.transform.localPosition;
		// Sets local z to -1 after parenting, so the offset is relative to the parent.
		pos.z = -1;
		obj.transform.localPosition = pos;
		
		ChatterListItemController component = obj.GetComponent<ChatterListItemController>();
		component.Init(chatter, callback);
		
		return component;
	}
	
	private void Init(ChatterInfo chatter, ChatterDelegate callback)
	{
		chatter_ = chatter;
		chatCallback_ = callback;
		
		NGUIUtility.SetLabelText(chatter_.GetName(), nameTrans);
		NGUIUtility.SetLabelText(chatter_.GetLevel().ToString(), levelTrans);
		SetSelectedSprite(false);
		NGUIUtility.SetPlayerIcon(iconTrans, chatter_.GetIcon(), false);
	}
	
	public void OnShow(GameObject target)
	{
		// The widget's OnClick later restores canRefrush and clears this highlight.
		ChatController.canRefrush = false;
		SetSelectedSprite(true);
		ChatterWidgetController.Create(this, target.transform.position);
	}
	
	public void OnPrivateChat()
	{
		// Invoked without a null check, so a callback must be supplied to Create for this action
		// to work.
		chatCallback_(chatter_);
	}
	
	public void OnAddFriend()
	{
		SocketNetCommand addFriendCommand =  new SocketNetCommand(this, NetProtocol.ON_ADD_FRIEND, AddFriendSuccess, AddFriendFail);
		addFriendCommand.AddField("fGpId", chatter_.GetGpId());
		SocketManager.GetInstance().Send(addFriendCommand);
	}
	
	private void AddFriendSuccess(JsonValue jsonData)
	{
		WeakTipController dialog = WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"), chatter_.GetName()));
	}
	
	private void AddFriendFail(JsonValue jsonData)
	{	
		int statusCode = NetUtility.GetStatusCode(jsonData);
		// An already-pending request is reported as a success. The already-friend and
		// player-not-found tips show the gpId rather than the name, and any other status code
		// shows nothing.
		if (statusCode == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
		{
			AddFriendSuccess(jsonData);
		}
		else if (statusCode == NetStatusCode.HAS_BEEN_FRIEND)
		{
			WeakTipController dialog = WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), chatter_.GetGpId()));
		}
		else if (statusCode == NetStatusCode.PLAYER_ISNT_EXIST)
		{
			WeakTipController dialog = WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), chatter_.GetGpId()));
		}
		else if (statusCode == NetStatusCode.FRIEND_COUNT_LIMIT)
		{
			WeakTipController dialog = WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
		}
	}
	
	public void OnVisite()
	{
		// Fetches only when the scene is in peep mode and is not already peeping a friend;
		// otherwise the tap does nothing.
		if (HTSceneManager.GetInstance().isPeepMode
            && !FriendManager.GetInstance().IsFriendPeepMode())
		{
			FriendManager.GetInstance().FetchFriendData(this.chatter_.GetGpId());
		}
	}
	
	public void End()
	{
		// Detaches first because Destroy is deferred to the end of the frame.
		this.transform.parent = null;
		Destroy(gameObject);
	}
	
	public void SetSelectedSprite(bool bRet)
	{
		this.selectBackgroundTrans.gameObject.SetActive(bRet);
	}
}
