/*
 * Holds a combatant's profile (name, level, icon, vip, fame), combat stats, skill list and
 * win/loss counts. Init fills these from JSON and Save writes them back out. Init reads the
 * profile fields from the top level. When "defends" is present it reads stats, skills and counts
 * from the first entry of "defends", and otherwise from the same object. Save writes only the
 * profile, stats and skills, and it needs Init to have run first so that skills_ has a value.
 * SkillPair is a plain id/level pair used for each skill slot.
 */
using System;
using MiniJson;

public class SkillPair
{
    public int id_;
    public int level_;
    public SkillPair(int id, int level)
    {
        id_ = id;
        level_ = level;
    }
}
public class AbilityInfo
{
    private const string ATTACK_NAME = "attack";
    private const string ARMOR_NAME = "armor";
    private const string MOTION_NAME = "motion";
    private const string HP_NAME = "hp";
    private const string CRIT_NAME = "crit";
    private const string TENACITY_NAME = "tenacity";
    private const string DODGE_NAME = "dodge";
    private const string HIT_NAME = "hit";
    private const string HPMAX_NAME = "hpMax";
    private const string SKILLS_NAME = "skills";
    private const string SKILL_LEVEL_NAME = "level";
    private const string SKILL_ID_NAME = "id";
    /// <summary>
    /// Number of zeroed skill slots created when the input has no skills.
    /// </summary>
    private const int SKILL_MAXLENTH = 6;

    protected string name_;
    protected int level_;
    protected int icon_;
    protected int vip_;
    /// <summary>
    /// Holds the "fame" value; GetFame returns it.
    /// </summary>
    protected int pb;           
    protected int attack_;
    protected int armor_;
    protected int hp_;
    protected int motion_;
    protected int hit_;
    protected int dodge_;
    protected int critical_;
    protected int tenacity_;
    protected SkillPair[] skills_ = null;
    
    protected int successCount_;
    protected int loseCount_;


    public virtual void Init(JsonValue json)
    {
        icon_ = json.Get("icon").GetInt();
        // The player level uses the same "level" key that skill entries use.
        level_ = json.Get(SKILL_LEVEL_NAME).GetInt();
        name_ = json.Get("name").GetString();
        vip_ = json.Get("vip").GetInt();
        pb = json.Get("fame").GetInt();
        // From here on json points at the first defends entry, so every later read comes from that
        // entry and not the top level, including successCount and loseCount.
        if (!json.Get("defends").IsNull())
        {
            json = json.Get("defends").Get(0);
        }
        hp_ = json.Get(HP_NAME).GetInt();
        armor_ = json.Get(ARMOR_NAME).GetInt();
        attack_ = json.Get(ATTACK_NAME).GetInt();
        motion_ = json.Get(MOTION_NAME).GetInt();
        hit_ = json.Get(HIT_NAME).GetInt();
        critical_ = json.Get(CRIT_NAME).GetInt();
        dodge_ = json.Get(DODGE_NAME).GetInt();
        tenacity_ = json.Get(TENACITY_NAME).GetInt();
        JsonValue skillsJson = json.Get(SKILLS_NAME);
        // A null or empty skills value falls through to the six zeroed slots in the else branch.
        if (!skillsJson.IsNull() && skillsJson.GetLength() > 0)
        {
            if (!skillsJson.IsArray())
            {
                // A skills value that is not an array is taken as a string holding JSON, and it is
                // parsed into a JsonValue before indexing.
                skillsJson = JsonUtility.ToObjectFromJS(json.Get(SKILLS_NAME).GetString());
            }
            skills_ = new SkillPair[skillsJson.GetLength()];
            for (int i = 0; i < skillsJson.GetLength(); ++i)
            {
                JsonValue value = skillsJson.Get(i);
                // Entries may be objects with id and level, or bare ids; a bare id such as 12
                // becomes SkillPair(12, 0).
                if (value.IsObject())
                {
                    skills_[i] = new SkillPair(value.Get(SKILL_ID_NAME).GetInt(), value.Get(SKILL_LEVEL_NAME).GetInt());
                }
                else
                {
                    skills_[i] = new SkillPair(value.GetInt(), 0);
                }
            }
        }
        else
        {
            skills_ = new SkillPair[SKILL_MAXLENTH];
            for (int i = 0; i < SKILL_MAXLENTH; ++i)
            {
                skills_[i] = new SkillPair(0, 0);
            }
        }

        successCount_ = json.Get("successCount").GetInt();
        loseCount_ = json.Get("loseCount").GetInt();
    }

    public virtual JsonValue Save()
    {
        // vip, fame, successCount and loseCount are not written. Skills are always written as an
        // array of {id, level} objects, even if the input was a string or bare ids.
        JsonValue value = new JsonValue();
        value.Add("icon", icon_);
        value.Add(SKILL_LEVEL_NAME, level_);
        value.Add("name", name_);
        value.Add(HP_NAME, hp_);
        value.Add(ARMOR_NAME, armor_);
        value.Add(ATTACK_NAME, attack_);
        value.Add(MOTION_NAME, motion_);
        value.Add(HIT_NAME, hit_);
        value.Add(CRIT_NAME, critical_);
        value.Add(DODGE_NAME, dodge_);
        value.Add(TENACITY_NAME, tenacity_);
        JsonValue skillsId = JsonValue.Array();
        for (int i = 0; i < skills_.Length; ++i)
        {
            JsonValue svalue = new JsonValue();
            svalue.Add(SKILL_ID_NAME, skills_[i].id_);
            svalue.Add(SKILL_LEVEL_NAME, skills_[i].level_);
            skillsId.Add(svalue);
        }
        value.Add(SKILLS_NAME, skillsId);
        return value;
    }
    
    /// <summary>
    /// Virtual defaults that return an empty id, AbilityInfoType.other and a star of -1.
    /// </summary>
    public virtual string GetUserId()
    {
        return string.Empty;
    }

    public virtual AbilityInfoType GetInfoType()
    {
        return AbilityInfoType.other;
    }

    public virtual int GetStar()
    {
        return -1;
    }
    public string GetName()
    {
        return name_;
    }

    public virtual int GetLevel()
    {
        return level_;
    }
    
    public virtual int GetIcon()
    {
        return icon_;
    }

    public int GetVip()
    {
        return vip_;
    }

    public int GetFame()
    {
        return pb;
    }

    public int GetAttack()
    {
        return attack_;
    }

    public int GetHp()
    {
        return hp_;
    }

    public int GetMotion()
    {
        return motion_;
    }

    public int GetArmor()
    {
        return armor_;
    }

    public int GetCritical()
    {
        return critical_;
    }

    public int GetHit()
    {
        return hit_;
    }

    public int GetTenacity()
    {
        return tenacity_;
    }

    public int GetDodge()
    {
        return dodge_;
    }

    public SkillPair[] GetSkills()
    {
        return skills_;
    }

    public int GetSuccessCount()
    {
        return successCount_;
    }

    public int GetLoseCount()
    {
        return loseCount_;
    }
}
