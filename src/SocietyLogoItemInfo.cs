/*
 * Holds one badge record: its id, how many times it was bought, whether anyone bought it and the
 * buyer's name. It is filled either from server JSON or from explicit values when the player buys
 * a badge locally, and bought counts can be raised afterwards.
 */
using UnityEngine;
using MiniJson;

public class SocietyLogoItemInfo
{
    int logoId_ = 0;
    int boughtCount_ = 0;
    int logoOwner_ = 0; // 玩家自己有这个logo
    /// <summary>
    /// Stored as an int flag. AddBoughtLogoInfo sets it to 1 after a purchase.
    /// </summary>
    int isBought_ = 0; // 是否有人购买

    string buyer_ = string.Empty; // 购买人

    #region public method

    public SocietyLogoItemInfo()
    { 
        
    }

    public void Init(JsonValue jsonData)
    {
        logoId_ = jsonData.Get("badgeId").GetInt();
        boughtCount_ = jsonData.Get("boughtCount").GetInt();
        isBought_ = jsonData.Get("isBought").GetInt();
        buyer_ = jsonData.Get("buyer").GetString();
    }

    /// <summary>
    /// Used for a badge the player bought that has no record yet, for example a count of 1, the
    /// bought flag 1 and the player's name.
    /// </summary>
    public void Init(int logoId, int boughtCount, int isBought, string buyer)
    {
        logoId_ = logoId;
        boughtCount_ = boughtCount;
        isBought_ = isBought;
        buyer_ = buyer;
    }

    public int GetLogoID()
    {
        return logoId_;
    }

    public string GetBuyer()
    {
        return buyer_;
    }

    public void SetBuyer(string buyerName)
    {
        buyer_ = buyerName;
    }

    public int GetBoughtCount()
    {
        return boughtCount_;
    }

    /// <summary>
    /// Adds the given delta to the bought count without any bounds check.
    /// </summary>
    public void AddBoughtCount(int detalCount)
    {
        boughtCount_ += detalCount;
    }

    public int GetLogoOwner()
    {
        return logoOwner_; 
    }

    public int GetIsBought()
    {
        return isBought_;
    }

    public void SetIsBought(int status)
    {
        isBought_ = status;
    }
    #endregion
}
