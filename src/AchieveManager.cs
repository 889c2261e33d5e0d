/*
 * Loads the achievement config and works out which tier of each task the player should see. Init
 * creates one AchieveInfo per config entry and indexes it four ways: in a flat list, by type, by
 * task ID, and by task ID plus target value. GetAchieveByJson takes the server's progress and its
 * list of claimed IDs and picks one tier per task through GetAchieveByTaskIdAndValue. It then
 * writes the state and progress onto that shared AchieveInfo, so the changes show through every
 * index.
 */
using System.Collections.Generic;
using MiniJson;

public class AchieveManager : RootManager
{
    /// <summary>
    /// Created lazily by GetInstance.
    /// </summary>
    private static AchieveManager instance_;
    private static string CONFIG_FILE = "GameConfigRewardAchieve";
    private static string CONFIG_JSON_ROOT = "root";

    private List<AchieveInfo> achieveList_ = new List<AchieveInfo>();
    private Dictionary<AchieveType, List<AchieveInfo>> achieveCategoryMap_ = new Dictionary<AchieveType, List<AchieveInfo>>();
    /// <summary>
    /// Tiers per task ID, in config order; GetAchieveByTaskIdAndValue treats this as the order in
    /// which tiers are claimed.
    /// </summary>
    private Dictionary<int, List<AchieveInfo>> achieveTaskIdMap_ = new Dictionary<int, List<AchieveInfo>>();
    /// <summary>
    /// Maps task ID, then target value, to a tier; Dictionary.Add throws if two tiers of one task
    /// share a target value.
    /// </summary>
    private Dictionary<int, Dictionary<int, AchieveInfo>> achieveInfoMap_ = new Dictionary<int, Dictionary<int, AchieveInfo>>();

