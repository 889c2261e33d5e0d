/*
 * Holds one task's configuration, parsed from JSON by Init, plus runtime data that other code
 * sets: its state, whether progress is shown, and the current value. Type predicates classify the
 * task by TaskType, and CompareTo orders tasks for list display. The text helpers turn the stored
 * language keys into localized strings. Depending on the type, they format in the target value or
 * a name looked up from the transcript or nobility managers. GetRewardValue and GetRewardText
 * choose which reward amount to show.
 */
using MiniJson;
using System;

public class TaskInfo : IComparable
{
    /// <summary>
    /// Lifecycle of a task. Init resets it to UnStart, and only the Set...State methods change it
    /// afterwards.
    /// </summary>
    public enum TaskState
    {
        UnStart,
        Start,
        Finish,
        End
    }

    private int id_;

    private TaskType taskType_;

    private int targetValue_;

    /// <summary>
    /// HasPreTask treats values above zero as a predecessor id; zero or negative means no
    /// predecessor.
    /// </summary>
    private int preTaskId_;

    private RewardInfo reward_;

    private string title_;

    private string targetContent_;

    private int icon_;

    private TaskInfo.TaskState state_;

    /// <summary>
    /// Not read from JSON. This flag stays false and currentValue_ stays 0 until the setters are
    /// called.
    /// </summary>
    private bool isDisplayProgress_;

    private int currentValue_;

