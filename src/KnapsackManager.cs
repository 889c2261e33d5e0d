/*
 * Singleton inventory holding one KnapsackItem per KnapsackType, plus tables loaded from JSON
 * settings that map type names to icons, groups, new groups and material groups. InitConfig or
 * Init must run before lookups: it fills the tables and creates a zero-count item for each enum
 * value. Load then zeroes every count, applies a JSON item list and forwards that list to
 * SailorTokenManager and FragmentManager; Add and Cost change counts afterwards. Name and
 * description text come from LanguageManager keys built from the type's integer value, and group
 * queries compare against the loaded tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class KnapsackManager : MonoBehaviour
{
#region 静态

private const string ICON_SETTING_PATH      = "KnapsackIconSetting";
private const string GROUP_SETTING_PATH     = "KnapsackGroupSetting";
private const string New_GROUP_SETTING_PATH = "KnapsackNewGroupSetting";
private const string MATERIAL_GROUP_SETTING_PATH = "KnapsackMaterialGroupSetting";

/// <summary>
/// Filled with the type's integer value, so type 5 gives the keys knapsack_item_5 and
/// knapsack_item_5_desc.
/// </summary>
public const string LOCAL_FORMAT = "knapsack_item_{0}";
public const string LOCAL_DESC_FORMAT = "knapsack_item_{0}_desc";
/// <summary>
/// Filled with the enum member name, so Coin looks for the icon key RewardCoin.
/// </summary>
private const string REWARD_FORMAT = "Reward{0}";

#endregion

#region 静态

/// <summary>
/// Set in Awake; GetInstance returns null before any Awake, and a later instance logs an error and
/// then replaces the earlier one.
/// </summary>
static KnapsackManager instance_;

#endregion

#region 变量

/// <summary>
/// Each group query writes this (false from GetItemsByGroup, the passed flag from
/// GetItemsByMaterialGroup) and GetIsFishMaterial reads it, so its value depends on which query ran
/// last.
/// </summary>
bool isFishMaterial;

Dictionary<KnapsackType, KnapsackItem> data_ = new Dictionary<KnapsackType, KnapsackItem>();
/// <summary>
/// These tables are keyed by type.ToString(), so their JSON keys must match KnapsackType member
/// names exactly.
/// </summary>
Dictionary<string, string> icon_ = new Dictionary<string, string>();
Dictionary<string, int> group_ = new Dictionary<string, int>();
Dictionary<string, int> newgroup_ = new Dictionary<string, int>();

// For fish material
Dictionary<string, int> materialGroup_ = new Dictionary<string, int>();

#endregion

#region 构造

public KnapsackManager()
{

}

#endregion

#region 实现

public void Awake()
{
    if(instance_)
    {
        BJDebug.LogError("Constructor twice!!!");
    }

    instance_ = this;
}

public static KnapsackManager GetInstance()
{
    return instance_;
}

public void InitConfig()
{
    // Times Init with DateTime.Now ticks and logs the seconds it took.
    System.TimeSpan st = new System.TimeSpan(System.DateTime.Now.Ticks);
    this.Init();
    System.TimeSpan et = new System.TimeSpan(System.DateTime.Now.Ticks);
    System.TimeSpan runTime = et.Subtract(st).Duration();
    string spendTime = runTime.TotalSeconds.ToString();

    BJDebug.Log(this.GetType().Name + " : " + spendTime);
}

public void Init()
{
    // icon
    {
        // Each block copies one settings object key by key; a null setting leaves its table as it
        // was, and if Init runs again entries are overwritten but not cleared.
        MiniJson.JsonValue jsonValue = HTUtility.LoadJsonSetting(ICON_SETTING_PATH);
        if (!jsonValue.IsNull())
        {
            foreach(string key in jsonValue.GetKeys())
            {
                MiniJson.JsonValue val = jsonValue.Get(key);
                icon_[key] = val.GetString();
            }
        }
    }

    // group
    {
        MiniJson.JsonValue jsonValue = HTUtility.LoadJsonSetting(GROUP_SETTING_PATH);
        if (!jsonValue.IsNull())
        {
            foreach (string key in jsonValue.GetKeys())
            {
                MiniJson.JsonValue val = jsonValue.Get(key);
                group_[key] = val.GetInt();
            }
        }
    }

    // new group
    {
        MiniJson.JsonValue jsonValue = HTUtility.LoadJsonSetting(New_GROUP_SETTING_PATH);
        if (!jsonValue.IsNull())
        {
            foreach (string key in jsonValue.GetKeys())
            {
                MiniJson.JsonValue val = jsonValue.Get(key);
                newgroup_[key] = val.GetInt();
            }
        }
    }

    // material group
    {
        MiniJson.JsonValue jsonValue = HTUtility.LoadJsonSetting(MATERIAL_GROUP_SETTING_PATH);
        if (!jsonValue.IsNull())
        {
            foreach (string key in jsonValue.GetKeys())
            {
                MiniJson.JsonValue val = jsonValue.Get(key);
                materialGroup_[key] = val.GetInt();
            }
        }
    }

    // Add with 0 creates a zero-count entry for each enum value, so after Init Get returns an item
    // for every declared type; Add also calls the crystal red-tip reset for crystal types.
    foreach (KnapsackType val in Enum.GetValues(typeof(KnapsackType)))
    {
        Add(val, 0);
    }
}

/// <summary>
/// Afterwards Get returns null for every type until Init runs again.
/// </summary>
public void Clear()
{
    icon_.Clear();
    group_.Clear();
    newgroup_.Clear();
    materialGroup_.Clear();
    data_.Clear();
}

public void Load(JsonValue jsonData)
{
    // Null or JSON-null data leaves all counts as they were.
    if (jsonData == null || jsonData.IsNull())
    {
        return;
    }

    // Every count is zeroed first, so a type absent from the list ends at 0 instead of keeping its
    // old count.
    foreach (var item in data_.Values)
    {
        if (item != null)
        {
            item.SetNum(0);
        }
    }

    for (int i = 0; i < jsonData.GetLength(); i++)
    {
        KnapsackItem tmp = new KnapsackItem();
        tmp.Init(jsonData.Get(i));
        // Known types have their count and data replaced, not added to; a type with no entry is
        // stored as parsed unless FragmentManager claims it.
        KnapsackItem item = Get(tmp.GetItemType());
        if (item != null)
        {
            item.SetNum(tmp.GetNum());
            item.SetData(tmp.GetData());
        }
        else if(!FragmentManager.GetInstance().IsFragment(tmp))
        {
            data_[tmp.GetItemType()] = tmp;
        }
    }

    // Both managers receive the whole raw list, including entries already applied here.
    SailorTokenManager.GetInstance().Load(jsonData);
    FragmentManager.GetInstance().Load(jsonData);
}

public bool HasItem(KnapsackType type)
{
    return GetItemNum(type) > 0;
}

/// <summary>
/// A type with no entry counts as 0, so HasItem is false for it.
/// </summary>
public int GetItemNum(KnapsackType type)
{
    KnapsackItem item = Get(type);

    if(item == null)
    {
        return 0;
    }

    return item.GetNum();
}

public KnapsackItem Get(KnapsackType type)
{
    KnapsackItem item = null;
    data_.TryGetValue(type, out item);
    return item;
}

public void Add(KnapsackItem k)
{
    // Sailor tokens are also recorded in SailorTokenManager, and the count here is updated as
    // well.
    if(KnapsackItemHelper.Create(k).IsSailorToken())
    {
        SailorTokenManager.GetInstance().Add(k);
    }

    Add(k.GetItemType(), k.GetNum());
}

/// <summary>
/// A missing entry is created before adding, so adding to any type always leaves an entry; the
/// crystal red tip is reset after each change to a crystal item.
/// </summary>
public void Add(KnapsackType type, int val)
{
    KnapsackItem item;
    data_.TryGetValue(type, out item);

    if(item == null)
    {
        item = new KnapsackItem();
        item.SetItemType(type);
        data_[type] = item;
    }

    item.AddNum(val);

    if (item.IsCrystal())
    {
        RedTipManager.GetInstance().ResetCrystalRed();
    }
}

private void AddToPlayer(KnapsackItem item)
{
    if ((int)item.GetItemType() < 10000) return;

    switch (item.GetItemType())
    {
        case KnapsackType.Coin:
            PlayerInfo.GetInstance().AddCoin(item.GetNum());
            break;
        case KnapsackType.Money:
            PlayerInfo.GetInstance().AddMoney(item.GetNum());
            break;
        case KnapsackType.FameCoin:
            PlayerInfo.GetInstance().AddFameCoin(item.GetNum());
            break;
        default:
            break;
    }
}

public void Cost(KnapsackItem k)
{ 
    if(KnapsackItemHelper.Create(k).IsSailorToken())
    {
        SailorTokenManager.GetInstance().Cost(k);
    }

    Cost(k.GetItemType(), k.GetNum());
}

/// <summary>
/// Costing a type that has no entry does nothing.
/// </summary>
public void Cost(KnapsackType type, int val)
{
    KnapsackItem item;
    data_.TryGetValue(type, out item);

    if(item == null)
    {
        return;
    }

    item.DecNum(val);
}

public string GetIcon(KnapsackType type)
{
    if (icon_.ContainsKey(type.ToString()))
    {
        return icon_[type.ToString()];
    }
    // Without an icon entry the integer value is used, so type 5 gives "5".
    return ((int)type).ToString();
}

public string GetItemName(KnapsackType type)
{
    int itemType = (int)type;

    // Fragment metal names come from MetallManager, and all others come from the LOCAL_FORMAT
    // language key.
    if (MetallManager.GetInstance().IsFragmentMetal(type))
    {
        return MetallManager.GetInstance().GetFragmentName(type);
    }

    return LanguageManager.GetInstance().GetText(string.Format(LOCAL_FORMAT, itemType));
}

public string GetItemDesc(KnapsackType type)
{
    int itemType = (int)type;
    string itemTypeNew = LanguageManager.GetInstance().GetText(string.Format(LOCAL_DESC_FORMAT, itemType));
    // The localized text is unescaped as a JavaScript string, so escapes such as \n stored in the
    // language table become real characters.
    String description = MiniJson.JsonUtility.UnEscapeJavascriptString(itemTypeNew);
    return description;
}

public string GetRewardIcon(KnapsackType type)
{
    string retVal = string.Format(REWARD_FORMAT, type.ToString());
    if (icon_.ContainsKey(retVal))
    {
        return icon_[retVal];
    }
    return GetIcon(type);
}

public List<KnapsackItem> GetItems()
{
    List<KnapsackItem> items = new List<KnapsackItem>(data_.Values);
    // List.Sort with the default comparer needs KnapsackItem to be comparable and throws
    // InvalidOperationException otherwise.
    items.Sort();
    return items;
}

/// <summary>
/// 按道具类型获取背包道具集合
/// </summary>
/// <param name="type">道具类型</param>
/// <returns>背包道具集合</returns>
public List<KnapsackItem> GetItemsByGroup(KnapsackGroupType type)
{
	isFishMaterial = false;
	
	List<KnapsackItem> retVal = new List<KnapsackItem>();
	
	// Scans every entry, including zero-count ones, in dictionary order.
	foreach (KnapsackItem item in data_.Values)
	{
		if (item != null && GetItemGroupType(item.GetItemType()) == type)
		{
			retVal.Add(item);
		}
	}
	
	return retVal;
}

/// <summary>
/// 获取道具所属类型
/// </summary>
/// <param name="type">道具项</param>
/// <returns>所属类型</returns>
public KnapsackGroupType GetItemGroupType(KnapsackType type)
{
	if (group_.ContainsKey(type.ToString()))
	{
		return (KnapsackGroupType)group_[type.ToString()];
	}
	
	// Types missing from the group table fall into None.
	return  KnapsackGroupType.None;
}

/// <summary>
/// 按道具类型获取背包道具集合 for 所有鱼类综合材料
/// </summary>
/// <param name="type">道具类型</param>
/// <returns>背包道具集合</returns>
public List<KnapsackItem> GetItemsByMaterialGroup(KnapsackGroupType type, bool isFish)
{
	isFishMaterial = isFish;
	
	List<KnapsackItem> retVal = new List<KnapsackItem>();
	
	foreach (KnapsackItem item in data_.Values)
	{
		if (item != null && GetItemMaterialGroupType(item.GetItemType()) == type)
		{
			retVal.Add(item);
		}
	}
	
	return retVal;
}

/// <summary>
/// 获取道具所属类型 for 鱼类综合材料
/// </summary>
/// <param name="type">道具项</param>
/// <returns>所属类型</returns>
public KnapsackGroupType GetItemMaterialGroupType(KnapsackType type)
{
	if (materialGroup_.ContainsKey(type.ToString()))
	{
		return (KnapsackGroupType)materialGroup_[type.ToString()];
	}
	
	return  KnapsackGroupType.None;
}

/// <summary>
/// 通过类型获取背包道具列表TypeList
/// </summary>
/// <param name="type">类型</param>
/// <returns>背包道具列表</returns> 
public List<KnapsackType> GetKnapTypesByGroup(KnapsackGroupType type)
{
	int grouptype = (int)type;
	List<KnapsackType> retVal = new List<KnapsackType>();
	// Reads the group table rather than the items, so every configured type is listed even without
	// an entry; Enum.Parse throws on a key that is not a KnapsackType name.
	foreach (KeyValuePair<string, int> val in group_)
	{
		if (val.Value == grouptype)
		{
			retVal.Add((KnapsackType)Enum.Parse(typeof(KnapsackType), val.Key));
		}
	}
	return retVal;
}

/// <summary>
/// 判断是否为鱼类综合材料
/// </summary>
/// <returns><c>true</c> if this instance is fish material; otherwise, <c>false</c>.</returns>
public bool GetIsFishMaterial()
{
	return isFishMaterial;
}

/// <summary>
/// 获取道具新类型
/// </summary>
/// <param name="type">道具项</param>
/// <returns>道具新类型</returns>
public KnapsackNewGroupType GetItemNewGroupType(KnapsackType type)
{
    if (newgroup_.ContainsKey(type.ToString()))
    {
        return (KnapsackNewGroupType)newgroup_[type.ToString()];
    }

    // Types missing from the new-group table yield None.
    return KnapsackNewGroupType.None;
}

#endregion
}
