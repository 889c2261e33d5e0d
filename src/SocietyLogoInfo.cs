/*
 * Holds the society badge state from the server: a list of badge records from "badges" and a map
 * from badge id to owner details built from "exclusiveBadges". Init rebuilds both from JSON.
 * AddBoughtLogoInfo updates the list locally after the current player buys a badge.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class SocietyLogoInfo
{
    List<SocietyLogoItemInfo> logoList_ = new List<SocietyLogoItemInfo>();
    Dictionary<int, SocietyLogoItemUserInfo>  logoUserMap_ = new Dictionary<int,SocietyLogoItemUserInfo>();

    #region public method
    public void Init(JsonValue json)
    {
        // Only the list is cleared here. Map entries are written by id, so a later exclusive badge
        // with the same id replaces the earlier one.
        logoList_.Clear();

        //init badges
        JsonValue jsonCurrBadges = json.Get("badges");
        for (int i = 0; i < jsonCurrBadges.GetLength(); ++i)
        {
            JsonValue info = jsonCurrBadges.Get(i);
            if (info.IsNull())
            {
                continue;
            }
            SocietyLogoItemInfo logoInfo = new SocietyLogoItemInfo();
            logoInfo.Init(info);
            logoList_.Add(logoInfo);
        }

        //init exclusiveBadges
        JsonValue jsonUserBadges = json.Get("exclusiveBadges");
        for (int i = 0; i < jsonUserBadges.GetLength(); ++i)
        {
            JsonValue info = jsonUserBadges.Get(i);
            if (info.IsNull())
            {
                continue;
            }
            SocietyLogoItemUserInfo logoInfo = new SocietyLogoItemUserInfo();
            logoInfo.Init(info);
            logoUserMap_[logoInfo.GetLogoID()] = logoInfo;  
        }
    }

    public List<SocietyLogoItemInfo> GetLogos()
    {
       return logoList_;
    }

    public Dictionary<int, SocietyLogoItemUserInfo> GetLogoUsers()
    {
        return logoUserMap_;
    }

    public bool IsContainLogo(int logoId)
    {
        return logoUserMap_.ContainsKey(logoId) ? true : false;
    }

    /// <summary>
    /// Scans the whole list and returns the last record with this id, or null when none matches.
    /// </summary>
    public SocietyLogoItemInfo GetLogoByID(int logoId)
    {
        SocietyLogoItemInfo logoInfo = null;
        for (int i = 0; i < logoList_.Count; ++i)
        {
            if (logoList_[i].GetLogoID() == logoId)
            {
                logoInfo = logoList_[i];
            }
        }

        return logoInfo;
    }

    /// <summary>
    /// Every record with this id gains one to its bought count, is flagged as bought and gets the
    /// current player as buyer. If no record matches, a new one is added with count 1, the bought
    /// flag set and the player as buyer.
    /// </summary>
    public void AddBoughtLogoInfo(int logoId)
    {
        bool isFind = false;
        for (int i = 0; i < logoList_.Count; ++i)
        {
            if (logoList_[i].GetLogoID() == logoId)
            {
                logoList_[i].AddBoughtCount(1);
                logoList_[i].SetIsBought(1);
                logoList_[i].SetBuyer(PlayerInfo.GetInstance().GetUserName());
                isFind = true;
            }
        }
        if (!isFind)
        {
            SocietyLogoItemInfo logoInfo = new SocietyLogoItemInfo();
            logoInfo.Init(logoId, 1, 1, PlayerInfo.GetInstance().GetUserName());
            logoList_.Add(logoInfo);
        }
        
    }

    /// <summary>
    /// Returns null when the id has no exclusive owner.
    /// </summary>
    public SocietyLogoItemUserInfo GetLogoUserByID(int logoId)
    {
        SocietyLogoItemUserInfo logoInfo = null;
        if (logoUserMap_.ContainsKey(logoId))
        {
            logoInfo = logoUserMap_[logoId];
        }
        
        return logoInfo;
    }
    #endregion
}
