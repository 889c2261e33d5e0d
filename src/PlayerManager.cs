/*
 * Loads the player level, VIP and VIP item tables from JSON config into lists and dictionaries,
 * then uses them to derive levels and experience bounds, VIP limits, skill levels and coin
 * capacity, and to assemble combat stats from many other managers. Init must run before any
 * lookup, and it does not empty the tables first, so a reload needs Clear beforehand. Experience
 * gain enters through one of three public methods that record a CalExpType in calExpType_, then a
 * shared handler levels the player up and, on a level change, sends a sync request whose reply
 * handler reads calExpType_ again. Stat methods return BattleInfo values that are either flat
 * bonuses or per-mille rates applied as value * rate / 1000.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Records which entry point started the experience calculation. It is read after the network
	/// reply arrives to decide whether level-up messages are queued, whether the sync request
	/// blocks, and whether cabin models are rebuilt.
	/// </summary>
	public enum CalExpType
	{
		Normal = 1,
		Transcript,
		QuickBattle,
	}

	/// <summary>
	/// Set by Awake; GetInstance constructs one with new when no Awake has run yet.
	/// </summary>
	private static PlayerManager instance_ = null;

	/// <summary>
	/// Rows are kept in file order, and GetPlayerConfig reads index key-1 as level key, so lookups
	/// match only when row i holds level i+1.
	/// </summary>
	private List<PlayerConfig> playerConfig_ = new List<PlayerConfig>();

	/// <summary>
	/// Keyed by VIP level; Dictionary.Add throws if two rows share a level, which is why Clear must
	/// precede a second Init.
	/// </summary>
	private Dictionary<int, VipConfig> vipConfig_ = new Dictionary<int, VipConfig>();
	/// <summary>
	/// Items for each VIP level, kept in load order; a level with no items has no key at all.
	/// </summary>
	private Dictionary<int, List<VipItemConfig>> vipLevelItems_ = new Dictionary<int, List<VipItemConfig>>();
	/// <summary>
	/// Filled in the same loop as vipConfig_, holding the first VipConfig seen for each level.
	/// </summary>
	private Dictionary<int, VipConfig> vipDailyGift_ = new Dictionary<int, VipConfig>();

	/// <summary>
	/// Highest level_ found in the player table; a player at or above it gets a next-level
	/// experience of 0.
	/// </summary>
	private int maxLevel_ = 0;
	private int maxVipLevel_ = 0;

	private CalExpType calExpType_ = CalExpType.Normal;

	/// <summary>
	/// Sum of rewardPhysicalPower_ over the levels gained in the last handler run. OnSyncBasicData
	/// subtracts it from current physical power to report the value before leveling, e.g. power 50
	/// with incEng_ 20 reports 30.
	/// </summary>
	private int incEng_ = 0;

	/// <summary>
	/// Table names handed to HTUtility.LoadJsonConfig; each table's rows sit under the
	/// JSON_CONFIG_ROOT key.
	/// </summary>
	private static string PLAYER_CONFIG_NAME = "GameConfigPlayer";
	private static string VIP_CONFIG_NAME = "GameConfigVip";
	private static string VIP_ITEM_CONFIG_NAME = "GameConfigVipItem";
	private static string JSON_CONFIG_ROOT = "root";

	/// <summary>
	/// Stat keys passed to other managers, which return that stat's bonus or rate.
	/// </summary>
	private const string HP_NAME = "hp";
	private const string ATTACK_NAME = "attack";
	private const string ARMOR_NAME = "armor";
	private const string MOTION_NAME = "motion";
	private const string HIT_NAME = "hit";
	private const string DODGE_NAME = "dodge";
	private const string CRIT_NAME = "crit";
	private const string TENACITY_NAME = "tenacity";

	/// <summary>
	/// A second Awake logs an error but still replaces the stored instance, so the most recent
	/// component wins.
	/// </summary>
	void Awake()
	{
		if (instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static PlayerManager GetInstance()
	{
		if (null == instance_)
		{
			instance_ = new PlayerManager();
		}
		return instance_;
	}

	/// <summary>
	/// Times Init with wall-clock ticks from DateTime.Now; the elapsed seconds are logged only in
	/// develop mode.
	/// </summary>
	public void InitConfig()
	{
		System.TimeSpan t0 = new System.TimeSpan(System.DateTime.Now.Ticks);

		Init();

		System.TimeSpan t1 = new System.TimeSpan(System.DateTime.Now.Ticks);
		System.TimeSpan t2 = t1.Subtract(t0).Duration();
		string strT2 = t2.TotalSeconds.ToString();

		if (SystemConstant.DEVELOP_MODE) { BJDebug.Log(this.GetType().Name +" : " + strT2); }
	}

	/// <summary>
	/// Empties the tables so a following Init can add rows without duplicate-key exceptions;
	/// maxLevel_ and maxVipLevel_ keep their values.
	/// </summary>
	public void Clear()
	{
		playerConfig_.Clear();

		vipConfig_.Clear();
		vipLevelItems_.Clear();
		vipDailyGift_.Clear();
	}

	public void Init()
	{
		// Player table first; each row is parsed by PlayerConfig.Init and appended in file order.
		MiniJson.JsonValue json = HTUtility.LoadJsonConfig(PLAYER_CONFIG_NAME).Get(JSON_CONFIG_ROOT);

		// maxLevel_ restarts at 0 so it reflects only this load's rows.
		maxLevel_ = 0;
		for (int i = 0; i < json.GetLength(); i++)
		{
			PlayerConfig pc = new PlayerConfig();
			pc.Init(json.Get(i));
			playerConfig_.Add(pc);

			maxLevel_ = Mathf.Max(maxLevel_, pc.level_);
		}

		// The VIP table name gets the current language suffix, so a per-language file is loaded.
		json = HTUtility.LoadJsonConfig(VIP_CONFIG_NAME + LanguageManager.GetInstance().GetLanguageSuffix()).Get(JSON_CONFIG_ROOT);
		for (int i = 0; i < json.GetLength(); i++)
		{
			VipConfig vipConfig = new VipConfig();
			vipConfig.Init(json.Get(i));
			// Throws on a repeated level, before AddVipDailyGift is reached for that row.
			vipConfig_.Add(vipConfig.GetLevel(), vipConfig);

			maxVipLevel_ = Mathf.Max(maxVipLevel_, vipConfig.GetLevel());

			AddVipDailyGift(vipConfig);
		}

		// VIP items are grouped by their level through AddVipItem.
		json = HTUtility.LoadJsonConfig(VIP_ITEM_CONFIG_NAME).Get(JSON_CONFIG_ROOT);
		for (int i = 0; i < json.GetLength(); i++)
		{
			VipItemConfig vipItemConfig = new VipItemConfig();
			vipItemConfig.Init(json.Get(i));
			AddVipItem(vipItemConfig);
		}
	}

	/// <summary>
	/// Keeps the first config per level and ignores later ones for the same level.
	/// </summary>
	private void AddVipDailyGift(VipConfig info)
	{
		if (vipDailyGift_.ContainsKey(info.GetLevel()))
			return;
		vipDailyGift_.Add(info.GetLevel(), info);
	}

	/// <summary>
	/// Creates the list when the first item of a level arrives and appends to it afterwards.
	/// </summary>
	private void AddVipItem(VipItemConfig item)
	{
		List<VipItemConfig> levelItem;
		if (vipLevelItems_.TryGetValue(item.GetLevel(), out levelItem))
		{
			levelItem.Add(item);
		}
		else
		{
			levelItem = new List<VipItemConfig>();
			levelItem.Add(item);
			vipLevelItems_.Add(item.GetLevel(), levelItem);
		}
	}

	/// <summary>
	/// Zeroes every known active and passive skill, then sets each sailor skill found in either
	/// dictionary to its sailor level plus the pet bonus, capped at MaxSkillLevel. Example: sailor
	/// level 8, pet bonus 3, cap 10 gives 10. Zeroing first means a skill no sailor grants any
	/// longer drops to 0.
	/// </summary>
	public void CalSkillLevel()
	{
		//防止被其他装备替换为0
		Dictionary<int, int> skillAvailable = PlayerInfo.GetInstance().GetSkillAvailable();
		Dictionary<int, int> skillPassiveable = PlayerInfo.GetInstance().GetSkillPassivelable();
		foreach (int id in SkillManager.GetInstance().GetSkillIds())
		{
			// Indexer assignment adds the key when missing, so after this loop every id from
			// SkillManager is present with 0.
			skillAvailable[id] = 0;
		}
		foreach (int id in SkillPassiveManager.GetInstance().GetSkillIds())
		{
			skillPassiveable[id] = 0;
		}

		Dictionary<int, int> sailorSkills = PlayerInfo.GetInstance().GetCurShip().GetAllSailorSkills();
		int _skillId = -1;
		foreach (KeyValuePair<int, int> pair in sailorSkills)
		{
			// Only ids already present in the dictionary get a level; sailor skills outside it are
			// skipped.
			if (skillAvailable.ContainsKey(pair.Key))
			{
				int addSkillLevel = PetManager.GetInstance().GetAddSkillLevel();
				skillAvailable[pair.Key] = Mathf.Min(pair.Value + addSkillLevel, GlobalConfigManager.MaxSkillLevel);
			}
		}

		foreach (KeyValuePair<int, int> pair in sailorSkills)
		{
			if (skillPassiveable.ContainsKey(pair.Key))
			{
				int addSkillLevel = PetManager.GetInstance().GetAddSkillLevel();
				skillPassiveable[pair.Key] = Mathf.Min(pair.Value + addSkillLevel, GlobalConfigManager.MaxSkillLevel);
			}
		}

		RecipeTaskManager.GetInstance().UpdateTask(3, _skillId);
	}

	/// <summary>
	/// Capacity is the global base plus the current ship's share, e.g. 1000 + 500 gives 1500.
	/// </summary>
	public void CalCoinCapacity()
	{
		int capacity = GlobalConfigManager.BaseCoinCapacity;
		capacity += PlayerInfo.GetInstance().GetCurShip().GetCoinCapacity();
		PlayerInfo.GetInstance().SetCoinCapacity(capacity);
	}

	/// <summary>
	/// Copies the start and end experience of the player's VIP level, then sets purchase and
	/// refresh totals from that level's items. A level missing from the table leaves every value
	/// unchanged.
	/// </summary>
	public void InitVipLevel()
	{
		PlayerInfo player = PlayerInfo.GetInstance();
		VipConfig vipInfo;
		if (vipConfig_.TryGetValue(player.GetVipLevel(), out vipInfo))
		{
			player.SetVipStartExp(vipInfo.GetStartExp());
			// When levels run 0..Count-1, this matches the top level, which gets an end experience
			// of 0; with 11 rows, level 10 is the top.
			if (vipInfo.GetLevel() == vipConfig_.Count -1)
			{
				player.SetVipEndExp(0);
			}
			else
			{
				player.SetVipEndExp(vipInfo.GetEndExp());
			}

			// A level with no items yields null here, which becomes an empty list, so no total is
			// set.
			List<VipItemConfig> configs = GetVipItemConfigs(player.GetVipLevel()) ?? new List<VipItemConfig>();
			foreach (VipItemConfig info in configs)
			{
				// Each item sets at most one total; a later item of the same kind overwrites an
				// earlier one.
				if (info.IsBuyEngCount()) { player.SetBuyPpTotalTimes(info.GetNum()); }
				else if (info.IsMoneyToCoinCount()) { player.SetBuyCoinTotalTimes(info.GetNum()); }
				else if (info.IsBarRefreshCount()) { player.SetRefreshBarTotalTimes(info.GetNum()); }
				else if (info.IsSkillResetCount()) { player.SetRefreshSkillTotalTimes(info.GetNum()); }
			}
		}

		// Asks the server for gifts only when the VIP level rose above the level recorded before;
		// the reply goes to OnRequestSuccess.
		if (player.GetVipLevel() > player.GetBeforeVipLevel())
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_QUERY_GIFT, OnRequestSuccess);
			cmd.AddField("gpId", player.GetUserId());
			SocketManager.GetInstance().Send(cmd);
		}
	}

	/// <summary>
	/// Hands the gift list on only when the reply carries a gifts key.
	/// </summary>
	private void OnRequestSuccess(JsonValue json)
	{
		if (json.Get("gifts") != null)
		{
			GiftManager.GetInstance().SetGifts(json.Get("gifts"));
		}
	}

	/// <summary>
	/// Sets the same experience bounds as InitVipLevel on another user's entity, without item
	/// totals or a gift request.
	/// </summary>
	public void InitFriendVipLevel(UserEntity player)
	{
		VipConfig vipInfo;
		if (vipConfig_.TryGetValue(player.GetVipLevel(), out vipInfo))
		{
			player.SetVipStartExp(vipInfo.GetStartExp());
			
			if (vipInfo.GetLevel() == vipConfig_.Count -1)
			{
				player.SetVipEndExp(0);
			}
			else
			{
				player.SetVipEndExp(vipInfo.GetEndExp());
			}
		}
	}
	
	/// <summary>
	/// Walks every VIP row and keeps the level of the last one whose start experience money
	/// reaches. With start values 0, 100, 500 visited in that order, money 300 gives 1. The result
	/// is the highest qualifying level only when rows are visited in ascending order, and money
	/// below every start gives 0.
	/// </summary>
	public int CalVipLevel(int money)
	{
		int level = 0;
		foreach (VipConfig info in vipConfig_.Values)
		{
			if (money >= info.GetStartExp())
			{
				level = info.GetLevel();
			}
		}
		return level;
	}
	
	/// <summary>
	/// Reads the end experience of row vipLevel-1 and subtracts the current VIP score, e.g.
	/// vipLevel 3, row 2 ending at 1000, score 700 gives 300. A missing row gives 0, and a score
	/// above the end gives a negative result.
	/// </summary>
	public int GetNextVipNeed(int vipLevel)
	{
		int left = 0;
		VipConfig clevel;
		if (vipConfig_.TryGetValue(vipLevel-1, out clevel))
		{
			left = clevel.GetEndExp() - PlayerInfo.GetInstance().GetVipScore();
		}
		return left;
	}
	
	/// <summary>
	/// Returns null for a level with no items; InitVipLevel relies on that.
	/// </summary>
	public List<VipItemConfig> GetVipItemConfigs(int level)
	{
		if (vipLevelItems_.ContainsKey(level) == false) { return null; }
		return vipLevelItems_[level];
	}
	
	/// <summary>
	/// Returns null when the level has no entry.
	/// </summary>
	public VipConfig GetVipDailyGifts(int level)
	{
		if (vipDailyGift_.ContainsKey(level) == false) { return null; }
		return vipDailyGift_[level];
	}

	/// <summary>
	/// Maps level to list index: key 0 or below reads the first row, key 5 reads index 4. A key
	/// above the row count throws ArgumentOutOfRangeException.
	/// </summary>
	public PlayerConfig GetPlayerConfig(int key)
	{
		if (key <= 0)
		{
			return playerConfig_[0];
		}
		else
		{
			return playerConfig_[key - 1];
		}
	}
	
	/// <summary>
	/// Derives the level from experience, then stores the current level's threshold as previous
	/// experience and the next level's as next experience. At or above maxLevel_ only next
	/// experience is set, to 0, so previous experience keeps its old value.
	/// </summary>
	public void InitLevel(UserEntity player)
	{		
		player.SetLevel(GetLevelByExp(player.GetExp()));

		if (player.GetLevel() >= maxLevel_)
		{
			player.SetNextExp(0);
		}
		else
		{
			PlayerConfig curLevel = GetPlayerConfig(player.GetLevel());
			player.SetPrevExp(curLevel.needExp_);
			
			curLevel = GetPlayerConfig(player.GetLevel() + 1);
			player.SetNextExp(curLevel.needExp_);
		}

		// The passive skill lock uses the level held by the PlayerInfo singleton, not the level of
		// the player argument.
		SkillPassiveManager.GetInstance().SetPassiveSkillLockByLevel(PlayerInfo.GetInstance().GetLevel());
	}
	
	/// <summary>
	/// Returns the level of the last row whose needExp_ the experience reaches, starting from 1.
	/// With thresholds 0, 100, 300, experience 250 gives 2, and experience below every threshold
	/// gives 1.
	/// </summary>
	public int GetLevelByExp(int exp)
	{
		int level = 1;
		foreach (PlayerConfig config in playerConfig_)
		{
			if (exp >= config.needExp_)
			{
				level = config.level_;
			}
		}
		return level;
	}

	/// <summary>
	/// Each of the three entry points only records its mode before the shared handler runs, because
	/// the mode is read again later when the sync reply arrives.
	/// </summary>
	public void CalPlayerExpForQuickBattle()
	{
		calExpType_ = CalExpType.QuickBattle;

		CalPlayerExpHandler();
	}

	public void CalPlayerExpForTranscript()
	{
		calExpType_ = CalExpType.Transcript;

		CalPlayerExpHandler();
	}

	public void CalPlayerExp()
	{
		calExpType_ = CalExpType.Normal;

		CalPlayerExpHandler();
	}

	/// <summary>
	/// Levels up while the experience reaches the next row's threshold, adding each gained level's
	/// reward to incEng_ and updating the level and bounds. Example: level 3 with exp 500, level 4
	/// needing 400 and level 5 needing 600 gives one step to 4, previous 400, next 600.
	/// </summary>
	private void CalPlayerExpHandler()
	{		
		int exp = PlayerInfo.GetInstance().GetExp();
		int lv = PlayerInfo.GetInstance().GetLevel();
		int oldLevel = lv;

		// At the cap it returns before incEng_ is reset, so incEng_ keeps the value from the last
		// run.
		if (lv >= maxLevel_)
		{
			PlayerInfo.GetInstance().SetNextExp(0);
			return;
		}

		incEng_ = 0;
		
		// Row for level lv+1, i.e. index lv.
		PlayerConfig config = GetPlayerConfig(lv + 1);
		while (exp >= config.needExp_)
		{
			lv++;
			incEng_ += config.rewardPhysicalPower_;

			PlayerInfo.GetInstance().SetLevel(config.level_);
			
			// Stops at the cap so GetPlayerConfig is never asked for a row past the end of the
			// table.
			if (lv >= maxLevel_)
			{
				PlayerInfo.GetInstance().SetNextExp(0);
				break;
			}
			
			PlayerInfo.GetInstance().SetPrevExp(config.needExp_);
			
			config = GetPlayerConfig(lv + 1);
			PlayerInfo.GetInstance().SetNextExp(config.needExp_);
		}

		// The level-up hooks and the sync request run only when at least one level was gained.
		if (PlayerInfo.GetInstance().GetLevel() != oldLevel)
		{
			CalPlayerExpCallback();
		}
	}

	/// <summary>
	/// Runs the level-up hooks, then requests the basic data again; in transcript mode the request
	/// does not block.
	/// </summary>
	private void CalPlayerExpCallback()
	{
		SessionManager.GetInstance().LevelupHandler();

		TaskManager.GetInstance().ProcessLevelTask();

		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_LOGIN, OnSyncBasicData);
		
		if (calExpType_ == CalExpType.Transcript)
		{
			cmd.SetIsBlock(false);
		}
		
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Runs the same hooks as CalPlayerExpCallback but sends no sync request.
	/// </summary>
	public void WarCalPlayerExpCallback()
	{
		SessionManager.GetInstance().LevelupHandler();
		
		TaskManager.GetInstance().ProcessLevelTask();
	}

	/// <summary>
	/// After a transcript or quick-battle level-up, builds a message of stats before and after. The
	/// first stat set comes from level-1 before LoadBasicData and RefreshBattleProps, the second
	/// from level after them, so this order gives the change.
	/// </summary>
	private void OnSyncBasicData(JsonValue json)
	{
		if (calExpType_ == CalExpType.Transcript || calExpType_ == CalExpType.QuickBattle)
		{
			JsonValue messageJson = JsonValue.Object();
			const int ACTION_TYPE = (int)Global.MessageType.UPGRADE_GRADE;
			int level = PlayerInfo.GetInstance().GetLevel();
			BattleInfo binfo = GetBattleInfo(level - 1);
			messageJson.Add("type", ACTION_TYPE);
			messageJson.Add("hp1", binfo.hp_);
			messageJson.Add("attack1", binfo.attack_);
			messageJson.Add("armor1", binfo.armor_);
			messageJson.Add("motion1", binfo.motion_);
			messageJson.Add("pp1", Mathf.Max(0, PlayerInfo.GetInstance().GetPhysicalPower() - incEng_));

			// The skill list is copied before the reload, so the first id missing from the copy is
			// reported as newSkill.
			List<int> skillsSrc = new List<int>(PlayerInfo.GetInstance().GetSkills());
			SignInInitManager.GetInstance().LoadBasicData(json);
			PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
			
			binfo = GetBattleInfo(level);
			messageJson.Add("hp2", binfo.hp_);
			messageJson.Add("attack2", binfo.attack_);
			messageJson.Add("armor2", binfo.armor_);
			messageJson.Add("motion2", binfo.motion_);
			messageJson.Add("pp2", PlayerInfo.GetInstance().GetPhysicalPower());
			messageJson.Add("level", PlayerInfo.GetInstance().GetLevel());

			foreach (int id in PlayerInfo.GetInstance().GetSkills())
			{
				if (skillsSrc.Contains(id) == false)
				{
					messageJson.Add("newSkill", id);
					break;
				}
			}

			//同时检测第二套炮和裴也有气泡
			if (PlayerInfo.GetInstance().GetCurShip().CheckShiftShip() == true)
			{
				// Marks whether the current ship reports a second cabin group.
				messageJson.Add("isOpenCabinGroup", true);
			}
			else
			{
				messageJson.Add("isOpenCabinGroup", false);
			}

			MessageManager.GetInstance().AddMsg(messageJson);

			// Queues a rating prompt only when social features are open, the player has not rated
			// yet and the level qualifies.
			if (SessionManager.GetInstance().IsOpenSocial())
			{
				if (PlayerInfo.GetInstance().IsAppRate() == false)
				{
					if (GlobalConfigManager.ShouldAppRate(PlayerInfo.GetInstance().GetLevel()) == true)
					{
						JsonValue messageJson_AppRate = JsonValue.Object();
						const int ACTION_APP_RATE = (int)Global.MessageType.APP_RATE;
						messageJson_AppRate.Add("type", ACTION_APP_RATE);
						MessageManager.GetInstance().AddMsg(messageJson_AppRate);
					}
				}
			}

			// On guide levels, the same tip message type is queued at levels 4, 6 and 10.
			if (GlobalConfigManager.GetGuideLevel(PlayerInfo.GetInstance().GetLevel()) == true)
			{
				if (PlayerInfo.GetInstance().GetLevel() == 4)
				{
					JsonValue messageJson_TaobaoTip = JsonValue.Object();
					const int ACTION_TAOBAO_TIP = (int)Global.MessageType.TAOBAO_TIP;
					messageJson_TaobaoTip.Add("type", ACTION_TAOBAO_TIP);
					MessageManager.GetInstance().AddMsg(messageJson_TaobaoTip);
				}

				if (PlayerInfo.GetInstance().GetLevel() == 6)
				{
					JsonValue messageJson_TaobaoTip = JsonValue.Object();
					const int ACTION_TAOBAO_TIP = (int)Global.MessageType.TAOBAO_TIP;
					messageJson_TaobaoTip.Add("type", ACTION_TAOBAO_TIP);
					MessageManager.GetInstance().AddMsg(messageJson_TaobaoTip);
				}

				if (PlayerInfo.GetInstance().GetLevel() == 10)
				{
					JsonValue messageJson_TaobaoTip = JsonValue.Object();
					const int ACTION_TAOBAO_TIP = (int)Global.MessageType.TAOBAO_TIP;
					messageJson_TaobaoTip.Add("type", ACTION_TAOBAO_TIP);
					MessageManager.GetInstance().AddMsg(messageJson_TaobaoTip);
				}
			}

			// Promotion tip needs no promotion shown yet, no VIP score, one of two platforms,
			// social open, a qualifying level, good 1001 not bought, and a time before the
			// promotion end.
			if (PlayerInfo.GetInstance().GetPromotion() == false)
			{
				if (PlayerInfo.GetInstance().GetVipScore() <= 0)
				{
					if (GamePlatform.GetInstance().IsSytaLiaPlatform() || GamePlatform.GetInstance().IsGalroTraPlatform())
					{
						if (SessionManager.GetInstance().IsOpenSocial() && GlobalConfigManager.GetPromotionLevel(PlayerInfo.GetInstance().GetLevel()) && PlayerInfo.GetInstance().IsBoughtGoodId(1001) == false)
						{
							if (GameManager.GetInstance().GetCurrentTime() < GlobalConfigManager.GetPromotionTime())
							{
								JsonValue messageJson_PromotionTip = JsonValue.Object();
								const int ACTION_PROMOTION_TIP = (int)Global.MessageType.PROMOTION_TIP;
								messageJson_PromotionTip.Add("type", ACTION_PROMOTION_TIP);
								MessageManager.GetInstance().AddMsg(messageJson_PromotionTip);
								
								// The flag is set on both PlayerInfo and RoleManager, so later
								// level-ups fail the first check.
								PlayerInfo.GetInstance().SetPromotion(true);
								RoleManager.GetInstance().SetPromotion(true);
							}
						}
					}
				}
			}
		}
		else
		{
			// Other modes only reload the data and refresh ship stats, without messages.
			SignInInitManager.GetInstance().LoadBasicData(json);
			
			PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
		}

		//任何操作之后 检查当前情况是否可以增加船舱
		CheckShiftShip();
	}

	/// <summary>
	/// If the ship reports that the current level opens more cabins, activates the next group;
	/// cabins reload from the server only when the ship interior scene is showing, without
	/// blocking.
	/// </summary>
	private void CheckShiftShip()
	{
		if (PlayerInfo.GetInstance().GetCurShip().CheckRefreshCabin(PlayerInfo.GetInstance().GetLevel()))
		{
			//激活船舱组
			PlayerInfo.GetInstance().GetCurShip().ActiveNextGroup();
			//如果在船舱，那么刷新
			if (HTSceneManager.GetInstance().IsShipInside())
			{
				SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_LOADCABINS, OnUpgradeGroups);
				cmd.SetIsBlock(false);
				SocketManager.GetInstance().Send(cmd);
			}
		}
	}

	/// <summary>
	/// Returns the first level from level onward whose row has more cabin groups than this level's,
	/// or -1 when none does. With groups 1, 1, 2, 2, 3 for levels 1-5, level 2 gives 3.
	/// </summary>
	public int FindNextExpand(int level)
	{
		PlayerConfig config = GetPlayerConfig(level);
		int curStamp = config.cabinGroupNum_;
		
		for (int i = level; i < playerConfig_.Count; ++i)
		{
			PlayerConfig ii = GetPlayerConfig(i);
			if (ii == null)
			{
				return -1;
			}
			
			if (curStamp < ii.cabinGroupNum_)
			{
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Replaces the ship's cabins with the server reply and reruns PostLoad; in transcript mode it
	/// stops before the cabin and sailor models are released and recreated.
	/// </summary>
	public void OnUpgradeGroups(JsonValue json)
	{
		PlayerInfo.GetInstance().GetCurShip().ClearCabin();
		PlayerInfo.GetInstance().GetCurShip().LoadCabins(json.Get("cabins"));
		PlayerInfo.GetInstance().PostLoad();

		if (calExpType_ == CalExpType.Transcript)
		{ return; }

		CabinManager.GetInstance().ReleaseModel();
		SailorManager.GetInstance().ReleaseModel();

		CabinManager.GetInstance().CreateModel();
		SailorManager.GetInstance().CreateModel();
	}

	public int GetMaxLevel()
	{
		return maxLevel_;
	}

	public int GetMaxVipLevel()
	{
		return maxVipLevel_;
	}

	/// <summary>
	/// Sums flat contributions from each source through chained Add calls; artifacts are included
	/// only from the version threshold on.
	/// </summary>
	public BattleInfo GetValueBattleInfo()
	{
		BattleInfo info = new BattleInfo();
		info.Add(GetBasicBattleInfo())
			.Add(GetShipValueBattleInfo())
			.Add(GetCrystalBattleInfo())
			.Add(GetSailorBattleInfo())
			.Add(GetSailorTrainBattleInfo())
			.Add(GetCabinBattleInfo())
			.Add(GetArmamentBattleInfo())
			.Add(GetPetsBattleInfo());
		if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
		{
			info.Add(GetArtifactsBattleInfo());
		}
		
		return info;
	}

	/// <summary>
	/// Gathers flat bonuses from war ship, pet, sailor token and, from the version threshold,
	/// artifacts, then computes each stat as (flat + level base + ship bonus) * rate / 1000.
	/// Example: flat 200, base 1000, ship 300, rate 1100 gives 1650. A total rate of 1000 leaves
	/// the sum unchanged, 0 gives 0, and integer division truncates.
	/// </summary>
	public BattleInfo GetBattleInfo(int level)
	{
		BattleInfo info = new BattleInfo();

		//加船帆套装
		BattleInfo battleInfoWarShip = WarShipManager.GetInstance().GetAddBattleInfo();
		info.Add(battleInfoWarShip);
		
		//加宠物效果
		BattleInfo battleInfoPet = PetManager.GetInstance().GetAddBattleInfo();
		info.Add(battleInfoPet);

		//加船员效果
		BattleInfo battleInfoSailorToken = SailorTokenManager.GetInstance().GetAddBattleInfo();
		info.Add(battleInfoSailorToken);

		BJDebug.Log("GetCutVersion: " + SessionManager.GetInstance().GetCutVersion());

		if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
		{
			BattleInfo battleInfoArtifacts = ArtifactManager.GetInstance().GetAddBattleInfo();
			info.Add(battleInfoArtifacts);
		}

		PlayerConfig pc = GetPlayerConfig(level);
		
		// The sailor token rate is fetched once and added into each of the eight stat rates.
		int rateSailorToken = SailorTokenManager.GetInstance().CalSailorAddRate();
		
		BJDebug.Log("warShip" + info.hp_ + "SailorTokenManager" + rateSailorToken + "Player Level base " + pc.baseHp_ + "GetCurShip(船舱+水晶+武器)" + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(HP_NAME) + "GetSuitBonus(船帆套装)" + WarShipManager.GetInstance().GetSuitBonus(HP_NAME) + "..SocietySkillManager" + SocietySkillManager.GetInstance().GetSkillAddRate(HP_NAME));
		int rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(HP_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(HP_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(HP_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(HP_NAME) + PetManager.GetInstance().GetPetAddRate(HP_NAME);
		BJDebug.Log("Hp: AddRate: " + rate);
		// Rate adds the sailor token, sailor, suit, society, ship atlas and pet rates for this
		// stat.
		info.hp_ = (info.hp_ + pc.baseHp_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(HP_NAME)) * rate / 1000;

		BJDebug.Log("warShip" + info.attack_ + "SailorTokenManager" + rateSailorToken + "Player Level base " + pc.baseAttack_ + "GetCurShip(船舱+水晶+武器)" + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(ATTACK_NAME) + "GetSuitBonus(船帆套装)" + WarShipManager.GetInstance().GetSuitBonus(ATTACK_NAME) + "..SocietySkillManager" + SocietySkillManager.GetInstance().GetSkillAddRate(ATTACK_NAME));
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(ATTACK_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(ATTACK_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(ATTACK_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(ATTACK_NAME) + PetManager.GetInstance().GetPetAddRate(ATTACK_NAME);
		BJDebug.Log("ATTACK_NAME: AddRate: " + rate);
		info.attack_ = (info.attack_ + pc.baseAttack_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(ATTACK_NAME)) * rate / 1000;
				
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(ARMOR_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(ARMOR_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(ARMOR_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(ARMOR_NAME) + PetManager.GetInstance().GetPetAddRate(ARMOR_NAME);
		BJDebug.Log("ARMOR_NAME: AddRate: " + rate);
		info.armor_ = (info.armor_ + pc.baseArmor_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(ARMOR_NAME)) * rate / 1000;
		
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(MOTION_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(MOTION_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(MOTION_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(MOTION_NAME) + PetManager.GetInstance().GetPetAddRate(MOTION_NAME);
		BJDebug.Log("MOTION_NAME: AddRate: " + rate);
		info.motion_ = (info.motion_ + pc.baseMotion_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(MOTION_NAME)) * rate / 1000;
		
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(HIT_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(HIT_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(HIT_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(HIT_NAME) + PetManager.GetInstance().GetPetAddRate(HIT_NAME);
		info.hit_ = (info.hit_ + pc.baseHit_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(HIT_NAME)) * rate / 1000;
		
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(DODGE_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(DODGE_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(DODGE_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(DODGE_NAME) + PetManager.GetInstance().GetPetAddRate(DODGE_NAME);
		info.dodge_ = (info.dodge_ + pc.baseDodge_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(DODGE_NAME)) * rate / 1000;
		
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(CRIT_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(CRIT_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(CRIT_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(CRIT_NAME) + PetManager.GetInstance().GetPetAddRate(CRIT_NAME);
		info.critical_ = (info.critical_ + pc.baseCrit_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(CRIT_NAME)) * rate / 1000;
				
		rate = rateSailorToken 
			+ (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(TENACITY_NAME) 
				+ WarShipManager.GetInstance().GetSuitBonus(TENACITY_NAME) + (int)SocietySkillManager.GetInstance().GetSkillAddRate(TENACITY_NAME) + CombinationShipManager.GetInstance().GetShipAtalsRate(TENACITY_NAME) + PetManager.GetInstance().GetPetAddRate(TENACITY_NAME);
		info.tenacity_ = (info.tenacity_ + pc.baseTenacity_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus(TENACITY_NAME)) * rate / 1000;

		return info;
	}

	public BattleInfo GetBattleInfo()
	{
		return GetBattleInfo(PlayerInfo.GetInstance().GetLevel());
	}
	
	/// <summary>
	/// Base stats come only from the current level's row in the player table.
	/// </summary>
	public BattleInfo GetBasicBattleInfo()
	{
		BattleInfo result = new BattleInfo();
		result.Add(GetPlayerConfig(PlayerInfo.GetInstance().GetLevel()));
		return result;
	}
	
	public BattleInfo GetShipValueBattleInfo()
	{
		return WarShipManager.GetInstance().GetAddBattleInfo();
	}
	
	/// <summary>
	/// Returns only the bonus part, each stat times its suit rate over 1000, e.g. attack 2000 with
	/// rate 50 gives 100.
	/// </summary>
	public BattleInfo GetShipRateBattleInfo(BattleInfo valueInfo)
	{
		BattleInfo rateInfo = new BattleInfo();
		rateInfo.attack_ += WarShipManager.GetInstance().GetSuitBonus(ATTACK_NAME);
		rateInfo.armor_ += WarShipManager.GetInstance().GetSuitBonus(ARMOR_NAME);
		rateInfo.motion_ += WarShipManager.GetInstance().GetSuitBonus(MOTION_NAME);
		rateInfo.hp_ += WarShipManager.GetInstance().GetSuitBonus(HP_NAME);
		rateInfo.critical_ += WarShipManager.GetInstance().GetSuitBonus(CRIT_NAME);
		rateInfo.tenacity_ += WarShipManager.GetInstance().GetSuitBonus(TENACITY_NAME);
		rateInfo.dodge_ += WarShipManager.GetInstance().GetSuitBonus(DODGE_NAME);
		rateInfo.hit_ += WarShipManager.GetInstance().GetSuitBonus(HIT_NAME);
		
		return valueInfo.Clone().Multi(rateInfo).Divid(1000);
	}
	
	public BattleInfo GetCrystalBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetCrstalsBattleInfo();
	}
	
	public BattleInfo GetCabinBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetCabinBattleInfo();
	}

	public BattleInfo GetCabinDreamBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetCabinDreamBattleInfo();
	}

	/// <summary>
	/// Training values are returned as flat amounts, not applied as rates.
	/// </summary>
	public BattleInfo GetSailorTrainBattleInfo()
	{
		BattleInfo rateInfo = new BattleInfo();
		rateInfo.attack_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(ATTACK_NAME);
		rateInfo.armor_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(ARMOR_NAME);
		rateInfo.motion_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(MOTION_NAME);
		rateInfo.hp_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(HP_NAME);
		rateInfo.critical_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(CRIT_NAME);
		rateInfo.tenacity_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(TENACITY_NAME);
		rateInfo.dodge_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(DODGE_NAME);
		rateInfo.hit_ += SailorTokenManager.GetInstance().GetSailorTrainAddProp(HIT_NAME);
		return rateInfo;
	}
	
	public BattleInfo GetSailorBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetSailorBattleInfo();
	}

	public BattleInfo GetSailorNormalBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetSailorNormalBattleInfo();
	}

	public BattleInfo GetSailorDreamBattleInfo()
	{
		return PlayerInfo.GetInstance().GetCurShip().GetSailorDreamBattleInfo();
	}
	
	public BattleInfo GetArmamentBattleInfo()
	{
		return ArmamentManager.GetInstance().GetBattleInfo();
	}
	
	/// <summary>
	/// Same per-mille pattern as GetShipRateBattleInfo, using the sailor rates instead.
	/// </summary>
	public BattleInfo GetBossSailorBattleInfo(BattleInfo valueInfo)
	{
		BattleInfo rateInfo = new BattleInfo();
		rateInfo.attack_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(ATTACK_NAME);
		rateInfo.armor_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(ARMOR_NAME);
		rateInfo.motion_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(MOTION_NAME);
		rateInfo.hp_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(HP_NAME);
		rateInfo.critical_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(CRIT_NAME);
		rateInfo.tenacity_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(TENACITY_NAME);
		rateInfo.dodge_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(DODGE_NAME);
		rateInfo.hit_ += (int)SailorTokenManager.GetInstance().GetSailorIllAddRate(HIT_NAME);
		
		return valueInfo.Clone().Multi(rateInfo).Divid(1000);
	}
	
	/// <summary>
	/// Pet matching numbers per stat plus the pets' flat bonus info.
	/// </summary>
	public BattleInfo GetPetsBattleInfo()
	{
		BattleInfo info = new BattleInfo();

		info.attack_ += PetManager.GetInstance().GetMatchingNum(ATTACK_NAME);
		info.armor_ += PetManager.GetInstance().GetMatchingNum(ARMOR_NAME);
		info.motion_ += PetManager.GetInstance().GetMatchingNum(MOTION_NAME);
		info.hp_ += PetManager.GetInstance().GetMatchingNum(HP_NAME);
		info.critical_ += PetManager.GetInstance().GetMatchingNum(CRIT_NAME);
		info.tenacity_ += PetManager.GetInstance().GetMatchingNum(TENACITY_NAME);
		info.dodge_ += PetManager.GetInstance().GetMatchingNum(DODGE_NAME);
		info.hit_ += PetManager.GetInstance().GetMatchingNum(HIT_NAME);

		info.Add(PetManager.GetInstance().GetAddBattleInfo());

		return info;
	}

	/// <summary>
	/// Society skill rates applied per mille to a clone of valueInfo.
	/// </summary>
	public BattleInfo GetSocietyBattleInfo(BattleInfo valueInfo)
	{
		BattleInfo rateInfo = new BattleInfo();
		rateInfo.attack_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(ATTACK_NAME);
		rateInfo.armor_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(ARMOR_NAME);
		rateInfo.motion_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(MOTION_NAME);
		rateInfo.hp_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(HP_NAME);
		rateInfo.critical_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(CRIT_NAME);
		rateInfo.tenacity_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(TENACITY_NAME);
		rateInfo.dodge_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(DODGE_NAME);
		rateInfo.hit_ += (int)SocietySkillManager.GetInstance().GetSkillAddRate(HIT_NAME);

		return valueInfo.Clone().Multi(rateInfo).Divid(1000);
	}

	public BattleInfo GetArtifactsBattleInfo()
	{
		return ArtifactManager.GetInstance().GetAddBattleInfo();
	}

	/// <summary>
	/// Fills the ship atlas numbers for each stat and returns them as they are, without scaling by
	/// valueInfo.
	/// </summary>
	public BattleInfo GetShipAtlasBattleInfo(BattleInfo valueInfo)
	{
		BattleInfo rateInfo = new BattleInfo();
		rateInfo.attack_ += CombinationShipManager.GetInstance().GetMatchingNum(ATTACK_NAME);
		rateInfo.armor_ += CombinationShipManager.GetInstance().GetMatchingNum(ARMOR_NAME);
		rateInfo.motion_ += CombinationShipManager.GetInstance().GetMatchingNum(MOTION_NAME);
		rateInfo.hp_ += CombinationShipManager.GetInstance().GetMatchingNum(HP_NAME);
		rateInfo.critical_ += CombinationShipManager.GetInstance().GetMatchingNum(CRIT_NAME);
		rateInfo.tenacity_ += CombinationShipManager.GetInstance().GetMatchingNum(TENACITY_NAME);
		rateInfo.dodge_ += CombinationShipManager.GetInstance().GetMatchingNum(DODGE_NAME);
		rateInfo.hit_ += CombinationShipManager.GetInstance().GetMatchingNum(HIT_NAME);

		return rateInfo;
	}
}
