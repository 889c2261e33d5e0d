/*
 * Holds one entry of a friend's social activity log and writes it back to JSON under the same keys
 * it reads. The type field decides which payload exists: helpTA and buy carry an item under info,
 * steal a coin amount, and time a reduced time and cabin index. Every entry also has the friend's
 * name, id and creation time.
 */
using UnityEngine;

public class FriendSocialLog 
{
	FriendSocialLogType logType_;
	KnapsackItem item_;
	int coin_;
	long createAt_;
	string name_;
	string gpid_;
	long reduceTime_;
	int cabinIndex_;
	
	/// <summary>
	/// Payload fields of other types are not touched, so on a reused instance they keep their
	/// earlier values.
	/// </summary>
	public void Load(MiniJson.JsonValue json)
	{
		logType_ = (FriendSocialLogType)json.Get("type").GetInt();
		switch(logType_)
		{
		case FriendSocialLogType.helpTA:
		case FriendSocialLogType.buy:
			item_ = new KnapsackItem();
			item_.Init(json.Get("info"));
			break;
		case FriendSocialLogType.steal:
			coin_ = json.Get("costCoin").GetInt();
			break;
		case FriendSocialLogType.time:
			reduceTime_ = json.Get("reduceTime").GetLong();
			cabinIndex_ = json.Get("index").GetInt();
			break;
		}
		name_ = json.Get("fName").GetString();
		gpid_ = json.Get("fGpId").GetString();
		createAt_ = json.Get("createAt").GetLong();
	}
	
	/// <summary>
	/// Writes the keys Load reads; for helpTA and buy, item_ must be non-null because its Save is
	/// called.
	/// </summary>
	public MiniJson.JsonValue Save()
	{
		MiniJson.JsonValue ret = MiniJson.JsonValue.Object();
		
		ret.Add("type", (int)logType_);
		switch(logType_)
		{
		case FriendSocialLogType.helpTA:
		case FriendSocialLogType.buy:
			ret.Add("info",item_.Save());
			break;
		case FriendSocialLogType.steal:
			ret.Add("costCoin", coin_);
			break;
		case FriendSocialLogType.time:
			ret.Add("reduceTime", reduceTime_);
			ret.Add("index", cabinIndex_);
			break;
		}
		ret.Add("createAt", createAt_);
		ret.Add("fName", name_);
		ret.Add("fGpId", gpid_);
		
		return ret;
	}
	
	public FriendSocialLogType GetLogType() { return logType_;}	
	
	public KnapsackItem GetKnapsackInfo() { return item_; }
	
	public int GetCoin() { return coin_; }
	
	public void AddCoin(int coin) { coin_ += coin; }
	
	public long GetCreateAt() { return createAt_;}
	
	public string GetName() { return name_; }
	
	public string GetFriendId() { return gpid_; }
	
	public int GetCabinIndex() { return cabinIndex_; }
}