    /// <summary>
    /// Reads the fixed keys from one JSON object. RewardInfo parses its own fields from the same
    /// object. State is reset to UnStart, but the progress flag and current value are left as they
    /// are.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        this.id_ = jsonData.Get("taskId").GetInt();
        this.taskType_ = (TaskType)jsonData.Get("type").GetInt();
        this.targetValue_ = jsonData.Get("targetValue").GetInt();
        this.preTaskId_ = jsonData.Get("preTaskId").GetInt();
        this.reward_ = new RewardInfo();
        this.reward_.InitWithConfig(jsonData);
        this.title_ = jsonData.Get("rewardTitle").GetString();
        this.targetContent_ = jsonData.Get("targetContent").GetString();
        this.icon_ = jsonData.Get("icon").GetInt();
        this.state_ = TaskInfo.TaskState.UnStart;
    }

    /// <summary>
    /// Three-tier order where a negative result puts this task first: finished before unfinished,
    /// then daily before non-daily, then DailyMoney before other types. The finish test comes
    /// first, so a finished non-daily task still precedes an unfinished daily one (-1).
    /// Non-TaskInfo arguments and remaining ties return 0. List.Sort is not stable, so tied tasks
    /// may change places.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is TaskInfo))
        {
            return 0;
        }
        TaskInfo taskInfo = (TaskInfo)other;
        if (this.IsFinish() && !taskInfo.IsFinish())
        {
            return -1;
        }
        if (!this.IsFinish() && taskInfo.IsFinish())
        {
            return 1;
        }
        if (this.IsDailyTask() && !taskInfo.IsDailyTask())
        {
            return -1;
        }
        if (!this.IsDailyTask() && taskInfo.IsDailyTask())
        {
            return 1;
        }
        if (this.IsDailyMoneyTask() && !taskInfo.IsDailyMoneyTask())
        {
            return -1;
        }
        if (!this.IsDailyMoneyTask() && taskInfo.IsDailyMoneyTask())
        {
            return 1;
        }
        return 0;
    }

    public TaskInfo.TaskState GetState()
    {
        return this.state_;
    }

    public bool IsUnStart()
    {
        return this.state_ == TaskInfo.TaskState.UnStart;
    }

    public bool IsStart()
    {
        return this.state_ == TaskInfo.TaskState.Start;
    }

    public bool IsFinish()
    {
        return this.state_ == TaskInfo.TaskState.Finish;
    }

    public bool IsEnd()
    {
        return this.state_ == TaskInfo.TaskState.End;
    }

    public void SetUnStartState()
    {
        this.state_ = TaskInfo.TaskState.UnStart;
    }

    public void SetStartState()
    {
        this.state_ = TaskInfo.TaskState.Start;
    }

    public void SetFinishState()
    {
        this.state_ = TaskInfo.TaskState.Finish;
    }

    public void SetEndState()
    {
        this.state_ = TaskInfo.TaskState.End;
    }

    /// <summary>
    /// Returns text only for Start and Finish; UnStart and End yield an empty string.
    /// </summary>
    public string GetStateText()
    {
        if (this.IsStart())
        {
            return LanguageManager.GetInstance().GetText("task_state_start");
        }
        if (this.IsFinish())
        {
            return LanguageManager.GetInstance().GetText("task_state_finish");
        }
        return string.Empty;
    }

    public bool IsInvideTask()
    {
        return this.taskType_ == TaskType.Invalid;
    }

    public bool IsLevelTask()
    {
        return this.taskType_ == TaskType.Level;
    }

    public bool IsUcubeTask()
    {
        return this.taskType_ == TaskType.RegisterUcubeReward;
    }

    public bool IsTranscriptTask()
    {
        return this.taskType_ == TaskType.Transcript;
    }

    /// <summary>
    /// True for the four types that TaskType names as newbie login, total sign-in, daily sign-in
    /// and first pay rewards.
    /// </summary>
    public bool IsSpecialTask()
    {
        return this.IsNewbieLoginRewardTask() || this.IsTotalSignInRewardTask() || this.IsDailySignInTask() || this.IsFirstPayRewardTask();
    }

    /// <summary>
    /// The eight daily types. CompareTo uses this, and TaskController uses it to record a claimed
    /// task by type instead of by id.
    /// </summary>
    public bool IsDailyTask()
    {
        return this.taskType_ == TaskType.DailyCoin || this.taskType_ == TaskType.DailyMoney || this.taskType_ == TaskType.DailyPhysicalPower || this.taskType_ == TaskType.DailyNobility || this.taskType_ == TaskType.DailyArenaCount || this.taskType_ == TaskType.DailyVipMoney || this.taskType_ == TaskType.DailyNobilityPp || this.taskType_ == TaskType.DailyFBInvite;
    }

    public bool IsDailyMoneyTask()
    {
        return this.taskType_ == TaskType.DailyMoney;
    }

    public bool IsDailyArenaCountTask()
    {
        return this.taskType_ == TaskType.DailyArenaCount;
    }

    public bool IsDailyNobilityTask()
    {
        return this.taskType_ == TaskType.DailyNobility;
    }

    public bool IsDailyPhysicalPowerTask()
    {
        return this.taskType_ == TaskType.DailyPhysicalPower;
    }

    public bool IsDailyVipMoneyTask()
    {
        return this.taskType_ == TaskType.DailyVipMoney;
    }

    public bool IsDailyNobilityPpTask()
    {
        return this.taskType_ == TaskType.DailyNobilityPp;
    }

    public bool IsRewardTokenLevelTask()
    {
        return this.taskType_ == TaskType.RewardTokenLevel;
    }

    public bool IsNewbieLoginRewardTask()
    {
        return this.taskType_ == TaskType.NewbieLoginReward;
    }

    public bool IsTotalSignInRewardTask()
    {
        return this.taskType_ == TaskType.TotalSignInReward;
    }

    public bool IsDailySignInTask()
    {
        return this.taskType_ == TaskType.DailySignIn;
    }

    public bool IsFirstPayRewardTask()
    {
        return this.taskType_ == TaskType.FirstPayReward;
    }

    public bool IsDailyFBInviteTask()
    {
        return this.taskType_ == TaskType.DailyFBInvite;
    }

    public bool HasPreTask()
    {
        return this.preTaskId_ > 0;
    }

    public void SetID(int val)
    {
        this.id_ = val;
    }

    public int GetID()
    {
        return this.id_;
    }

    public void SetTaskType(TaskType val)
    {
        this.taskType_ = val;
    }

    public TaskType GetTaskType()
    {
        return this.taskType_;
    }

    public void SetTargetValue(int val)
    {
        this.targetValue_ = val;
    }

    public int GetTargetValue()
    {
        return this.targetValue_;
    }

    public void SetPreTaskId(int val)
    {
        this.preTaskId_ = val;
    }

    public int GetPreTaskId()
    {
        return this.preTaskId_;
    }

    public void SetReward(RewardInfo val)
    {
        this.reward_ = val;
    }

    public RewardInfo GetReward()
    {
        return this.reward_;
    }

    public void SetTitle(string val)
    {
        this.title_ = val;
    }

    public string GetTitle()
    {
        return this.title_;
    }

    /// <summary>
    /// title_ is a language key whose translation is a format string. RewardTokenLevel fills {0}
    /// with the token sailor's name and {1} with an empty string. Every other type fills {0} with
    /// an empty string.
    /// </summary>
    public string GetLocalTitle()
    {
        string result = string.Empty;
        switch (this.taskType_)
        {
            case TaskType.RewardTokenLevel:
                result = string.Format(LanguageManager.GetInstance().GetText(this.title_), this.GetTokenSailor().GetLocalName(), string.Empty);
                return result;
        }
        result = string.Format(LanguageManager.GetInstance().GetText(this.title_), string.Empty);
        return result;
    }

    /// <summary>
    /// Takes the SailorToken item from the reward and resolves it to a sailor through
    /// KnapsackItemHelper. Only meaningful when the reward holds such an item.
    /// </summary>
    public SailorInfo GetTokenSailor()
    {
        KnapsackItem item = this.reward_.GetItem(KnapsackType.SailorToken);
        return KnapsackItemHelper.Create(item).GetSailor();
    }

    /// <summary>
    /// RewardTokenLevel shows the token count, so 3 gives "x3". DailyPhysicalPower shows nothing.
    /// DailyNobilityPp shows its physical power amount. Any other type shows GetRewardValue, which
    /// is "0" when no amount is positive.
    /// </summary>
    public string GetRewardText()
    {
        string result = string.Empty;
        switch (this.taskType_)
        {
            case TaskType.RewardTokenLevel:
                result = "x" + this.reward_.GetTokenSailorNum();
                return result;
            case TaskType.DailyPhysicalPower:
                result = string.Empty;
                return result;
            case TaskType.DailyNobilityPp:
                result = string.Empty + this.reward_.GetPhysicalPower();
                return result;
            default:
                result = this.GetRewardValue().ToString();
                return result;
        }
    }

    /// <summary>
    /// For count-like types, targetValue_ fills {0} directly. Transcript treats it as a chapter id,
    /// and the three nobility types treat it as a nobility id whose localized name is inserted.
    /// Types not listed get the translated text without formatting.
    /// </summary>
    public string GetLocalContent()
    {
        string result = string.Empty;
        switch (this.taskType_)
        {
            case TaskType.Level:
            case TaskType.RewardTokenLevel:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.Transcript:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), TranscriptManager.GetInstance().GetChapter(this.targetValue_).GetLocalName());
                return result;
            case TaskType.CabinCount:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.CabinLevel:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.ArenaWinCount:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.SkillLevel:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.SailorCount:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.SailorAllStar:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.NobilityLevel:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), NobilityManager.GetInstance().Get(this.targetValue_).GetLocalName());
                return result;
            case TaskType.DailyNobility:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), NobilityManager.GetInstance().Get(this.targetValue_).GetLocalName());
                return result;
            case TaskType.DailyNobilityPp:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), NobilityManager.GetInstance().Get(this.targetValue_).GetLocalName());
                return result;
            case TaskType.DailyVipMoney:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
            case TaskType.RegisterUcubeReward:
                result = string.Format(LanguageManager.GetInstance().GetText(this.targetContent_), this.targetValue_);
                return result;
        }
        result = LanguageManager.GetInstance().GetText(this.targetContent_);
        return result;
    }

    /// <summary>
    /// Returns the first positive amount in the order coin, money, exp, physical power. For
    /// example, coin 0, money 50 and exp 200 give 50.
    /// </summary>
    public int GetRewardValue()
    {
        if (this.reward_.GetCoin() > 0)
        {
            return this.reward_.GetCoin();
        }
        if (this.reward_.GetMoney() > 0)
        {
            return this.reward_.GetMoney();
        }
        if (this.reward_.GetExp() > 0)
        {
            return this.reward_.GetExp();
        }
        if (this.reward_.GetPhysicalPower() > 0)
        {
            return this.reward_.GetPhysicalPower();
        }
        return 0;
    }

    public void SetTargetContent(string val)
    {
        this.targetContent_ = val;
    }

    public string GetTargetContent()
    {
        return this.targetContent_;
    }

    public void SetIcon(int val)
    {
        this.icon_ = val;
    }

    public int GetIcon()
    {
        return this.icon_;
    }

    /// <summary>
    /// For example, icon 7 gives "task_icon_7".
    /// </summary>
    public string GetIconName()
    {
        return "task_icon_" + this.icon_;
    }

    public void SetDisplayProgress(bool val)
    {
        this.isDisplayProgress_ = val;
    }

    public bool IsDisplayProgress()
    {
        return this.isDisplayProgress_;
    }

    public void SetCurrentValue(int val)
    {
        this.currentValue_ = val;
    }

    public int GetCurrentValue()
    {
        return this.currentValue_;
    }

    /// <summary>
    /// These reward shortcuts read reward_, which stays null until Init or SetReward assigns it.
    /// </summary>
    public int GetMoney()
    {
        return this.reward_.GetMoney();
    }

    public int GetCoin()
    {
        return this.reward_.GetCoin();
    }

    public int GetPhysicalPower()
    {
        return this.reward_.GetPhysicalPower();
    }
}
