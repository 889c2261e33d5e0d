/// <summary>
/// Rob player info.
/// </summary>
public class RobPlayerInfo : AbilityInfo
{
    protected string userId_;

    protected int nobility_;

    protected int rank_;
    protected long robCoin_;

    protected SocietyInfo society_;

    protected int fame_;

    protected string areaName_;
    protected int areaId_;

    protected int searchCount_;

    /// <summary>
    /// Inits the myself.
    /// </summary>
    /// <param name="json">Json.</param>
    public void InitMyself(MiniJson.JsonValue json)
    {
        // InitBasic fills the rank fields from the server, then RefreshMySelf takes identity and
        // stats from the local player data.
        this.InitBasic(json);
        this.RefreshMySelf();
    }

    /// <summary>
    /// Inits the basic.
    /// </summary>
    /// <param name="json">Json.</param>
    protected void InitBasic(MiniJson.JsonValue json)
    {
        this.rank_ = json.Get("rank").GetInt();
        this.robCoin_ = json.Get("pillageCoin").GetLong();
        this.fame_ = json.Get("fame").GetInt();
        if (!json.Get("society").IsNull())
        {
            society_ = new SocietyInfo();
            society_.Init(json.Get("society"));
        }
        this.areaName_ = json.Get("areaName").GetString();
        this.areaId_ = json.Get("areaId").GetInt();
        this.searchCount_ = json.Get("searchCount").GetInt();
    }
    /// <summary>
    /// Refreshs the my self.
    /// </summary>
    public void RefreshMySelf()
    {
        this.userId_ = PlayerInfo.GetInstance().GetUserId();
        this.name_ = PlayerInfo.GetInstance().GetUserName();
        this.icon_ = PlayerInfo.GetInstance().GetIcon();
        this.level_ = PlayerInfo.GetInstance().GetLevel();
        this.nobility_ = PlayerInfo.GetInstance().GetNobilityLevel();

        // The local player's combat stats come from the level table, not the server.
        BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(level_);
        this.attack_ = battleInfo.attack_;
        this.hp_ = battleInfo.hp_;
        this.armor_ = battleInfo.armor_;
        this.motion_ = battleInfo.motion_;
        this.hit_ = battleInfo.hit_;
        this.dodge_ = battleInfo.dodge_;
        this.critical_ = battleInfo.critical_;
        this.tenacity_ = battleInfo.tenacity_;
    }

    /// <summary>
    /// Inits from log.
    /// </summary>
    /// <param name="json">Json.</param>
    public void InitFromLog(MiniJson.JsonValue json)
    {
        this.InitBasic(json);
        // In log data the user id is under gpId; Save writes the same keys, so saved logs can be
        // reloaded through this method.
        this.userId_ = json.Get("gpId").GetString();
        this.name_ = json.Get("name").GetString();
        this.icon_ = json.Get("icon").GetInt();
        this.level_ = json.Get("level").GetInt();
        this.attack_ = json.Get("attack").GetInt();
        this.armor_ = json.Get("armor").GetInt();
        this.hp_ = json.Get("hp").GetInt();
        this.motion_ = json.Get("motion").GetInt();
        this.nobility_ = json.Get("nobility").GetInt();
    }

    /// <summary>
    /// Save this instance.
    /// </summary>
    public override MiniJson.JsonValue Save()
    {
        MiniJson.JsonValue json = new MiniJson.JsonValue();

        json.Add("gpId", this.userId_);
        json.Add("name", this.name_);
        json.Add("icon", this.icon_);
        json.Add("level", this.level_);
        json.Add("rank", this.rank_);
        json.Add("pillageCoin", this.robCoin_);
        json.Add("attack", this.attack_);
        json.Add("armor", this.armor_);
        json.Add("hp", this.hp_);
        json.Add("motion", this.motion_);
        json.Add("nobility", this.nobility_);
        json.Add("fame", this.fame_);
        json.Add("areaId", this.areaId_);
        json.Add("areaName", this.areaName_);
        json.Add("searchCount", this.searchCount_);
        if (this.society_ != null)
        {
            // Writes only id, name, logo and isKing.
            json.Add("society", this.ToJsonValue());
        }
        return json;
    } 
    private MiniJson.JsonValue ToJsonValue()
    {
        MiniJson.JsonValue society = new MiniJson.JsonValue();
        society.Add("id", this.society_.GetSocietyID());
        society.Add("name", this.society_.GetSocietyName());
        society.Add("logo", this.society_.GetSocietyLogoID());
        society.Add("isKing", this.society_.IsKing());
        return society;
    }
    public string GetAreaName()
    {
        return areaName_;
    }
    public int GetAreaId()
    {
        return areaId_;
    }
    public SocietyInfo GetSociety()
    {
        return this.society_;
    }
    /// <summary>
    /// Gets the user id.
    /// </summary>
    /// <returns>The user id.</returns>
    public override string GetUserId()
    {
        return this.userId_;
    }

    /// <summary>
    /// Gets the name of the user.
    /// </summary>
    /// <returns>The user name.</returns>
    public string GetUserName()
    {
        return this.name_;
    }

    /// <summary>
    /// Gets the nobility.
    /// </summary>
    /// <returns>The nobility.</returns>
    public int GetNobility()
    {
        return nobility_;
    }

    /// <summary>
    /// Gets the star.
    /// </summary>
    /// <returns>The star.</returns>
    public override int GetStar()
    {
        // For rob players the star shown is the nobility level.
        return nobility_;
    }

    /// <summary>
    /// Sets the nobility.
    /// </summary>
    /// <param name="nobility">Nobility.</param>
    public void SetNobility(int nobility)
    {
        this.nobility_ = nobility;
    }

    /// <summary>
    /// Gets the icon.
    /// </summary>
    /// <returns>The icon.</returns>
    public override int GetIcon()
    {
        return this.icon_;
    }

    /// <summary>
    /// Gets the level.
    /// </summary>
    /// <returns>The level.</returns>
    public override int GetLevel()
    {
        return this.level_;
    }

    /// <summary>
    /// Gets the rank.
    /// </summary>
    /// <returns>The rank.</returns>
    public int GetRank()
    {
        return this.rank_;
    }

    /// <summary>
    /// Gets the rob coin.
    /// </summary>
    /// <returns>The rob coin.</returns>
    public long GetRobCoin()
    {
        return robCoin_;
    }

    /// <summary>
    /// Adds the rob coin.
    /// </summary>
    /// <param name="AddCoin">Add coin.</param>
    public void AddRobCoin(int AddCoin)
    {
        robCoin_ += AddCoin;
    }

    /// <summary>
    /// Determines whether this instance is sys account.
    /// </summary>
    /// <returns><c>true</c> if this instance is sys account; otherwise, <c>false</c>.</returns>
    public bool IsSysAccount()
    {
        // Throws for user ids shorter than 3 characters.
        string sysStr = this.GetUserId().Substring(0, 3);

        return sysStr == "sys";
    }

    /// <summary>
    /// Gets the type of the info.
    /// </summary>
    /// <returns>The info type.</returns>
    public override AbilityInfoType GetInfoType()
    {
        return AbilityInfoType.robPlayer;
    }

    public int GetFame()
    {
        return fame_;
    }
    public int GetSearchCount()
    {
        return searchCount_;
    }
    public void SetSearchCount(int searchCount)
    {
        searchCount_ = searchCount;
    }
}
