/*
 * Holds one entry parsed from a JSON object, with getters and a disposed flag.
 * SocietyAuditController checks the flag to skip the entry when it rebuilds its list.
 */
using MiniJson;

public class SocietyAuditInfo
{
    string gpId_;
    int lv_;
    int honorValue_;
    string name_;
    int vipLv_;
    int iconID_;
    int nobilityLevel_;

    bool isDisposed_;

    /// <summary>
    /// Reads each field without checks. The ID is kept as a string, while level, fame, VIP level,
    /// icon and nobility level are integers.
    /// </summary>
    public void Load(MiniJson.JsonValue json)
    {
        lv_ = json.Get("level").GetInt();
        honorValue_ = json.Get("fame").GetInt();
        vipLv_ = json.Get("vipLevel").GetInt();
        iconID_ = json.Get("icon").GetInt();
        nobilityLevel_ = json.Get("nobilityLevel").GetInt();
        name_ = json.Get("name").GetString();
        gpId_ = json.Get("gpId").GetString();
    }

    public string GetGpId()
    {
        return gpId_;
    }

    public int GetLv()
    {
        return lv_;
    }

    public int GetHonor()
    {
        return honorValue_;
    }

    public string GetName()
    {
        return name_;
    }

    public int GetVipLv()
    {
        return vipLv_;
    }

    public int GetIconID()
    {
        return iconID_;
    }

    /// <summary>
    /// Maps the numeric icon ID to a sailor icon name through GlobalConfig.
    /// </summary>
    public string GetIcon()
    {
        return GlobalConfig.GetSailorIconNameById(iconID_);
    }

    public int GetNobilityLevel()
    {
        return nobilityLevel_;
    }

    public bool GetIsDisposed()
    {
        return isDisposed_;
    }

    public void SetIsDisposed(bool isDispose)
    {
        isDisposed_ = isDispose;
    }
}
