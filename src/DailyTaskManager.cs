/*
 * Keeps the player's daily-task state. Init reads task definitions from a JSON config into data_,
 * keyed by ID. Load then replaces the player's progress from server JSON, and UpdateCount and
 * RefreshCurData apply later changes. Tasks whose progress reaches the configured target go into
 * receivedTask_, and DisplayIcon shows the navigator icon while any of them still has state false.
 * Init must run before Load, because Load looks up data_ by every progress ID. The class also
 * stores food status and meal receive times for other screens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using SystemDelegate;
using MiniJson;

/// <summary>
/// 日常任务控制器
/// </summary>
public class DailyTaskManager : MonoBehaviour
{
    /// <summary>
    /// Key of the task array in the config file that Init reads.
    /// </summary>
    private const string CONFIG_ROOT = "root";
    //  "dailyTaskInfo":{"dtv":1,"dailyTask":5},
    private const string CONFIG_FILE = "GameConfigDailyTask";
    /// <summary>
    /// Keys inside the dailyTaskInfo object of update messages, matching the sample above: progress
    /// value and task ID.
    /// </summary>
    private const string CONFIG_TAKS_VALUE = "dtv";
    private const string CONFIG_TAKS = "dailyTaskInfo";
    private const string DAILY_TASK = "dailyTask";

    /// <summary>
    /// Set by Awake. A second Awake logs an error and the newer component replaces the older one.
    /// </summary>
    private static DailyTaskManager instance_= null;

    private int dailyTaskId_;
    private int dailyTaskValue_;
    private DailyTaskState dailyTaskState_;
    private DailyTaskInfo currentTask_;
    private int addExp_;
    /// <summary>
    /// dailyJson_ keeps the last payload passed to Load.
    /// </summary>
    private JsonValue curJson_;
    private JsonValue dailyJson_;
    private FoodStatus foodStatus_;
    private string lunchRecvTime_;
    private string dinnerRecvTime_;

    /// <summary>
    /// Task definitions keyed by task ID, filled by Init and emptied by Clear.
    /// </summary>
    private Dictionary<int, DailyTaskInfo> data_ = new Dictionary<int, DailyTaskInfo>();
    /// <summary>
    /// The player's progress per task ID, rebuilt by each Load.
    /// </summary>
    private Dictionary<int, CurDailyTaskInfo> curDailyTaskInfo_ = new Dictionary<int, CurDailyTaskInfo>();
    /// <summary>
    /// IDs of tasks whose progress reached the target. DisplayIcon reads it to decide whether the
    /// icon shows.
    /// </summary>
    private List<int> receivedTask_ = new List<int>();

    public DailyTaskManager()
    {
    }

    private void Awake()
    {
        // Unity's bool conversion treats a destroyed earlier instance as absent, so the error is
        // logged only when a live one exists.
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static DailyTaskManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        // Elapsed time comes from tick snapshots. Duration makes the difference non-negative
        // before it is logged in seconds.
        System.TimeSpan timeOld = new System.TimeSpan(DateTime.Now.Ticks);

        Init();

        System.TimeSpan timeNew = new System.TimeSpan(DateTime.Now.Ticks);
        System.TimeSpan def = timeNew.Subtract(timeOld).Duration();
        string timeStr = def.TotalSeconds.ToString();
        BJDebug.Log(GetType().Name + " : " + timeStr);
    }


    /// <summary>
    /// data_ is not cleared first, so calling this again overwrites entries with the same ID and
    /// keeps the others.
    /// </summary>
    public void Init()
    {
        currentTask_ = null;
        JsonValue taskjson = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
        int i = 0;
        for (i = 0; i < taskjson.GetLength(); i++)
        {
            DailyTaskInfo task = new DailyTaskInfo();
            task.Init(taskjson.Get(i));
            data_[task.GetID()] = task;
        }
    }

    /// <summary>
    /// Asks the server for daily-task data for this user. LoadTaskSuccess does nothing with the
    /// reply.
    /// </summary>
    public void AcceptTask()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_DAILY_TASK_LOAD, new NetDelegate(LoadTaskSuccess));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());

        SocketManager.GetInstance().Send(command);
    }

    private void LoadTaskSuccess(JsonValue json)
    {
    }

    public Dictionary<int, DailyTaskInfo> GetData()
    {
        return this.data_;
    }

    public void Clear()
    {
        data_.Clear();
        curDailyTaskInfo_.Clear();
        receivedTask_.Clear();
    }

    /// <summary>
    /// Replaces progress and the reached-target list from a full server snapshot, then refreshes
    /// the icon.
    /// </summary>
    public void Load(JsonValue jsonData)
    {
        //清除
        curDailyTaskInfo_.Clear();
        receivedTask_.Clear();

        dailyJson_ = jsonData;
        JsonValue dailyTaskInfoJson = jsonData.Get(CONFIG_TAKS);
        for (int i = 0; i < dailyTaskInfoJson.GetLength(); i++)
        {
            CurDailyTaskInfo info = new CurDailyTaskInfo();
            info.Init(dailyTaskInfoJson.Get(i));
            curDailyTaskInfo_[info.GetDailyTaskID()] = info;
            
            // The data_ indexer throws for an ID missing from the config. Example: value 3 with
            // target 3 adds the ID.
            if (info.GetDailyTaskValue() >= data_[info.GetDailyTaskID()].GetTargetValue())
            {
                //如果当前数量大于目标值
                receivedTask_.Add(info.GetDailyTaskID());
            }
        }
        // IDs listed under receivedTask get state true. An ID absent from dailyTaskInfo throws
        // here.
        JsonValue receiveTaskJson = jsonData.Get("receivedTask");
        for (int i = 0; i < receiveTaskJson.GetLength(); i++)
        {
            CurDailyTaskInfo info = curDailyTaskInfo_[receiveTaskJson.Get(i).GetInt()];
            info.SetState(true);
        }
        ProcessTask();
    }

    //获取有序的日常任务数据
    public Dictionary<int, CurDailyTaskInfo> GetCurDailyTaskData()
    {
        // The returned dictionary is keyed by display position 0..n-1, not by task ID.
        Dictionary<int, CurDailyTaskInfo> reorderTask = ReorderSort(curDailyTaskInfo_);
        return reorderTask;
    }

    //重新排序
    private Dictionary<int, CurDailyTaskInfo> ReorderSort(Dictionary<int, CurDailyTaskInfo> curDailyTaskInfo)
    {
        // Builds three passes in this order: unclaimed tasks at target (CanGetReward true),
        // unclaimed tasks below target, then state-true tasks. Example: A false 5/5, B false 2/5,
        // C true gives {0:A, 1:B, 2:C}. CanGetReward is set on the stored objects themselves.
        Dictionary<int, CurDailyTaskInfo> reorderDic = new Dictionary<int, CurDailyTaskInfo>();
        reorderDic.Clear();
        int index = 0;
        foreach (KeyValuePair<int, CurDailyTaskInfo> temp in curDailyTaskInfo)
        {
            if (temp.Value.GetState() == false && temp.Value.GetDailyTaskValue() >= data_[temp.Value.GetDailyTaskID()].GetTargetValue())
            {
                temp.Value.SetCanGetReward(true);
                reorderDic.Add(index, temp.Value);
                index++;
            }
        }

        foreach (KeyValuePair<int, CurDailyTaskInfo> temp in curDailyTaskInfo)
        {
            if (temp.Value.GetState() == false && temp.Value.GetDailyTaskValue() < data_[temp.Value.GetDailyTaskID()].GetTargetValue())
            {
                temp.Value.SetCanGetReward(false);
                reorderDic.Add(index, temp.Value);
                index++;
            }
        }

        foreach (KeyValuePair<int, CurDailyTaskInfo> temp in curDailyTaskInfo)
        {
            if (temp.Value.GetState() == true)
            {
                temp.Value.SetCanGetReward(false);
                reorderDic.Add(index, temp.Value);
                index++;
            }
        }
        return reorderDic;
    }

    public void AddReceivedTask(int taskId)
    {
        // Duplicates are ignored, so repeated updates don't add an ID twice.
        if(receivedTask_.Contains(taskId))
        {
            return;
        }
        receivedTask_.Add(taskId);
    }

    public DailyTaskInfo Get(int id)
    {
        DailyTaskInfo info ;
        // TryGetValue leaves info null for an unknown ID, so callers get null.
        data_.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Only marks a task as reached when the new value meets its target. The stored progress value
    /// is not changed here. ProcessTask runs even when the message has no dailyTaskInfo.
    /// </summary>
    public void UpdateCount(JsonValue jsonData)
    {
        if (!jsonData.Get(CONFIG_TAKS).IsNull())
        {
            int taskId = jsonData.Get(CONFIG_TAKS).Get(DAILY_TASK).GetInt();
            int value = jsonData.Get(CONFIG_TAKS).Get(CONFIG_TAKS_VALUE).GetInt();
            if (data_.ContainsKey(taskId))
            {
                DailyTaskInfo info = data_[taskId];
                if (value >= info.GetTargetValue())
                {
                    AddReceivedTask(taskId);
                }
            }
        }
        ProcessTask();
    }

    public bool HasTask()
    {
        int count = 0;
        foreach (KeyValuePair<int, CurDailyTaskInfo> temp in curDailyTaskInfo_)
        {
            if (temp.Value.GetState() == true)
            {
                count++;
            }
        }

        // True when every progress entry has state true, and also when there are no entries at all
        // (0 == 0).
        return curDailyTaskInfo_.Count == count;
    }

    //获得当前任务
    public DailyTaskInfo GetCurrentTask()
    {
        return currentTask_;
    }

    public void ProcessTask()
    {
        DisplayIcon();
    }

    public void ProcessTaskState()
    {
        if (!HasTask())
        {
            return;
        }
    }

    //状态
    public DailyTaskState GetDailyTaskState()
    {
        return dailyTaskState_;
    }

    /// <summary>
    /// Gates DisplayIcon. DisableDisplay only clears the flag and leaves the icon as it is.
    /// </summary>
    private bool isDisplay_ = false;
    public void EnableDisplay()
    {
        isDisplay_ = true;
        DisplayIcon();
    }

    public void DisableDisplay()
    {
        isDisplay_ = false;
    }

    public bool IsDisplay()
    {
        return isDisplay_;
    }

    /// <summary>
    /// First hides the icon, then shows it again at the first reached task that is still in
    /// progress with state false. Example: received [4, 7], where 4 is true and 7 is false, shows
    /// the icon because of 7.
    /// </summary>
    public void DisplayIcon()
    {
        if (!IsDisplay())
        {
            return;
        }
        NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_HIDE_DAILY_TASK_N);

        for (int i = 0; i < receivedTask_.Count; i++)
        {
            if (curDailyTaskInfo_.ContainsKey(receivedTask_[i]) && curDailyTaskInfo_[receivedTask_[i]].GetState() == false)
            {
                NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_DAILY_TASK_N);
                return;
            }
        }
    }

    public int GetAddExp()
    {
        return addExp_;
    }

    //刷新日常任务完成数据
    public void RefreshCurData(JsonValue json)
    {
        JsonValue dailyTaskInfoJson = json.Get(CONFIG_TAKS);
        if (curDailyTaskInfo_.ContainsKey(dailyTaskInfoJson.Get(DAILY_TASK).GetInt()))
        {
            CurDailyTaskInfo curDailyInfo = new CurDailyTaskInfo();
            curDailyInfo.Init(dailyTaskInfoJson);
            CurDailyTaskInfo saveInfo = curDailyTaskInfo_[curDailyInfo.GetDailyTaskID()];
            saveInfo.SetDailyTaskValue(curDailyInfo.GetDailyTaskValue());

            // saveInfo is the stored object, so this store puts the same entry back.
            curDailyTaskInfo_[curDailyInfo.GetDailyTaskID()] = saveInfo;
        }
    }

    public void SetFoodStatus(FoodStatus foodStatus)
    {
        foodStatus_ = foodStatus;
    }

    public FoodStatus GetFoodStatus()
    {
        return foodStatus_;
    }

    public void SetLunchRecvTime(string lunchRecvTime)
    {
        lunchRecvTime_ = lunchRecvTime;
    }

    public string GetLunchRecvTime()
    {
        return lunchRecvTime_;
    }

    public void SetDinnerRecvTime(string dinnerRecvTime)
    {
        dinnerRecvTime_ = dinnerRecvTime;
    }

    public string GetDinnerRecvTime()
    {
        return dinnerRecvTime_;
    }

    public void SetStateByTaskId(int taskId, bool state)
    {
        // Unknown task IDs are ignored.
        if (curDailyTaskInfo_.ContainsKey(taskId))
        {
            curDailyTaskInfo_[taskId].SetState(state);
        }
    }
}