    public static AchieveManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new AchieveManager();
        }
        return instance_;
    }

    public override void Clear()
    {
        achieveList_.Clear();
        achieveTaskIdMap_.Clear();
        achieveCategoryMap_.Clear();
        achieveCategoryMap_.Clear();
        achieveInfoMap_.Clear();
    }

    public override void Init()
    {
        var configurationJson = HTUtility.LoadJsonConfig(CONFIG_FILE);
        var data = configurationJson.Get(CONFIG_JSON_ROOT);
        // Each entry is added to every index, so all four collections share the same AchieveInfo
        // objects.
        for (int i = 0; i < data.GetLength(); i++)
        {
            var achieve = new AchieveInfo();
            achieve.Init(data.Get(i));
            AddChieve(achieve);
            AddTaskIdChieve(achieve);
            AddAchieveInfo(achieve);
        }
    }

    private void AddAchieveInfo(AchieveInfo achieve)
    {
        Dictionary<int, AchieveInfo> achievestate;
        if (!this.achieveInfoMap_.TryGetValue(achieve.GetTaskId(), out achievestate))
        {
            achievestate = new Dictionary<int, AchieveInfo>();
            this.achieveInfoMap_[achieve.GetTaskId()] = achievestate;
        }
        achievestate.Add(achieve.GetTargetValue(), achieve);
    }

    private void AddChieve(AchieveInfo achieve)
    {
        this.achieveList_.Add(achieve);
        List<AchieveInfo> achieves;
        if (!this.achieveCategoryMap_.TryGetValue(achieve.GetAchieveType(), out achieves))
        {
            achieves = new List<AchieveInfo>();
            this.achieveCategoryMap_.Add(achieve.GetAchieveType(), achieves);
        }
        achieves.Add(achieve);
    }

    private void AddTaskIdChieve(AchieveInfo achieve)
    {
        List<AchieveInfo> achieves;
        if (!this.achieveTaskIdMap_.TryGetValue(achieve.GetTaskId(), out achieves))
        {
            achieves = new List<AchieveInfo>();
            this.achieveTaskIdMap_.Add(achieve.GetTaskId(), achieves);
        }
        achieves.Add(achieve);
    }

    public List<AchieveInfo> GetAchievesByType(AchieveType type)
    {
        List<AchieveInfo> list;
        // Returns null, not an empty list, for a type with no tiers; GetAchieveByTaskId does the
        // same for task IDs.
        this.achieveCategoryMap_.TryGetValue(type, out list);
        return list;
    }

    private void StartAchieveProgress(int val, AchieveInfo achieve)
    {
        achieve.SetDisplayProgress(true);
        achieve.SetCurrentValue(val);
    }

    private void EndAchieveProgress(AchieveInfo achieve)
    {
        achieve.SetDisplayProgress(true);
        achieve.SetCurrentValue(achieve.GetTargetValue());
    }

    public List<AchieveInfo> GetCurrentAchieves()
    {
        List<AchieveInfo> list = new List<AchieveInfo>();
        foreach (AchieveInfo achieve in this.achieveList_)
        {      
            if (achieve.IsStart() || achieve.IsFinish())
            {
                list.Add(achieve);
            }
        }
        return list;
    }

    /// <summary>
    /// Walks the task's tiers in config order. It returns null as soon as a tier needs a higher
    /// level than the player has, and returns the first tier when nothing is claimed. Otherwise it
    /// returns the first tier whose ID is not yet claimed, or null once the last tier is claimed.
    /// For tiers 11, 12 and 13 with 11 claimed, it returns 12; with all three claimed, it returns
    /// null at the first step.
    /// </summary>
    public AchieveInfo GetAchieveByTaskIdAndValue(int taskId,int value,List<int> ids)
    {
        List<AchieveInfo> list = GetAchieveByTaskId(taskId);

        if (list == null)
        {
            return null;
        }

        for (int i = 0; i < list.Count; i++)
        {
            // The level check comes before the claimed check, so even an already claimed tier ends
            // the walk with null if its required level is above the player's.
            if(list[i].GetNeedLevel() > PlayerInfo.GetInstance().GetLevel())
            {
                return null;
            }
            if(ids == null || ids.Count == 0)
            {
                return list[i];
            }
            if(!ids.Contains(list[i].GetID()))
            {
                return list[i];
            }
            if(ids.Contains(list[list.Count - 1].GetID()))
            {
                return null;
            }
        }

        return list[0];
    }

    public List<AchieveInfo> GetAchieveByJson(JsonValue json)
    {
        var achieves = new List<AchieveInfo>();

        var rewardList = new List<int>();

        var achieveMapJson = json.Get("scheduleInfo");
        var rewardsJson = json.Get("recieveInfo");

        // recieveInfo may be null, which means no tier has been claimed yet.
        if (!rewardsJson.IsNull())
        {
            for (var i = 0; i < rewardsJson.GetLength(); i++)
            {
                rewardList.Add(rewardsJson.Get(i).GetInt());
            }
        }

        for (var i = 0; i < achieveMapJson.GetLength(); i++)
        {
            var id = achieveMapJson.Get(i).Get("achieveTaskId").GetInt();
            var value = achieveMapJson.Get(i).Get("currentValue").GetInt();
            var achieve = new AchieveInfo();
            achieve = GetAchieveByTaskIdAndValue(id, value, rewardList);
            // Tasks with no eligible tier are left out of the result.
            if(achieve != null)
            {
                // A target of 100 with a reported value of 120 marks the tier finished, while 40
                // keeps it started with a bar reading 40/100. The finished branch leaves the
                // progress flag as it was.
                if (achieve.GetTargetValue() <= value)
                {
                    achieve.SetFinishState();
                }
                else
                {
                    achieve.SetDisplayProgress(true);
                    achieve.SetStartState();
                }
                // The reported value is stored in both branches, so it can be larger than the
                // target.
                achieve.SetCurrentValue(value);
                achieves.Add(achieve);
            }
        }

        return achieves;
    }

    public List<AchieveInfo> GetAchieveByTaskId(int taskId)
    {
        List<AchieveInfo> list;
        this.achieveTaskIdMap_.TryGetValue(taskId, out list);
        return list;
    }
}
