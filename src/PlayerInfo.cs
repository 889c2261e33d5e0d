/*
 * Holds the local player's profile as one lazily created shared instance, most of it filled from
 * the server's "gameProfile" JSON object by LoadBasic. Ship, cabin and sailor data are passed
 * through to shipInfo_, and level and VIP level are worked out by PlayerManager in LoadedPostInit.
 * Currency methods change balances in place; some clamp at zero or at coin capacity and some do
 * not. Experience gains are forwarded to PlayerManager so it can recalculate. LoadBasic stamps
 * lastFetchTime_, which IsRequireFetch compares against the current time. Clear drops the
 * instance, so the next GetInstance starts from field defaults.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MiniJson;


/// <summary>
/// Extends UserEntity, which supplies the shared fields written here (coin_, money_, exp_, level_,
/// vipLevel_, shipInfo_ and others).
/// </summary>
public class PlayerInfo : UserEntity
{
    protected int storyId_;
	/// <summary>
	/// Story star progress; LoadBasic replaces a missing or zero value with 101, and GetSignId
	/// derives its result from this field.
	/// </summary>
	protected int starId_;
	protected int eliteChapterId_;
    protected bool initSuccess_;
	protected int arenaTime_;
	protected int arenaCount_;
    protected int rewardCount_;
    protected int rewardTime_;
    private string areaId_;
	protected int expandSkillSlot_;
	protected bool isTest_;
    protected int continuitySignInCount_;
	protected int totalSignInCount_;
	protected int continuityLoginCount_;
	protected int totalLoginCount_;
	protected int jailCapacity_;
	protected int arenaWinNum_;
	protected int arenaTodayNum_;
	protected int buyCoinTimes_;
	protected int buyPpTimes_;
	protected int buyCoinTotalTimes_;
	protected int buyPpTotalTimes_;
	protected int refreshBarTimes_;
	protected int refreshBarTotalTimes_;
	protected int refreshSkillTimes_;
	protected int refreshSkillTotalTimes_;
    protected bool isGetDailyMoneyTask_;
	protected bool isGetVipDailyMoneyTask_;
	protected bool isGetArenaTodayTask_;
    protected bool isGetDailyPpTask_;
    protected bool isGetDailyNobilityTask_;
    protected bool isGetDailyNobilityPpTask_;
	protected int advancedRefreshBarTimes_;
	protected int availableSwitchSailorTokenTimes_;
	protected int maxSwitchSailorTokenTimes_;
	protected int buyArenaCount_;
	protected int exchangeDiamondCount_;
	protected int speedUpOfPillageCount_;
	protected int sailorTokenSwitchCount_;
	protected int sailorTokenSwitchAllCount_;
	protected int buySailorTokenSwitchAllCount1Star_;
	protected int buySailorTokenSwitchAllCount2Star_;
	protected int buySailorTokenSwitchAllCount3Star_;
	protected int availableFishTimes_;
	protected int maxFishTimes_;
	protected int maxFriendCount_;
	protected int robAvailableCount_;
	/// <summary>
	/// Timestamp taken from "lastRecoveryPillageTime"; it is only stored and returned here, with no
	/// recovery computed in this class.
	/// </summary>
	protected long robRecoverTime_;
	protected int dailyTaskTimes_;
	protected int maxDailyTaskTimes_;
	/// <summary>
	/// Set to the client's current time on every LoadBasic; IsRequireFetch compares against it.
	/// </summary>
	protected long lastFetchTime_;
	protected bool quickEndBattle_;
	protected bool freeQuickBattle_;
	protected bool isAppRate_;
    protected bool isAppLike_;
	/// <summary>
	/// Starts as an empty JsonValue so it is never null before SetPlayerNetInfo replaces it.
	/// </summary>
	protected JsonValue netJsonInfo_ = new JsonValue();
	protected int refreshStoreCount_;
	protected int slotScore_;
	protected int sailorRank_;
	protected int sailorCount_;
	protected bool isFBInvite_;
	protected string societyId_;
	protected int societyDuty_;
	protected int societyFame_;
	protected List<int> skills_ = new List<int>();
	protected List<int> finishedTasks_ = new List<int>();
	/// <summary>
	/// A set, so adding a type that is already finished changes nothing.
	/// </summary>
	protected HashSet<int> finishedDailyTaskTypes_ = new HashSet<int>();
    protected HashSet<int> vipReward_ = new HashSet<int>();
    protected List<int> icons_ = new List<int>();
	protected List<int> sailLogos_ = new List<int>();
	protected long bellRecoverTime_;
	protected int freeSlotTimes_;
	protected int pirateCoin_;
	protected int mainLineId_;
	protected int mainLineCurValue_;
	protected int freeMazeTimes_;
    protected int seaResetTimes_;
	/// <summary>
	/// Defaults to GlobalConfigManager.FreeSlotCount when the profile omits "totalSeaResetTimes".
	/// </summary>
	protected int totalSeaResetTimes_;
    protected Dictionary<int, int> skillAvailable_ = new Dictionary<int, int>();
    protected Dictionary<int, int> skillPassivelable_ = new Dictionary<int, int>();
    /// <summary>
    /// The VIP level held before the latest LoadBasic overwrote vipLevel_; on the first load it is
    /// whatever vipLevel_ held then.
    /// </summary>
    protected int beforeVipLevel;
	protected long barNextMoneyFreeTime_;
	protected long barNextCoinFreeTime_;
	protected List<int> boughtGoodIds_ = new List<int>();
	protected int currentStoryId_;
	protected int totalExchangeCoinCount_;
	protected long reachShopLevelTime_;
	protected bool promotion_;
	protected bool isOpenSevenDay;
	protected bool isOpenDiscount;
	protected JsonValue levelRewardInfo_;
	/// <summary>
	/// One entry per level up to PlayerManager's max level; entry i is true when the level-up tip
	/// for level i + 1 counts as already shown.
	/// </summary>
	protected List<bool> isShowLevelUpList_ = new List<bool>();
    protected int halloweenAvailableCount_;
    protected long halloweenBeginTime_;
    protected long halloweenEndTime_;
    /// <summary>
    /// Private, so GetInstance is the only way to create an instance.
    /// </summary>
    private PlayerInfo() {}
	private static PlayerInfo instance_= null;

	/// <summary>
	/// Creates the instance on first call and returns the same one until Clear is called.
	/// </summary>
	public static PlayerInfo GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new PlayerInfo();
		}

		return instance_;
	}

	/// <summary>
	/// The next GetInstance builds a fresh object, so all counters, lists and flags return to their
	/// field defaults.
	/// </summary>
	public static void Clear()
	{
		instance_ = null;
	}

	public bool IsTest()
	{
		return isTest_;
	}

	public void SetTest()
	{
		isTest_ = true;
	}

	public void SetIsInitSuccess(bool ret)
	{
		initSuccess_ = ret;
	}

	public bool GetIsInitSuccess()
	{
		return initSuccess_;
	}
    
	private string GetGameProfileId(JsonValue jsonData)
	{
		return jsonData.Get("gpId").GetString();
	}

	/// <summary>
	/// Copies every profile field from json["gameProfile"]. Fields read with JsonUtility helpers
	/// get defaults when absent; the rest are read directly. Scalars are overwritten on each call,
	/// while the list and set helpers leave their collections unchanged when the JSON value is
	/// null.
	/// </summary>
	public void LoadBasic(JsonValue json)
	{
		JsonValue jsonProfile = json.Get("gameProfile");

		userId_ = GetGameProfileId(jsonProfile);
		userName_ = jsonProfile.Get("name").GetString();
		// Missing email becomes the literal string "null" and missing gender becomes "f".
		email_ = JsonUtility.GetString(jsonProfile, "email", "null");
		gender_ = JsonUtility.GetString(jsonProfile, "gender", "f");

        rank_ = jsonProfile.Get("arenaRank").GetInt();
		robRank_ = jsonProfile.Get("pillageRank").GetInt();
		moneyTotal_ = jsonProfile.Get("moneyTotal").GetInt();
		coin_ = jsonProfile.Get("coin").GetInt();
		money_ = jsonProfile.Get("money").GetInt();
		exp_ = jsonProfile.Get("exp").GetInt();
		fame_ = jsonProfile.Get("societyFame").GetInt();
		friendshipPoint_ = jsonProfile.Get("friendshipPoint").GetInt();
		physicalPower_ = jsonProfile.Get("pp").GetInt();
		fameCoin_ = jsonProfile.Get("fameCoin").GetInt();
		icon_ = jsonProfile.Get("icon").GetInt();
		sex_ = jsonProfile.Get("sex").GetInt();
		builderNum_ = JsonUtility.GetInt(jsonProfile, "builderNum", 2);
		starId_ = JsonUtility.GetInt(jsonProfile, "starId", 0);
		if(starId_ == 0)
		{
			// 定義新手期故事進度
			starId_ = 101;
		}
		storyId_ = JsonUtility.GetInt(jsonProfile, "storyId", 0);
		// A missing elite chapter starts at the configured first elite story id, not at zero.
		eliteChapterId_ = JsonUtility.GetInt(jsonProfile, "eliteChapterId", GlobalConfigManager.EliteStoryStartId);

		SetSelectedSkills(jsonProfile.Get("selectedSkills"));
		
		expandSkillSlot_ = jsonProfile.Get("expandSkillSlot").GetInt();
		continuitySignInCount_ = jsonProfile.Get("continuitySignInCount").GetInt();
		totalSignInCount_ = jsonProfile.Get("totalSignInCount").GetInt();
		continuityLoginCount_ = jsonProfile.Get("continuityLoginCount").GetInt();
		totalLoginCount_ = jsonProfile.Get("totalLoginCount").GetInt();
		SetFinishedTasks(jsonProfile.Get("finishTaskIds"));
        SetFinishedDailyTaskTypes(jsonProfile.Get("finishDailyTaskTypes"));
        // Must run before vipLevel_ is overwritten so that the previous level is kept; a profile
        // reload going from VIP 2 to VIP 3 leaves beforeVipLevel at 2.
        beforeVipLevel = vipLevel_;
        vipLevel_ = jsonProfile.Get("vipLevel").GetInt();
        vipScore_ = jsonProfile.Get("vipScore").GetInt();
        SetVipReward(jsonProfile.Get("vipReward"));
		jailCapacity_ = jsonProfile.Get("jailCapacity").GetInt();
		nobilityLevel_ = jsonProfile.Get("nobilityLevel").GetInt();
		// Icons and sail logos use the shared copy helper, unlike the null-guarded Set helpers
		// used for skills and tasks.
		JsonUtility.CopyJsonToIntList(jsonProfile.Get("icons"), icons_);
		JsonUtility.CopyJsonToIntList(jsonProfile.Get("sailLogos"), sailLogos_);
		arenaWinNum_ = jsonProfile.Get("arenaWinNum").GetInt();
		arenaTodayNum_ = jsonProfile.Get("arenaTodayNum").GetInt();
		shieldTime_ = jsonProfile.Get("shieldTime").GetLong();
		robAvailableCount_ = jsonProfile.Get("availablePillageCount").GetInt();
		robRecoverTime_ = jsonProfile.Get("lastRecoveryPillageTime").GetLong();
		buyPpTimes_ = jsonProfile.Get("buyPpTimes").GetInt();
		buyCoinTimes_ = jsonProfile.Get("buyCoinTimes").GetInt();
		coinCapacity_ = jsonProfile.Get("coinCapacity").GetInt();
		maxFriendCount_ = jsonProfile.Get("maxFriendCount").GetInt();
		refreshSkillTimes_ = jsonProfile.Get("freeRefreshSailrSkillTimes").GetInt();
		advancedRefreshBarTimes_ = jsonProfile.Get("advanceRefreshBarCount").GetInt();
		availableSwitchSailorTokenTimes_ = jsonProfile.Get("availableSwitchSailorTokenTimes").GetInt();
		maxSwitchSailorTokenTimes_ = jsonProfile.Get("maxSwitchSailorTokenTimes").GetInt();
		availableFishTimes_ = jsonProfile.Get("availableFishTimes").GetInt();
		maxFishTimes_ = jsonProfile.Get("maxFishTimes").GetInt();
		dailyTaskTimes_ = jsonProfile.Get("availDailyTaskCount").GetInt();
		maxDailyTaskTimes_ = jsonProfile.Get("dailyTaskCount").GetInt();
		buyArenaCount_ = jsonProfile.Get("arenaBuyCount").GetInt();
		exchangeDiamondCount_ = jsonProfile.Get("exchangeCoinCount").GetInt();
		speedUpOfPillageCount_ = jsonProfile.Get("pillageSpeedUpCount").GetInt();
		sailorTokenSwitchCount_ = jsonProfile.Get("buySailorTokenSwitchCount").GetInt();
		sailorTokenSwitchAllCount_ = jsonProfile.Get("buySailorTokenSwitchAllCount").GetInt();
		buySailorTokenSwitchAllCount1Star_ = jsonProfile.Get("buySailorTokenSwitchAllCount1Star").GetInt();
		buySailorTokenSwitchAllCount2Star_ = jsonProfile.Get("buySailorTokenSwitchAllCount2Star").GetInt();
		buySailorTokenSwitchAllCount3Star_ = jsonProfile.Get("buySailorTokenSwitchAllCount3Star").GetInt();
		// Taken from the client clock instead of the profile, so each load starts a new fetch
		// window for IsRequireFetch.
		lastFetchTime_ = GameManager.GetInstance().GetCurrentTime();
		// The server sends these flags as integers; any positive value means true.
		quickEndBattle_ = jsonProfile.Get("quickEndBattle").GetInt() > 0;
		freeQuickBattle_ = jsonProfile.Get("freeQuickBattle").GetInt() > 0;
		isAppRate_ = jsonProfile.Get("isAppRate").GetInt() > 0;
        isAppLike_ = jsonProfile.Get("isAppLike").GetInt() > 0;
		refreshStoreCount_ = jsonProfile.Get("refreshStoreCount").GetInt();
        // Fame is filled from "societyFame", the same key that sets societyFame_ below.
        likeCount_ = jsonProfile.Get("praiseCount").GetInt();
        slotScore_ = jsonProfile.Get("slotScore").GetInt();
		isFBInvite_ = jsonProfile.Get("isFBInvite").GetInt() > 0;
		societyId_ = jsonProfile.Get("societyId").GetString();
		societyDuty_ = jsonProfile.Get("societyDuty").GetInt();
		societyFame_ = jsonProfile.Get("societyFame").GetInt();
		bellRecoverTime_ = jsonProfile.Get("bellRecoverTime").GetLong();
		freeSlotTimes_ = jsonProfile.Get("freeSlotTimes").GetInt();
		pirateCoin_ = jsonProfile.Get("pirateCoin").GetInt();
		mainLineId_ = jsonProfile.Get("mainLineId").GetInt();
		mainLineCurValue_ = jsonProfile.Get("mainLineCurValue").GetInt();
		barNextMoneyFreeTime_ = jsonProfile.Get("barNextMoneyFreeTime").GetLong();
		barNextCoinFreeTime_ = jsonProfile.Get("barNextCoinFreeTime").GetLong();
		totalExchangeCoinCount_ = jsonProfile.Get("totalExchangeCoinCount").GetInt();
		freeMazeTimes_ = jsonProfile.Get("freeMazeTimes").GetInt();
		seaResetTimes_ = jsonProfile.Get("seaResetTimes").GetInt();
		if (!jsonProfile.Get("totalSeaResetTimes").IsNull())
		{
			totalSeaResetTimes_ = jsonProfile.Get("totalSeaResetTimes").GetInt();
		}
		else
		{
			totalSeaResetTimes_ = GlobalConfigManager.FreeSlotCount;
		}
		// An empty or missing array keeps the previous list. A non-empty one replaces the list
		// object, so a list obtained earlier from GetBoughtGoodIds does not see the new ids.
		if(jsonProfile.Get("boughtGoodIds").GetLength() > 0)
		{
			List<int> tmpList = new List<int>();
			JsonUtility.CopyJsonToIntList(jsonProfile.Get("boughtGoodIds"), tmpList);
			boughtGoodIds_ = tmpList;
		}
		reachShopLevelTime_ = jsonProfile.Get("reachShopLevelTime").GetLong();
		// The tip list is rebuilt only when its length does not match the max level, so tips
		// already marked shown survive later reloads. If level_ is out of range here,
		// RefreshLevelUpTipList returns and the list stays as it was.
		if(isShowLevelUpList_.Count != PlayerManager.GetInstance().GetMaxLevel())
		{
			RefreshLevelUpTipList(level_);
		}
        halloweenAvailableCount_ = jsonProfile.Get("halloweenAvailableCount").GetInt();
        
    }

	/// <summary>
	/// Rebuilds the tip list so that every level below the given one reads as shown. Example: max
	/// level 60 and level 3 give 60 entries, where indices 0 to 2 are true and the rest are false.
	/// Levels of 0 or less, or at or above the max, leave the list unchanged.
	/// </summary>
	public void RefreshLevelUpTipList(int level)
	{
		if(level <= 0 || level >= PlayerManager.GetInstance().GetMaxLevel())
		{
			return;
		}
		// 清空，重新计算
		isShowLevelUpList_.Clear();
		for(int i = 0; i < PlayerManager.GetInstance().GetMaxLevel(); i++)
		{
			isShowLevelUpList_.Add(i < level ? true : false);
		}
	}
	// 判断该等级的升级提示有没有显示过
	public bool WasLevelUp(int level)
	{
		// 异常数值和最大级别直接返回true
		if(level <= 0 || level >= PlayerManager.GetInstance().GetMaxLevel())
		{
			return true;
		}
		// Level 3 reads index 2, which RefreshLevelUpTipList(3) sets to true.
		return isShowLevelUpList_[level - 1];
	}

	public int GetTotalExchangeCoinCount()
	{
		return totalExchangeCoinCount_;
	}

	public int GetPirateCoin()
	{
		return pirateCoin_;
	}

	public void SetPirateCoin(int val)
	{
		pirateCoin_ = val;
	}

	public void AddPirateCoin(int val)
	{
		pirateCoin_ += val;
	}

	/// <summary>
	/// Unlike CostCoin, there is no floor at zero, so a cost above the balance makes pirateCoin_
	/// negative.
	/// </summary>
	public void CostPirateCoin(int val)
	{
		pirateCoin_ -= val;
	}

	/// <summary>
	/// Uses &lt;=, so spending exactly the whole balance counts as enough.
	/// </summary>
	public bool IsEnoughPirateCoin(int val)
	{
		return val <= pirateCoin_;
	}

	public bool IsEnoughFriendshipPoint(int val)
	{
		return val <= friendshipPoint_;
	}
	public void LoadCabins(JsonValue cabinsJson)
	{
		shipInfo_.LoadCabins(cabinsJson);
	}

	public void LoadSailors(JsonValue sailorJson)
	{
		shipInfo_.LoadSailors(sailorJson);
	}

	/// <summary>
	/// Hands this object to PlayerManager to initialise level data, then initialises VIP level, so
	/// both depend on exp_ and vipLevel_ from LoadBasic.
	/// </summary>
	public void LoadedPostInit()
	{
		PlayerManager.GetInstance().InitLevel(this);
        PlayerManager.GetInstance().InitVipLevel();
	}

	public void PostLoad()
	{
		shipInfo_.PostLoad();
	}

	public CabinInfo GetCabinData(int index)
	{
		return shipInfo_.GetCabin(index);
	}

	public void SetRank(int rank)
	{
		rank_ = rank;
	}

    public string GetAreaId()
    {
        return areaId_;
    }

    public void SetAreaId(string areaId)
    {
        areaId_ = areaId;
    }

	public void SetIcon(int icon)
	{
		icon_ = icon;
	}

	public int GetIcon()
	{
		return icon_;
	}
    
	public void SetPhysicalPower(int val)
	{
		physicalPower_ = val;
	}

	public bool IsPhysicalPowerEnough(int val)
	{
		return val <= physicalPower_;
	}
	
	public bool IsPhysicalPowerFull()
	{
		// GetMaxPhysicalPower comes from the base class; a value above the max also counts as
		// full.
		return physicalPower_ >= GetMaxPhysicalPower();
	}

	public void SetCoin(int val)
	{
		coin_ = val;
	}

	public int GetCoin()
	{
		return coin_;
	}

    /// <summary>
    /// Clamps to coinCapacity_ after adding. Example: capacity 1000, balance 950, add 100 gives
    /// 1000. A balance already above capacity is also cut down to capacity.
    /// </summary>
    public void AddCoin(int val)
    {
		coin_ += val;

		coin_ = Mathf.Min(coin_, coinCapacity_);
    }

	/// <summary>
	/// Strictly greater than capacity, so 950 + 50 with capacity 1000 returns false.
	/// </summary>
	public bool IsCoinWillFull(int num)
	{
		return coin_ + num > coinCapacity_;
	}

    /// <summary>
    /// Floors at zero. Example: balance 30, cost 50 gives 0, not -20.
    /// </summary>
    public void CostCoin(int val)
    {
		coin_ -= val;

		coin_ = Mathf.Max(coin_, 0);
    }

    public bool IsCoinEnough(int cost)
	{
		return cost <= coin_;
	}

	public void AddFame(int fameAdd)
	{
		fame_ += fameAdd;
	}

	public void CostFame(int fameAdd)
	{
		fame_ -= fameAdd;

		fame_ = Mathf.Max(fame_, 0);
	}

	public bool IsFameEnough(int val)
	{
		return val <= fame_;
	}

	/// <summary>
	/// No upper bound, unlike AddCoin.
	/// </summary>
	public void AddMoney(int moneyEarn)
    {
        money_ += moneyEarn;
    }

	public void AddFriendshipPoint(int friendshipPointEarn)
    {
        friendshipPoint_ += friendshipPointEarn;
    }

    public void CostMoney(int moneySpend)
    {
        money_ -= moneySpend;

		money_ = Mathf.Max(money_, 0);
    }

	public void CostFriendshipPoint(int friendshipPointSpend)
    {
        friendshipPoint_ -= friendshipPointSpend;

		friendshipPoint_ = Mathf.Max(friendshipPoint_, 0);
    }

    public bool IsMoneyEnough(int cost)
	{
		return cost <= money_;
	}

	public int GetFameCoin()
	{
		return fameCoin_;
	}

	public void AddFameCoin(int fameCoinAdd)
	{
		fameCoin_ += fameCoinAdd;
	}

	public void CostFameCoin(int fameCoinSpend)
	{
		fameCoin_ -= fameCoinSpend;

		fameCoin_ = Mathf.Max(fameCoin_, 0);
	}

	public bool IsFameCoinEnough(int cost)
	{
		return cost <= fameCoin_;
	}

	/// <summary>
	/// Each AddExp variant adds to exp_ and then calls a different PlayerManager recalculation
	/// (general, transcript or quick battle), so pick the one matching the source of the reward.
	/// </summary>
	public void AddExp(int exp)
	{
		exp_ += exp;

        PlayerManager.GetInstance().CalPlayerExp();
	}

	public void AddExpForTranscript(int exp)
	{
		exp_ += exp;

		PlayerManager.GetInstance().CalPlayerExpForTranscript();
	}

	public void AddExpForQuickBattle(int exp)
	{
		exp_ += exp;

		PlayerManager.GetInstance().CalPlayerExpForQuickBattle();
	}

	/// <summary>
	/// Sets exp_ without calling any PlayerManager recalculation.
	/// </summary>
	public void SetExp(int exp)
	{
		exp_ = exp;
	}

	public void SetPlayerNetInfo(JsonValue info)
	{
		netJsonInfo_ = info;
	}
	public void SetUserId(string userId)
	{
		userId_ = userId;
	}

	public void SetUserName(string name)
	{
		userName_ = name;
	}

	public void SetEmail(string email)
	{
		email_ = email;
	}

	public void SetGender(string gender)
	{
		gender_ = gender;
	}

	public void SetStoryId(int id)
	{
		storyId_ = id;
	}

	public void SetCurrentStoryId(int id)
	{
		currentStoryId_ = id;
	}

	public void SetStarId(int id)
	{
		starId_ = id;
	}

	public int GetStarId()
	{
		return starId_;
	}

	/// <summary>
	/// GlobalConfig derives the sign id from the star progress.
	/// </summary>
	public int GetSignId()
	{
		return GlobalConfig.CalSignId(starId_);
	}

	public int GetChapterId()
	{
		return GlobalConfig.CalChapterId(storyId_);
	}

	/// <summary>
	/// Caps the chapter at TranscriptManager's last chapter, so progress past the final chapter
	/// still shows the last one.
	/// </summary>
	public int GetChapterIdForBasePanel()
    {
		return Mathf.Min(GetChapterId(), TranscriptManager.GetInstance().GetEndChapterId());
    }

	public int GetStoryId()
	{
		return storyId_;
	}

	public int GetCurrentStoryId()
	{
		return currentStoryId_;
	}

	/// <summary>
	/// The same cap as GetChapterIdForBasePanel, applied to story ids.
	/// </summary>
	public int GetStoryIdForBasePanel()
	{
		return Mathf.Min(storyId_, TranscriptManager.GetInstance().GetEndStoryId());
	}

	public void SetEliteChapterId(int id)
	{
		eliteChapterId_ = id;
	}

	public int GetEliteChapterId()
	{
		return eliteChapterId_;
	}

	public int GetArenaTime()
	{
		return arenaTime_;
	}

	public void SetArenaTime(int time)
	{
		arenaTime_ = time;
	}

	public int GetArenaCount()
	{
		return arenaCount_;
	}

	/// <summary>
	/// Returns the count after adding.
	/// </summary>
	public int AddArenaCount(int count)
	{
		arenaCount_ += count;
        return arenaCount_;
	}

    public int GetRewardTime()
    {
        return rewardTime_;
    }

    public void SetRewardTime(int time)
    {
        rewardTime_ = time;
    }
    public int GetRewardCount()
    {
        return rewardCount_;
    }

    public void AddRewardCount(int count)
    {
        rewardCount_ += count;
    }

    public void SetRewardCount(int count)
    {
        rewardCount_ = count;
    }

    public void SetBuilderNum(int builderNum)
    {
        builderNum_ = builderNum;
    }

	/// <summary>
	/// Always true for this class.
	/// </summary>
	public bool IsUserInfo()
	{
		return true;
	}

	/// <summary>
	/// Keeps skills_ free of duplicates.
	/// </summary>
	public void AddSkill(int skillId)
	{
		if (!skills_.Contains(skillId))
		{
			skills_.Add(skillId);
		}
	}

	public void RemoveSkill(int skillId)
	{
		skills_.Remove(skillId);
	}

	public List<int> GetSkills()
	{
		return skills_;
	}

	/// <summary>
	/// A null JSON value leaves the current skills untouched. Otherwise the list is rebuilt through
	/// AddSkill, so [3, 3, 5] becomes [3, 5].
	/// </summary>
	public void SetSkills(JsonValue jsonData)
	{
		if (jsonData.IsNull())
		{
			return;
		}

		skills_.Clear();

		for (var i = 0; i < jsonData.GetLength(); ++i)
		{
			AddSkill(jsonData.Get(i).GetInt());
		}
	}

	public void ExpandSkillSlot()
	{
		expandSkillSlot_ += 1;
	}

	public bool IsExpandSkillSlot()
	{
		return expandSkillSlot_ > 0;
	}

	/// <summary>
	/// Starts each selected skill at level 1 and adds the bonus the current ship's sailors give
	/// that skill, capped at 10. Example: a selected skill with a sailor bonus of 4 becomes level
	/// 5, and a bonus of 12 gives 10. Sailor skills that are not selected are ignored.
	/// Dictionary.Add throws if selectedSkills_ holds the same skill id twice.
	/// </summary>
	public Dictionary<int, int> GetSelectedSkillsWithLevel()
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		foreach (var e in selectedSkills_.Values)
		{
			result.Add(e, 1);
		}

		// Reached through GetInstance() rather than this, so it reads the shared instance's ship.
		Dictionary<int, int> sailorSkillInfo = GetInstance().GetCurShip().GetAllSailorSkills();
		foreach (var e in sailorSkillInfo)
		{
			if (result.ContainsKey(e.Key))
			{
				int curLevel = result[e.Key];
				curLevel = Mathf.Min(curLevel + e.Value, 10);
				result[e.Key] = curLevel;
			}
		}

		return result;
	}

	public List<int> GetIcons()
	{
		return icons_;
	}

	public void SetIcons(JsonValue json)
	{
		JsonUtility.CopyJsonToIntList(json, icons_);
	}

	/// <summary>
	/// Linear scan of the owned icons.
	/// </summary>
	public bool IsInIcons(int icon)
	{
		foreach (int i in icons_)
		{
			if (i == icon)
			{
				return true;
			}
		}
		return false;
	}

	public List<int> GetSailLogos()
	{
		return sailLogos_;
	}

	public void SetSailLogos(JsonValue json)
	{
		JsonUtility.CopyJsonToIntList(json, sailLogos_);
	}

	/// <summary>
	/// Linear scan of the owned sail logos.
	/// </summary>
	public bool IsInSailLogos(int sailLogo)
	{
		foreach (int i in sailLogos_)
		{
			if (i == sailLogo)
			{
				return true;
			}
		}
		return false;
	}

	public int GetArenaWinNum()
	{
		return arenaWinNum_;
	}

	public int GetArenaTodayNum()
	{
		return arenaTodayNum_;
	}

	public void SetArenaTodayNum(int val)
	{
		arenaTodayNum_ = val;
	}

	public void IncContinuitySignInCount()
	{
		++continuitySignInCount_;
	}

	public int GetContinuitySignInCount()
	{
		return continuitySignInCount_;
	}

	public void IncTotalSignInCount()
	{
		++totalSignInCount_;
	}

	public int GetTotalSignInCount()
	{
		return totalSignInCount_;
	}

	public int GetContinuityLoginCount()
	{
		return continuityLoginCount_;
	}

	public int GetTotalLoginCount()
	{
		return totalLoginCount_;
	}

    public void AddFinishedDailyTaskType(int val)
    {
		finishedDailyTaskTypes_.Add(val);
    }

    /// <summary>
    /// Null input keeps the existing set; otherwise the set is cleared and refilled, with duplicate
    /// ids collapsing.
    /// </summary>
    public void SetFinishedDailyTaskTypes(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return;
        }

        finishedDailyTaskTypes_.Clear();

        for (var i = 0; i < jsonData.GetLength(); ++i)
        {
            finishedDailyTaskTypes_.Add(jsonData.Get(i).GetInt());
        }
    }

    public bool HasDailyTaskType(int val)
    {
		return finishedDailyTaskTypes_.Contains(val);
    }

    public void SetVipReward(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return;
        }

        vipReward_.Clear();

        for (var i = 0; i < jsonData.GetLength(); ++i)
        {
            vipReward_.Add(jsonData.Get(i).GetInt());
        }
    }

    /// <summary>
    /// Scans VIP levels 1 through the current VIP level and returns true as soon as one level is
    /// missing from vipReward_. Example: VIP 3 with rewards {1, 2} returns true at level 3.
    /// </summary>
    public bool HasVipReward(int val)
    {
        for(int i = 1; i <= GetVipLevel(); i++)
        {
            if(!ContainsVipReward(i))
            {
                return true;
            }
        }
		return false;
    }

    public bool ContainsVipReward(int val)
    {
        return vipReward_.Contains(val);
    }

    /// <summary>
    /// A plain list, so the same task id can be added more than once.
    /// </summary>
    public void AddFinishedTask(int val)
	{
		finishedTasks_.Add(val);
	}
	
	public void SetFinishedTasks(JsonValue jsonData)
	{
        if (jsonData.IsNull())
		{
			return;
		}

		finishedTasks_.Clear();

		for (var i = 0; i < jsonData.GetLength(); ++i)
		{
			finishedTasks_.Add(jsonData.Get(i).GetInt());
		}
	}

	public List<int> GetFinishedTasks()
	{
		return finishedTasks_;
	}

	public bool HasFinishedTask(int val)
	{
		return finishedTasks_.Contains(val);
	}

	/// <summary>
	/// Applies only the experience part of the reward; currencies in it are not applied here.
	/// </summary>
	public void ReceiveReward(RewardInfo reward)
	{
		if (reward.GetExp() > 0)
		{
			AddExp(reward.GetExp());
		}
	}

	public void ReceiveRewardForTranscript(RewardInfo reward)
	{
		if (reward.GetExp() > 0)
		{
			AddExpForTranscript(reward.GetExp());
		}
	}

	/// <summary>
	/// Routes each currency item by type: coin through AddCoin (capped at capacity), exp through
	/// the transcript path, fame to SocietyManager rather than fame_, and money without a cap.
	/// Other item types are ignored.
	/// </summary>
	public void ReceiveRewardForTreasure(RewardInfo reward)
	{
		List<KnapsackItem> itemList = reward.GetCurrencyItem();
		foreach(KnapsackItem it in itemList)
		{
			if(it.GetItemType() == KnapsackType.Coin)
			{
				AddCoin(it.GetNum());
			}
			if(it.GetItemType() == KnapsackType.Exp)
			{
				AddExpForTranscript(it.GetNum());
			}
			if(it.GetItemType() == KnapsackType.Fame)
			{
				SocietyManager.GetInstance().AddSocietyFame(it.GetNum());
			}
			if(it.GetItemType() == KnapsackType.Money)
			{
				AddMoney(it.GetNum());
			}
		}
	}

	public void ReceiveRewardForQuickBattle(RewardInfo reward)
	{
		if (reward.GetExp() > 0)
		{
			AddExpForQuickBattle(reward.GetExp());
		}
	}

	public SailorInfo GetSailor(long key)
	{
		return shipInfo_.GetSailor(key);
	}

	public void SetJailCapacity(int val)
	{
		jailCapacity_ = val;
	}

	public int GetJailCapacity()
	{
		return jailCapacity_;
	}

	public int GetBuyCoinTimes()
	{
		return buyCoinTimes_;
	}

	public void SetBuyCoinTimes(int val)
	{
		buyCoinTimes_ = val;
	}

	public int GetRobAvailableCount()
	{
		return robAvailableCount_;
	}

	public void SetRobAvailableCount(int robAvailableCount)
	{
		robAvailableCount_ = robAvailableCount;
	}

	/// <summary>
	/// Adds only while the current count is below GlobalConfigManager.MaxTimesOfPillage, and the
	/// sum is not capped. Example: max 5, count 4, val 3 gives 7.
	/// </summary>
	public void AddRobAvailableCount(int val)
	{
		if (GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
		{
			return;
		}

		robAvailableCount_ += val;
	}

	/// <summary>
	/// Subtracts unless the count is already negative.
	/// </summary>
	public void DecRobAvailableCount(int val)
	{
		if(robAvailableCount_ < 0)
		{
			return;
		}

		robAvailableCount_ -= val;
	}

	public long GetRobRecoverTime()
	{
		return robRecoverTime_;
	}

	public void SetRobRecoverTime(long val)
	{
		robRecoverTime_ = val;
	}
	
	public int GetBuyPpTimes()
	{
		return buyPpTimes_;
	}

	public void SetBuyPpTimes(int val)
	{
		buyPpTimes_ = val;
	}
	
	public int GetBuyCoinTotalTimes()
	{
		return buyCoinTotalTimes_;
	}

	public void SetBuyCoinTotalTimes(int val)
	{
		buyCoinTotalTimes_ = val;
	}
	
	public int GetBuyPpTotalTimes()
	{
		return buyPpTotalTimes_;
	}

	public void SetBuyPpTotalTimes(int val)
	{
		buyPpTotalTimes_ = val;
	}

	public int GetRefreshBarTimes()
	{
		return refreshBarTimes_;
	}

	public void SetRefreshBarTimes(int val)
	{
		refreshBarTimes_ = val;
	}
	
	public int GetRefreshBarTotalTimes()
	{
		return refreshBarTotalTimes_;
	}

	public void SetRefreshBarTotalTimes(int val)
	{
		refreshBarTotalTimes_ = val;
	}

	public int GetRefreshSkillTimes()
	{
		return refreshSkillTimes_;
	}

	public void SetRefreshSkillTimes(int val)
	{
		refreshSkillTimes_ = val;
	}
	
	public int GetRefreshSkillTotalTimes()
	{
		return refreshSkillTotalTimes_;
	}

	public void SetRefreshSkillTotalTimes(int val)
	{
		refreshSkillTotalTimes_ = val;
	}

	public bool IsGetDailyMoneyTask()
	{
		return isGetDailyMoneyTask_;
	}

	public void SetGetDailyMoneyTask(bool val)
	{
		isGetDailyMoneyTask_ = val;
	}

	public bool IsGetVipDailyMoneyTask()
	{
		return isGetVipDailyMoneyTask_;
	}

	public void SetGetVipDailyMoneyTask(bool val)
	{
		isGetVipDailyMoneyTask_ = val;
	}

	public bool IsGetArenaTodayTask()
	{
		return isGetArenaTodayTask_;
	}

	public void SetGetArenaTodayTask(bool val)
	{
		isGetArenaTodayTask_ = val;
	}

	public bool IsGetDailyPpTask()
	{
		return isGetDailyPpTask_;
	}

	public void SetGetDailyPpTask(bool val)
	{
		isGetDailyPpTask_ = val;
	}

	public bool IsGetDailyNobilityTask()
	{
		return isGetDailyNobilityTask_;
	}

	public void SetGetDailyNobilityTask(bool val)
	{
		isGetDailyNobilityTask_ = val;
	}

	public bool IsGetDailyNobilityPpTask()
	{
		return isGetDailyNobilityPpTask_;
	}

	public void SetGetDailyNobilityPpTask(bool val)
	{
		isGetDailyNobilityPpTask_ = val;
	}

	public int GetAdvancedRefreshBarTimes()
	{
		return advancedRefreshBarTimes_;
	}

	public void SetAdvancedRefreshBarTimes(int val)
	{
		advancedRefreshBarTimes_ = val;
	}

	public void SetAvailableSwitchSailorTokenTimes(int val)
	{
		availableSwitchSailorTokenTimes_ = val;
	}

	public int GetAvailableSwitchSailorTokenTimes()
	{
		return availableSwitchSailorTokenTimes_;
	}

	public int GetMaxSwitchSailorTokenTimes()
	{
		return maxSwitchSailorTokenTimes_;
	}

	public int GetMaxFishTimes()
	{
		return maxFishTimes_;
	}

	public int GetAvailableFishTimes()
	{
		return availableFishTimes_;
	}

	public void SetAvailableFishTimes(int availCount)
	{
		availableFishTimes_ = availCount;
	}

	public int GetMaxFriendCount()
	{
		return maxFriendCount_;
	}

	/// <summary>
	/// True when the current time and the last fetch fall into different fixed windows of
	/// EliteStoryFetchInterval. Example: interval 3600, last fetch 7100 (window 1), now 7300
	/// (window 2) gives true after only 200 units. Now at 10000 would still be window 2 and give
	/// false.
	/// </summary>
	public bool IsRequireFetch()
	{
		int newDiff = (int)(GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.EliteStoryFetchInterval);
		int oldDiff = (int)(lastFetchTime_ / GlobalConfigManager.EliteStoryFetchInterval);
		return newDiff != oldDiff;
	}

	public int GetBuyArenaCount()
	{
		return buyArenaCount_;
	}

	public int GetDeltaExchangeDiamondCount()
	{
		return exchangeDiamondCount_;
	}
	
	public int GetSpeedUpOfPillageCount()
	{
		return speedUpOfPillageCount_;
	}

	public int GetSailorTokenSwitchCount()
	{
		return sailorTokenSwitchCount_;
	}

	public int GetSailorTokenSwitchAllCount()
	{
		return sailorTokenSwitchAllCount_;
	}

	public int GetSailorTokenSwitchAllCount1Star()
	{
		return buySailorTokenSwitchAllCount1Star_;
	}

	public int GetSailorTokenSwitchAllCount2Star()
	{
		return buySailorTokenSwitchAllCount2Star_;
	}

	public int GetSailorTokenSwitchAllCount3Star()
	{
		return buySailorTokenSwitchAllCount3Star_;
	}

	/// <summary>
	/// These increment helpers return the value after adding 1.
	/// </summary>
	public int IncSailorTokenSwitchAllCount1Star()
	{
		return buySailorTokenSwitchAllCount1Star_ += 1; 
	}
	
	public int IncSailorTokenSwitchAllCount2Star()
	{
		return buySailorTokenSwitchAllCount2Star_ += 1; 
	}
	
	public int IncSailorTokenSwitchAllCount3Star()
	{
		return buySailorTokenSwitchAllCount3Star_ += 1; 
	}
	
	public int IncBuyArenaCount()
	{
		return buyArenaCount_ += 1; 
	}

	public int IncDeltaExchangeDiamondCount()
	{
		return exchangeDiamondCount_ += 1; 
	}
	
	public int IncSpeedUpOfPillageCount()
	{
		return speedUpOfPillageCount_ += 1; 
	}

	public int IncSailorTokenSwitcCount()
	{
		return sailorTokenSwitchCount_ += 1; 
	}
	
	public int IncSailorTokenSwitcAllCount()
	{
		return sailorTokenSwitchAllCount_ += 1; 
	}

	public Dictionary<int, int> GetSkillAvailable()
	{
		return skillAvailable_;
	}

	public void SetDailyTaskTimes(int val)
	{
		dailyTaskTimes_ = val;
	}
	
	public int GetDailyTaskTimes()
	{
		return dailyTaskTimes_;
	}
	
	public int GetMaxDailyTaskTimes()
	{
		return maxDailyTaskTimes_;
	}

	public bool GetQuickEndBattle()
	{
		return quickEndBattle_;
	}

	public bool GetFreeQuickBattle()
	{
		return freeQuickBattle_;
	}

	public bool IsAppRate()
	{
		return isAppRate_;
	}

	public void SetAppRate(bool val)
	{
		isAppRate_ = val;
	}

    public bool IsAppLike()
    {
        return isAppLike_;
    }

    public void SetAppLike(bool val)
    {
        isAppLike_ = val;
    }

	public void SetRefreshStoreCount(int val)
	{
		refreshStoreCount_ = val;
	}

	public int GetRefreshStoreCount()
	{
		return refreshStoreCount_;
	}
	
	public int GetSlotScore()
	{
		return slotScore_;
	}

	public void AddSlotScore(int score)
	{
		slotScore_ += score;
	}

	/// <summary>
	/// No floor at zero, unlike CostCoin.
	/// </summary>
	public void CostSlotScore(int score)
	{
		slotScore_ -= score;
	}

	/// <summary>
	/// Uses &gt;=, so a score equal to the cost counts as enough.
	/// </summary>
	public bool IsSlotScoreEnough(int score)
	{
		return slotScore_ >= score;
	}


	public void SetSlotScore(int score)
	{
		slotScore_ = score;
	}

	public void SetFBInvite(bool val)
	{
		isFBInvite_ = val;
	}
	
	public bool IsFBInvite()
	{
		return isFBInvite_;
	}

	public void SetSocietyId(string id)
	{
		societyId_ = id;
	}

	public void SetSocietyDuty(int duty)
	{
		societyDuty_ = duty;
	}

	public void SetSocietyFame(int fame)
	{
		societyFame_ = fame;
	}

	public void SetBellRecoverTime(long time)
	{
		bellRecoverTime_ = time;
	}
	
	public long GetBellRecoverTime()
	{
		return bellRecoverTime_;
	}

	public int GetFreeSlotTimes()
	{
		return freeSlotTimes_;
	}

	public void SetFreeSlotTime(int times)
	{
		freeSlotTimes_ = times;
	}

	public void SetShieldTime(long time)
	{
		shieldTime_ = time;
	}
    
    public Dictionary<int, int> GetSkillPassivelable()
    {
        return skillPassivelable_;
    }

	public void SetMainLineID(int id)
	{
		mainLineId_ = id;
	}

	public int GetMainLineID()
	{
		return mainLineId_;
	}

	public void SetMainLineCurValue(int value)
	{
		mainLineCurValue_ = value;
	}

	public int GetMainLineCurValue()
	{
		return mainLineCurValue_;
	}

    public int GetBeforeVipLevel()
    {
        return beforeVipLevel;
    }

	public long GetBarNextMoneyFreeTime()
	{
		return barNextMoneyFreeTime_;
	}

	public void SetBarNextMoneyFreeTime(long barNextMoneyFreeTime)
	{
		barNextMoneyFreeTime_ = barNextMoneyFreeTime;
	}

	public long GetBarNextCoinFreeTime()
	{
		return barNextCoinFreeTime_;
	}

	public void SetBarNextCoinFreeTime(long barNextCoinFreeTime)
	{
		barNextCoinFreeTime_ = barNextCoinFreeTime;
	}

	public List<int> GetBoughtGoodIds()
	{
		return boughtGoodIds_;
	}

	/// <summary>
	/// Linear scan of the bought goods list.
	/// </summary>
	public bool IsBoughtGoodId(int id)
	{
		foreach (int i in boughtGoodIds_)
		{
			if (i == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the time loaded from "reachShopLevelTime".
	/// </summary>
	public long GetPromotionTime()
	{
		return reachShopLevelTime_;
	}

	public void SetPromotion(bool state)
	{
		promotion_ = state;
	}

	public bool GetPromotion()
	{
		return promotion_;
	}


	public int GetFreeMazeTimes()
	{
		return freeMazeTimes_;
	}
	
	public void SetFreeMazeTime(int times)
	{
		freeMazeTimes_ = times;
	}

    public int GetSeaResetTime()
    {
        return seaResetTimes_;
    }

    public void SetSeaResetTime(int times)
    {
        seaResetTimes_ = times;
    }

	public int GetTotalSeaResetTimes()
	{
		return totalSeaResetTimes_;
	}
	
	/// <summary>
	/// Updates only the keys present in json, so absent keys keep their previous values. The
	/// seven-day flag is read only on the GameView platform and otherwise stays as it was.
	/// </summary>
	public void UpdateCount(JsonValue json)
	{
		if(!json.Get("operate_pay_seven_day").IsNull())
		{
			if(GamePlatform.GetInstance().IsGameViewPlatform())
			{
				// Any positive integer means the event is open.
				isOpenSevenDay = json.Get("operate_pay_seven_day").GetInt() > 0 ? true : false;
			}
		}
		if(!json.Get("operate_promotion").IsNull())
		{
			isOpenDiscount = json.Get("operate_promotion").GetInt() > 0 ? true : false;
		}


        if(!json.Get("halloweenBeginTime").IsNull())
        {
            halloweenBeginTime_ = json.Get("halloweenBeginTime").GetLong();
        }

        if (!json.Get("halloweenEndTime").IsNull())
        {
            halloweenEndTime_ = json.Get("halloweenEndTime").GetLong();

        }
	}


	public bool IsOpenSevenDay()
	{
		return isOpenSevenDay;
	}

	public List<bool> GetLevelUpList()
	{
		return isShowLevelUpList_;
	}

	public bool IsOpenDiscount()
	{
		return isOpenDiscount;
	}

	public JsonValue GetLevelRewardInfo()
	{
		return levelRewardInfo_;
	}

	public void SetLevelRewardInfo(JsonValue json)
	{
		levelRewardInfo_ = json;
	}


    public int GetHalloweenAvailableCount()
    {
        return halloweenAvailableCount_;
    }

    /// <summary>
    /// Subtracts 1 unless the count is already negative.
    /// </summary>
    public void DecHalloweenAvailableCount()
    {
        
        if (halloweenAvailableCount_ < 0)
        {
            return;
        }

        halloweenAvailableCount_ -= 1;
    }
    public long GetHalloweenEndTime()
    {
        return halloweenEndTime_;
    }

    public long GetHalloweenBeginTime()
    {
        return halloweenBeginTime_;
    }


    
}
