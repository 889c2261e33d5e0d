/*
 * Models GVG match-log records and the per-user local store for them. GVGSocietyLogInfo.Load reads
 * one record. Fields shared by both sides go through LoadBase, each side's name and area come from
 * its "myself" or "enemy" sub-object, and the enemy's win and attack flags are then flipped so
 * they describe the opponent. GVGSocietyLogs keeps at most MAX_LOGS_NUMS raw records in a queue,
 * oldest first, and writes them to a JSON file named by user id. GVGLivePage queues panel-opening
 * steps, and LanguageGVGTextPair turns a GVG key enum into a text key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GVGSocietyItemInfo
{
    MiniJson.JsonValue rewardInfo_;
    string areaName_;
    long timeStamp_;
    long logId_;
    string name_;
    bool roleType_;
    int cup_;
    int stage_;
    int group_;
    bool isWinner_;

    public GVGSocietyItemInfo()
    {

    }
    /// <summary>
    /// Must run after LoadBase. When "isWin" is missing or JSON null, the win flag that LoadBase
    /// set is kept; when it is present, it replaces that flag.
    /// </summary>
    public void LoadPerson(MiniJson.JsonValue json)
    {
        name_ = json.Get("name").GetString();
        areaName_ = json.Get("areaName").GetString();
        isWinner_ = !json.Get("isWin").IsNull() ? json.Get("isWin").GetInt() > 0 : isWinner_;
    }
    /// <summary>
    /// Reads the fields a record shares between both sides. Any positive integer in "isAttack" or
    /// "isWin" counts as true, and zero or a negative value counts as false.
    /// </summary>
    public void LoadBase(MiniJson.JsonValue json)
    {
        timeStamp_ = json.Get("currentTime").GetLong();
        cup_ = json.Get("session").GetInt();
        // A worldGvgType value "X" becomes the enum member name "Stage_X"; Enum.Parse throws
        // ArgumentException if BudoStage has no member with that name.
        string stageName = "Stage_" + json.Get("worldGvgType").GetString();
        stage_ = (int)Enum.Parse(typeof(BudoStage), stageName);
        group_ = json.Get("groupNum").GetInt();

        roleType_ = json.Get("isAttack").GetInt() > 0 ? true : false;
        isWinner_ = json.Get("isWin").GetInt() > 0 ? true : false;
        logId_ = json.Get("log").GetLong();
    }

    public string AreaName
    {
        get { return areaName_; }
        set { areaName_ = value; }
    }
    public long TimeStamp
    {
        get { return timeStamp_; }
        set { timeStamp_ = value; }
    }
    public long LogId
    {
        get { return logId_; }
        set { logId_ = value; }
    }

    public string Name
    {
        get { return name_; }
        set { name_ = value; }
    }
    public bool RoleType
    {
        get { return roleType_; }
        set { roleType_ = value; }
    }
    public int Cup
    {
        get { return cup_; }
        set { cup_ = value; }
    }

    public int Stage
    {
        get { return stage_; }
        set { stage_ = value; }
    }

    public int Group
    {
        get { return group_; }
        set { group_ = value; }
    }

    public bool IsWinner
    {
        get { return isWinner_; }
        set { isWinner_ = value; }
    }
}
public class GVGSocietyLogInfo
{
    private GVGSocietyItemInfo enemy_ = new GVGSocietyItemInfo();
    private GVGSocietyItemInfo myself_ = new GVGSocietyItemInfo();
    private RewardInfo rewards_ = new RewardInfo();

    public GVGSocietyLogInfo()
    {
    }
    /// <summary>
    /// Both sides first get the same base fields, then their own person fields. Example: with
    /// isAttack 1 and isWin 0, Myself is the losing attacker, and after the flip Enemy is stored as
    /// the winning defender.
    /// </summary>
    public void Load(MiniJson.JsonValue json)
    {
        myself_.LoadBase(json);
        myself_.LoadPerson(json.Get("myself"));
        enemy_.LoadBase(json);
        enemy_.LoadPerson(json.Get("enemy"));
        enemy_.IsWinner = !enemy_.IsWinner;
        enemy_.RoleType = !enemy_.RoleType;
        // Rewards are read from the whole record, not from either side's sub-object.
        rewards_.Init(json);
    }
    public GVGSocietyItemInfo Enemy
    {
        get { return enemy_; }
        set { enemy_ = value; }
    }
    public GVGSocietyItemInfo Myself
    {
        get { return myself_; }
        set { myself_ = value; }
    }

    public RewardInfo Rewards
    {
        get { return rewards_; }
        set
        {
            rewards_ = value;
        }
    }
}
public class GVGSocietyLogs
{   
    /// <summary>
    /// RemoveFile picks one of these two extensions for the on-disk path, depending on
    /// SystemConstant.DEVELOP_MODE.
    /// </summary>
    private const string NORMAL_EXT_FORMAT = "{0}.json";
    private const string CRYPT_EXT_FORMAT = "{0}.bjs";
    private static string FILENAME_PREFIX = "GVGMySocietyLogs_{0}" ;
    /// <summary>
    /// Load trims the queue from the front, dropping the oldest records, until no more than this
    /// many remain.
    /// </summary>
    private static int MAX_LOGS_NUMS = 100;

    /// <summary>
    /// Largest "currentTime" seen across loaded records; it is written to the file as "lastTime"
    /// and read back from it.
    /// </summary>
    private long lastTime_ = 0;
    Queue<MiniJson.JsonValue> queue_ = new Queue<MiniJson.JsonValue>();
    /// <summary>
    /// Reads the file at most once per filled queue: it returns early if records are already
    /// queued, and it leaves everything unchanged if there is no file for this user.
    /// </summary>
    public void Read()
    {
        if (queue_.Count != 0)
        {
            BJDebug.Log("已经读取我的比赛日志...");
            return;
        }
        MiniJson.JsonValue json = HTUtility.ReadJsonFromFile(string.Format(FILENAME_PREFIX,
            PlayerInfo.GetInstance().GetUserId()));
        if (json == null || json.IsNull())
        {
            BJDebug.Log("没有我的比赛日志..." + PlayerInfo.GetInstance().GetUserId());
            return;
        }
        lastTime_ = json.Get("lastTime").GetLong();
        MiniJson.JsonValue logsJson = json.Get("logs");
        for (int i = 0; i < logsJson.GetLength(); ++i)
        {
            queue_.Enqueue(logsJson.Get(i));
        }
    }

    /// <summary>
    /// Merges a batch of records from the server. An empty batch returns without saving. Each batch
    /// is sorted by currentTime, ascending, before it is appended, and lastTime_ is raised to the
    /// newest time in the batch.
    /// </summary>
    public void Load(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue logsJson = json.Get("logs");
        if (logsJson.GetLength() == 0)
        {
            return;
        }

        List<MiniJson.JsonValue> temp = new List<MiniJson.JsonValue>();
        for (int i = 0; i < logsJson.GetLength(); ++i)
        {
            lastTime_ = logsJson.Get(i).Get("currentTime").GetLong() > lastTime_ ? logsJson.Get(i).Get("currentTime").GetLong() : lastTime_;
            temp.Add(logsJson.Get(i));
        }
        temp.Sort(delegate(MiniJson.JsonValue x, MiniJson.JsonValue y)
        {
            if (x.Get("currentTime").GetLong() > y.Get("currentTime").GetLong())
                return 1;
            else if (x.Get("currentTime").GetLong() < y.Get("currentTime").GetLong())
                return -1;
            return 0;
        });

        foreach (MiniJson.JsonValue current in temp)
        {  
            queue_.Enqueue(current);
        }
        // Trimming example: with 95 records queued and 10 new ones, the queue holds 105, so the 5
        // oldest are dequeued and 100 remain.
        for (int i = 0, j = Mathf.Max(0, queue_.Count - MAX_LOGS_NUMS); i < j; i++ )
        {
            queue_.Dequeue();
        }
        Save();
    }

    public long GetLastTime()
    {
        return lastTime_;
    }

    public Queue<MiniJson.JsonValue> GetLogQueue()
    {
        return queue_;
    }

    /// <summary>
    /// Copies the queue in its order (oldest first) into a "logs" array, stored next to lastTime,
    /// and overwrites the user's file.
    /// </summary>
    void Save()
    {
        MiniJson.JsonValue[] values = new MiniJson.JsonValue[queue_.Count];
        queue_.CopyTo(values, 0);
        MiniJson.JsonValue json = MiniJson.JsonValue.Object();
        MiniJson.JsonValue logs = MiniJson.JsonValue.Array();
        for (int i = 0; i < values.Length; i++)
        {
            logs.Add(values[i]);
        }
        json.Add("lastTime", lastTime_);
        json.Add("logs", logs);
        HTUtility.WriteJsonToFile(json, string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// Counts the queued records whose "session" value equals curCup.
    /// </summary>
    public int GetCurCupCount( int curCup )
    {
        int iNum = 0;
        foreach( var item in queue_ )
        {
            if(curCup == item.Get("session").GetInt())
            {
                ++iNum;
            }        
        }
        return iNum;
    }

    /// <summary>
    /// Clears only the in-memory state; the file on disk stays until RemoveFile is called.
    /// </summary>
    public void Clear()
    {
        lastTime_ = 0;
        queue_.Clear();
    }

    /// <summary>
    /// Deletes the user's log file; any exception from File.Delete is only logged.
    /// </summary>
    public static void RemoveFile()
    {
        string filename = string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId());
        string path;
        if (SystemConstant.DEVELOP_MODE)
        {
            path = string.Format(NORMAL_EXT_FORMAT, filename);
        }
        else
        {
            path = string.Format(CRYPT_EXT_FORMAT, filename);
        }
        try { File.Delete(path); }
        catch (System.Exception)
        {
            BJDebug.Log("fail to remove the file " + path);
        }
    }
}
public class GVGLivePage : StepsPage
{
    SocietyGVGTabController gvgTabPanel_;

    private int gvgTabIndex;
    /// <summary>
    /// Always opens the panel first. For a positive index, it queues two empty steps before
    /// selecting the tab, so the tab is selected two steps after the panel is created.
    /// </summary>
    public GVGLivePage(int index = 0)
    {
        gvgTabIndex = index;
        steps.Enqueue(OpenPanel);
        if (gvgTabIndex > 0)
        {
            steps.Enqueue(DoNothing);
            steps.Enqueue(DoNothing);
            steps.Enqueue(OpenTab);
        }
    }

    void DoNothing()
    {

    }

    void OpenPanel()
    {
        gvgTabPanel_ = SocietyGVGTabController.Create("Society/SocietyGVGTabPanel");
    }

    void OpenTab()
    {
        gvgTabPanel_.SelectTabByIndex(gvgTabIndex);
    }
}
[System.Serializable]
public class LanguageGVGTextPair : LanguageTextPair
{
    public LanguageGVGKey GVGKey;

    /// <summary>
    /// Reports no key when GVGKey is null_key.
    /// </summary>
    protected override bool CheckNull()
    {
        return GVGKey == LanguageGVGKey.null_key;
    }

    public override string GetKeyStr()
    {
        return GVGKey.ToString();
    }
}
