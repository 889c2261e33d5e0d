/*
 * Holds one exclusive badge entry read from JSON: the badge id, the name of the player who bought
 * it and that player's society name.
 */
using UnityEngine;
using MiniJson;

public class SocietyLogoItemUserInfo
{
    int logoId_ = 0;
    string gpName_ = string.Empty; // 购买人 
    string societyName_ = string.Empty; // 公会名

    #region public method

    public SocietyLogoItemUserInfo()
    { 
        
    }

    public void Init(JsonValue jsonData)
    {
        logoId_ = jsonData.Get("badgeId").GetInt();
        gpName_ = jsonData.Get("gpName").GetString();
        societyName_ = jsonData.Get("societyName").GetString();
    }

    public int GetLogoID()
    {
        return logoId_;
    }

    public string GetPlayer()
    {
        return gpName_;
    }

    public string GetSocietyName()
    {
        return societyName_;
    }
    #endregion
}
