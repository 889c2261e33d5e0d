using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Cabin tables: the named cabins by id and by slot index (GameConfigCarbinName), each cabin's
/// values per level (GameConfigCarbin) and each cabin type's default build price
/// (GameConfigCarbinBuilding). Named cabins are the business ones; every other cabin id in the
/// value table is a military cabin that the player picks from a list.
/// </summary>
public class CabinConfigManager
{
	private const string NAMES_CONFIG = "GameConfigCarbinName";
	private const string VALUES_CONFIG = "GameConfigCarbin";
	private const string BUILDING_CONFIG = "GameConfigCarbinBuilding";

	private static CabinConfigManager instance_;

	private Dictionary<int, CabinNamesConfig> nameMap_ = new Dictionary<int, CabinNamesConfig>();
	private Dictionary<int, int> indexToNameId_ = new Dictionary<int, int>();
	private Dictionary<int, Dictionary<int, CabinValueConfig>> values_ = new Dictionary<int, Dictionary<int, CabinValueConfig>>();
	private Dictionary<CabinType, CabinValueConfig> buildingValues_ = new Dictionary<CabinType, CabinValueConfig>();

	public static CabinConfigManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new CabinConfigManager();
		}
		return instance_;
	}

	/// <summary>
	/// A later row with the same id (or id and level) replaces the earlier one.
	/// </summary>
	public void InitConfig()
	{
		Clear();
		JsonValue names = HTUtility.LoadJsonConfig(NAMES_CONFIG).Get("root");
		for (int i = 0; i < names.GetLength(); i++)
		{
			CabinNamesConfig config = new CabinNamesConfig();
			config.Init(names.Get(i));
			nameMap_[config.id_] = config;
			indexToNameId_[config.index_] = config.id_;
		}

		JsonValue values = HTUtility.LoadJsonConfig(VALUES_CONFIG).Get("root");
		for (int i = 0; i < values.GetLength(); i++)
		{
			CabinValueConfig config = new CabinValueConfig();
			config.Init(values.Get(i));
			Dictionary<int, CabinValueConfig> levels;
			if (!values_.TryGetValue(config.id_, out levels))
			{
				levels = new Dictionary<int, CabinValueConfig>();
				values_[config.id_] = levels;
			}
			levels[config.level_] = config;
		}

		JsonValue building = HTUtility.LoadJsonConfig(BUILDING_CONFIG).Get("root");
		for (int i = 0; i < building.GetLength(); i++)
		{
			CabinValueConfig config = new CabinValueConfig();
			config.Init(building.Get(i));
			buildingValues_[(CabinType)config.type_] = config;
		}
	}

	public void Clear()
	{
		nameMap_.Clear();
		indexToNameId_.Clear();
		values_.Clear();
		buildingValues_.Clear();
	}

	/// <summary>
	/// Null when the id has no row.
	/// </summary>
	public CabinNamesConfig GetCabinNamesConfig(int cabinNameId)
	{
		CabinNamesConfig config;
		nameMap_.TryGetValue(cabinNameId, out config);
		return config;
	}

	public Dictionary<int, CabinNamesConfig> GetCabinNameMap()
	{
		return nameMap_;
	}

	/// <summary>
	/// The cabin that always stands on a business slot; 0 for a slot with no named cabin.
	/// </summary>
	public int GetCabinNameIDByIndex(int index)
	{
		int id;
		indexToNameId_.TryGetValue(index, out id);
		return id;
	}

	public bool IsBusinessCabin(int cabinNameId)
	{
		return nameMap_.ContainsKey(cabinNameId);
	}

	/// <summary>
	/// Null when the cabin has no row for that level (for example past its top level).
	/// </summary>
	public CabinValueConfig GetLevelValueConfig(int cabinNameId, int level)
	{
		Dictionary<int, CabinValueConfig> levels;
		CabinValueConfig config = null;
		if (values_.TryGetValue(cabinNameId, out levels))
		{
			levels.TryGetValue(level, out config);
		}
		return config;
	}

	/// <summary>
	/// The military cabin row of the given kind at the given level, null if none.
	/// </summary>
	public CabinValueConfig GetLevelValueConfigByType(int type, int level)
	{
		foreach (KeyValuePair<int, Dictionary<int, CabinValueConfig>> pair in values_)
		{
			if (IsBusinessCabin(pair.Key))
			{
				continue;
			}
			CabinValueConfig config;
			if (pair.Value.TryGetValue(level, out config) && config.type_ == type)
			{
				return config;
			}
		}
		return null;
	}

	/// <summary>
	/// The level-1 row of every military cabin, in id order; this is the build list.
	/// </summary>
	public List<CabinValueConfig> GetMilitaryValues()
	{
		List<CabinValueConfig> result = new List<CabinValueConfig>();
		foreach (KeyValuePair<int, Dictionary<int, CabinValueConfig>> pair in values_)
		{
			CabinValueConfig config;
			if (!IsBusinessCabin(pair.Key) && pair.Value.TryGetValue(1, out config))
			{
				result.Add(config);
			}
		}
		result.Sort((a, b) => a.id_.CompareTo(b.id_));
		return result;
	}

	/// <summary>
	/// The default build price of a slot of this type, null if the table has none.
	/// </summary>
	public CabinValueConfig GetBuildingValuesByCabinType(CabinType type)
	{
		CabinValueConfig config;
		buildingValues_.TryGetValue(type, out config);
		return config;
	}
}
