/*
 *  公共日志的一部分
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Base for battle log entries. Subclasses may override SaveLogToLocal, IsAttack and IsWinForMe,
/// whose defaults do nothing, return isAttack_ and return true.
/// </summary>
public class LogInfo
{
    protected bool hasLog_;
    protected string battleLog_;
    protected string id_;   //如果是piece的话，这里是piecelogid
    protected bool isAttack_;
    protected long createdAt_;

    public LogInfo()
    {
    }

    public bool HasLog()
    {
        return hasLog_;
    }

    public string GetBattleLog()
    {
        return battleLog_;
    }

    /// <summary>
    /// Passes the stored log to HTUtility for removal when one is held.
    /// </summary>
    public void OnDestroy()
    {
        if(battleLog_ != null)
        {
            HTUtility.RemoveBattleLog(battleLog_);
        }
    }

    public string GetId()
    {
        return id_;
    }

    /// <summary>
    /// Creation time followed directly by the id, so 1700 and "ab" give "1700ab".
    /// </summary>
    public string GetKeyCode()
    {
        return createdAt_ + string.Empty + id_;
    }

    public virtual void SaveLogToLocal(JsonValue logJson)
    {
    }

    //是否为攻击者战报
    public virtual bool IsAttack()
    {
        return isAttack_;
    }

    public long GetCreatedTime()
    {
        return createdAt_;
    }

    public virtual bool IsWinForMe()
    {
        return true;
    }
}

public class LogInfoComparer : IComparer<LogInfo>
{
    /// <summary>
    /// Entries with equal ids compare as 0. Otherwise x sorts after y only when created later, and
    /// before it in every other case, including equal times.
    /// </summary>
    public int Compare(LogInfo x, LogInfo y)
    {
        if(x.GetId() == y.GetId())
        {
            return 0;
        }
        else if(x.GetCreatedTime() > y.GetCreatedTime())
        {
            return 1;
        }

        return -1;
    }
}
