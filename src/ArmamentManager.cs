/*
 * Singleton that owns armament data. Init loads the base and level config tables from JSON, keyed
 * by each config's key, and Load builds the player's items keyed by part id. Assemble links an
 * item to its config and level config through the item's key getters, and must run again whenever
 * the item is re-initialized. The next-step, next-quality and next-level lookups, the summed
 * battle bonuses and the step-readiness checks all read these dictionaries, and Clear empties them
 * together.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJson;
using UnityEngine;

public class ArmamentManager : RootManager 
{
    private static ArmamentManager instance_ = null;
    private static string CONFIG_ROOT = "root";
    private static string CONFIG_FILE = "GameConfigArmament";
    private static string LEVEL_CONFIG_FILE = "GameConfigArmamentLevel";
    private Dictionary<int, ArmamentItem> items_ = new Dictionary<int, ArmamentItem>();
    private Dictionary<string, ArmamentConfig> data_ = new Dictionary<string, ArmamentConfig>();
    private Dictionary<string, ArmamentLevelConfig> levelData_ = new Dictionary<string, ArmamentLevelConfig>();
    /// <summary>
    /// After Init, holds the step of the last level row read.
    /// </summary>
    private int highest_;
	public static ArmamentManager GetInstance() 
	{
		if(instance_ == null)
		{
			instance_ = new ArmamentManager();
		}
		return instance_;
	}

    /// <summary>
    /// Rows sharing a key overwrite earlier ones, so the last row wins in both tables.
    /// </summary>
    public override void Init()
    {
        JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
        
        for (int i = 0; i < root.GetLength(); ++i)
        {
            ArmamentConfig config = new ArmamentConfig();
            config.Init(root.Get(i));
            data_[config.GetKey()] = config;
        }

        root = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get(CONFIG_ROOT);
        for (int i = 0; i < root.GetLength(); ++i)
        {
            ArmamentLevelConfig config = new ArmamentLevelConfig();
            config.Init(root.Get(i));
			this.highest_ = config.GetStep();
            levelData_[config.GetKey()] = config;
        }
    }

    public override void Clear()
    {
        data_.Clear();
        levelData_.Clear();
        items_.Clear();
    }

    /// <summary>
    /// Null or null-valued input is ignored. A part id seen for the first time stores the new item.
    /// An existing part id re-initializes the stored item from the same JSON and reassembles it, so
    /// objects already held by list rows stay current and the newly built item is dropped.
    /// </summary>
    public void Load(JsonValue jsonData)
    {
        if (jsonData == null
            || jsonData.IsNull())
        {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); ++i)
        { 
            ArmamentItem item = new ArmamentItem();
            item.Init(jsonData.Get(i));
            Assemble(item);
            ArmamentItem oldItem;
            items_.TryGetValue(item.GetPartId(), out oldItem);
            if (oldItem == null)
            {
                items_[item.GetPartId()] = item;
                continue;
            }
            oldItem.Init(jsonData.Get(i));
            Assemble(oldItem);
        }
    }

    /// <summary>
    /// Builds a new list on each call; editing it does not touch the dictionary.
    /// </summary>
    public List<ArmamentItem> GetItems()
    {
        return items_.Values.ToList<ArmamentItem>();
    }

    /// <summary>
    /// A missing key leaves the item with a null config, because the lookups return null.
    /// </summary>
    public void Assemble(ArmamentItem item)
    {
        item.SetConfig(GetConfig(item.GetConfigKey()));
        item.SetLevelConfig(GetLevelConfig(item.GetLevelConfigKey()));
    }

    /// <summary>
    /// Prefers the next step within the same quality and falls back to the next quality's key; null
    /// when neither exists, meaning the item cannot advance.
    /// </summary>
    public ArmamentConfig GetNextConfig(ArmamentItem item)
    {
        ArmamentConfig config = GetConfig(item.GetNextStepKey());
        if (config == null)
        {
            config = GetConfig(item.GetNextQualityKey());
        }
        return config;
    }

    public ArmamentLevelConfig GetNextLevelConfig(ArmamentItem item)
    {
        return GetLevelConfig(item.GetNextLevelConfigKey());
    }

    public ArmamentConfig GetConfig(string key)
    {
        ArmamentConfig config;
        data_.TryGetValue(key, out config);
        return config;
    }

    public ArmamentLevelConfig GetLevelConfig(string key)
    {
        ArmamentLevelConfig config;
        levelData_.TryGetValue(key, out config);
        return config;
    }

    /// <summary>
    /// Adds each item's bonus for one prop type; with no items the sum is 0.
    /// </summary>
    public int GetSumBonusValue(int propType)
    {
        int sum = 0;
        foreach (ArmamentItem item in GetItems())
        {
            sum += item.GetBonusValue(propType);
        }
        return sum;
    }

    /// <summary>
    /// Each battle field is the sum over all items of the prop index looked up by name.
    /// </summary>
    public BattleInfo GetBattleInfo()
    {
        return new BattleInfo
        {
            attack_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("attack")),
            armor_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("armor")),
            motion_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("motion")),
            hp_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("hp")),
            critical_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("crit")),
            tenacity_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("tenacity")),
            dodge_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("dodge")),
            hit_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("hit"))
        };
    }

    /// <summary>
    /// Returns true as soon as any item passes the same test as the list row's GetIsHasStep: all
    /// upgrade items held, or else the step stone for the next config's quality held. With no
    /// items, or none passing, it returns false.
    /// </summary>
    public bool GetIsHasStep()
    {
        List<ArmamentItem> aItem = GetItems();
        bool isHasItem = false;
        foreach (ArmamentItem item in aItem)
        {
            // 检测物品是否足够
            bool isMoneyCorrect = true;
            ArmamentConfig config = GetNextConfig(item);
            if (config != null)
            {
                foreach (KnapsackItem upgradeItem in config.GetUpgradeItems())
                {
                    if (KnapsackManager.GetInstance().GetItemNum(upgradeItem.GetItemType()) < upgradeItem.GetNum())
                    {
                        isMoneyCorrect = false;
                        break;
                    }
                }
                if (!isMoneyCorrect)
                {
                    ArmamentQuality quality = config.GetQuality();
                    if (!KnapsackManager.GetInstance().HasItem(GetKnapsackTypeForStep(quality)))
                    {
                        isMoneyCorrect = false;
                    }
                    else
                    {
                        isMoneyCorrect = true;
                    }
                }
            }
            else
            {
                isMoneyCorrect = false;
            }
            isHasItem = isMoneyCorrect;
            if (isMoneyCorrect)
            {
                break;
            }
        }

        return isHasItem;
    }

    /// <summary>
    /// Maps the five named qualities to step stones 1 to 5; any other quality yields None.
    /// </summary>
    public KnapsackType GetKnapsackTypeForStep(ArmamentQuality quality)
    {
        KnapsackType type = KnapsackType.None;
        switch (quality)
        {
            case ArmamentQuality.White:
                type = KnapsackType.StepStone1;
                break;
            case ArmamentQuality.Green:
                type = KnapsackType.StepStone2;
                break;
            case ArmamentQuality.Blue:
                type = KnapsackType.StepStone3;
                break;
            case ArmamentQuality.Purple:
                type = KnapsackType.StepStone4;
                break;
            case ArmamentQuality.Gold:
                type = KnapsackType.StepStone5;
                break;
        }
        return type;
    }

    /// <summary>
    /// Only the upgrade item counts are checked here, unlike GetIsHasStep, so holding a step stone
    /// does not make this true. No next config gives false.
    /// </summary>
    public bool IsCanStepByKnapsack(ArmamentItem armament)
    {
        // 检测物品是否足够
        bool isMoneyCorrect = true;
        ArmamentConfig config = GetNextConfig(armament);
        if (config != null)
        {
            foreach (KnapsackItem upgradeItem in config.GetUpgradeItems())
            {
                if (KnapsackManager.GetInstance().GetItemNum(upgradeItem.GetItemType()) < upgradeItem.GetNum())
                {
                    isMoneyCorrect = false;
                    break;
                }
            }


        }
        else
        {
            isMoneyCorrect = false;
        }


        return isMoneyCorrect;
    }
}
