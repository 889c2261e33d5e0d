/*
 * Loads each crystal config from the root array of the GameConfigCrystal JSON into a lazily
 * created singleton, keyed by the KnapsackType cast from each id. It also builds CrystalItem
 * wrappers on request. Create pairs a config with a fresh knapsack item of count one, while Get
 * pairs it with the player's own knapsack entry. Init must run before lookups, and Clear empties
 * the table.
 */
using System.Collections.Generic;
using MiniJson;

public class CrystalManager : RootManager
{
    private const string CONFIG_ROOT = "root";
    private const string CONFIG_FILE = "GameConfigCrystal";

    private static CrystalManager instance_;

    private Dictionary<KnapsackType, CrystalConfig> data_ = new Dictionary<KnapsackType, CrystalConfig>();

    public static CrystalManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new CrystalManager();
        }

        return instance_;
    }

    public override void Init()
    {
        JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
        for (int i = 0; (i < jsonData.GetLength()); i++)
        {
            CrystalConfig c = new CrystalConfig();
            c.Init(jsonData.Get(i));
            // A later record with the same id replaces the earlier one.
            data_[c.GetKnapsackType()] = c;
        }
    }

    public override void Clear()
    {
        data_.Clear();
    }

    public CrystalConfig GetConfig(KnapsackItem item)
    {
        return GetConfig(item.GetItemType());
    }

    public CrystalConfig GetConfig(KnapsackType k)
    {
        CrystalConfig c;
        // An unknown type leaves c null, so callers get null rather than an exception.
        data_.TryGetValue(k, out c);
        return c;
    }

    public CrystalItem Create(int id)
    {
        if (id <= 0)
        {
            return null;
        }

        KnapsackType type = (KnapsackType)id;
        CrystalItem item = new CrystalItem();
        item.SetConfig(GetConfig(type));
        item.SetItem(KnapsackItem.Create(type, 1));
        return item;
    }

    public CrystalItem Get(int id)
    {
        if (id <= 0)
        {
            return null;
        }

        KnapsackType type = (KnapsackType)id;
        CrystalItem item = new CrystalItem();
        item.SetConfig(GetConfig(type));
        item.SetItem(KnapsackManager.GetInstance().Get(type));
        return item;
    }
}
