/*
 * Holds one level reward: the level read from config, the RewardInfo built from that same JSON,
 * and a claim state. The state starts at None and is moved on by SetFinishState and SetEndState.
 * CompareTo gives the sort order for a reward list.
 */
using UnityEngine;
using MiniJson;

public class LevelRewardInfo : System.IComparable
{
 
    public enum RewardState
    {
        None,
        Finish,
        End
    }

    private int level_;
    private RewardInfo reward_;
    private RewardState state_;

    public LevelRewardInfo()
    {
    }

    /// <summary>
    /// The whole JSON object goes to RewardInfo.InitWithConfig, and only the level key is read
    /// here. State is reset to None on every call.
    /// </summary>
    public void Init(MiniJson.JsonValue jsonData)
    {
        level_ = jsonData.Get("level").GetInt();
        reward_ = new RewardInfo();
        reward_.InitWithConfig(jsonData);

        state_ = RewardState.None;
    }

    /// <summary>
    /// Orders Finish before all others and End after all others, then by ascending level. For
    /// example, Finish at level 20, None at 10 and End at 5 sort as 20, 10, 5. Objects of other
    /// types compare equal.
    /// </summary>
    public int CompareTo(object other)
    {
        if (other is LevelRewardInfo)
        {
            LevelRewardInfo otherItem = (LevelRewardInfo)other;

            if (this.IsFinish() && !otherItem.IsFinish())
            {
                return -1;
            }
            else if (!this.IsFinish() && otherItem.IsFinish())
            {
                return 1;
            }
            else if (this.IsEnd() && !otherItem.IsEnd())
            {
                return 1;
            }
            else if (!this.IsEnd() && otherItem.IsEnd())
            {
                return -1;
            }
            else if (this.GetLevel() < otherItem.GetLevel())
            {
                return -1;
            }
            else if (this.GetLevel() > otherItem.GetLevel())
            {
                return 1;
            }
            else
            {
                return 0;
            }

        }

        return 0;
    }

    #region public methods

    public RewardInfo GetRewardInfo()
    {
        return reward_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public bool IsNone()
    {
        return state_ == RewardState.None;
    }

    public bool IsFinish()
    {
        return state_ == RewardState.Finish;
    }

    public bool IsEnd()
    {
        return state_ == RewardState.End;
    }

    public void SetFinishState()
    {
        state_ = RewardState.Finish;
    }

    public void SetEndState()
    {
        state_ = RewardState.End;
    }

    public RewardState GetState()
    {
        return state_;
    }

    #endregion
}
