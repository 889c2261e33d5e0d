/*
 * Holds one daily task's progress. Its id, current value and experience come from JSON in Init,
 * while the claimed flag and the reward flag are set afterwards by callers. Init does not touch
 * those two flags.
 */
using MiniJson;
/**
 * 每日任务数据
 */
public class CurDailyTaskInfo
{
    /// <summary>
    /// 每日任务ID
    /// </summary>
    private int dailyTaskId_;
    /// <summary>
    /// 每日任务值
    /// </summary>
    private int dailyTaskValue_;
    private int addExp_;
    /// <summary>
    /// 任务状态false:未领取 true:已领取
    /// </summary>
    private bool curDailyTaskState_;
    /// <summary>
    /// 是否可领取奖品
    /// </summary>
    private bool canGetReward_;

    public void Init(JsonValue json)
    {
        dailyTaskId_ = json.Get("dailyTask").GetInt();
        // Key dtv holds the progress value, which SetDailyTaskValue can later overwrite.
        dailyTaskValue_ = json.Get("dtv").GetInt();
        addExp_ = json.Get("dtExp").GetInt();
    }

    public int GetDailyTaskID()
    {
        return dailyTaskId_;
    }

    public int GetDailyTaskValue()
    {
        return dailyTaskValue_;
    }

    public int GetExp()
    {
        return addExp_;
    }

    public void SetDailyTaskValue(int dailyTaskValue)
    {
        dailyTaskValue_ = dailyTaskValue;
    }

    public void SetState(bool state)
    {
        curDailyTaskState_ = state;
    }

    public bool GetState()
    {
        return curDailyTaskState_;
    }

    public void SetCanGetReward(bool state)
    {
        canGetReward_ = state;
    }

    public bool GetCanGetReward()
    {
        return canGetReward_;
    }
}
