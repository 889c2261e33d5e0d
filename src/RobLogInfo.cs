using System.Collections.Generic;

/// <summary>
/// Rob log info.
/// </summary>
public class RobLogInfo : LogInfo
{
    public const string INFO_ID_KEY = "id";
    public const string IS_WIN_KEY = "isWin";
    public const string STAR_KEY = "star";
    public const string IS_REVENGE_KEY = "isRevenge";
    public const string LOSS_COIN_KEY = "lossCoin";
    public const string WIN_COIN_KEY = "winCoin";
    public const string CREATED_AT_KEY = "createdAt";
    public const string SAILOR_TOKEN_KEY = "sailorTokens";

    public const string BATTLE_PLAYER_KEY = "battlePlayer";
    public const string TARGET_PLAYER_KEY = "targetPlayer";

	public const string IS_CONVOY_KEY = "isConvoy";
	public const string CONVOY_GPID_KEY = "ConvoyGpId";

    public const string LOG_KEY = "log";

    public const string LOG_FILE_KEY = "battleLog";
    public const string HAS_LOG_KEY = "hasLog";

    private List<SailorTokenInfo> sailorTokens_ = new List<SailorTokenInfo>();

    private RobPlayerInfo battleRobInfo_;
    private RobPlayerInfo targetRobInfo_;
    private int isWin_;
    private int star_;
    private int isRevenge_;
	private int isConvoy_;
	private string convoyGpId_;
    private int lossCoin_;
    private int winCoin_;
    protected RewardInfo rewardInfo_;
    protected MiniJson.JsonValue rewardJson_;

    public RobLogInfo()
    {
    }

    /// <summary>
    /// Load the specified infoJson.
    /// </summary>
    /// <param name="infoJson">Info json.</param>
    public void Load(MiniJson.JsonValue infoJson)
    {
        BaseInit(infoJson);
        // Only records read back from local storage carry hasLog; records built through Init from
        // server data always start without a log.
        this.hasLog_ = infoJson.Get(HAS_LOG_KEY).GetInt() > 0 ? true : false;

        if (this.hasLog_)
        {
            // A record marked as having a log but with no file name keeps an empty name, so Save
            // still writes hasLog 1.
            if (infoJson.Get(LOG_FILE_KEY).IsNull())
            {
                this.battleLog_ = string.Empty;
            }
            else
            {
                this.battleLog_ = infoJson.Get(LOG_FILE_KEY).GetString();
            }
        }
    }

    /// <summary>
    /// Inits
    /// </summary>
    /// <param name="infoJson">Info json.</param>
    public void Init(MiniJson.JsonValue infoJson)
    {
        BaseInit(infoJson);
        this.hasLog_ = false;
    }

    /// <summary>
    /// Inits from local.
    /// </summary>
    /// <param name="myPlayerInfo">My player info.</param>
    /// <param name="enemyInfo">Enemy info.</param>
    /// <param name="infoJson">Info json.</param>
    public void InitFromLocal(RobPlayerInfo myPlayerInfo, RobPlayerInfo enemyInfo, MiniJson.JsonValue infoJson)
    {
        this.battleRobInfo_ = myPlayerInfo;
        this.targetRobInfo_ = enemyInfo;
        // Uses the player objects passed in instead of rebuilding them from JSON; isAttack_
        // therefore depends on myPlayerInfo's user id.
        BaseJsonInit(infoJson);
        this.SaveLogToLocal(infoJson.Get(LOG_KEY));
    }

    /// <summary>
    /// Save this instance.
    /// </summary>
    public MiniJson.JsonValue Save()
    {
        MiniJson.JsonValue json = new MiniJson.JsonValue();
        json.Add(BATTLE_PLAYER_KEY, this.battleRobInfo_.Save());
        json.Add(TARGET_PLAYER_KEY, this.targetRobInfo_.Save());
        json.Add(IS_WIN_KEY, this.isWin_);
        json.Add(STAR_KEY, this.star_);
        json.Add(INFO_ID_KEY, this.id_);
        json.Add(CREATED_AT_KEY, this.createdAt_);
        json.Add(IS_REVENGE_KEY, this.isRevenge_);
        json.Add(LOSS_COIN_KEY, this.lossCoin_);
        json.Add(WIN_COIN_KEY, this.winCoin_);
        json.Add(IS_CONVOY_KEY, this.isConvoy_);
        // The convoy id is written only for convoy records, matching BaseJsonInit, which reads it
        // only when isConvoy is above 0.
        if (isConvoy_ > 0)
        {
            json.Add(CONVOY_GPID_KEY, this.convoyGpId_);        
        }
        // Writes the reward JSON as read or as built from the sailor tokens, so a reload takes the
        // rewardInfo branch and does not rebuild it.
        json.Add("rewardInfo", this.rewardJson_);
        json.Add(HAS_LOG_KEY, this.hasLog_ ? 1 : 0);
        if (hasLog_)
        {
            json.Add(LOG_FILE_KEY, this.battleLog_);
        }
        return json;
    }

