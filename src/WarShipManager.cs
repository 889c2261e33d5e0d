/*
 * Keeps the warship type, level and cloth tables together with the player's owned ships, cloths
 * and sail logos, reached through a lazily created singleton. Init must run before Load. Init
 * fills the type, level and cloth caches from config files, and Load then marks cloth entries
 * bought, rebuilds the owned-ship cache from server JSON and broadcasts REFRESH_EVENT. Level
 * lookups build a key with ShipUtility.GetHashId and fall back to the first row loaded when the
 * key is missing. Many checks split on 100: ids above it are warships, while lower ids go to the
 * cloth cache or to SuitManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class WarShipManager 
{
	/// <summary>
	/// Sorts ascending. Ids up to 100 use the id itself, and ids above 100 use 100 plus their type
	/// config's order, so id 5 and id 102 with order 3 compare as 5 against 103. A negative result
	/// (the "bigger" constant) puts x first.
	/// </summary>
	public class WarShipInfoComparer : IComparer<WarShipInfo>
	{
		private const int bigger = -1;
		private const int smaller = 1;
		
		public WarShipInfoComparer()
		{
		}
		public int Compare(WarShipInfo xInfo, WarShipInfo yInfo)
		{
			int xOrder = xInfo.GetId();
			int yOrder = yInfo.GetId();
			if(xInfo.GetId() > 100) 
			{
				// An id missing from the type cache gets defaultTypeConfig's order.
				RequireConfig tempConfig = WarShipManager.GetInstance().GetTypeConfig(xInfo.GetId());
				xOrder = 100 + tempConfig.GetOrder();
			}
			if(yInfo.GetId() > 100) 
			{
				RequireConfig tempConfig = WarShipManager.GetInstance().GetTypeConfig(yInfo.GetId());
				yOrder = 100 + tempConfig.GetOrder();
			}
			
			if(xOrder < yOrder)
				return bigger;
			else if(xOrder == yOrder)
				return 0;
			else
				return smaller;
		}
	}
	
	/// <summary>
	/// Uses the same ascending scheme for level rows, but ids above 100 sort by 100 plus the row's
	/// exp. Equal keys fall back to level ascending. Step is never compared, and List.Sort is not
	/// stable, so rows that differ only in step come out in no fixed order.
	/// </summary>
	public class WarShipLevelConfigComparer : IComparer<WarShipLevelConfig>
	{
		private const int bigger = -1;
		private const int smaller = 1;
		
		public WarShipLevelConfigComparer()
		{
		}
		public int Compare(WarShipLevelConfig xConfig, WarShipLevelConfig yConfig)
		{
			int xOrder = xConfig.GetId();
			int yOrder = yConfig.GetId();
			if(xConfig.GetId() > 100) 
			{
				xOrder = 100 + xConfig.GetExp();
			}
			if(yConfig.GetId() > 100) 
			{
				yOrder = 100 + yConfig.GetExp();
			}

			if(xOrder < yOrder)
				return bigger;
			else if(xOrder == yOrder)
			{
				if(xConfig.GetLevel() < yConfig.GetLevel()) 
				{
					return bigger;
				}
				else  if(xConfig.GetLevel() > yConfig.GetLevel()) 
				{
					return smaller;
				}
				
				return 0;
			}
			else
				return smaller;
		}
	}
	
	private const string CONFIG_FILE = "GameConfigWarShip";
	private const string LEVEL_CONFIG_FILE = "GameConfigWarShipLevel";
	private const string CLOTH_CONFIG_FILE = "GameConfigShipCloth";
	private const string CONFIG_MODEL_FILE = "GameConfigShipClient";
	
	private const int FINAL_STEP = 6;
	
	public const string REFRESH_EVENT = "WarShipManager_Refresh_Event";
	
	private static WarShipManager instance_ = null;
	
	
	private RequireConfig defaultTypeConfig = null;
	/// <summary>
	/// This is the first row read from the level file, and every level lookup that misses returns
	/// it instead of null.
	/// </summary>
	private WarShipLevelConfig defaultLevelConfig = null;

	private int shipId_ = 0;
	/// <summary>
	/// Holds the ship chosen for the carpenter view, kept apart from the equipped shipId_. It is 0
	/// after ResetCarpenterShipId.
	/// </summary>
	private int carpenterShipId_ = 0;
	private int clothId_ = 0;
	
	private Dictionary<int, RequireConfig> warShipTypeCache_ = new Dictionary<int, RequireConfig>();
	private Dictionary<int, WarShipLevelConfig> warShipLevelCache_ = new Dictionary<int, WarShipLevelConfig>();
	private Dictionary<int, ShipClothInfo> warshipClothCache_ = new Dictionary<int, ShipClothInfo>();
	private Dictionary<int, WarShipInfo> warShipInfoCache_ = new Dictionary<int, WarShipInfo>();
	private Dictionary<int, WarShipInfo> warShipInfoFriendCache_ = new Dictionary<int, WarShipInfo>();
	private List<int> sailLogos_ = new List<int>();
	private List<int> friendSailLogos_ = new List<int>();
	/// <summary>
	/// Filled only by Load. BuyCloth does not add to it, so HadBoughtCloth reflects server data
	/// alone.
	/// </summary>
	private List<int> boughtClothIds_ = new List<int>();

	private int moveNum_ = 1;

	/// <summary>
	/// Set by ExpToLevelConfig only when it returns from inside its loop, and read through
	/// HasExpFull.
	/// </summary>
	private bool expFull_ = false;
	public WarShipManager()
	{
	}
	
	public static WarShipManager GetInstance()
    {
 		if (instance_ == null)
            instance_ = new WarShipManager();
        return instance_;
    }

	public void Init()
	{
		JsonValue json = HTUtility.LoadJsonConfig(CONFIG_FILE).Get("root");
		for (int i = 0; i < json.GetLength(); ++i)
		{
			RequireConfig require = new RequireConfig();
            require.Init(json.Get(i));
			// Rows whose version code is above the session's cut version are skipped, so only rows
			// that are kept can become defaultTypeConfig.
			if(require.GetVersionCode() > SessionManager.GetInstance().GetCutVersion())
				continue;
            warShipTypeCache_[require.GetId()] = require;
            if (defaultTypeConfig == null)
                defaultTypeConfig = require;
		}
		
		json = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get("root");
		for (int i = 0; i < json.GetLength(); ++i)
		{
			WarShipLevelConfig require = new WarShipLevelConfig();
            require.Init(json.Get(i));
            // Level rows are not version-filtered. Because they are keyed by the combined hash, a
            // repeated id, level and step keeps the later row, while the default stays the first
            // one read.
            warShipLevelCache_[require.GetHashId()] = require;
            if (defaultLevelConfig == null)
                defaultLevelConfig = require;
		}
		
		json = HTUtility.LoadJsonConfig(CLOTH_CONFIG_FILE).Get("root");
		for (int i = 0; i < json.GetLength(); ++i)
		{
			ShipClothInfo require = new ShipClothInfo();
            require.Init(json.Get(i));
			if(require.GetVersionCode() > SessionManager.GetInstance().GetCutVersion())
				continue;
            warshipClothCache_[require.GetId()] = require;
		}

		json = HTUtility.LoadJsonConfig(CONFIG_MODEL_FILE).Get("root");
		ShipFactory.GetInstance().Init(json);
	}
	
	public void Load(JsonValue json)
	{
		JsonUtility.CopyJsonToIntList(json.Get("sailLogos"), sailLogos_);
		
		shipId_ = JsonUtility.GetInt(json,"suit",1);
		// The cache is rebuilt on each Load, so ships added by BoughtWarship since the last Load
		// are dropped.
		warShipInfoCache_.Clear();
		JsonValue jsonInfo = json.Get("suits");
		for (int i = 0; i < jsonInfo.GetLength(); ++i)
		{
			WarShipInfo warShipInfo = new WarShipInfo();
			warShipInfo.Load(jsonInfo.Get(i));
			warShipInfoCache_[warShipInfo.GetId()] = warShipInfo;
		}
		// With no "suits" entries, one ship from SetupData is added, so the cache is never empty
		// after Load.
		if(warShipInfoCache_.Count == 0)
			{
			WarShipInfo warShipInfo = new WarShipInfo();
			warShipInfo.SetupData();
			warShipInfoCache_[warShipInfo.GetId()] = warShipInfo;
		}

		boughtClothIds_.Clear ();
		JsonValue jsonCloth = json.Get("cloths");
		for (int i = 0; i < jsonCloth.GetLength(); ++i)
		{
			int id = jsonCloth.Get(i).GetInt();
			boughtClothIds_.Add(id);
			// An id missing from the cloth cache, for example one skipped by the version filter in
			// Init, is still recorded in boughtClothIds_ but is not marked bought.
			if(!warshipClothCache_.ContainsKey(id))
			{
				BJDebug.Log("no bought cloth id " );
				continue;
			}
			warshipClothCache_[id].Bought();
		}

		clothId_ = JsonUtility.GetInt(json,"cloth",0);

		EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
	}
	
	public void LoadFriend(JsonValue json)
	{
		// This writes the friend's sail logos into their own list, apart from the player's logos.
		JsonUtility.CopyJsonToIntList(json.Get("sailLogos"), friendSailLogos_);
		// Only the friend cache and friend logos change here, and the player's ship and cloth
		// state stay untouched.
		warShipInfoFriendCache_.Clear();
		JsonValue jsonInfo = json.Get("suits");
		for (int i = 0; i < jsonInfo.GetLength(); ++i)
		{
			WarShipInfo warShipInfo = new WarShipInfo();
			warShipInfo.Load(jsonInfo.Get(i));
			warShipInfoFriendCache_[warShipInfo.GetId()] = warShipInfo;
		}
		if(warShipInfoFriendCache_.Count == 0)
		{
			WarShipInfo warShipInfo = new WarShipInfo();
			warShipInfo.SetupData();
			warShipInfoFriendCache_[warShipInfo.GetId()] = warShipInfo;
		}
	}
	/// <summary>
	/// Empties every cache and both defaults but leaves shipId_, carpenterShipId_, clothId_,
	/// moveNum_, expFull_ and both logo lists as they were. Init must run again before config
	/// lookups find anything.
	/// </summary>
	public void Clear()
	{
		warshipClothCache_.Clear();
		warShipTypeCache_.Clear();
		warShipLevelCache_.Clear();
		warShipInfoCache_.Clear();
		warShipInfoFriendCache_.Clear();
		boughtClothIds_.Clear ();
		defaultTypeConfig = null;
		defaultLevelConfig = null;
	}

	public bool IsHasWarShip()
	{
     
		if(warShipInfoCache_.Count < 0)
		{
			return false;
		}
		foreach(KeyValuePair<int,WarShipInfo> warShipInfo in warShipInfoCache_)
		{

			if(warShipInfo.Value.GetId() > 100)
				return true;

		}
		return false;
	}
	public bool HasExpFull()
	{
		return expFull_;
	}
	public WarShipInfo GetSelectedFriendShipInfo(int shipId)
	{
		// The dictionary indexer throws KeyNotFoundException for an id that LoadFriend did not
		// load, and the same holds for the two getters below.
		return warShipInfoFriendCache_[shipId];
	}
	
	public WarShipInfo GetSelectedShipInfo()
	{
		return warShipInfoCache_[shipId_];
	}

	public WarShipInfo GetCarpenterSelectedShipInfo()
	{
		return warShipInfoCache_[carpenterShipId_];
	}

	
	public int GetCarpenterId()
	{
		return carpenterShipId_;
	}

	public void SetCarpenterShipId(WarShipInfo warShipInfo)
	{
		carpenterShipId_ = warShipInfo.GetId();
	}
	
	public void ResetCarpenterShipId()
	{
 		carpenterShipId_ = 0;
	}
	
	public void SetSailLogos(JsonValue json)
	{
		JsonUtility.CopyJsonToIntList(json, sailLogos_);
	}
	
	public bool IsInSailLogos(int sailLogo)
	{
		foreach(int logo in sailLogos_)
		{
			if(logo == sailLogo)
				return true;
		}
		return false;
	}
	
	public List<int> GetSailLogos()
	{
		return sailLogos_;
	}
	
	public WarShipLevelConfig GetShipLevelConfig(WarShipInfo warShipInfo)
	{
		int key = ShipUtility.GetHashId(warShipInfo.GetId(), warShipInfo.GetLevel(), warShipInfo.GetStep());
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}

    public bool IsBought(int shipId)
    {
        WarShipInfo info = GetShipInfoById(shipId);
        return info != null && info.IsBought();
    }

	public bool IsEquiped(WarShipLevelConfig levelConfig)
	{
		WarShipInfo selectedInfo = GetSelectedShipInfo();
		// Builds a hash from the selected ship's id and level with the row's own step, so the step
		// can never cause a mismatch and only the id and level decide the result.
		int hashId = ShipUtility.GetHashId (selectedInfo.GetId(), selectedInfo.GetLevel(), levelConfig.GetStep());
		int jiahashId = levelConfig.GetHashId();
		if(hashId == jiahashId)
			return true;
		else
			return false;
	}

	public bool IsEquiped(int shipId)
	{
		return shipId == shipId_;
	}
	public bool IsEquiped(WarShipInfo warShipInfo)
	{
		return warShipInfo.GetId() == shipId_;
	}

	public RequireConfig GetClothTypeConfig(int id)
	{
		if(!warshipClothCache_.ContainsKey(id))
			return null;
		
		return warshipClothCache_[id];
	}
	public WarShipLevelConfig GetFirstLevelConfig(RequireConfig typeConfig)
	{
		int key = ShipUtility.GetHashId(typeConfig.GetId(), 1,0);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	
	public WarShipLevelConfig GetFirstLevelConfig(int typeId)
	{
		int key = ShipUtility.GetHashId(typeId, 1,0);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	
	public RequireConfig GetTypeConfig(int id)
	{
		if(!warShipTypeCache_.ContainsKey(id))
			return defaultTypeConfig;
		
		return warShipTypeCache_[id];
	}
	
	public RequireConfig GetNextTypeConfig(int id)
	{
		// Neighbouring types are found by id plus or minus one, so any gap in the ids returns
		// defaultTypeConfig.
		if(!warShipTypeCache_.ContainsKey(id + 1))
			return defaultTypeConfig;
		
		return warShipTypeCache_[id + 1];
	}
	
	public RequireConfig GetPreTypeConfig(int id)
	{
		if(!warShipTypeCache_.ContainsKey(id - 1))
			return defaultTypeConfig;
		
		return warShipTypeCache_[id - 1];
	}
	
	public WarShipLevelConfig GetNextStepConfig(WarShipLevelConfig levelConfig)
	{
		int key = ShipUtility.GetHashId(levelConfig.GetId(), levelConfig.GetLevel(), levelConfig.GetStep() + 1);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	
	public WarShipLevelConfig ExpToLevelConfig(WarShipLevelConfig levelConfig, int exp)
	{
		// The incoming exp is scaled by AdditionExpWarShipInherit as a percentage, multiplying
		// before the integer division. Base exp 500, exp 200 and a value of 50 give 500 +
		// 10000/100 = 600.
		int totalExp = levelConfig.GetExp() + exp*GlobalConfigManager.AdditionExpWarShipInherit/100 ;
		List<WarShipLevelConfig> configs = GetWarShipLevelConfigs(levelConfig);
		WarShipLevelConfig levelConfigLast = null;
		// Walks this ship's rows in comparer order and returns the last row whose exp is at most
		// totalExp. With rows needing 0, 400 and 700 and a totalExp of 600, the 400 row is
		// returned. If the first row already needs more, levelConfigLast is still null and null is
		// returned. A row at MaxWarshipLevel within totalExp is returned at once and sets
		// expFull_.
		foreach(WarShipLevelConfig c in configs)
		{
			if (levelConfig.GetId() == c.GetId())
			{
				
				if(c.GetExp() > totalExp)
				{
					expFull_ = false;
					return levelConfigLast;
				}
				else if (c.GetLevel() == GlobalConfigManager.MaxWarshipLevel && c.GetExp() <= totalExp){
					expFull_ = true;
					return c;					
				}
				else {
					levelConfigLast = c;
				}
			}
		}
		// Reached when no row exceeds totalExp and none is at the max level, or when the ship has
		// no rows. expFull_ keeps its previous value.
		BJDebug.Log ("defaultLevelConfig");
		return defaultLevelConfig;
	}
	
	
	
	public WarShipAttrChanInfo GetChangeAttr(WarShipLevelConfig oldLC,WarShipLevelConfig newLc)
	{
		WarShipAttrChanInfo p = new WarShipAttrChanInfo();
		p.Init(oldLC,newLc);
		return p;
	}
	
	public WarShipLevelConfig GetNextLevelConfig(WarShipLevelConfig levelConfig)
	{
		int key = ShipUtility.GetHashId(levelConfig.GetId(), levelConfig.GetLevel() + 1, 0);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	
	public WarShipLevelConfig GetPreLevelConfig(WarShipLevelConfig levelConfig)
	{
		int level =  levelConfig.GetLevel();
		// Level 1 or below wraps to MaxWarshipLevel, so level 1 maps to the top level and level 5
		// maps to level 4.
		level = level <= 1 ? GlobalConfigManager.MaxWarshipLevel : level - 1;
		BJDebug.Log (level + " >>  max is " + GlobalConfigManager.MaxWarshipLevel);
		int key = ShipUtility.GetHashId(levelConfig.GetId(), level, 0);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	public WarShipLevelConfig GetPreLevelConfig(WarShipLevelConfig levelConfig,int step)
	{
		int level =  levelConfig.GetLevel();
		level = level <= 1 ? GlobalConfigManager.MaxWarshipLevel : level - 1;
		int key = ShipUtility.GetHashId(levelConfig.GetId(), level, step);
		if(!warShipLevelCache_.ContainsKey(key))
			return defaultLevelConfig;
		
		return warShipLevelCache_[key];
	}
	
	public List<WarShipLevelConfig> GetWarShipLevelConfigs(WarShipLevelConfig levelConfig)
	{
		List<WarShipLevelConfig> configList = new List<WarShipLevelConfig>();
		foreach(WarShipLevelConfig config in warShipLevelCache_.Values)
		{
			if(config.GetId() == levelConfig.GetId())
			{
				configList.Add(config);
			}
		}
		// Returns a new list, so callers may reorder it without touching the cache.
		configList.Sort(new WarShipLevelConfigComparer());
		return configList;
	}

	public List<WarShipLevelConfig> GetSameLevelConfigs(WarShipLevelConfig levelConfig)
	{
		List<WarShipLevelConfig> configList = new List<WarShipLevelConfig>();
		foreach(WarShipLevelConfig config in warShipLevelCache_.Values)
		{
			if(config.GetId() == levelConfig.GetId() && config.GetLevel() == levelConfig.GetLevel())
			{
				configList.Add(config);
			}
		}
		configList.Sort(new WarShipLevelConfigComparer());
		return configList;
	}

	public void BoughtWarship(WarShipInfo warShipInfo)
	{
		int shipId = warShipInfo.GetId();
		
		// A ship that is already bought or already cached is ignored: the method logs a line and
		// changes nothing.
		if(warShipInfo.IsBought())
		{
			BJDebug.Log("has bought this ship ");
			return;
		}
		
		if(warShipInfoCache_.ContainsKey(shipId))
		{
			BJDebug.Log("has this warship ");
			return;
		}

		// CombinationShipManager reloads its config before the ship is stored and marked bought.
		CombinationShipManager.GetInstance ().InitConfig ();
		warShipInfoCache_[shipId] = warShipInfo;
		warShipInfo.Bought();
	}

	public WarShipInfo GetShipInfoById(int id)
	{
		// GetAllShipInfo builds a new dictionary on every call, and this method calls it twice.
		if (GetAllShipInfo ().ContainsKey(id))
		{
			return GetAllShipInfo()[id];
		}
		
		return null;
	}

	public void EquipShip(WarShipInfo warShipInfo)
	{
		shipId_ = warShipInfo.GetId();
	}

	public bool IsEquipCloth()
	{
		return (clothId_ == 0) ? false : true;
	}

	public int GetClothId()
	{
		return clothId_;
	}
	public void EquipCloth(ShipClothInfo clothInfo)
	{
		clothId_ = clothInfo.GetId();
	}

	public void TakeOffCloth()
	{
		clothId_ = 0;
	}
	public void BuyCloth(ShipClothInfo clothInfo)
	{
		clothInfo.Bought();
		CombinationShipManager.GetInstance ().InitConfig ();
	}

	/// <summary>
	/// Unlike the other overload, this one does not reload CombinationShipManager and does nothing
	/// for an unknown id.
	/// </summary>
	public void BuyCloth(int clothId)
	{
		if(warshipClothCache_.ContainsKey(clothId))
		{
			ShipClothInfo clothInfo = warshipClothCache_[clothId];
			clothInfo.Bought();
		}
	}
	public bool HasWarship(int id)
	{
		// Ids below 100 are cloths and count only when marked bought. Ids of 100 and above count
		// when they are present in the owned-ship cache.
		if(id < 100)
		{
		if(warshipClothCache_.ContainsKey(id))
		{
			ShipClothInfo clothInfo = warshipClothCache_[id];
			return clothInfo.IsBought();
		}
		else
		{
			return false;
		}
		}
		else
		{
			return warShipInfoCache_.ContainsKey(id);
		}
	}
	
	public ShipClothInfo GetClothInfo()
	{
		if(!IsEquipCloth())
			return null;
		
		if(!warshipClothCache_.ContainsKey(clothId_))
			return null;
		
		return warshipClothCache_[clothId_];
	}
	
	public ShipClothInfo GetClothInfo(int id)
	{
		if(!warshipClothCache_.ContainsKey(id))
			return null;
		
		return warshipClothCache_[id];
	}

	public void BoughtWarshipOrCloth(int id)
	{
		if(id < 100)
		{
			BuyCloth(id);
			return;
		}
		WarShipInfo warShipInfo = new WarShipInfo();
		// Builds a fresh info from the id alone. BoughtWarship then rejects it if that id is
		// already owned.
		warShipInfo.Load(id);
		BoughtWarship(warShipInfo);

	}
	
	public List<ShipClothInfo> GetShipClothList()
	{
		List<ShipClothInfo> list = new List<ShipClothInfo>(warshipClothCache_.Values);
		return list;
	}
	
	public List<ShipClothInfo> GetHasShipClothList()
	{
		List<ShipClothInfo> list = GetShipClothList();
		List<ShipClothInfo> hasList = new List<ShipClothInfo>();
		foreach(ShipClothInfo clothInfo in list)
		{
			if(clothInfo.IsBought())
			{
				hasList.Add(clothInfo);
			}
		}
		hasList.Sort();
		return hasList;
	}
	
	public List<WarShipInfo> GetWarShipInfo()
	{
		List<WarShipInfo> list = new List<WarShipInfo>();
		foreach(WarShipInfo warShipInfo in warShipInfoCache_.Values)
		{
			if(warShipInfo.GetId() > 100)
			{
				list.Add(warShipInfo);
			}
		}
		list.Sort(new WarShipInfoComparer());
		return list;
	}
	
	public List<WarShipInfo> GetAvailShipInfo()
	{
		// Unlike GetWarShipInfo, this keeps every owned entry, low ids included.
		List<WarShipInfo> list = new List<WarShipInfo>(warShipInfoCache_.Values);
		list.Sort(new WarShipInfoComparer());
		return list;
	}
	
	public Dictionary<int, WarShipInfo> GetAllShipInfo()
	{
		// Starts from a copy of the owned ships, then adds a placeholder loaded from the id of
		// every type config not yet owned. Placeholders are never stored, so each call creates new
		// ones.
		Dictionary<int, WarShipInfo> warInfoCache = new Dictionary<int, WarShipInfo>(warShipInfoCache_);
		foreach(RequireConfig config in warShipTypeCache_.Values)
		{
			if(warShipInfoCache_.ContainsKey(config.GetId()))
				continue;
			
			WarShipInfo warShipInfo = new WarShipInfo();
			warShipInfo.Load(config.GetId());
			warInfoCache.Add(config.GetId(), warShipInfo);
		}
		return warInfoCache;
	}
	
	public int GetSuitBonus(string propName)
	{
		if(shipId_ < 100)
		{
			return SuitManager.GetInstance().GetSuitBonus(propName, shipId_);
		}
		
		return 0;
	}
	
	public BattleInfo GetAddBattleInfo()
	{
		// Below 100, an empty BattleInfo is returned. A missing level row makes
		// defaultLevelConfig's stats apply instead.
		if(shipId_ < 100)
			return new BattleInfo();
		
		WarShipLevelConfig lConfig = GetShipLevelConfig(GetSelectedShipInfo());
		
		BattleInfo temp = new BattleInfo();
		temp.hp_ = lConfig.GetHp();
		temp.attack_ = lConfig.GetAttack();
		temp.armor_ = lConfig.GetArmor();
		temp.motion_ = lConfig.GetMotion();
		temp.hit_ = lConfig.GetHit();
		temp.dodge_ = lConfig.GetDodge();
		temp.critical_ = lConfig.GetCritical();
		temp.tenacity_ = lConfig.GetTenacity();
		return temp;
	}

	public int GetKnaspackNumTotle(WarShipLevelConfig levelConfig)
	{
		int num = 0;
		// Sums the knapsack counts of this ship's rows that come strictly before the given level
		// and step, skipping every step-5 row, then scales the sum by AdditionExpWarShipInherit
		// percent. Earlier rows worth 10, 15 and 15 with a value of 50 give 40*50/100 = 20.
		foreach(WarShipLevelConfig config in warShipLevelCache_.Values)
		{
			if(config.GetId() != levelConfig.GetId())
			{
				continue;
			}
			if(config.GetStep() == 5)
			{
				continue;
			}
			if(config.GetLevel() < levelConfig.GetLevel())
			{
				num += config.GetKnapsackNum();
			}
			else if (config.GetLevel() == levelConfig.GetLevel() && config.GetStep() < levelConfig.GetStep())
			{
				num += config.GetKnapsackNum();
			}
		}
		return num * GlobalConfigManager.AdditionExpWarShipInherit/ 100;
	}
	public void SetMoveNum(int moveNum)
	{
		moveNum_ = moveNum;
	}
	public int GetMoveNum()
	{
		return moveNum_;
	}
	public bool HadBoughtCloth(int clothId)
	{
		foreach(int clothid in boughtClothIds_)
		{
			if(clothid == clothId)
				return true;
		}
		return false;
	}
}
