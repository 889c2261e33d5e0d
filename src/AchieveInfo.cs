/*
 * Holds one achievement tier from the reward config, plus the progress the server reports for it.
 * Init fills the config fields from one entry and always sets the state to Start. AchieveManager
 * later sets the state, current value and progress flag from server data. The getters supply the
 * localized title, content, reward and icon text for a row, and CompareTo gives the order the list
 * is sorted in.
 */
using MiniJson;

public class AchieveInfo : System.IComparable
{
    private int id_;
    private int taskId_;
    private AchieveType achieveType_;
    private int targetValue_;
    private string title_;
    private string targetContent_;
    private int icon_;

    /// <summary>
    /// This class only ever sets Start and Finish; for the other two states, GetStateText returns
    /// an empty string.
    /// </summary>
    private AchieveState state_;
    private int needLevel_;
    /// <summary>
    /// This flag and currentValue_ are not read from the config; they stay false and zero until the
    /// manager sets them.
    /// </summary>
    private bool isDisplayProgress_;
    private int currentValue_;

    private int preTaskId_ = 0;

    private KnapsackItem item_;

    public enum AchieveState
    {
        UnStart,
        Start,
        Finish,
        End
    }

    public AchieveInfo()
    {

    }

    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetInt();
        taskId_ = jsonData.Get("taskId").GetInt();
        achieveType_ = (AchieveType)jsonData.Get("groupBy").GetInt();
        targetValue_ = jsonData.Get("targetValue").GetInt();
        preTaskId_ = jsonData.Get("preTaskId").GetInt();
        // rewardInfo holds a JSON array encoded as a string, so it is parsed separately, and only
        // its first element becomes the reward item.
        var itemData = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
        item_ = new KnapsackItem();
        item_.Init(itemData.Get(0));
        title_ = jsonData.Get("title").GetString();
        targetContent_ = jsonData.Get("content").GetString();
        icon_ = jsonData.Get("icon").GetInt();
        needLevel_ = jsonData.Get("needLevel").GetInt();
        state_ = AchieveState.Start;
    }

    /// <summary>
    /// Finished achievements sort before unfinished ones, then by AchieveType in ascending order,
    /// and equal types compare as equal. For example, a finished type 3 against an unfinished type
    /// 1 gives -1, and two unfinished types 1 and 2 also give -1. Anything that is not an
    /// AchieveInfo compares as equal.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is AchieveInfo))
        {
            return 0;
        }

        AchieveInfo info = (AchieveInfo)other;

        if (this.IsFinish() && !info.IsFinish())
        {
            return -1;
        }
        if (!this.IsFinish() && info.IsFinish())
        {
            return 1;
        }
        if (this.GetAchieveType() < (info.GetAchieveType()))
        {
            return -1;
        }
        if (this.GetAchieveType() == info.GetAchieveType())
        {
            return 0;
        }
        return 1;
    }

    public int GetNeedLevel()
    {
        return needLevel_;
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }

    public int GetNum()
    {
        return item_.GetNum();
    }

    public bool IsStart()
    {
        return state_ == AchieveState.Start;
    }

    public bool IsFinish()
    {
        return state_ == AchieveState.Finish;
    }

    public void SetStartState()
    {
        state_ = AchieveState.Start;
    }

    public void SetFinishState()
    {
        state_ = AchieveState.Finish;
    }

    public string GetStateText()
    {
        if (IsStart())
        {
            return LanguageManager.GetInstance().GetText("task_state_start");
        }
        if (IsFinish())
        {
            return LanguageManager.GetInstance().GetText("task_state_finish");
        }
        return string.Empty;
    }

    public bool HasPreTask()
    {
        // A preTaskId of zero or below means the tier has no prerequisite.
        return preTaskId_ > 0;
    }

    public void SetID(int val)
    {
        id_ = val;
    }
    public int GetID()
    {
        return id_;
    }

    public AchieveType GetAchieveType()
    {
        return achieveType_;
    }

    public int GetTaskId()
    {
        return taskId_;
    }

    public void SetTargetValue(int val)
    {
        this.targetValue_ = val;
    }
    public int GetTargetValue()
    {
        return targetValue_;
    }

    public void SetPreTaskId(int val)
    {
        this.preTaskId_ = val;
    }
    public int GetPreTaskId()
    {
        return preTaskId_;
    }
    public void SetTitle(string val)
    {
        this.title_ = val;
    }
    public string GetTitle()
    {
        return title_;
    }

    public string GetLocalTitle()
    {
        var title = string.Empty;
        // The localized title goes through string.Format with an empty argument, so any {0}
        // placeholder in it is dropped.
        title = string.Format(LanguageManager.GetInstance().GetText(title_), string.Empty);
        return title;
    }

    public string GetRewardText()
    {
        var text = string.Empty;
        // The count is abbreviated here; the row adds the x prefix.
        text = CurrencyUtility.CutDownNum(GetNum());
        return text;
    }

    public string GetLocalContent()
    {
        var content = string.Empty;
        // The armament max-level text is used as is. Every other task type fills {0} with the
        // abbreviated target value, so a target of 5000 becomes CutDownNum(5000).
        switch ((AchieveTaskType)taskId_)
        {
            case  AchieveTaskType.MaxLevelOfArmament:
                content =  LanguageManager.GetInstance().GetText(targetContent_);
                break;
            default:
                content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), CurrencyUtility.CutDownNum(targetValue_));
                break;
        }

        return content;
    }

    public void SetTargetContent(string val)
    {
        this.targetContent_ = val;
    }
    public string GetTargetContent()
    {
        return targetContent_;
    }

    public void SetIcon(int val)
    {
        this.icon_ = val;
    }
    public int GetIcon()
    {
        return icon_;
    }
    public string GetIconName()
    {
        // An icon value of 7 gives the sprite name task_icon_7.
        return "task_icon_" + icon_;
    }

    public bool IsDisplayProgress()
    {
        return isDisplayProgress_;
    }

    public void SetDisplayProgress(bool val)
    {
        isDisplayProgress_ = val;
    }

    public void SetCurrentValue(int val)
    {
        currentValue_ = val;
    }

    public int GetCurrentValue()
    {
        return currentValue_;
    }


}
