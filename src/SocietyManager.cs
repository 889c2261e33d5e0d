/*
 * Holds the player's guild state on one scene object and exchanges it with the server. Each Pull
 * method builds a socket command, most of them through NewCommand with the shared logging fail
 * handler. Most reply handlers store what came back in a field and then raise a named event
 * through event_, so screens read the new state from the getters when they hear it. ResetState
 * returns every cached field to its empty form; Clear also forgets the emblem configs, which
 * InitConfig must then load again. Being in a guild is read from whether societyInfo_ carries an
 * ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Scene-wide singleton for the guild: keeps the player's guild info, notice, log, emblem cache,
/// rank and search lists, sends the 233xx guild commands and raises named events for the guild
/// screens. Listeners are keyed by an ID per event, as in GUIEvent. GetInstance is null until
/// Awake has run.
/// </summary>
public class SocietyManager : MonoBehaviour
{
	public const string SOCIETY_CREATE_SUCCESS_EVENT = "SOCIETY_CREATE_SUCCESS_EVENT";
	public const string SOCIETY_OPEN_OR_INFO_EVENT = "SOCIETY_OPEN_OR_INFO_EVENT";
	public const string SOCIETY_QUIT_SUCCESS_EVENT = "SOCIETY_QUIT_SUCCESS_EVENT";
	public const string SOCIETY_KICK_SUCCESS_EVENT = "SOCIETY_KICK_SUCCESS_EVENT";
	public const string SOCIETY_INFO_EDIT_EVENT = "SOCIETY_INFO_EDIT_EVENT";
	public const string SOCIETY_UPGRADE_SUCCESS_EVENT = "SOCIETY_UPGRADE_SUCCESS_EVENT";
	public const string SOCIETY_DEMOTION_SUCCESS_EVENT = "SOCIETY_DEMOTION_SUCCESS_EVENT";
	public const string SOCIETY_TRANSFER_SUCCESS_EVENT = "SOCIETY_TRANSFER_SUCCESS_EVENT";
	public const string SOCIETY_FETCH_LOG_SUCCESS_EVENT = "SOCIETY_FETCH_LOG_SUCCESS_EVENT";
	public const string SOCIETY_UPDATE_LOG_SUCCESS_EVENT = "SOCIETY_UPDATE_LOG_SUCCESS_EVENT";
	public const string SOCIETY_GET_LOGO = "SOCIETY_GET_LOGO";
	public const string SOCIETY_BUY_LOGO = "SOCIETY_BUY_LOGO";
	public const string SOCIETY_APPLY_LOGO = "SOCIETY_APPLY_LOGO";
	public const string GVG_STATUE_SUCCESS_EVENT = "GVG_STATUE_SUCCESS_EVENT";
	/// <summary>
	/// These names are raised here but are not public, so a listener elsewhere must pass the
	/// identical string value, not the constant's name.
	/// </summary>
	private const string SOCIETY_GET_LOG_SUCCESS_EVENT = "SOCIETY_GET_LOG_SUCCESS_EVENT";
	private const string SOCIETY_VIEW_INFO_EVENT = "SCOEITY_VIEW_INFO_EVENT";
	private const string SOCIETY_OPEN_CREATE_PANEL_EVENT = "SOCIETY_OPEN_CREATE_PANEL_EVENT";
	private const string SOCIETY_REQUEST_FAIL_FOR_JIONED = "SOCIETY_REQUEST_FAIL_FOR_JIONED";
	private const string SOCIETY_OPEN_SIGNIN = "SOCIETY_OPEN_SIGNIN";

	private const string LOGO_CONFIG = "GameConfigSocietyLogo";
	// Join refused because the player (or the applicant) is already in a guild.
	private const int SC_HAS_JOINED = 3003;

	private static SocietyManager instance_;

	/// <summary>
	/// Listeners are stored per event name and ID, and removal uses the same pair.
	/// </summary>
	private GUIEvent event_ = new GUIEvent();
	/// <summary>
	/// The dictionary and the sorted array hold the same configs; InitConfig rebuilds both, and
	/// Clear empties both, which keeps them in step.
	/// </summary>
	private Dictionary<int, SocietyLogoConfig> logoConfigs_ = new Dictionary<int, SocietyLogoConfig>();
	private SocietyLogoConfig[] logoConfigArray_ = new SocietyLogoConfig[0];

	/// <summary>
	/// Replaced whole rather than edited in FlushSocietyInfoCache, OnPullMySocietyInfo,
	/// OnQuitSociety and ResetState, so a reference taken earlier from GetSocietyInfo can go stale.
	/// </summary>
	private SocietyInfo societyInfo_ = new SocietyInfo();
	private SocietyInfo otherSocietyInfo_ = new SocietyInfo();
	private SocietyLogInfo logInfo_ = new SocietyLogInfo();
	private SocietyLogoInfo logoCache_ = new SocietyLogoInfo();
	/// <summary>
	/// Both lists are cleared and refilled in place by LoadRanks, so a list returned by the getters
	/// shows the newest reply.
	/// </summary>
	private List<SocietyRankInfo> rankInfo_ = new List<SocietyRankInfo>();
	private List<SocietyRankInfo> searchInfo_ = new List<SocietyRankInfo>();
	private string curNotice_ = string.Empty;
	/// <summary>
	/// Set by SendMemberCommand before the reply, and kept until the next member command or reset.
	/// </summary>
	private string curTargetId_ = string.Empty;
	private int curGVGStatus_;
	private int occupyChapterId_;

	public static SocietyManager GetInstance()
	{
		return instance_;
	}

	void Awake()
	{
		instance_ = this;
	}

	#region config and life cycle
	/// <summary>
	/// Emblem configs are keyed by id; the array is sorted by the config order for the pickers.
	/// </summary>
	public void InitConfig()
	{
		// Clearing first drops IDs that are gone from the config; a duplicated logo ID keeps its
		// last row, and the array is sized to the distinct IDs.
		logoConfigs_.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(LOGO_CONFIG).Get("root");
		for (int i = 0; i < root.GetLength(); i++)
		{
			SocietyLogoConfig config = new SocietyLogoConfig();
			config.Init(root.Get(i));
			logoConfigs_[config.GetLogoId()] = config;
		}
		logoConfigArray_ = new SocietyLogoConfig[logoConfigs_.Count];
		logoConfigs_.Values.CopyTo(logoConfigArray_, 0);
		// Array.Sort without a comparer uses the config type's own comparison, so the dictionary's
		// value order does not matter.
		Array.Sort(logoConfigArray_);
	}

	/// <summary>
	/// Forgets the configs and every cached guild state of the last player.
	/// </summary>
	public void Clear()
	{
		// After this, GetLogoConfig returns null for every ID until InitConfig runs again.
		logoConfigs_.Clear();
		logoConfigArray_ = new SocietyLogoConfig[0];
		ResetState();
	}

	/// <summary>
	/// Fetches the player's guild after login without blocking, so IsJoinSociety is right before
	/// the guild screens open.
	/// </summary>
	public void LoginPostInit()
	{
		// Resetting before sending means a previous player's guild is not shown while this reply
		// is pending.
		ResetState();
		Send(NewCommand(NetProtocol.ON_SOCIETY_OPEN, OnPullMySocietyInfo), false);
	}

	private void ResetState()
	{
		// NoSociety reads the fame PlayerInfo holds at this moment, so the player's data should
		// already be loaded.
		societyInfo_ = NoSociety();
		otherSocietyInfo_ = new SocietyInfo();
		logInfo_ = new SocietyLogInfo();
		logoCache_ = new SocietyLogoInfo();
		rankInfo_.Clear();
		searchInfo_.Clear();
		curNotice_ = string.Empty;
		curTargetId_ = string.Empty;
		curGVGStatus_ = 0;
		occupyChapterId_ = 0;
	}
	#endregion

	#region events
	public void AddEventListener(string eventName, SystemDelegate.VoidDelegate callback, string id)
	{
		// The GUIEvent argument is dropped; because removal goes by name and ID, no reference to
		// this wrapper needs to be kept.
		event_.AddEventListener(eventName, go => callback(), id);
	}

	public void AddEventListener(string eventName, EventCallback callback, string id)
	{
		event_.AddEventListener(eventName, go => callback.Call(), id);
	}

	public void RemoveEventListener(string eventName, string id)
	{
		event_.RemoveEventListener(eventName, id);
	}

	/// <summary>
	/// In every handler but OnQuitSociety, Trigger is called after the state it reports has been
	/// stored.
	/// </summary>
	private void Trigger(string eventName)
	{
		event_.TrigerEvent(eventName);
	}
	#endregion

	#region state
	public SocietyInfo GetSocietyInfo()
	{
		return societyInfo_;
	}

	public SocietyInfo GetOtherSocietyInfo()
	{
		return otherSocietyInfo_;
	}

	public bool IsJoinSociety()
	{
		// NoSociety sets only the fame, so the cache it builds counts as no guild here.
		return !string.IsNullOrEmpty(societyInfo_.GetSocietyID());
	}

	public string GetMySocietyId()
	{
		return societyInfo_.GetSocietyID();
	}

	public int GetMySocietyDuty()
	{
		return societyInfo_.GetSocietyDuty();
	}

	public int GetMySocietyFame()
	{
		return societyInfo_.GetSocietyMyFame();
	}

	/// <summary>
	/// Fame earned by the player also counts for the guild while the player is in one.
	/// </summary>
	public void AddSocietyFame(int fame)
	{
		// Example: my fame 100 and guild fame 5000, adding 20, gives 120 and 5020, and PlayerInfo
		// also receives the 20.
		societyInfo_.SetSocietyMyFame(societyInfo_.GetSocietyMyFame() + fame);
		if (IsJoinSociety())
		{
			societyInfo_.SetSocietyFame(societyInfo_.GetSocietyFame() + fame);
		}
		PlayerInfo.GetInstance().AddFame(fame);
	}

	/// <summary>
	/// Spent fame never takes the player's own fame below zero.
	/// </summary>
	public void CostSocietyFame(int fame)
	{
		// The guild's total is left unchanged, and PlayerInfo is charged the full amount whatever
		// the clamp did.
		societyInfo_.SetSocietyMyFame(Mathf.Max(0, societyInfo_.GetSocietyMyFame() - fame));
		PlayerInfo.GetInstance().CostFame(fame);
	}

	public int GetMyDevote()
	{
		// There is no own member entry when the player is outside a guild; the devote then reads
		// 0, and the add and cost methods do nothing.
		SocietyUserInfo me = societyInfo_.GetMyInfo();
		return me == null ? 0 : me.GetSocietyUserDonateCount();
	}

	public void AddMyDevote(int devote)
	{
		SocietyUserInfo me = societyInfo_.GetMyInfo();
		if (me != null)
		{
			me.SetSocietyUserDonateCount(me.GetSocietyUserDonateCount() + devote);
		}
	}

	public void CostMyDevote(int devote)
	{
		SocietyUserInfo me = societyInfo_.GetMyInfo();
		if (me != null)
		{
			// Example: a devote of 30 with 50 spent gives 0.
			me.SetSocietyUserDonateCount(Mathf.Max(0, me.GetSocietyUserDonateCount() - devote));
		}
	}

	public string GetCurNotice()
	{
		return curNotice_;
	}

	public string GetCurTargetId()
	{
		return curTargetId_;
	}

	public int GetCurGVGStatus()
	{
		return curGVGStatus_;
	}

	public int GetOccupyChapterId()
	{
		return occupyChapterId_;
	}

	public void SetOccupyChapterId(int chapterId)
	{
		occupyChapterId_ = chapterId;
	}

	public SocietyLogInfo GetSocietyLogInfo()
	{
		return logInfo_;
	}

	/// <summary>
	/// Time of the newest log held, 0 when none; the next log pull starts from it.
	/// </summary>
	public long GetLastLogTime()
	{
		// Example: logs created at 100 and 250 give 250.
		long last = 0;
		foreach (JsonValue log in logInfo_.GetLogs())
		{
			last = Math.Max(last, log.Get("createdAt").GetLong());
		}
		return last;
	}

	public SocietyLogoInfo GetSocietyLogoCache()
	{
		return logoCache_;
	}

	public SocietyLogoConfig GetLogoConfig(int logoId)
	{
		SocietyLogoConfig config;
		// An unknown ID leaves config null, so callers must check the result.
		logoConfigs_.TryGetValue(logoId, out config);
		return config;
	}

	public SocietyLogoConfig[] GetLogoConfigArray()
	{
		// The internal array itself is returned, so changes made by a caller are seen by every
		// other caller.
		return logoConfigArray_;
	}

	public List<SocietyRankInfo> GetSocietyRankInfo()
	{
		return rankInfo_;
	}

	public List<SocietyRankInfo> GetSocietySearchInfo()
	{
		return searchInfo_;
	}

	/// <summary>
	/// Replaces the cached guild with one the server sent inside another reply.
	/// </summary>
	public void FlushSocietyInfoCache(JsonValue societyJson)
	{
		// A null or JSON-null guild keeps the current cache; the no-guild case is handled by
		// OnPullMySocietyInfo.
		if (societyJson == null || societyJson.IsNull())
		{
			return;
		}
		societyInfo_ = new SocietyInfo();
		societyInfo_.Init(societyJson);
	}

	/// <summary>
	/// Unlike a rename, a new description raises no event.
	/// </summary>
	public void FlushDescReset(string desc)
	{
		societyInfo_.SetDesc(desc);
	}

	public void FlushNameReset(string name)
	{
		societyInfo_.SetSocietyName(name);
		Trigger(SOCIETY_INFO_EDIT_EVENT);
	}
	#endregion

	#region requests
	/// <summary>
	/// The shared fail handler only logs. Create and join build their own commands because their
	/// failures need a tip.
	/// </summary>
	private SocketNetCommand NewCommand(short code, SystemDelegate.NetDelegate success)
	{
		return new SocketNetCommand(code, success, OnRequestFail);
	}

	private void Send(SocketNetCommand command, bool isBlock)
	{
		command.SetIsBlock(isBlock);
		SocketManager.GetInstance().Send(command);
	}

	private void Send(SocketNetCommand command)
	{
		// This overload leaves the command's blocking setting as it was.
		SocketManager.GetInstance().Send(command);
	}

	public void PullMySocietyInfo()
	{
		Send(NewCommand(NetProtocol.ON_SOCIETY_OPEN, OnPullMySocietyInfo));
	}

	public void PullOtherSocietyInfo(string societyId)
	{
		// The same command code as the player's own guild, but a societyId asks for another guild
		// and the reply goes to a separate handler and field.
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_OPEN, OnPullOtherSocietyInfo);
		command.AddField("societyId", societyId);
		Send(command);
	}

	public void PullSocietyCreateInfo(int logo, string name, string desc)
	{
		SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SOCIETY_CREATE, OnCreateSociety, OnCreateSocietyFail);
		command.AddField("logo", logo);
		command.AddField("name", name);
		command.AddField("des", desc);
		Send(command);
	}

	public void PullSocietyRankInfo(int num)
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_RANK, OnPullRank);
		command.AddField("num", num);
		Send(command);
	}

	public void PullSocietySearchInfo(string name)
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_SEARCH, OnPullSearch);
		command.AddField("name", name);
		Send(command);
	}

	public void PullSocietyJoinInfo(string societyId)
	{
		SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SOCIETY_JOIN, OnJoinSociety, OnJoinSocietyFail);
		command.AddField("societyId", societyId);
		Send(command);
	}

	public void PullSocietyFecthLog(string societyId)
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_FETCHNOTICE, OnFetchNotice);
		command.AddField("societyId", societyId);
		Send(command);
	}

	public void PullSocietyUpdateLog(string notice)
	{
		// The reply body is ignored; the text sent is what is stored once the server accepts it.
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_UPDATENOTICE, json => OnUpdateNotice(notice));
		// This is the empty or null ID when the player has no guild, the same as in the other
		// commands that send GetMySocietyId.
		command.AddField("societyId", GetMySocietyId());
		command.AddField("notice", notice);
		Send(command);
	}

	public void PullSocietyQuit()
	{
		Send(NewCommand(NetProtocol.ON_SOCIETY_QUIT, OnQuitSociety));
	}

	public void pullSocietyKick(string gpId)
	{
		SendMemberCommand(NetProtocol.ON_SOCIETY_KICK, gpId, OnKickMember);
	}

	public void PullSocietyUpgrade(string gpId)
	{
		SendMemberCommand(NetProtocol.ON_SOCIETY_UPGRADE, gpId, OnUpgradeMember);
	}

	public void PullSocietyDemotion(string gpId)
	{
		SendMemberCommand(NetProtocol.ON_SOCIETY_DEMOTION, gpId, OnDemotionMember);
	}

	public void PullSocietyTransfer(string gpId)
	{
		SendMemberCommand(NetProtocol.ON_SOCIETY_OWNER_TRANSFER, gpId, OnTransferOwner);
	}

	/// <summary>
	/// The target is remembered before sending, so the success event can tell the screens whom it
	/// concerned.
	/// </summary>
	private void SendMemberCommand(short code, string gpId, SystemDelegate.NetDelegate success)
	{
		// The target is kept even if the request fails.
		curTargetId_ = gpId;
		SocketNetCommand command = NewCommand(code, success);
		command.AddField("societyId", GetMySocietyId());
		command.AddField("targetId", gpId);
		Send(command);
	}

	public void PullSocietyLog(long lastTime, int num)
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_LOG, OnPullLog);
		command.AddField("societyId", GetMySocietyId());
		// GetLastLogTime gives 0 when no logs are held.
		command.AddField("time", lastTime);
		command.AddField("num", num);
		Send(command);
	}

	public void PullSocietyLogo()
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_GET_LOGO, OnPullLogo);
		command.AddField("societyId", GetMySocietyId());
		Send(command);
	}

	public void PullSocietyBuyLogo(int logoId)
	{
		// The logo ID is captured by the lambda, so the handler knows what was bought without
		// reading the reply.
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_LOGO_BUY, json => OnBuyLogo(logoId));
		command.AddField("societyId", GetMySocietyId());
		command.AddField("logo", logoId);
		Send(command);
	}

	public void PullSocietyApplyLogo(int logoId)
	{
		SocketNetCommand command = NewCommand(NetProtocol.ON_SOCIETY_LOGO_APPLY, json => OnApplyLogo(logoId));
		command.AddField("societyId", GetMySocietyId());
		command.AddField("logo", logoId);
		Send(command);
	}

	public void PullGVGStatue()
	{
		Send(NewCommand(NetProtocol.ON_GVG_STATUS, OnPullGVGStatus));
	}
	#endregion

	#region replies
	/// <summary>
	/// A reply without "society" means the player has no guild, so the cache is emptied and the
	/// create page is asked for.
	/// </summary>
	public void OnPullMySocietyInfo(JsonValue json)
	{
		// LoginPostInit routes here too, so a player with no guild at login also raises the
		// create-page event.
		JsonValue society = json.Get("society");
		if (society.IsNull())
		{
			societyInfo_ = NoSociety();
			Trigger(SOCIETY_OPEN_CREATE_PANEL_EVENT);
			return;
		}
		FlushSocietyInfoCache(society);
		Trigger(SOCIETY_OPEN_OR_INFO_EVENT);
		Trigger(SOCIETY_OPEN_SIGNIN);
	}

	/// <summary>
	/// Outside a guild the player still has fame of his own, which the top bar shows.
	/// </summary>
	private static SocietyInfo NoSociety()
	{
		SocietyInfo info = new SocietyInfo();
		info.SetSocietyMyFame(PlayerInfo.GetInstance().GetFame());
		return info;
	}

	private void OnPullOtherSocietyInfo(JsonValue json)
	{
		otherSocietyInfo_ = new SocietyInfo();
		// This path has no null check, unlike FlushSocietyInfoCache.
		otherSocietyInfo_.Init(json.Get("society"));
		Trigger(SOCIETY_VIEW_INFO_EVENT);
	}

	/// <summary>
	/// The creation fee comes back as a cost in the reply and is applied with its tip.
	/// </summary>
	public void OnCreateSociety(JsonValue json)
	{
		FlushSocietyInfoCache(json.Get("society"));
		NetUtility.ProcessCurrency(json, true);
		Trigger(SOCIETY_CREATE_SUCCESS_EVENT);
	}

	private void OnCreateSocietyFail(JsonValue json)
	{
		// Example: status 3007 selects society_create_has_used, and any unlisted status gets the
		// generic key.
		int code = NetUtility.GetStatusCode(json);
		string key = "society_create_known_error";
		if (code == (int)NetCode.SocietyNameSensitive)
		{
			key = "society_create_name_sensitive";
		}
		else if (code == (int)NetCode.SocietyNameRepeat)
		{
			key = "society_create_has_used";
		}
		else if (code == (int)NetCode.SocietyNameTooLong)
		{
			key = "society_create_name_too_long";
		}
		WeakTipController.Create(LanguageManager.GetInstance().GetText(key));
	}

	private void OnPullRank(JsonValue json)
	{
		// Rank and search share one loader but fill separate lists, so a search does not replace
		// the rank list.
		LoadRanks(json.Get("societys"), rankInfo_);
		Trigger(SocietyEvent.SOCIETY_OPEN_RANK_INFO_EVENT);
	}

	private void OnPullSearch(JsonValue json)
	{
		LoadRanks(json.Get("societys"), searchInfo_);
		Trigger(SocietyEvent.SOCIETY_OPEN_SEARCH_INFO_EVENT);
	}

	private static void LoadRanks(JsonValue societys, List<SocietyRankInfo> list)
	{
		// A zero-length array leaves the list empty.
		list.Clear();
		for (int i = 0; i < societys.GetLength(); i++)
		{
			SocietyRankInfo info = new SocietyRankInfo();
			info.Init(societys.Get(i));
			list.Add(info);
		}
	}

	private void OnJoinSociety(JsonValue json)
	{
		// The cached guild stays as it was after this reply.
		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_request"));
	}

	private void OnJoinSocietyFail(JsonValue json)
	{
		// Other failure codes show nothing here.
		if (NetUtility.GetStatusCode(json) == SC_HAS_JOINED)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_has_society_tip"));
			Trigger(SOCIETY_REQUEST_FAIL_FOR_JIONED);
		}
	}

	private void OnFetchNotice(JsonValue json)
	{
		// A null notice from the reply is stored as an empty string.
		curNotice_ = json.Get("notice").GetString() ?? string.Empty;
		Trigger(SOCIETY_FETCH_LOG_SUCCESS_EVENT);
	}

	private void OnUpdateNotice(string notice)
	{
		curNotice_ = notice;
		Trigger(SOCIETY_UPDATE_LOG_SUCCESS_EVENT);
	}

	/// <summary>
	/// After quitting, the cached guild, notice and log all belong to no one, so they are dropped
	/// once the screens have cleared their pages of it.
	/// </summary>
	public void OnQuitSociety(JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_quit_success_tip"));
		Trigger(SOCIETY_QUIT_SUCCESS_EVENT);
		societyInfo_ = NoSociety();
		logInfo_ = new SocietyLogInfo();
		logoCache_ = new SocietyLogoInfo();
		curNotice_ = string.Empty;
	}

	private void OnKickMember(JsonValue json)
	{
		// The member list is not changed here; screens can read GetCurTargetId to see who was
		// affected.
		Trigger(SOCIETY_KICK_SUCCESS_EVENT);
	}

	private void OnUpgradeMember(JsonValue json)
	{
		Trigger(SOCIETY_UPGRADE_SUCCESS_EVENT);
	}

	private void OnDemotionMember(JsonValue json)
	{
		Trigger(SOCIETY_DEMOTION_SUCCESS_EVENT);
	}

	private void OnTransferOwner(JsonValue json)
	{
		Trigger(SOCIETY_TRANSFER_SUCCESS_EVENT);
	}

	private void OnPullLog(JsonValue json)
	{
		// The whole reply is handed to the log object.
		logInfo_.Load(json);
		Trigger(SOCIETY_GET_LOG_SUCCESS_EVENT);
	}

	private void OnPullLogo(JsonValue json)
	{
		logoCache_.Init(json);
		Trigger(SOCIETY_GET_LOGO);
	}

	/// <summary>
	/// The emblem panel takes the price off itself when it hears SOCIETY_BUY_LOGO, so only the
	/// cache is updated here.
	/// </summary>
	private void OnBuyLogo(int logoId)
	{
		// The cache is updated locally without asking the server for the logo list again.
		logoCache_.AddBoughtLogoInfo(logoId);
		Trigger(SOCIETY_BUY_LOGO);
	}

	private void OnApplyLogo(int logoId)
	{
		// The applied emblem is written straight into the cached guild.
		societyInfo_.SetSocietyLogoID(logoId);
		Trigger(SOCIETY_APPLY_LOGO);
	}

	private void OnPullGVGStatus(JsonValue json)
	{
		curGVGStatus_ = json.Get("status").GetInt();
		Trigger(GVG_STATUE_SUCCESS_EVENT);
	}

	private void OnRequestFail(JsonValue json)
	{
		// No event is raised on failure, so screens waiting for a success event hear nothing.
		BJDebug.Log("[SocietyManager] request failed, sc " + NetUtility.GetStatusCode(json));
	}
	#endregion
}
