/*
 * Keeps the client's chat history and, per chat channel, lists of the people seen in chat.
 * Messages arrive through Load (fed by Pull's server reply) or AddChat and go into one capped
 * list, data_. Load sorts data_ and then rebuilds the per-type lists in mapData_ from it, while
 * each sender goes into mapChatter_ with a weight that counts repeat appearances. A hasNew_ flag
 * is raised for each accepted message and lowered when the mini chat view reads the latest
 * entries. Init gives every ChatType fresh empty lists up front.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MiniJson;

public class ChatManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake. GetInstance returns null until a ChatManager component has woken; a second
	/// instance logs an error and still replaces the first.
	/// </summary>
	private static ChatManager instance_;  
	
	/// <summary>
	/// Master message list. When it grows past GlobalConfigManager.ChatMaxCount and that limit is
	/// positive, the entry at index 0 is dropped. GetMiniChatData reads from the end.
	/// </summary>
	private	List<ChatInfo>					data_			= new List<ChatInfo>();
	/// <summary>
	/// Per-type views of data_, rebuilt by WashData. The World list here is not what callers get,
	/// because GetData(World) returns data_ itself.
	/// </summary>
	private	Dictionary<ChatType, List<ChatInfo>>		mapData_ 		= new Dictionary<ChatType, List<ChatInfo>>();
	/// <summary>
	/// Per-type lists of distinct senders, matched by gpId, each carrying a weight for repeat
	/// appearances.
	/// </summary>
	private	Dictionary<ChatType, List<ChatterInfo>>	mapChatter_ 	= new Dictionary<ChatType, List<ChatterInfo>>();
	
	/// <summary>
	/// Raised when Load accepts a message and on every AddChat; only GetMiniChatData clears it.
	/// </summary>
	private bool hasNew_;
	
	private const int MINI_CHAT_COUNT = 3;
	
	public ChatManager()
	{
	}
	
	public void Awake()
	{
		// The UnityEngine.Object bool check is true while an earlier instance is alive. The newer
		// one still takes over.
		if (instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	public static ChatManager GetInstance()
	{
		return instance_;
	}
	
	public void InitConfig()
	{
		// Measures Init in wall-clock seconds and logs the time only in develop mode.
		TimeSpan ts1 = new TimeSpan(DateTime.Now.Ticks);
		Init();
		TimeSpan ts2 = new TimeSpan(DateTime.Now.Ticks);
		TimeSpan ts3 = ts2.Subtract(ts1).Duration();
		string strDifference = ts3.TotalSeconds.ToString();
		if (SystemConstant.DEVELOP_MODE)
		{
			BJDebug.Log(this.GetType().Name + " : " + strDifference);
		}
	}
	
	public void Init()
	{	
		// Assigns a new empty list to every type, discarding earlier classified messages and
		// chatters rather than clearing the old lists.
		foreach(ChatType type in Enum.GetValues(typeof(ChatType)))
		{
			mapData_[type] = new List<ChatInfo>();
			mapChatter_[type] = new List<ChatterInfo>();
		}
	}
	
	/// <summary>
	/// Builds six sample messages with fresh GUIDs across the World, Society, System and
	/// PrivateChat types, with times offset from the current game time. It passes them through Load
	/// the same way as a server reply. The System entry carries no sender fields.
	/// </summary>
	private void TestChat()
	{
		JsonValue json = JsonValue.Array();
		JsonValue item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("fromGpId", "10000");
		item.Add("fromName", "海上小霸王");
		item.Add("content", "谁来挑战我！！！！！！");
		item.Add("type", (int)ChatType.World);
		item.Add("fromLevel", 30);
		item.Add("fromIcon", 4);
		item.Add("time", GameManager.GetInstance().GetCurrentTime()+1000);
		json.Add(item);
		
		item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("fromGpId", "10000");
		item.Add("fromName", "海上小霸王");
		item.Add("content", "谁来挑战我！！！！！！");
		item.Add("type", (int)ChatType.World);
		item.Add("fromLevel", 30);
		item.Add("fromIcon", 4);
		item.Add("time", GameManager.GetInstance().GetCurrentTime()+2000);
		json.Add(item);
		
		item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("fromGpId", "10006");
		item.Add("fromName", "海上霸");
		item.Add("content", "收人！！！！！！");
		item.Add("type", (int)ChatType.World);
		item.Add("fromLevel", 80);
		item.Add("fromIcon", 8);
		item.Add("time", GameManager.GetInstance().GetCurrentTime()+3000);
		json.Add(item);
		
		item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("fromGpId", "10002");
		item.Add("fromName", "去年买了个表");
		item.Add("content", "兄弟们，去占领地盘吧！！！！！！");
		item.Add("type", (int)ChatType.Society);
		item.Add("fromLevel", 60);
		item.Add("fromIcon", 1);
		item.Add("time", GameManager.GetInstance().GetCurrentTime());
		json.Add(item);
		
		item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("content", "各位玩家，为保证账号安全，请不要随便泄露您的VelneVia账号。");
		item.Add("type", (int)ChatType.System);
		item.Add("time", GameManager.GetInstance().GetCurrentTime() + 4000);
		json.Add(item);
		
		item = JsonValue.Object();
		item.Add("id", PlatformUtility.GenerateGUID());
		item.Add("fromGpId", "10003");
		item.Add("fromName", "去年买了个粉");
		item.Add("content", "来咬我啊！！！！！！");
		item.Add("toGpId", "10002");
		item.Add("toName", "去年买了个表");
		item.Add("type", (int)ChatType.PrivateChat);
		item.Add("fromLevel", 50);
		item.Add("fromIcon", 6);
		item.Add("time", GameManager.GetInstance().GetCurrentTime()+1000);
		json.Add(item);
		
		Load(json);
	}
	
	/// <summary>
	/// Empties the lists but keeps the dictionary keys, so later adds reuse the same list objects.
	/// </summary>
	public void Clear()
	{
		data_.Clear();
		ClearClassifyData();
		ClearChatterData();
	}
	
	public void Load(JsonValue jsonData)
	{
		// A null payload leaves both the state and hasNew_ unchanged.
		if (jsonData.IsNull())
		{
			return;
		}
		for (int i=0; i<jsonData.GetLength(); ++i)
		{
			ChatInfo chatInfo = new ChatInfo();
			chatInfo.Init(jsonData.Get(i));
			// A message whose ID already appears in data_ is skipped, so a repeated pull neither
			// duplicates history nor raises sender weights again.
			if (HasMsgData(chatInfo))
			{
				continue;
			}
			data_.Add(chatInfo);
			// Example: with ChatMaxCount 50 and 50 stored, the 51st message pushes out index 0. A
			// limit of 0 or less means no cap.
			if ((data_.Count > GlobalConfigManager.ChatMaxCount) && (GlobalConfigManager.ChatMaxCount > 0))
			{
				data_.RemoveAt(0);
			}
			// Senders are recorded only on this path; AddChat never touches chatter data.
			AddToChatterData(chatInfo.GetChatter());
			hasNew_ = true;
		}
		// Sorting uses ChatInfo's own comparison and runs after trimming. WashData then rebuilds
		// every per-type list from the sorted data_ so those lists match it.
		data_.Sort();
		WashData();
	}
	
	private bool HasMsgData(ChatInfo chatInfo)
	{
		foreach (ChatInfo item in data_)
		{
			// A stored message without an ID never counts as a match.
			if (item.GetID() == null)
			{
				continue;
			}
			if (item.GetID() == chatInfo.GetID())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Clears before refilling so the per-type lists get no duplicate entries.
	/// </summary>
	public void WashData()
	{
		ClearClassifyData();
		foreach (ChatInfo chat in data_)
		{
			AddToClassifyData(chat);
		}
	}
	
	public void AddChat(ChatInfo chat)
	{
		// Unlike Load, this skips the duplicate-ID check, the sort and the chatter update. It
		// appends straight to the type list instead of rebuilding all of them.
		data_.Add(chat);
		if ((data_.Count > GlobalConfigManager.ChatMaxCount) && (GlobalConfigManager.ChatMaxCount > 0))
		{
			data_.RemoveAt(0);
		}
		AddToClassifyData(chat);
		
		hasNew_ = true; 
	}
	
	public List<ChatInfo>			GetData()
	{
		return data_;
	}
	
	public List<ChatInfo>		GetData(ChatType chatType)
	{
		// World returns the live data_ list, which holds messages of every type, so a caller's
		// changes alter the stored history. Other types get a fresh copy.
		if (chatType == ChatType.World)
		{
			return GetData();
		}
		List<ChatInfo> result = new List<ChatInfo>();
		if (mapData_.ContainsKey(chatType))
		{
			result.AddRange(mapData_[chatType]);
		}
		return result;
	}
	
	/// <summary>
	/// Returns a new list, so callers can reorder it freely; the ChatterInfo objects inside are
	/// shared with the stored list.
	/// </summary>
	public List<ChatterInfo>	GetChatterData(ChatType chatType)
	{
		List<ChatterInfo> result = new List<ChatterInfo>();
		if (mapChatter_.ContainsKey(chatType))
		{
			result.AddRange(mapChatter_[chatType]);
		}
		return result;
	}
	
	public void Pull()
	{
		// Sends a non-blocking request with global handling turned off. PullSuccess passes the
		// reply's "chat" array to Load, and no failure handler is given.
		SocketNetCommand pullCommand = new SocketNetCommand(NetProtocol.ON_CHAT_LOAD, PullSuccess);
		pullCommand.SetIsBlock(false);
		pullCommand.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(pullCommand);
	}
	
	private void PullSuccess(JsonValue jsonData)
	{
		if (jsonData.Get("chat").IsNull() == false)
		{
			Load(jsonData.Get("chat"));
		}
	}
	
	/// <summary>
	/// Creates the type's list on first use, so this works for types that have no entry in
	/// mapData_.
	/// </summary>
	private void AddToClassifyData(ChatInfo chat)
	{
		List<ChatInfo> list;
		if (mapData_.ContainsKey(chat.GetChatType()))
		{
			list = mapData_[chat.GetChatType()];
		}
		else
		{
			list = new List<ChatInfo>();
			mapData_[chat.GetChatType()] = list;
		}
		list.Add(chat);
	}
	
	public bool HasChatterData(ChatterInfo chatter)
	{
		if (chatter == null)
		{
			return false;
		}
		List<ChatterInfo> list = null;
		if (mapChatter_.ContainsKey(chatter.GetChatType()))
		{
			list = mapChatter_[chatter.GetChatType()];
			// Contains goes through ChatterInfo.Equals, which compares gpId only.
			return list.Contains(chatter);
		}
		return false;
	}
	
	public void AddToChatterData(ChatterInfo chatter)
	{
		if (chatter == null)
		{
			return;
		}
		// System messages and the local player's own entries never become chatters.
		if (chatter.GetChatType() == ChatType.System || chatter.GetGpId() == PlayerInfo.GetInstance().GetUserId())
		{
			return;
		}
		BJDebug.Log("Chatter: " + chatter.GetName());
		List<ChatterInfo> list = null;
		if (mapChatter_.ContainsKey(chatter.GetChatType ()))
		{
			list = mapChatter_[chatter.GetChatType ()];
		}
		else
		{
			list = new List<ChatterInfo>();
			mapChatter_[chatter.GetChatType ()] = list;
		}
		// Matches by gpId within one chat type. A repeat sender gains weight, and the list is
		// re-sorted heaviest first by ChatterInfo.CompareTo.
		ChatterInfo item = list.Find(delegate (ChatterInfo other) {return other.GetGpId() == chatter.GetGpId();});
		if (item != null)
		{
			item.IncWeight();
			list.Sort();
		}
		else
		{
			// When the list is full, World removes index 0 and PrivateChat removes the last index;
			// other types are appended without any removal. Example: with ChatterMaxCount 20 and
			// 20 World chatters, a new sender removes index 0 and is then appended at the end.
			if ((list.Count >= GlobalConfigManager.ChatterMaxCount) && (GlobalConfigManager.ChatterMaxCount > 0))
			{
				switch (chatter.GetChatType ())
				{
				case ChatType.World:
					list.RemoveAt(0);
					break;
				case ChatType.PrivateChat:
					list.RemoveAt(list.Count-1);
					break;
				}
			}
			list.Add(chatter);
		}
		BJDebug.Log("Size: " + list.Count);
	}
	
	public bool HasNewChat()
	{
		return hasNew_;
	}
	
	public List<ChatInfo> GetMiniChatData()
	{
		List<ChatInfo> result = new List<ChatInfo>();
		// Returns the three newest messages, newest first: with 5 stored, i runs 4, 3, 2. With
		// three or fewer stored, they are copied in stored order instead.
		if (data_.Count <= MINI_CHAT_COUNT)
		{
			result.AddRange(data_);
		}
		else
		{
			for (int i=data_.Count-1; i>(data_.Count-MINI_CHAT_COUNT-1); --i)
			{
				result.Add(data_[i]);
			}
		}
		// Reading the mini view counts as having seen the new messages.
		hasNew_ = false;
		return result;
	}
	
	public void UpdateSocietyChatters(SocietyInfo societyInfo)
	{
		// Clears first so that people who left the society drop out. A null society or a missing
		// owner leaves the list empty.
		ClearSocietyChatters();
		if (societyInfo == null)
		{
			return;
		}
		
		SocietyUserInfo owner = societyInfo.GetSocietyOwner();
		if (owner == null )
		{
			return;
		}
		// Each member goes through AddToChatterData, so the local player is skipped and the list
		// each entry lands in follows the chat type that ToChatter sets.
		AddToChatterData(owner.ToChatter());
		foreach (SocietyUserInfo viceOwner in societyInfo.GetSocietyViceOwners())
		{
			AddToChatterData(viceOwner.ToChatter());
		}
		foreach (SocietyUserInfo memberInfo in societyInfo.GetSocietyMembers())
		{
			AddToChatterData(memberInfo.ToChatter());
		}
	}
	
	public void ClearSocietyChatters()
	{
		BJDebug.Log("ClearSocietyChatters");
		if (mapChatter_.ContainsKey(ChatType.Society))
		{
			List<ChatterInfo> list = mapChatter_[ChatType.Society];
			list.Clear();
		}
	}
	
	private void ClearClassifyData()
	{
		foreach (ChatType type in Enum.GetValues(typeof(ChatType)))
		{
			if (mapData_.ContainsKey(type))
			{
				mapData_[type].Clear();
			}
		}
	}
	
	private void ClearChatterData()
	{
		foreach (ChatType type in Enum.GetValues(typeof(ChatType)))
		{
			if (mapChatter_.ContainsKey(type))
			{
				mapChatter_[type].Clear();
			}
		}
	}
	
}
