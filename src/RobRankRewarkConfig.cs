/*
 * Holds one reward band of a rank table read from JSON: a start rank, an end rank, a type and a
 * list of reward items. Init must run before the getters return meaningful values.
 */
using System.Collections.Generic;
using MiniJson;

public class RobRankRewarkConfig
{
    private int rank_start;
    private int rank_end;    
    private int type_;
    private int nobility_;    
    private string displayRank_;
    private List<KnapsackItem> reward_types = new List<KnapsackItem>();

    public void Init(JsonValue json)
    {
        rank_start = json.Get("rankStart").GetInt();
        rank_end = json.Get("rankEnd").GetInt();
        type_ = json.Get("type").GetInt();   
        // rewardInfo is a string that holds JSON, so it is parsed a second time; each element
        // gives an item type and count, e.g. {"type":5,"num":2} becomes one KnapsackItem of type 5
        // with count 2.
        JsonValue reward = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        for (int i = 0; i < reward.GetLength(); i++)
        {
            KnapsackItem itemType = new KnapsackItem();
            int type = reward.Get(i).Get("type").GetInt();  
            int num = reward.Get(i).Get("num").GetInt();
            itemType.SetItemType((KnapsackType)type);
            itemType.SetNum(num);
            reward_types.Add(itemType);
        }
    }

    public int GetType()
    {
        return type_;
    }

    public int GetRankStart()
    {
        return rank_start;
    }

    public int GetRankEnd()
    {
        return rank_end;
    }

    public int GetNobilityLevel()
    {
        return nobility_;
    }

    public string GetDisplayRank()
    {
        return displayRank_;
    }

    /// <summary>
    /// Returns the list itself, so changes a caller makes show up in this config; calling Init
    /// again appends to the same list.
    /// </summary>
    public List<KnapsackItem> GetRewards()
    {
        return reward_types;
    }
}
