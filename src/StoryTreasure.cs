/*
 * Holds star-chest data for one story chapter, in two roles. Init reads a configured chest: its
 * required star total, rank, chapter and reward. InitStarInfo reads the player's progress: the
 * stars earned, the chapter and the ranks already claimed, kept in receiveTarget_. The claim
 * checks compare a rank and a star requirement against that progress.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class StoryTreasure
{
    public void Init (JsonValue requireJson)
    {
        totalStar_ = requireJson.Get ("totalStar").GetInt ();
        rank_ = requireJson.Get ("rank").GetInt ();
        chapterId_ = requireJson.Get ("chapterId").GetInt ();
        reward_ = new RewardInfo ();
        reward_.InitWithConfig (requireJson);
    }

    public void InitStarInfo (JsonValue data)
    {
        totalStar_ = data.Get ("totalStar").GetInt ();
        chapterId_ = data.Get ("chapterId").GetInt ();
        JsonUtility.CopyJsonToIntList (data.Get ("receiveTarget"), receiveTarget_);
    }

    public int GetStar ()
    {
        return totalStar_;
    }

    public int GetRank ()
    {
        return rank_;
    }

    public int GetChapterId ()
    {
        return chapterId_;
    }

    /// <summary>
    /// The chapter id plus the rank; chapter 3, rank 2 gives 5.
    /// </summary>
    public int GetHashId ()
    {
        return chapterId_ + rank_;
    }

    public RewardInfo GetReward ()
    {
        return reward_;
    }

    public void SetReceiveAll (bool val)
    {
        isReceiveAll_ = val;
    }

    public bool IsReceiveAll ()
    {
        return isReceiveAll_;
    }

    /// <summary>
    /// Only the rank is looked up in receiveTarget_; the star argument is not consulted.
    /// </summary>
    public bool IsReceive (int rank, int star)
    {
        foreach (var it in receiveTarget_) {
            if (it == rank) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the rank is unclaimed and the earned total reaches the requirement. With 20 stars,
    /// an unclaimed rank needing 15 returns true, and one needing 21 returns false.
    /// </summary>
    public bool IsCanReceive (int rank, int star)
    {
        foreach (var it in receiveTarget_) {
            if (it == rank) {
                return false;
            }
        }

        if (totalStar_ >= star) {
            return true;
        }
        return false;
    }

    public int GetReceiveCount ()
    {
        return receiveTarget_.Count;
    }

    /// <summary>
    /// Empties the current list, then keeps the caller's list object itself, so later changes the
    /// caller makes to it show up here.
    /// </summary>
    public void SetReceiveCount (List< int > receiveTarget)
    {
        receiveTarget_.Clear ();
        receiveTarget_ = receiveTarget;
    }

    private int totalStar_;

    private int rank_;

    private int chapterId_;

    private bool isReceiveAll_;

    private List< int > receiveTarget_ = new List< int > ();

    private RewardInfo reward_;
}
