/*
 * Holds one player's combat profile, which adds an id, nobility, arena and pillage ranks, and a
 * friend flag to the shared ability data. InitMySelf fills it from the local player, with stats
 * from the level table, while Init reads another player's profile from server JSON. The rank
 * getters turn out-of-range ranks into capped "N+" text.
 */
using System.Collections.Generic;
using MiniJson;

public class PlayerAbilityInfo : AbilityInfo
{
    protected string userId_;
    protected int nobility_;
    protected int arenaRank_;
    protected int robRank_;
    protected bool isFriend_;

    public void InitMySelf()
    {
        userId_ = PlayerInfo.GetInstance().GetUserId();
        name_ = PlayerInfo.GetInstance().GetUserName();
        icon_ = PlayerInfo.GetInstance().GetIcon();
        level_ = PlayerInfo.GetInstance().GetLevel();
        nobility_ = PlayerInfo.GetInstance().GetNobilityLevel();

        // All combat stats come from the table entry for the player's level, not from equipment or
        // other per-player data.
        BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(level_);
        attack_ = battleInfo.attack_;
        hp_ = battleInfo.hp_;
        armor_ = battleInfo.armor_;
        motion_ = battleInfo.motion_;
        hit_ = battleInfo.hit_;
        dodge_ = battleInfo.dodge_;
        critical_ = battleInfo.critical_;
        tenacity_ = battleInfo.tenacity_;
        isFriend_ = false;

        Dictionary<int, int> skills = PlayerInfo.GetInstance().GetSelectedSkills();
        Dictionary<int, int> skillAvailable = PlayerInfo.GetInstance().GetSkillAvailable();
        int cntr = 0;
        int tSkillLevel;

        // The array has one slot per selected skill. Each selected value is a skill id whose level
        // is looked up in the available-skills map, and an id missing from it gets level 0.
        skills_ = new SkillPair[skills.Count];
        foreach (int index in skills.Keys)
        {
            if (!skillAvailable.TryGetValue(skills[index], out tSkillLevel))
                tSkillLevel = 0;

            SkillPair pairTemp = new SkillPair(skills[index], tSkillLevel);
            skills_[cntr++] = pairTemp;
        }
    }
    
    public override void Init(JsonValue json)
    {
        base.Init(json);

        userId_ = json.Get("gpId").GetString();
        
        // Older payloads use "nobilityLevel", which is read when "nobility" is null.
        if (json.Get("nobility").IsNull())
        {
            nobility_ = json.Get("nobilityLevel").GetInt();
        }
        else
        {
            nobility_ = json.Get("nobility").GetInt();
        }

        arenaRank_ = json.Get("arenaRank").GetInt();
        robRank_ = json.Get("pillageRank").GetInt();
        // Any positive "isFriend" value counts as a friend.
        isFriend_ = json.Get("isFriend").GetInt() > 0 ? true : false;
    }

    public override string GetUserId()
    {
        return userId_;
    }

    public void SetName(string name)
    {
        name_ = name;
    }

    public void SetIcon(int icon)
    {
        icon_ = icon;
    }

    /// <summary>
    /// For players, the star shown is the nobility level.
    /// </summary>
    public override int GetStar()
    {
        return nobility_;
    }

    public override AbilityInfoType GetInfoType()
    {
        return AbilityInfoType.player;
    }

    public int GetArenaRank()
    {
        return arenaRank_;
    }

    public string GetArenaRankStr()
    {
        // 9999 and above, and any negative rank, show "10000+", e.g. 9999 gives "10000+" and 9998
        // gives "9998".
        if (arenaRank_ >= 9999 || arenaRank_ < 0)
        {
            return "10000+";
        }
        else
        {
            return arenaRank_.ToString();
        }
    }
    
    public int GetRobRank()
    {
        return robRank_;
    }

    public bool IsFriend()
    {
        return isFriend_;
    }

    public string GetRobRankStr()
    {
        // A rank equal to the limit still shows as its number, and only ranks above the limit or
        // below zero show as the limit plus "+".
        if (robRank_ > GlobalConfigManager.RobRankLimitCount || robRank_ < 0)
        {
            return GlobalConfigManager.RobRankLimitCount + "+";
        }
        else
        {
            return robRank_.ToString();
        }
    }
	
	public int SetHp(int hp)
	{
		hp_ = hp;
		return hp_;
	}
}
