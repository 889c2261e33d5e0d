/*
 * Keeps the game's session and client settings in one lazily created singleton: login identity and
 * linked accounts, the server list and chosen server, page navigation state, notification
 * timestamps, the discount table and flags pushed by the server. Init reads a JSON file stored
 * under the "UserData" path, or fills defaults when nothing is read, and Save writes the same keys
 * back, so every persisted field must be handled in both methods. UpdateGlobalParams applies
 * server-sent values and only touches keys present in the payload. A few setters (SetFightSession,
 * SetExplicitSignOutGameCenter, SetIsGuideRollBack) call Save at once, while all others change
 * memory only until the next Save.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MiniJson;
using UnityEngine;
using JsonUtility = MiniJson.JsonUtility;

public class SessionManager
{
	#region constant value 

	/// <summary>
	/// Path handed to both HTUtility.ReadJsonFromFile and HTUtility.WriteJsonToFile, so Init finds
	/// exactly what Save wrote.
	/// </summary>
	private const string CONFIG_PATH = "UserData"; 
	
	/// <summary>
	/// Keys of the three arrays of {key, value} objects that Save writes and Init reads back;
	/// renaming one stops previously saved entries from loading.
	/// </summary>
	private const string JSON_MONEY_TIME 		= "moneyTime";
	private const string JSON_PROMOTION_TIME 	= "promotionTime";
	private const string JSON_USER_ACCOUNTS	 	= "userAccounts";
	#endregion

	#region getInstance

	private static SessionManager instance_ = null; 
	/// <summary>
	/// The first call constructs the instance and runs Awake once, so the SESSION_CHANGE listener
	/// is registered a single time.
	/// </summary>
	public static SessionManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new SessionManager();
			instance_.Awake();
		}

		return instance_;
	}
	#endregion
	
	#region awake

	/// <summary>
	/// The class does not derive from MonoBehaviour, so Unity never calls this; only GetInstance
	/// does.
	/// </summary>
	private void Awake()
	{
		// Any JsonValue posted with SESSION_CHANGE replaces the fight session and immediately
		// rewrites the whole file through Save.
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("SESSION_CHANGE", SetFightSession);

		isSelectBarSecond_ = false;
	}
	#endregion

	#region properties

	private bool isSelectBarSecond_ = false;
	public bool IsSelectBarSecond
	{
		set
		{
			isSelectBarSecond_ = value;
		}
		
		get 
		{
			return isSelectBarSecond_;
		}
	}
	#endregion
	
	#region notification message

	/// <summary>
	/// The static initializer computes LIMIT_MONEY_NOTIFY_TIME once as 12 * 60 * 60 = 43200, so
	/// assigning LIMIT_MONEY_NOTIFY_HOUR later does not change the limit.
	/// </summary>
	public static int LIMIT_MONEY_NOTIFY_HOUR = 12;
	private static int LIMIT_MONEY_NOTIFY_TIME = LIMIT_MONEY_NOTIFY_HOUR * 60 * 60;
		
	/// <summary>
	/// Last notify time per key; Init refills it from the file and Save writes it out.
	/// </summary>
	private Dictionary<string, long> moneyNotifyTime_ = new Dictionary<string, long>();
	public void SetMoneyNotifyTime(string key, long val)
	{
		if(moneyNotifyTime_.ContainsKey(key) == true)
		{
			moneyNotifyTime_[key] = val;
		}
		else
		{
			moneyNotifyTime_.Add(key, val);
		}
	}
	
	/// <summary>
	/// An unseen key is always due. Otherwise, with a stored 1000, a current time of 44200 gives
	/// 43200 &gt;= 43200 and returns true, while 44199 returns false.
	/// </summary>
	public bool IsMoneyNotify(string key)
	{
		if(moneyNotifyTime_.ContainsKey(key) == false)
		{
			return true;
		}
		
		return (GameManager.GetInstance().GetCurrentTime() - moneyNotifyTime_[key] >= LIMIT_MONEY_NOTIFY_TIME);
	}
	
	private Dictionary<string, long> promotionNotifyTime_ = new Dictionary<string, long>();
	public void SetPromotionNotifyTime(string key, long val)
	{
		if(promotionNotifyTime_.ContainsKey(key) == true)
		{
			promotionNotifyTime_[key] = val;
		}
		else
		{
			promotionNotifyTime_.Add(key, val);
		}
	}
	
	/// <summary>
	/// Uses the same LIMIT_MONEY_NOTIFY_TIME window as the money check.
	/// </summary>
	public bool IsPromotionNotify(string key)
	{
		if(promotionNotifyTime_.ContainsKey(key) == false)
		{
			return true;
		}
		
		return (GameManager.GetInstance().GetCurrentTime() - promotionNotifyTime_[key] >= LIMIT_MONEY_NOTIFY_TIME);
	}

	#endregion

	#region config manager
	/// <summary>
	/// Each key is applied only when present and non-null, so missing keys keep earlier values;
	/// integer flags become true only for values above 0.
	/// </summary>
	public void UpdateGlobalParams(JsonValue jsonData)
	{
		if(jsonData.Get("sp").IsNull() == false)
		{
			// ShowShopEffect runs on every receipt of "sp", even when the flag has not changed.
			isShopDoubleMoney_ =  jsonData.Get("sp").GetInt() > 0;
			ShowShopEffect();	
		}
		
		if(jsonData.Get("discount").IsNull() == false)
		{
			// The array is rebuilt at the payload's length and hasDiscount_ is recomputed from it.
			// An exception while reading is logged and swallowed, so the remaining keys still
			// apply and hasDiscount_ keeps its earlier value.
			try{
			JsonValue jsonDiscount = jsonData.Get("discount");
			discount_ = new int[jsonDiscount.GetLength()];
			for(int i = 0; i < jsonDiscount.GetLength(); ++i)
			{
				discount_[i] = jsonDiscount.Get(i).GetInt();
			}
			hasDiscount_ = DetectDiscount();
			}catch(Exception e)
			{
				BJDebug.Log("Exception" + e.ToString());
			}
		}

		if(jsonData.Get("operate_event").IsNull() == false)
		{
			isOpenActivity_ = jsonData.Get("operate_event").GetInt() > 0;
		}

		if(jsonData.Get("rateOf1stPay").IsNull() == false)
		{
			rateOf1stPay_ = jsonData.Get("rateOf1stPay").GetFloat();
		}
		
		if(jsonData.Get("event_status_change").IsNull() == false)
		{
			hasNewActivity_ = jsonData.Get("event_status_change").GetInt() > 0;
		}
		
		if(jsonData.Get("society_apply").IsNull() == false)
		{
			hasSocietyApply_ = jsonData.Get("society_apply").GetInt() > 0;
		}
		
		if(jsonData.Get("bar_coin_free").IsNull() == false)
		{
			isBarCoinFree_ = jsonData.Get("bar_coin_free").GetInt() > 0;
		}
		
		if(jsonData.Get("bar_money_free").IsNull() == false)
		{
			isBarMoneyFree_ = jsonData.Get("bar_money_free").GetInt() > 0;
		}
		
		if(jsonData.Get("dinner").IsNull() == false)
		{
			isDinner_ = jsonData.Get("dinner").GetInt() > 0;
		}
		
		if(jsonData.Get("beHelped").IsNull() == false)
		{
			isBeHelped_ = jsonData.Get("beHelped").GetInt() > 0;
		}
		
		if(jsonData.Get("canRecvPp").IsNull() == false)
		{
			canRecvPp_ = jsonData.Get("canRecvPp").GetInt() > 0;
		}

		if(jsonData.Get("cabinIndexJa").IsNull() == false)
		{
			// This value is passed on to CabinManager and not stored here.
			CabinManager.GetInstance().HandleCabinsTime(jsonData.Get("cabinIndexJa"));
		}

		if(jsonData.Get("mainLineTaskValue").IsNull() == false)
		{
			mainLineTaskValue_ = jsonData.Get("mainLineTaskValue").GetInt();
		}
	}
	
	protected bool isShopDoubleMoney_ = false;
	public bool IsShopDoubleMoney()
	{
		return isShopDoubleMoney_;
	}
	
	/// <summary>
	/// Saved under "fightSession" and replaced by SESSION_CHANGE events.
	/// </summary>
	private JsonValue fightSessionJson_ = null;
	/// <summary>
	/// Every call sets isShouldLoadServer_ to true and clears hasDiscount_, whatever the file
	/// holds.
	/// </summary>
	public void Init()
	{
		isShouldLoadServer_ = true;
		hasDiscount_ = false;

		JsonValue jsonData = HTUtility.ReadJsonFromFile(CONFIG_PATH);
		// ReferenceEquals tests for a null reference only, bypassing any == operator JsonValue may
		// define; a null result is treated as the first login.
		if(object.ReferenceEquals(jsonData, null))
		{
			// createTime_ and isFixedLanguage_ are not assigned in this branch and keep their
			// current values. cutVersion_ ends at 0 because the later assignment wins.
			isFirstLogin_ = true;
			cutVersion_ = defaultVersion_;
			notice_ = string.Empty;
			sign_ = string.Empty;
			lastAreaId_ = 0;
			loginId_ = string.Empty;
			loginName_ = string.Empty;
			macAddr_ = string.Empty;
			configVersion_ = 0;
			cutVersion_ = 0;
			isMusicOn_ = true;
			isSoundOn_ = true;
			accountType_ = AccountType.None;
			// A fresh JsonValue rather than null, which Save then writes under "fightSession".
			fightSessionJson_ = new JsonValue();
			
			isFinishFirstGroupCabin_ = false;
			isFinishSecondGroupCabin_ = false;
			isFinishThirdGroupCabin_ = false;
			isFinishFourthGroupCabin_ = false;

			curLanguage_ = string.Empty;

			isExplicitSignOutGameCenter_ = false;
			mazeSliderValue_ = 1f;
			isGuideRollback_ = false;
		}
		else
		{
			isFirstLogin_ = false;
			notice_ = jsonData.Get("notice").GetString();
			sign_ = jsonData.Get("sign").GetString();
			lastAreaId_ = jsonData.Get("lastAreaId").GetInt();
			loginId_ = jsonData.Get("loginId").GetString();
			loginName_ = jsonData.Get("loginName").GetString();
			macAddr_ = jsonData.Get("macAddr").GetString();
			createTime_ = jsonData.Get("createTime").GetLong();
			// Stored inverted: a positive "isNoFixedLanguage" yields false and anything else
			// yields true, matching Save, which writes 0 when fixed and 1 otherwise.
			isFixedLanguage_ = jsonData.Get("isNoFixedLanguage").GetInt() > 0 ? false : true;
			// AccountType.QuickGame is passed as the fallback for this key.
			accountType_ = JsonUtility.GetInt(jsonData, "accountType", AccountType.QuickGame);
			
			// Entries go through the setters, so a key repeated in the file ends with its last
			// value and entries merge into whatever is already in memory.
			JsonValue moneyNotifys = jsonData.Get(JSON_MONEY_TIME);
			for(int i = 0; i < moneyNotifys.GetLength(); ++i)
			{
				SetMoneyNotifyTime(moneyNotifys.Get(i).Get("key").GetString(), 
					               moneyNotifys.Get(i).Get("value").GetLong());
			}

			JsonValue promotionNotifys = jsonData.Get(JSON_PROMOTION_TIME);
			for(int i = 0; i < promotionNotifys.GetLength(); ++i)
			{
				SetPromotionNotifyTime(promotionNotifys.Get(i).Get("key").GetString(), 
					               promotionNotifys.Get(i).Get("value").GetLong());
			}

			JsonValue userAccounts = jsonData.Get(JSON_USER_ACCOUNTS);
			for(int i = 0; i < userAccounts.GetLength(); ++i)
			{
				// In the saved array the int account type is "key" and the account string is
				// "value"; AddLoginAccount takes them in the opposite order.
				AddLoginAccount(userAccounts.Get(i).Get("value").GetString(), userAccounts.Get(i).Get("key").GetInt());
			}

			configVersion_ = jsonData.Get("configVersion").GetInt();
			cutVersion_ = jsonData.Get("cutVersion").GetInt();

			fightSessionJson_ = jsonData.Get("fightSession");
			isMusicOn_ = JsonUtility.GetBoolean(jsonData, "isMusicOn", true);
			// Goes through SetSoundOn so GUIHelpManager also gets the value; music is stored
			// directly and forwarded nowhere.
			SetSoundOn(JsonUtility.GetBoolean(jsonData, "isSoundOn", true));
			
			isFinishFirstGroupCabin_ = JsonUtility.GetBoolean(jsonData, "isFinishFirstGroupCabin", false);
			isFinishSecondGroupCabin_ = JsonUtility.GetBoolean(jsonData, "isFinishSecondGroupCabin", false);
			isFinishThirdGroupCabin_ = JsonUtility.GetBoolean(jsonData, "isFinishThirdGroupCabin", false);
			isFinishFourthGroupCabin_ = JsonUtility.GetBoolean(jsonData, "isFinishFourthGroupCabin", false);

			curLanguage_ = jsonData.Get("curLanguage").GetString();

			isExplicitSignOutGameCenter_ = JsonUtility.GetBoolean(jsonData, "isExplicitSignOutGameCenter", false);
			mazeSliderValue_ = JsonUtility.GetFloat(jsonData, "mazeSliderValue", 1f);
			isGuideRollback_ = JsonUtility.GetBoolean(jsonData, "isGuideRollback", false);
		}
	}

	/// <summary>
	/// Clears identity and linked accounts in memory only; the file still holds them until Save
	/// runs.
	/// </summary>
	public void Logout()
	{
		loginId_ = string.Empty;
		loginName_ = string.Empty;
		accountType_ = AccountType.None;

		loginAccounts_.Clear();
	}

	/// <summary>
	/// Builds the full object and overwrites the file. When a current server is set, its ID
	/// replaces lastAreaId_ first, so the next Init remembers that server.
	/// </summary>
	public void Save()
	{
		JsonValue jsonData = new JsonValue();
		if(currentServer_ != null)
		{
			lastAreaId_ = currentServer_.GetID();
		}
		
		jsonData.Add("notice", notice_);
		jsonData.Add("sign", sign_);
		jsonData.Add("lastAreaId", lastAreaId_);
		jsonData.Add("loginId", loginId_);
		jsonData.Add("loginName", loginName_);
		jsonData.Add("accountType", accountType_);
		jsonData.Add("configVersion", configVersion_);
		jsonData.Add("macAddr", macAddr_);
		jsonData.Add("createTime", createTime_);
		jsonData.Add("isNoFixedLanguage", isFixedLanguage_ ? 0 : 1);
		jsonData.Add("cutVersion", cutVersion_);
		jsonData.Add("fightSession", fightSessionJson_);
		jsonData.Add("curLanguage", curLanguage_);
		
		// Each dictionary becomes an array of {key, value} objects, the shape Init's loops read
		// back.
		MiniJson.JsonValue jsonMonetNotify = JsonValue.Array();
		foreach(KeyValuePair<string, long> pair in moneyNotifyTime_)
		{
			JsonValue elem = JsonValue.Object();
			elem.Add("key", pair.Key);
			elem.Add("value", pair.Value);
			jsonMonetNotify.Add(elem);
		}
		jsonData.Add(JSON_MONEY_TIME, jsonMonetNotify);
		
		MiniJson.JsonValue jsonPromotionNotify = JsonValue.Array();
		foreach(KeyValuePair<string, long> pair in promotionNotifyTime_)
		{
			JsonValue elem = JsonValue.Object();
			elem.Add("key", pair.Key);
			elem.Add("value", pair.Value);
			jsonPromotionNotify.Add(elem);
		}
		
		jsonData.Add(JSON_PROMOTION_TIME, jsonPromotionNotify);
		
		MiniJson.JsonValue jsonUserAccounts = JsonValue.Array();
		foreach(KeyValuePair<int, string> pair in loginAccounts_)
		{
			JsonValue elem = JsonValue.Object();
			elem.Add("key", pair.Key);
			elem.Add("value", pair.Value);
			jsonUserAccounts.Add(elem);
		}
		
		jsonData.Add(JSON_USER_ACCOUNTS, jsonUserAccounts);
		
		jsonData.Add("isMusicOn", isMusicOn_);
		jsonData.Add("isSoundOn", isSoundOn_);
		
		jsonData.Add("isFinishFirstGroupCabin", isFinishFirstGroupCabin_);
		jsonData.Add("isFinishSecondGroupCabin", isFinishSecondGroupCabin_);
		jsonData.Add("isFinishThirdGroupCabin", isFinishThirdGroupCabin_);
		jsonData.Add("isFinishFourthGroupCabin", isFinishFourthGroupCabin_);

		jsonData.Add("isExplicitSignOutGameCenter", isExplicitSignOutGameCenter_);
		jsonData.Add("mazeSliderValue", mazeSliderValue_);
		jsonData.Add("isGuideRollback", isGuideRollback_);
		BJDebug.Log("resultJson: " + JsonUtility.ToString(jsonData));
		HTUtility.WriteJsonToFile(jsonData, CONFIG_PATH);
	}

	/// <summary>
	/// Empties only the localized shop prices; all other state stays.
	/// </summary>
	public void Clear()
	{
		shopLocalizedPrice_.Clear();
	}

	/// <summary>
	/// servers_ gives lookup by ID and linkedServers_ keeps payload order; SetServers fills both
	/// together.
	/// </summary>
	private Dictionary<int, AreaServerInfo> servers_ = new Dictionary<int, AreaServerInfo>();
	private List<AreaServerInfo> linkedServers_ = new List<AreaServerInfo>();

	/// <summary>
	/// Returns null when lastAreaId_ is not among the loaded servers, including before any
	/// SetServers.
	/// </summary>
	public AreaServerInfo GetLastLoginServer()
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(lastAreaId_, out server);
		
		return server;
	}
	
	/// <summary>
	/// First server in payload order, or null when the list is empty.
	/// </summary>
	public AreaServerInfo GetFirstServer()
	{
		if(linkedServers_.Count == 0)
		{
			return null;
		}
		
		return linkedServers_[0];
	}

	/// <summary>
	/// This and the next three getters look up fixed IDs (6000, 20000, 9000, 7000) in servers_ and
	/// return null when the list lacks that ID.
	/// </summary>
	public AreaServerInfo GetDevelopServer()
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(6000, out server);
		
		return server;
	}
	
	public AreaServerInfo GetTestServer()
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(20000, out server);
		
		return server;
	}

	public AreaServerInfo GetIxsaVikServer()
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(9000, out server);

		return server;
	}

	public AreaServerInfo GetGameViewServer()
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(7000, out server);

		return server;
	}
	
	public void ClearServers()
	{
		servers_.Clear();
		linkedServers_.Clear();
	}
	
	public bool HasServers()
	{
		return servers_.Count > 0;
	}
	
	public AreaServerInfo GetServer(int key)
	{
		AreaServerInfo server = null;
		servers_.TryGetValue(key, out server);
		
		return server;
	}
	
	/// <summary>
	/// A null payload leaves the current list untouched; otherwise both collections are replaced.
	/// With duplicate IDs, linkedServers_ keeps both entries while servers_ keeps the later one.
	/// </summary>
	public void SetServers(JsonValue jsonData)
	{
		if(jsonData.IsNull() == true)
		{
			return;
		}
		
		ClearServers();
		for(int i = 0; i < jsonData.GetLength(); ++i)
		{
			AreaServerInfo areaServerInfo = new AreaServerInfo();
			areaServerInfo.Init(jsonData.Get(i));
					
			linkedServers_.Add(areaServerInfo);
			servers_[areaServerInfo.GetID()] = areaServerInfo;
		}
	}

	/// <summary>
	/// Returns the stored list itself, so changes by callers alter this manager's list.
	/// </summary>
	public List<AreaServerInfo> GetServers()
	{
		return linkedServers_;
	}
	
	// 是否是第一次登陆
	private bool isFirstLogin_ = false;
	public bool IsFirstLogin()
	{
		return isFirstLogin_;
	}
	
	// 账户类型
	private int accountType_;
	public void SetAccountType(int type)
	{
		accountType_ = type;
	}
	
	public int GetAccountType()
	{
		return accountType_;
	}
	
	// 公告类型
	private string notice_;
	public void SetNotice(string val)
	{
		notice_ = val;
	}
	
	/// <summary>
	/// The stored text stays escaped, as saved; unescaping happens on each read.
	/// </summary>
	public string GetNotice()
	{
		return JsonUtility.UnEscapeJavascriptString(notice_);
	}
	
	private string sign_;
	public void SetSign(string val)
	{
		sign_ = val;
	}
	
	public string GetSign()
	{
		return sign_;
	}
	
	// 该账号最近一次登陆的区号 area Id
	private int lastAreaId_;
	public void SetLastAreaId(int val)
	{
		lastAreaId_ = val;
	}
	
	public int GetLastAreaId()
	{
		return lastAreaId_;
	}
	
	/// <summary>
	/// 0 is the default after a reset, so only positive IDs count as set.
	/// </summary>
	public bool HasLastAreaId()
	{
		return lastAreaId_ > 0;
	}
	
	// id标识符
	private string loginId_;
	public void SetLoginId(string val)
	{
		loginId_ = val;
	}
	
	public string GetLoginId()
	{
		return loginId_;
	}
	
	public bool HasLoginId()
	{
		return !string.IsNullOrEmpty(loginId_);
	}
	
	private string loginName_;
	public void SetLoginName(string val)
	{
		loginName_ = val;
	}
	
	public string GetLoginName()
	{
		return loginName_;
	}
	

	// 当前的服务器
	private AreaServerInfo currentServer_ = null;
	public void SetCurrentServer(AreaServerInfo server)
	{
		currentServer_ = server;
	}

	/// <summary>
	/// Empty string when no server is chosen.
	/// </summary>
	public string GetCurrentServerName()
	{
		if(currentServer_ == null)
		{
			return string.Empty;
		}
		
		return currentServer_.GetName();
	}

	public bool HasCurrentServer()
	{
		return currentServer_ != null;
	}
	
	public AreaServerInfo GetCurrentServer()
	{
		return currentServer_;
	}
	
	/// <summary>
	/// 0 when no server is chosen, the same value an unset lastAreaId_ holds.
	/// </summary>
	public int GetCurrentServerId()
	{
		if(currentServer_ == null)
		{
			return 0;
		}
		
		return currentServer_.GetID();
	}
	
	private bool isShouldLoadServer_ = false;
	public void SetShouldLoadServer(bool val)
	{
		isShouldLoadServer_ = val;
	}

	public bool IsShouldLoadServer()
	{
		return isShouldLoadServer_;
	}
	
	// mac address
	private string macAddr_;
	public void SetMacAddr(string val)
	{
		macAddr_ = val;
	}
	
	/// <summary>
	/// When empty, the ID from ApplicationManager is cached here and written by the next Save under
	/// "macAddr".
	/// </summary>
	public string GetMacAddr()
	{
		if(string.IsNullOrEmpty(macAddr_)) 
		{
			macAddr_ = ApplicationManager.GetInstance().GetUniqueId();
		}
		
		return macAddr_;
	}
	
	private int configVersion_;
	public int GetConfigVersion()
	{
		return configVersion_;
	}
	
	public void SetConfigVersion(int val)
	{
		configVersion_ = val;
	}
	#endregion

	#region page manager

	/// <summary>
	/// The current value lives in page_ and is never saved to the file.
	/// </summary>
	public enum Page{
		None,
		Transcript,
		Arena,
		Rob,
		Friend,
		Fish,
		Occupy,
		CustomSteps,
		Fame,
		Like,
		Budo,
		Star,
		EndSea,
		Bar,
		FirstMilitary,
		SkillPage,
		Blacksmith,
		CarpenterRoom,
		Library,
		SailorTrainningPage,
		Halloween,
		HalloweenCollect,
		HalloweenPumpkin,
	};

	/// <summary>
	/// SetPage and the Page-typed setters change page_ without clearing customPage_ or stepPage_,
	/// so an older page reference stays until ResetPage or another page setter replaces it.
	/// </summary>
	private Page page_;
	private StepsPage stepPage_;
	private BaseCustomPage customPage_;
	private bool isOpenNode_;
		
	public bool IsStarPage()
	{
		return (page_ == Page.Star);
	}

	public bool IsFightTranscript()
	{
		return (page_ == Page.Transcript);
	}
	public bool IsLibraryPage()
	{
		return (page_ == Page.Library);
	}

	public void SetOpenNode(bool val)
	{
		isOpenNode_ = val;
	}

	public bool IsOpenNode()
	{
		return isOpenNode_;
	}
	
	public bool IsFightArena()
	{
		return (page_ == Page.Arena);
	}
		
	public bool IsFightRob()
	{
		return (page_ == Page.Rob);
	}

	public bool IsFriendPage()
	{
		return (page_ == Page.Friend);
	}
	
	public bool IsFishPage()
	{
		return (page_ == Page.Fish);
	}
	/// <summary>
	/// Logs the page to the Unity console on every call.
	/// </summary>
	public Page GetPage()
	{
		Debug.Log(page_);
		return page_;
	}
	
	/// <summary>
	/// Clears page_ and both page references but leaves story_ and isOpenNode_ as they are.
	/// </summary>
	public void ResetPage()
	{
		page_ = Page.None;
		customPage_ = null;
		stepPage_ = null;
	}
	
	public void SetPage(Page p)
	{
		page_ = p;
	}
	/// <summary>
	/// Accepts any Page value and stores the story that GetLibraryStory later returns.
	/// </summary>
	public void SetLibraryPage(Page p, Story story)
	{
		page_ = p;
		story_ = story;
	}

	public void SetStarPage(BaseCustomPage page)
	{
		page_ = Page.Star;
		customPage_ = page;
	}
	
	public void SetStoryPage(BaseCustomPage page)
	{
		page_ = Page.Transcript;
		customPage_ = page;
	}

	public void SetLibraryPage(BaseCustomPage page)
	{
		page_ = Page.Library;
		customPage_ = page;
	}
	
		
	public void SetStepsPage(StepsPage page)
	{
		page_ = Page.CustomSteps;
		stepPage_ = page;
	}

	/// <summary>
	/// Behaves like SetPage; Page.Halloween is not enforced.
	/// </summary>
	public void SetHalloweenPage(Page p)
	{
		page_ = p;
	}
	public void SetHalloweenPage(BaseCustomPage page)
	{
		page_ = Page.Halloween;
		customPage_ = page;
	}
	
	public BaseCustomPage GetCustomPage()
	{
		return customPage_;
	}

	public StepsPage GetCustomStepsPage()
	{
		return stepPage_;
	}
	#endregion

	#region user data
	private bool isMusicOn_ = true;
	public bool IsMusicOn()
	{
		return isMusicOn_;
	}
	
	public void SetMusicOn(bool val)
	{
		isMusicOn_ = val;
	}
		
	private bool isSoundOn_ = true;
	public bool IsSoundOn()
	{
		return isSoundOn_;
	}
	
	/// <summary>
	/// Besides storing the flag, forwards it to GUIHelpManager.
	/// </summary>
	public void SetSoundOn(bool val)
	{
		isSoundOn_ = val;
		GUIHelpManager.GetInstance().SetSoundOn(val);
	}
		
	private long createTime_;
	public void SetCreateTime(long createTime)
	{
		createTime_ = createTime;
	}
	
	public long GetCreateTime()
	{
		return createTime_;
	}
	
	/// <summary>
	/// Not saved; a new instance starts at true.
	/// </summary>
	private bool isOpenSocial_ = true;
	public bool IsOpenSocial()
	{
		return isOpenSocial_;
	}
	
	public void SetOpenSocial(bool val)
	{
		isOpenSocial_ = val;
	}
	
	#endregion

	#region discount manage

	// 折扣
	public static class DISCOUNT_ITEM { public const int ARMAMENT = 2; }
	/// <summary>
	/// Percent of full price per item type index, with 100 meaning no discount; null until
	/// UpdateGlobalParams receives "discount".
	/// </summary>
	private int[] discount_ = null;
	public int GetDiscountLength()
	{
		return discount_.Length;
	}
	
	/// <summary>
	/// With discount_ = [100, 80, 70], type 2 gives 70, while type 5 or a null table gives 100.
	/// </summary>
	public int GetDiscount(int type)
	{
		int discount = 100;
		if(discount_ != null && type < discount_.Length)
		{
			discount = discount_[type];
		}

		return discount;
	}

	/// <summary>
	/// Rounds up: discount 80 on money 13 gives 1040 / 100 = 10.4, so 11. discount * money is
	/// multiplied as int before the float conversion, so the product must fit in int.
	/// </summary>
	public int GetDiscountResult(int type, int money)
	{
		int discount = GetDiscount(type);
		int result = Mathf.CeilToInt(1.0f * (discount * money) / 100f);
		return result;
	}
	
	/// <summary>
	/// True when any entry is below 100; a null or empty table, or entries of 100 and above, give
	/// false.
	/// </summary>
	public bool DetectDiscount()
	{
		bool hasDiscount = false;
		if(discount_ != null)
		{
			for(int i = 0; i < discount_.Length; ++i)
			{
				if(discount_[i] < 100)
				{
					hasDiscount = true;
					break;
				}
			}
		}	

		return hasDiscount;
	}
	
	/// <summary>
	/// Set only by UpdateGlobalParams and cleared by Init; it is not recomputed when discount_
	/// changes elsewhere.
	/// </summary>
	private bool hasDiscount_ = false;
	public bool HasDiscount()
	{
		return hasDiscount_;
	}

	/// <summary>
	/// Saved inverted under "isNoFixedLanguage".
	/// </summary>
	private bool isFixedLanguage_ = true;
	public bool IsFixedLanguage()
	{
		return isFixedLanguage_;
	}
	public void SetIsFixedLanguage(bool isFixedLanguage)
	{
		isFixedLanguage_ = isFixedLanguage;
	}

	/// <summary>
	/// For discount_ = [100, 85, 100], only index 1 is used: the text for
	/// "dialog_discount_1_notify" is formatted with "8.5", since each value is divided by 10. A
	/// newline follows each discounted entry unless its index is the table's last one.
	/// </summary>
	public string GetDiscountWords()
	{
		StringBuilder sb = new StringBuilder();

		if(discount_ != null)
		{
			for(int i = 0; i < discount_.Length; ++i)
			{
				if(discount_[i] < 100)
				{
					sb.Append(string.Format(LanguageManager.GetInstance().GetText(string.Format("dialog_discount_{0}_notify", i)), 
					                        ((float) discount_[i] / 10.0f).ToString()));
					if(i != discount_.Length - 1)
					{
						sb.Append("\n");
					}
				}
			}
		}

		return sb.ToString();
	}
	#endregion

	#region activity manager
	private bool isOpenActivity_ = false;
	/// <summary>
	/// Also true whenever any discount is active, even with the event flag off.
	/// </summary>
	public bool IsOpenActivity()
	{
		return isOpenActivity_ || hasDiscount_;
	}
	
	private bool hasNewActivity_ = false;
	public bool HasNewActivity()
	{
		return hasNewActivity_;
	}
	
	public void SetHasNewAcitvity(bool val)
	{
		hasNewActivity_ = val;
	}
	
	private float rateOf1stPay_ = 0;
	public float GetRateOf1stPay()
	{
		return rateOf1stPay_;
	}
	#endregion

	#region cut version
	private int defaultVersion_ = 211;
	/// <summary>
	/// 0 is replaced by defaultVersion_; the value is kept in memory until Save writes
	/// "cutVersion".
	/// </summary>
	public void SetCutVersion(int val)
	{
		if(val == 0)
		{
			val = defaultVersion_;
		}
		cutVersion_ = val;
		BJDebug.Log("Set val :"+ val+"_cutVersion_: "+cutVersion_);
	}
	
	private int cutVersion_ = 0;
	public int GetCutVersion()
	{
		return cutVersion_;
	}
	#endregion

	#region Story
	private Story story_;
	
	/// <summary>
	/// Also the SESSION_CHANGE handler; each call writes the whole file.
	/// </summary>
	public void SetFightSession(JsonValue fightSessionJson)
	{
		fightSessionJson_ = fightSessionJson;
		Save();
	}
	public MiniJson.JsonValue GetFightSession()
	{
		return fightSessionJson_;
	}
	
	public Story GetLibraryStory()
	{
		return story_;
	}
	
	public void SetLibraryStoryNull()
	{
		story_ = null;
	}
	#endregion

	#region have been invited
	private bool hasSocietyApply_ = false;
	public bool HasSocietyApply()
	{
		return hasSocietyApply_;
	}

	public void SetHasSocietyApply(bool val)
	{
		hasSocietyApply_ = val;
	}
	#endregion

	#region bar coin free
	private bool isBarCoinFree_ = false;
	public bool IsBarCoinFree()
	{
		return isBarCoinFree_;
	}
	
	public void SetIsBarCoinFree(bool val)
	{
		isBarCoinFree_ = val;
	}	
	#endregion

	#region bar money free
	private bool isBarMoneyFree_ = false;
	public bool IsBarMoneyFree()
	{
		return isBarMoneyFree_;
	}
	
	public void SetIsBarMoneyFree(bool val)
	{
		isBarMoneyFree_ = val;
	}	
	#endregion

	#region login accounts
	private Dictionary<int, string> loginAccounts_ = new Dictionary<int, string>();
	/// <summary>
	/// Runs only when "loginAccounts" is present, and then replaces the whole map; a repeated
	/// accountType keeps its last account.
	/// </summary>
	public void SetUserAccount(JsonValue jsonData)
	{
		if(jsonData.Get("loginAccounts").IsNull() == false)
		{
			loginAccounts_.Clear();
			
			JsonValue data = jsonData.Get("loginAccounts");

			for(int i = 0;i < data.GetLength();i++)
			{
				JsonValue user = data.Get(i);
				loginAccounts_[user.Get("accountType").GetInt()] = user.Get("account").GetString();
			}
		}
	}

	public int GetLoginAccountNumber()
	{
		return loginAccounts_.Count;
	}

	public bool HasLoginAccount(int accountType)
	{
		return loginAccounts_.ContainsKey(accountType);
	}
	
	/// <summary>
	/// TryGetValue sets the out variable to null when the type is missing, so callers get null, not
	/// string.Empty.
	/// </summary>
	public string GetLoginAccount(int accountType)
	{
		string account = string.Empty;
		loginAccounts_.TryGetValue(accountType, out account);
		
		return account;
	}

	public void AddLoginAccount(string account, int accountType)
	{
		loginAccounts_[accountType] = account;
	}
	
	/// <summary>
	/// On the GameView platform only, reports loginId, the saved lastAreaId_ rather than the
	/// current server's ID, and the role ID.
	/// </summary>
	public void LoginStatHandler()
	{
		if(GamePlatform.GetInstance().IsGameViewPlatform())
		{
			JsonValue jsonData = JsonValue.Object();
			jsonData.Add("loginId", SessionManager.GetInstance().GetLoginId());

			jsonData.Add("serverId", SessionManager.GetInstance().GetLastAreaId());
			jsonData.Add("roleId", PlayerInfo.GetInstance().GetUserId());

			MobileSDK.Stat(AccountType.StatLoginServer, JsonUtility.ToString(jsonData));
		}
	}
	
	/// <summary>
	/// Fires only at positive levels divisible by 5: level 10 reports, level 7 does not. It uses
	/// the same stat type as the login report and adds the level.
	/// </summary>
	public void LevelupHandler()
	{
		if(GamePlatform.GetInstance().IsGameViewPlatform())
		{
			if(PlayerInfo.GetInstance().GetLevel() > 0 && PlayerInfo.GetInstance().GetLevel() % 5 == 0)
			{
				JsonValue jsonData = JsonValue.Object();
				jsonData.Add("loginId", SessionManager.GetInstance().GetLoginId());
				
				jsonData.Add("serverId", SessionManager.GetInstance().GetLastAreaId());
				jsonData.Add("roleId", PlayerInfo.GetInstance().GetUserId());
				
				jsonData.Add("level", PlayerInfo.GetInstance().GetLevel());
				
				MobileSDK.Stat(AccountType.StatLoginServer, JsonUtility.ToString(jsonData));
			}
		}
	}
	#endregion


	/// <summary>
	/// Runs either the show or the hide shop-effect command, so the effect always matches the
	/// latest "sp" value.
	/// </summary>
	private void ShowShopEffect()
	{
		if(isShopDoubleMoney_)
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_SHOW_SHOP_EFFECT);
		}
		else
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_HIDE_SHOP_EFFECT);
		}
	}

	private bool isDinner_ = false;
	public bool GetIsDinner()
	{
		return isDinner_;
	}

	#region shop item price
	/// <summary>
	/// Item ID to price text; filled by AddShopLocalizedPrice and emptied by Clear.
	/// </summary>
	private Dictionary<string, string> shopLocalizedPrice_ = new Dictionary<string, string>();
	public void AddShopLocalizedPrice(string itemId, string price)
	{
		shopLocalizedPrice_[itemId] = price;
	}

	public Dictionary<string, string> GetShopLocalizedPrice()
	{
		return shopLocalizedPrice_;
	}

	/// <summary>
	/// Missing IDs return null, because TryGetValue overwrites the empty-string default.
	/// </summary>
	public string GetLocalizedPrice(string itemId)
	{
		string price = string.Empty;
		if (null != shopLocalizedPrice_ && shopLocalizedPrice_.Count >= 0)
		{
			shopLocalizedPrice_.TryGetValue (itemId, out price);
		}

		return price;
	}
	#endregion

	#region can help friends fight
	private bool isBeHelped_ = false;
	public bool GetIsBeHelped()
	{
		return isBeHelped_;
	}
	
	private bool canRecvPp_ = false;
	public bool GetCanRecvPp()
	{
		return canRecvPp_;
	}
	#endregion

	#region group cabins
	/// <summary>
	/// The setters only ever set these flags to true; only Init with no saved file resets them, and
	/// Save persists them.
	/// </summary>
	private bool isFinishFirstGroupCabin_ = false;
	private bool isFinishSecondGroupCabin_ = false;
	private bool isFinishThirdGroupCabin_ = false;
	private bool isFinishFourthGroupCabin_ = false;

	public bool IsFinishFirstGroupCabin()
	{
		return isFinishFirstGroupCabin_;
	}

	public bool IsFinishSecondGroupCabin()
	{
		return isFinishSecondGroupCabin_;
	}

	public bool IsFinishThirdGroupCabin()
	{
		return isFinishThirdGroupCabin_;
	}

	public bool IsFinishFourthGroupCabin()
	{
		return isFinishFourthGroupCabin_;
	}

	public void SetFinishFirstGroupCabin()
	{
		isFinishFirstGroupCabin_ = true;
	}
		
	public void SetFinishSecondGroupCabin()
	{
		isFinishSecondGroupCabin_ = true;
	}

	public void SetFinishThirdGroupCabin()
	{
		isFinishThirdGroupCabin_ = true;
	}
	
	public void SetFinishFourthGroupCabin()
	{
		isFinishFourthGroupCabin_ = true;
	}
	#endregion

	/// <summary>
	/// Set only from the "mainLineTaskValue" key in UpdateGlobalParams and not saved.
	/// </summary>
	private int mainLineTaskValue_ = 0;
	public int GetMainLineTaskValue()
	{
		return mainLineTaskValue_;
	}

	#region language
	/// <summary>
	/// Saved and reloaded as "curLanguage".
	/// </summary>
	private string curLanguage_ = string.Empty;
	public string GetCurLanguage()
	{
		return curLanguage_;
	}

	public void SetCurLanguage(string language)
	{
		curLanguage_ = language;
	}
	#endregion

	private bool isExplicitSignOutGameCenter_ = false;
	public bool IsExplicitSignOutGameCenter()
	{
		return isExplicitSignOutGameCenter_;
	}

	/// <summary>
	/// Writes the file at once, so the choice survives a restart without a separate Save.
	/// </summary>
	public void SetExplicitSignOutGameCenter(bool val)
	{
		isExplicitSignOutGameCenter_ = val;
		Save ();
	}

	/// <summary>
	/// Setting this does not save; it is written only when Save runs next.
	/// </summary>
	private float mazeSliderValue_ = 1.0f;
	public void SetMazeSliderValue(float mazeSliderValue)
	{
		mazeSliderValue_ = mazeSliderValue;
	}

	public float GetMazeSliderValue()
	{
		return mazeSliderValue_;
	}

	/// <summary>
	/// Memory only and never saved; each new instance starts at false.
	/// </summary>
	private bool isShowDiscountPackage_ = false;
	public void SetIsShowDiscountPackage(bool val)
	{
		isShowDiscountPackage_ = val;
	}

	public bool IsShowDiscountPackage()
	{
		return isShowDiscountPackage_;
	}

	private bool isGuideRollback_ = false;
	public bool GetIsGuideRollBack()
	{
		return isGuideRollback_;
	}

	/// <summary>
	/// Writes the file at once, like SetExplicitSignOutGameCenter.
	/// </summary>
	public void SetIsGuideRollBack(bool isGuideRollback)
	{
		isGuideRollback_ = isGuideRollback;
		Save ();
	}
}
