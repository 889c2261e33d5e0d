/*
 * Holds one player's profile and currency values and owns their ShipInfo. It creates the ShipInfo
 * in the constructor, and the ship reads the level back through this object. Most members are
 * plain getters and setters. The few with logic keep the building count between 0 and the builder
 * count, rebuild the six selected skill slots from a JSON array, and format rank numbers with a
 * display cap. Experience-book counts are not stored here but are read from KnapsackManager on
 * each call.
 */
using UnityEngine;
using MiniJson;
using System;
using System.Collections.Generic;

public class UserEntity
{
    protected string userName_ = string.Empty;
    protected int money_;
    protected int moneyTotal_;
    protected int physicalPower_;
    protected int coin_;
    protected int fame_;
    protected int friendshipPoint_;
    protected int fameCoin_;
    protected int exp_;
    protected int rank_;
    protected int robRank_;
    private int prevExp_ = 0;
    private int nextExp_ = 0;
    protected string userId_ = string.Empty;
    protected string email_ = string.Empty;
    protected string gender_ = string.Empty;
    /// <summary>
    /// Starts at 1; ShipInfo uses it to pick the PlayerConfig for stats and cabin groups.
    /// </summary>
    protected int level_ = 1;

    protected int buildingCount_;
    protected int nobilityLevel_;
    protected int coinCapacity_;
    protected int icon_;
    protected int sex_;
    protected int builderNum_;
    protected long shieldTime_;
    protected int vipLevel_;
    protected int vipScore_;
    protected int vipStartExp_;
    protected int vipEndExp_;

    [NonSerialized]
    protected ShipInfo shipInfo_;
    

    protected int likeCount_;
    /// <summary>
    /// Maps skill slots 1 to 6 to a skill value, with 0 for an empty slot.
    /// </summary>
    protected Dictionary<int, int> selectedSkills_ = new Dictionary<int, int>();

    public UserEntity()
    {
        // ShipInfo keeps this reference and calls GetLevel on it, so the ship exists for the whole
        // life of the entity.
        shipInfo_ = new ShipInfo(this);
    }

    public string GetUserId()
    {
        return userId_;
    }

    public string GetEmail()
    {
        return email_;
    }

    public string GetGender()
    {
        return gender_;
    }

    public string GetUserName()
    {
        return userName_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetVipLevel()
    { 
        return vipLevel_; 
    }

    public int GetExp()
    {
        return exp_;
    }

    public int GetMoney()
    {
        return money_;
    }

    public int GetCoin()
    {
        return coin_;
    }

    public int GetFame()
    {
        return fame_;
    }

    public int GetFriendshipPoint()
    {
        return friendshipPoint_;
    }

    public int GetMaxPhysicalPower()
    {
        // Comes from global config, not from this player's data.
        return GlobalConfigManager.MaxPhysicalPower;
    }

    public int GetPhysicalPower()
    {
        return physicalPower_;
    }

    public int GetRank()
    {
        return rank_;
    }

    public int GetRobRank()
    {
        return robRank_;
    }

    public int GetMoneyTotal()
    {
        return moneyTotal_;
    }

    public int GetBuilderNum()
    {
        return builderNum_;
    }

    public int GetSmallExpBook()
    {
        return KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1);
    }