    /// <summary>
    /// Bases the init.
    /// </summary>
    /// <param name="infoJson">Info json.</param>
    private void BaseInit(MiniJson.JsonValue infoJson)
    {
        this.battleRobInfo_ = new RobPlayerInfo();
        this.battleRobInfo_.InitFromLog(infoJson.Get(BATTLE_PLAYER_KEY));

        this.targetRobInfo_ = new RobPlayerInfo();
        this.targetRobInfo_.InitFromLog(infoJson.Get(TARGET_PLAYER_KEY));

        BaseJsonInit(infoJson);
    }

    /// <summary>
    /// Bases the json init.
    /// </summary>
    /// <param name="infoJson">Info json.</param>
    private void BaseJsonInit(MiniJson.JsonValue infoJson)
    {
        // The server can send the id as a string or as a number; both are kept as strings so
        // records compare the same way.
        if (infoJson.Get(INFO_ID_KEY).GetValueType() == typeof(string))
        {
            this.id_ = infoJson.Get(INFO_ID_KEY).GetString();
        }
        else
        {
            this.id_ = infoJson.Get(INFO_ID_KEY).GetLong().ToString();
        }
        this.isWin_ = infoJson.Get(IS_WIN_KEY).GetInt();
        this.star_ = infoJson.Get(STAR_KEY).GetInt();
        this.createdAt_ = infoJson.Get(CREATED_AT_KEY).GetLong() ;
        this.isRevenge_ = infoJson.Get(IS_REVENGE_KEY).GetInt();
        this.lossCoin_ = infoJson.Get(LOSS_COIN_KEY).GetInt();
        // winCoin_Key may not exist from server.
        if (infoJson.Get(WIN_COIN_KEY).IsNull())
        {
            // With no winCoin, the attacker's gain is taken to equal the defender's loss.
            this.winCoin_ = this.lossCoin_;
        }
        else
        {
            this.winCoin_ = infoJson.Get(WIN_COIN_KEY).GetInt();
        }

		this.isConvoy_ = infoJson.Get(IS_CONVOY_KEY).GetInt ();
		if (this.isConvoy_ > 0)
		{
			this.convoyGpId_ = infoJson.Get(CONVOY_GPID_KEY).GetString ();
		}


        MiniJson.JsonValue sailorTokenJsons = infoJson.Get(SAILOR_TOKEN_KEY);

        MiniJson.JsonValue rewardInfoJson = MiniJson.JsonValue.Array();
        // Each sailor token can be an object holding an icon id or a bare sailor id. Both forms
        // resolve to a SailorInfo and one reward entry with num 1.
        for (int i = 0; i < sailorTokenJsons.GetLength(); i++)
        {
            MiniJson.JsonValue tmpJson = sailorTokenJsons.Get(i);
            int icon = 0;
            SailorInfo sailorInfo = null;
            if (tmpJson.IsObject())
            {
                icon = tmpJson.Get(INFO_ID_KEY).GetInt();
                sailorInfo = SailorTokenManager.GetInstance().GetSailorByIcon(icon);
            }
            else
            {
                // For a bare id the sailor must exist in SailorTokenManager, since GetIcon and
                // GetID are called on the result right away.
                long id = tmpJson.GetInt();
                sailorInfo = SailorTokenManager.GetInstance().GetSailor(id);
                icon = sailorInfo.GetIcon();
            }
            SailorTokenInfo tokenInfo = SailorTokenManager.GetInstance().CreateTokenInfo(sailorInfo.GetID(), 1);
            // The token info's id is replaced by the icon, not the sailor id.
            tokenInfo.SetID(icon);
            sailorTokens_.Add(tokenInfo);
            MiniJson.JsonValue token = MiniJson.JsonValue.Object();
            KnapsackType type = KnapsackType.SailorToken;
            token.Add("type", (int)type);
            token.Add("num", 1);
            token.Add("data", sailorInfo.GetID().ToString());
            rewardInfoJson.Add(token);
        }
        // The built rewards are written back into infoJson so RewardInfo.Init below reads them
        // from the same object.
        if (infoJson.Get("rewardInfo").IsNull())
        {
            infoJson.Add("rewardInfo", rewardInfoJson);
            this.rewardJson_ = rewardInfoJson;
        }
        else
        {
            this.rewardJson_ = infoJson.Get("rewardInfo");            
        }

   
        this.rewardInfo_ = new RewardInfo();
        this.rewardInfo_.Init(infoJson);
        this.isAttack_ = false;
        // The record counts as an attack only when the battle player is the local user. This flag
        // picks the enemy, the coin shown and the map the record is stored in.
        if (this.battleRobInfo_.GetUserId().Equals(PlayerInfo.GetInstance().GetUserId()))
        {
            this.isAttack_ = true;
        }
    }

