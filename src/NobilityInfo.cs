/*
 * Holds one nobility level parsed from server JSON: its level, its daily coin, a localization key
 * for its name, a display rank string and the list of its daily rewards.
 */
using MiniJson;
using System.Collections.Generic;

public class NobilityInfo
{
    private int level_;
    private int dailyCoin_;
    private string nameIndex_;
    private string displayRank_;

    private List<KnapsackItem> rewardInfos_ = new List<KnapsackItem>();

    #region Initialization
    public NobilityInfo()
    {
    }

    /// <summary>
    /// Expects nobilityLevel, dailyCoin, nameIndex, displayRank and dailyRewardInfo.
    /// dailyRewardInfo is a JSON string that is parsed a second time into an array of type and num
    /// entries. Rewards are appended, so calling Init twice on one instance repeats them.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        level_ = jsonData.Get("nobilityLevel").GetInt();
        dailyCoin_ = jsonData.Get("dailyCoin").GetInt();
        nameIndex_ = jsonData.Get("nameIndex").GetString();
        displayRank_ = jsonData.Get("displayRank").GetString();

        // A zero dailyCoin adds no coin item, so the reward list then starts with the first
        // dailyRewardInfo entry.
        if (dailyCoin_ != 0)
        {
            KnapsackItem addDailyCoin = new KnapsackItem();
            addDailyCoin.SetItemType(KnapsackType.Coin);
            addDailyCoin.SetNum(dailyCoin_);

            rewardInfos_.Add(addDailyCoin);
        }
        JsonValue other = JsonUtility.ToObjectFromJS(jsonData.Get("dailyRewardInfo").GetString());
        for (int j = 0; j < other.GetLength(); j++)
        {
            KnapsackItem reward = new KnapsackItem();
            var type = other.Get(j).Get("type").GetInt();
            var num = other.Get(j).Get("num").GetInt();
            reward.SetItemType((KnapsackType) type);
            reward.SetNum(num);
            rewardInfos_.Add(reward);
        }
    }

    #endregion

    public int GetLevel()
    {
        return level_;
    }

    public int GetDailyCoin()
    {
        return dailyCoin_;
    }

    public string GetDisplayRank()
    {
        return displayRank_;
    }

    public List<KnapsackItem> GetRewards()
    {
        return rewardInfos_;
    }

    /// <summary>
    /// Looks the name up on every call, so it follows the language that is current at that moment.
    /// </summary>
    public string GetLocalName()
    {
        return LanguageManager.GetInstance().GetText(nameIndex_);
    }
}