    public int GetLargeExpBook()
    {
        return KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook3);
    }

    public int GetIcon()
    {
        return icon_;
    }

    public int GetSex()
    {
        return sex_;
    }

    public Dictionary<int, int> GetSelectedSkills()
    {
        // Returns the live dictionary, so changes made by the caller alter this player's
        // selection.
        return selectedSkills_;
    }

    public int GetBuildingCount()
    {
        return buildingCount_;
    }

    public void SetBuildingCount(int val)
    {
        buildingCount_ = val;
    }

    public void IncBuildingCount()
    {
        buildingCount_++;
        // Clamped to builderNum_, so with 2 builders a third increment leaves the count at 2.
        buildingCount_ = Mathf.Min(buildingCount_, builderNum_);
    }

    public void DecBuildingCount()
    {
        buildingCount_--;
        // Floors at 0, so decrementing an idle count leaves it at 0.
        buildingCount_ = Mathf.Max(0, buildingCount_);
    }

    public bool IsBuilderBusy()
    {
        // Busy once every builder is in use; with builderNum_ at 0 and a non-negative count this
        // is true.
        return buildingCount_ >= builderNum_;
    }

    public void SetNobilityLevel(int val)
    {
        nobilityLevel_ = val;
    }

    public int GetNobilityLevel()
    {
        return nobilityLevel_;
    }

    public int GetCoinCapacity()
    {
        return coinCapacity_;
    }
    public void SetVipScore(int val)
    {
        vipScore_ = val;
    }

    public int GetVipScore()
    {
        return vipScore_;
    }

    public bool IsCoinFull()
    {
        // Full when coins reach or exceed the capacity, e.g. 500 of 500.
        return coin_ >= coinCapacity_;
    }

    public void SetCoinCapacity(int val)
    {
        coinCapacity_ = val;
    }

    public void SetSelectedSkills(JsonValue jsonData)
    {
        // A JSON null leaves the current selection untouched.
        if (jsonData.IsNull())
        {
            return;
        }
        selectedSkills_.Clear();
        // Fills slots 1 through 6: an array [4, 9] gives slots 1 and 2 the values 4 and 9 and
        // slots 3 to 6 the value 0. Entries beyond the sixth are ignored.
        for (int i = 0; i < 6; i++)
        {
            if (i >= jsonData.GetLength())
            {
                selectedSkills_[i + 1] = 0;
            }
            else
            {
                selectedSkills_[i + 1] = jsonData.Get(i).GetInt();
            }
        }
        if (selectedSkills_.Count == 0)
        {
            for (int i = 1; i <= 6; i++)
            {
                selectedSkills_[i] = 0;
            }
        }
    }

    public ShipInfo GetCurShip()
    {
        return shipInfo_;
    }

    public int GetPrevExp()
    {
        return prevExp_;
    }

    public void SetPrevExp(int val)
    {
        prevExp_ = val;
    }

    public int GetNextExp()
    {
        return nextExp_;
    }

    public void SetNextExp(int val)
    {
        nextExp_ = val;
    }

    public void SetLevel(int val)
    {
        level_ = val;
    }

    public void SetVipLevel(int val)
    {
        vipLevel_ = val;
    }

    public void SetVipStartExp(int val)
    {
        vipStartExp_ = val;
    }

    public int GetVipStartExp()
    {
        return vipStartExp_;
    }

    public void SetVipEndExp(int val)
    {
        vipEndExp_ = val;
    }

    public int GetVipEndExp()
    {
        return vipEndExp_;
    }

    public long GetShiledTime()
    {
        return shieldTime_;
    }

    public void ResetShieldTime()
    {
        shieldTime_ = 0;
    }

    public string GetRankString()
    {
        string playerRankStr;
        // Ranks above 1000 show as "1000+", while 1000 itself shows as "1000".
        if (GetRank() > 1000)
        {
            playerRankStr = "1000+";
        }
        else
        {
            playerRankStr = GetRank().ToString();
        }
        return playerRankStr;
    }

    public string GetRobRankString()
    {
        string playerRankStr;
        // Same capping, with a 9999 threshold and "9999+" as the label.
        if (GetRobRank() > 9999)
        {
            playerRankStr = "9999+";
        }
        else
        {
            playerRankStr = GetRobRank().ToString();
        }
        return playerRankStr;
    }

    public void SetLikeCount(int likeCount)
    {
        likeCount_ = likeCount;
    }

    public void IncLikeCount()
    {
        ++likeCount_;
    }

    public int GetLikeCount()
    {
        return likeCount_;
    }

}
