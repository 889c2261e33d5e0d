/*
 * Shared store for slot-machine data. Awake registers the scene instance. InitConfig loads two
 * JSON configs: reward configs, indexed by reward id minus one, and exchange configs in file
 * order. The class maps 1-based slot ids to icon indexes, picks random icons and rewards, and
 * checks whether a spin matches a better reward. It also keeps the trade messages from Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlotManager : MonoBehaviour
{
    private static SlotManager instance_;
    private SlotRewardConfig[] slotRewardConfigs_;
    private SlotExchangeConfig[] slotExchangeConfigs_;
    public Texture[] slotIcons;
    List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();
    private const string SLOT_REWARD_CONFIG_PATH = "GameConfigSlotMachine";
    private const string SLOT_EXCHANGE_CONFIG_PATH = "GameConfigSlotReward";
    public void Awake()
    {
        instance_ = this;
    }
    public static SlotManager GetInstance()
    {
        if (null == instance_)
        {
            instance_ = new SlotManager();

        }
        return instance_;
    }

    public Texture GetSlotIcon(int id)
    {
        // Slot ids are 1-based, so id 1 reads slotIcons[0].
        return slotIcons[GetIdToIndex(id)];
    }

    public int GetSlotId(int index)
    {
        return GetIndexToId(index);
    }

    public int RanIcon()
    {
        // Returns an id from 1 to slotIcons.Length.
        int ranIndex = UnityEngine.Random.Range(0, slotIcons.Length);
        return GetIndexToId(ranIndex);
    }

    public void RanSlotRewardId()
    {

    }

    /// <summary>
    /// After Clear, InitConfig must run again before any config lookup.
    /// </summary>
    public void Clear()
    {
        slotRewardConfigs_ = null;
        slotExchangeConfigs_ = null;
    }

    public void InitConfig()
    {
        MiniJson.JsonValue json = HTUtility.LoadJsonConfig(SLOT_REWARD_CONFIG_PATH).Get("root");
        slotRewardConfigs_ = new SlotRewardConfig[json.GetLength()];
        for (int i = 0; i < json.GetLength(); i++)
        {
            SlotRewardConfig config = new SlotRewardConfig();
            config.Init(json.Get(i));
            // Each rewardId must fall within 1 to the entry count, or the store throws
            // IndexOutOfRangeException; an id that never appears leaves a null slot.
            slotRewardConfigs_[GetIdToIndex(config.rewardId)] = config;
        }

        json = HTUtility.LoadJsonConfig(SLOT_EXCHANGE_CONFIG_PATH).Get("root");
        slotExchangeConfigs_ = new SlotExchangeConfig[json.GetLength()];
        for (int i = 0; i < json.GetLength(); i++)
        {
            SlotExchangeConfig config = new SlotExchangeConfig();
            config.Init(json.Get(i));
            slotExchangeConfigs_[i] = config;
        }
    }

    /// <summary>
    /// True when another reward scoring at least as much also matches the spun ids; configs that
    /// score less are ignored.
    /// </summary>
    public bool IsMatchOtherRewards(SlotRewardConfig slotRewardConfig, int[] slotIds)
    {
        foreach (SlotRewardConfig config in slotRewardConfigs_)
        {
            if (config == slotRewardConfig)
            {
                continue;
            }
            if (config.slotScore < slotRewardConfig.slotScore)
            {
                continue;
            }
            if (config.IsEqual(slotIds))
            {
                return true;
            }
        }
        return false;
    }

    public SlotExchangeConfig[] GetSlotExchangeConfigs()
    {
        return slotExchangeConfigs_;
    }

    public SlotRewardConfig[] GetSlotRewardConfigs()
    {
        return slotRewardConfigs_;
    }

    public SlotRewardConfig GetSlotRewardConfig(int id)
    {
        int index = GetIdToIndex(id);
        // Out-of-range ids give null instead of throwing.
        if (index < 0)
        {
            return null;
        }
        if (index >= slotRewardConfigs_.Length)
        {
            return null;
        }
        return slotRewardConfigs_[GetIdToIndex(id)];
    }

    public SlotRewardConfig GetRanSlotRewardConfig()
    {
        // Picks uniformly among all reward configs.
        return slotRewardConfigs_[UnityEngine.Random.Range(0, slotRewardConfigs_.Length)];
    }
    public void Load(MiniJson.JsonValue jsonData)
    {

        MiniJson.JsonValue enduranceInfoJson = jsonData.Get("slotInfo");
        // A null or empty slotInfo keeps the previous messages; otherwise the list is replaced.
        if (!enduranceInfoJson.IsNull() && enduranceInfoJson.GetLength() > 0)
        {
            msg_.Clear();
            for (int i = 0; i < enduranceInfoJson.GetLength(); ++i)
            {
                StoreTradeInfo info = new StoreTradeInfo();
                info.Init(enduranceInfoJson.Get(i));
                msg_.Add(info);
            }
        }
    }

    public List<StoreTradeInfo> GetMsgs()
    {
        return msg_;
    }

    private int GetIdToIndex(int id)
    {
        return id - 1;
    }

    private int GetIndexToId(int index)
    {
        return index + 1;
    }
}
