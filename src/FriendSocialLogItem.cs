/*
 * Renders one FriendSocialLog as a row of localized text and lets the player visit that friend's
 * ship. Create clones a template, sets its local z to -1 and calls Init, which fills both labels.
 * OnPeep checks that the friend list is loaded before it fetches the logged friend's data.
 */
using UnityEngine;

public class FriendSocialLogItem : MonoBehaviour {
	
	/// <summary>
	/// Contains only {0}, so formatting with it returns the localized text unchanged.
	/// </summary>
	private const string SET_COLOR = "{0}";
	public UILabel infoLabel;
	public UILabel visitLabel;
	FriendSocialLog log_;
	
	public static FriendSocialLogItem Create(GameObject preItemObj, FriendSocialLog log, GameObject parent)
	{
		GameObject go = Instantiate(preItemObj) as GameObject;
		NGUIUtility.SetParent(go, parent);
		
		Vector3 pos = go.transform.localPosition;
		pos.z = -1f;
		go.transform.localPosition = pos;
		
		FriendSocialLogItem logInfo = go.GetComponent<FriendSocialLogItem>();
		logInfo.Init(log);
		return logInfo;
	}
	
	void Init(FriendSocialLog log)
	{
		log_ = log;
		infoLabel.text = ToString();
		visitLabel.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_friend_peep_ship.ToString());
	}
	
	public void OnPeep()
	{
		
		BJDebug.Log("OnPeep");
		// The social page is set as the next step only when no guide is running.
		if(!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new FriendSocialPage());
		}
		
		// While the friend list is not loaded, the fetch is deferred to LoadFriendsSuccess.
		if(!FriendManager.GetInstance().IsLoadFriendData())
		{
			FriendFetchHelper.LoadFriends(this, LoadFriendsSuccess);
		}
		else
		{
			FriendManager.GetInstance().FetchFriendData(log_.GetFriendId());
		}
	}
	
	public void LoadFriendsSuccess()
	{
		FriendManager.GetInstance().FetchFriendData(log_.GetFriendId());
	}
	
	/// <summary>
	/// Casts the log type to LanguageFriendSocialLogKey by its number, so both enums must share
	/// values. The text is filled with the name plus item name, coin amount or cabin name by type;
	/// like uses the name alone. Other types return the text unformatted.
	/// </summary>
	public override string ToString()
	{
		int type = (int)log_.GetLogType();
		LanguageFriendSocialLogKey key = (LanguageFriendSocialLogKey)type;
		string toStr = LanguageManager.GetInstance().GetText(key.ToString());
		toStr = string.Format(SET_COLOR, toStr);
		
		switch(log_.GetLogType())
		{
		case FriendSocialLogType.helpTA:
		case FriendSocialLogType.buy:
			toStr = string.Format(toStr, log_.GetName(), KnapsackItemHelper.Create(log_.GetKnapsackInfo()).GetName());
			break;
		case FriendSocialLogType.steal:
			toStr = string.Format(toStr, log_.GetName(), log_.GetCoin().ToString());
			break;
		case FriendSocialLogType.like:
			toStr = string.Format(toStr, log_.GetName());
			break;
		case FriendSocialLogType.time:
			CabinInfo cabinInfo = PlayerInfo.GetInstance().GetCabinData(log_.GetCabinIndex());
			string cabinName = cabinInfo.GetNameText();
			toStr = string.Format(toStr, log_.GetName(), cabinName);
			break;
		}
		
		return toStr;
	}
}
