/*
 * Holds one entry parsed from JSON that is either a task or a gift, told apart by whether a taskId
 * field is present. Init fills the fields for the kind it finds and builds a RewardInfo from the
 * same object, with a different RewardInfo method for each kind; the getters read back what it
 * stored. GetDesc is the one getter that does work: for tasks it localizes the description key and
 * fills in the target, while gift descriptions come back as stored.
 */
using UnityEngine;
using MiniJson;

public class GiftTaskInfo{
   
    private int taskId_;
    private string giftId_;
    private string title_;
    private string desc_;
    private long endtime_;
    private long begintime_;
    private int targetValue_;
    private RewardInfo reward_;
    /// <summary>
    /// giftType_ is set only for gifts and taskType_ only for tasks; the other keeps its default,
    /// which for giftType_ is None.
    /// </summary>
    private GiftType giftType_;
    private TaskType taskType_;
  
	private bool isTask_;

    private enum GiftType
    {
        None,
        Bag,
        Eng,
    }


    /// <summary>
    /// TASK:
    /// "taskId": 138,
    /// "rewardTitle": "rewardTitle",
    /// "targetContent": "targetContent",
    /// "targetValue": 60,
    /// "reward_coin": 2348192,
    /// "reward_money": 115806
    /// "type": 1,
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    public void Init(JsonValue jsonData)
    {
        // A present, non-null taskId, even 0, marks a task; otherwise the gift fields are read.
        if (!jsonData.Get("taskId").IsNull())
        {
			isTask_ = true;
            //此处为任务词条
            this.taskId_ = jsonData.Get("taskId").GetInt();
            this.title_ = jsonData.Get("rewardTitle").GetString();
            this.desc_ = jsonData.Get("targetContent").GetString();
            this.targetValue_ = jsonData.Get("targetValue").GetInt();
            this.reward_ = new RewardInfo();
            // Task rewards come from InitWithConfig and gift rewards from Init, both given the
            // whole entry.
            this.reward_.InitWithConfig(jsonData);
            taskType_ = (TaskType)jsonData.Get("type").GetInt();
        }
        else
        {
			isTask_ = false;
            //此处为礼品条目
            this.giftId_ = jsonData.Get("giftId").GetString();
            this.title_ = jsonData.Get("title").GetString();
            this.desc_ = jsonData.Get("desc").GetString();
            // Only gifts carry begin and end, so for tasks the time getters return 0.
            this.begintime_ = jsonData.Get("begin").GetLong();
            this.endtime_ = jsonData.Get("end").GetLong();
            this.reward_ = new RewardInfo();
            this.reward_.Init(jsonData);
            // The int is cast as it is, so a value outside the declared ones matches neither IsEng
            // nor IsBag.
            giftType_ = (GiftType)jsonData.Get("type").GetInt();
        }

    }

    public int GetTaskID() { return this.taskId_; }
    public string GetGiftID() { return giftId_; }
    public string GetTitle() { return title_; }
    public string GetDesc() {
        string str = string.Empty;

        if (isTask_)
        {
            // desc_ is a language key whose localized text is the format string; {0} gets
            // targetValue_ for count and level tasks, the chapter's local name for Transcript, and
            // the name NobilityManager gives for targetValue_ in the three nobility tasks. A
            // template "Reach level {0}" with 60 reads "Reach level 60". Other types get the
            // localized text unformatted.
            switch (taskType_)
            {
                case TaskType.Level:
                case TaskType.RewardTokenLevel:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.Transcript:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), TranscriptManager.GetInstance().GetChapter(targetValue_).GetLocalName());
					break;
				case TaskType.CabinCount :
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
					break;
                case TaskType.CabinLevel:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.ArenaWinCount:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.SkillLevel:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.SailorCount:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.SailorAllStar:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.NobilityLevel:
					str = string.Format(LanguageManager.GetInstance().GetText(desc_),NobilityManager.GetInstance().Get(targetValue_).GetLocalName());  
                    break;
                case TaskType.DailyNobility:
					str = string.Format(LanguageManager.GetInstance().GetText(desc_), NobilityManager.GetInstance().Get(targetValue_).GetLocalName());
                    break;
                case TaskType.DailyNobilityPp:
					str = string.Format(LanguageManager.GetInstance().GetText(desc_), NobilityManager.GetInstance().Get(targetValue_).GetLocalName());
                    break;
                case TaskType.DailyVipMoney:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                case TaskType.RegisterUcubeReward:
                    str = string.Format(LanguageManager.GetInstance().GetText(desc_), targetValue_);
                    break;
                default:
                    str = LanguageManager.GetInstance().GetText(desc_);
                    break;
            }
        }
        else {
            // Gift descriptions are returned as given, with no lookup.
            str = desc_;
        }
        return str;
    }
    public long GetBeginTime() { return this.begintime_; }
    public long GetEndTime() { return this.endtime_; }
    public int GetTargetValue() { return this.targetValue_; }
    public int GetCoin() { return reward_.GetCoin(); }
    public int GetMoney() { return reward_.GetMoney(); }
    public int GetPhysicalPower() { return reward_.GetPhysicalPower(); }

    public RewardInfo GetReward() { return reward_; }

    public bool IsDailyNobilityTask() { return taskType_ == TaskType.DailyNobility; }
    public bool IsDailyVipMoneyTask() { return taskType_ == TaskType.DailyVipMoney; }
    public bool IsDailyNobilityPpTask() { return taskType_ == TaskType.DailyNobilityPp; }

    /// <summary>
    /// True for eight daily task types.
    /// </summary>
    public bool IsDailyTask()
    {
        return (taskType_ == TaskType.DailyCoin || taskType_ == TaskType.DailyMoney || taskType_ == TaskType.DailyPhysicalPower
            || taskType_ == TaskType.DailyNobility || taskType_ == TaskType.DailyArenaCount || taskType_ == TaskType.DailyVipMoney
            || taskType_ == TaskType.DailyNobilityPp || taskType_ == TaskType.DailyFBInvite);
    }

    public TaskType GetTaskType() { return taskType_; }

    public bool IsEng() { return giftType_ == GiftType.Eng; }
    public bool IsBag() { return giftType_ == GiftType.Bag; }

    /// <summary>
    /// Returns the count of the reward item of that type, or 0 when the reward has none.
    /// </summary>
    public int GetCoinByType( KnapsackType type)
    {
        KnapsackItem item = reward_.GetItem(type);
        int ret = 0;
        if (item != null)
        {
            ret = item.GetNum();
        }
        return ret;

    }

    public bool isTask()
    {
        return isTask_;
    }
}