    /// <summary>
    /// Saves the log to local.
    /// </summary>
    /// <param name="logJson">Log json.</param>
    public override void SaveLogToLocal(MiniJson.JsonValue logJson)
    {
        this.hasLog_ = true;
        // An empty log still sets hasLog, so the record is saved with an empty file name rather
        // than fetched again.
        if (logJson == null || logJson.IsNull() || string.IsNullOrEmpty(logJson.GetString()))
        {
            this.battleLog_ = string.Empty;
            RobManager.GetInstance().Save();
            return;
        }
        // Writes the log to a file stamped with the current time and keeps the returned name, then
        // saves every record.
        this.battleLog_ = HTUtility.SaveBattleLogToLocal(logJson, GameManager.GetInstance().GetCurrentTime());
        RobManager.GetInstance().Save();
    }

    /// <summary>
    /// Gets the enemy.
    /// </summary>
    /// <returns>The enemy.</returns>
    public RobPlayerInfo GetEnemy()
    {
        if (this.isAttack_)
        {
            return this.targetRobInfo_;
        }
        return this.battleRobInfo_;
    }

    /// <summary>
    /// Determines whether this instance is win for me.
    /// </summary>
    /// <returns><c>true</c> if this instance is win for me; otherwise, <c>false</c>.</returns>
    public override bool IsWinForMe()
    {
        // isWin_ is from the attacker's side, so a defender wins when it is 0 or below.
        if (this.isAttack_)
        {
            return this.isWin_ > 0;
        }

        return this.isWin_ <= 0;
    }

    /// <summary>
    /// Determines whether this instance is win.
    /// </summary>
    /// <returns><c>true</c> if this instance is win; otherwise, <c>false</c>.</returns>
    public bool IsWin()
    {
        return this.isWin_ > 0;
    }

    /// <summary>
    /// Gets the loss coin.
    /// </summary>
    /// <returns>The loss coin.</returns>
    public int GetLossCoin()
    {
        // Attackers see the coin they won and defenders the coin they lost.
        if (this.isAttack_)
        {
            return this.winCoin_;
        }
        return this.lossCoin_;
    }

    /// <summary>
    /// Determines whether this instance is revenge.
    /// </summary>
    /// <returns><c>true</c> if this instance is revenge; otherwise, <c>false</c>.</returns>
    public bool IsRevenge()
    {
        return this.isRevenge_ > 0;
    }

    /// <summary>
    /// Sets the is revenage.
    /// </summary>
    /// <param name="isRevenge">If set to <c>true</c> is revenge.</param>
    public void SetIsRevenage(bool isRevenge)
    {
        this.isRevenge_ = isRevenge ? 1 : 0;
    }

    /// <summary>
    /// Determines whether this instance is attack.
    /// </summary>
    /// <returns><c>true</c> if this instance is attack; otherwise, <c>false</c>.</returns>
    public override bool IsAttack()
    {
        return this.isAttack_;
    }

    /// <summary>
    /// Gets the star.
    /// </summary>
    /// <returns>The star.</returns>
    public int GetStar()
    {
        return this.star_;
    }

    /// <summary>
    /// Gets the reward info.
    /// </summary>
    /// <returns>The reward info.</returns>
    public RewardInfo GetRewardInfo()
    {
        return this.rewardInfo_;
    }

	public bool IsConvoyLog()
	{
		// Only defensive convoy records count here; convoy attacks made by the local user still go
		// to the attack map.
		return isConvoy_ > 0 && !isAttack_;
	}

	public bool IsConvoy()
	{
		return isConvoy_ > 0;
	}
}
