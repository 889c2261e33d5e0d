/*
 * Reads a pet's id, name, level, star and combat stats from JSON into fields, and keeps the
 * "skills" array unparsed. Each skill request then turns that array into a new list of id/rate
 * pairs.
 */
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// One skill bonus, read from a JSON object's "id" (int) and "rate" (double).
/// </summary>
public struct SkillAddInfo
{
    public int skillId;
    public double skillRate;

    public SkillAddInfo(JsonValue json)
    {
        this.skillId = json.Get("id").GetInt();
        this.skillRate = json.Get("rate").GetDouble();
    }
}
public class PetInfo
{
    private int id_;
    private string name_;
    private int level_;
    private int star_;
    private int hp_;
    private int attack_;
    private int armor_;
    private int crit_;
    private int tenacity_;
    private int dodge_;
    private int hit_;
    /// <summary>
    /// The raw "skills" array, read again each time a skill list is requested.
    /// </summary>
    private JsonValue skillsJson_;

    /// <summary>
    /// The keys read are petId, petName, level, star, hp, attack, armor, crit, tenacity, dodge, hit
    /// and skills.
    /// </summary>
    public PetInfo(JsonValue json)
    {
        this.id_ = json.Get("petId").GetInt();
        this.name_ = json.Get("petName").GetString();
        this.level_ = json.Get("level").GetInt();
        this.star_ = json.Get("star").GetInt();
        this.hp_ = json.Get("hp").GetInt();
        this.attack_ = json.Get("attack").GetInt();
        this.armor_ = json.Get("armor").GetInt();
        this.crit_ = json.Get("crit").GetInt();
        this.tenacity_ = json.Get("tenacity").GetInt();
        this.dodge_ = json.Get("dodge").GetInt();
        this.hit_ = json.Get("hit").GetInt();
        JsonValue skillsJson = json.Get("skills");
        this.skillsJson_ = skillsJson;
    }

    /// <summary>
    /// Every call builds a new list from the JSON, so a caller can change it without touching this
    /// PetInfo; an empty array gives an empty list.
    /// </summary>
    public List<SkillAddInfo> GetCopySkillAddInfoList()
    {
        List<SkillAddInfo> result = new List<SkillAddInfo>();
        for (int i = 0; i < skillsJson_.GetLength(); i++)
        {
            SkillAddInfo addInfo = new SkillAddInfo(skillsJson_.Get(i));
            result.Add(addInfo);
        }

        return result;
    }

    public int GetHp()
    {
        return hp_;
    }

    public int GetAttack()
    {
        return attack_;
    }

    public int GetArmor()
    {
        return armor_;
    }

    public int GetCrit()
    {
        return crit_;
    }

    public int GetTenacity()
    {
        return tenacity_;
    }

    public int GetDodge()
    {
        return dodge_;
    }

    public int GetHit()
    {
        return hit_;
    }

    /// <summary>
    /// Gives the same freshly built list as GetCopySkillAddInfoList.
    /// </summary>
    public List<SkillAddInfo> GetSkillAddInfoList()
    {
        return GetCopySkillAddInfoList();
    }

    public string GetName()
    {
        return name_;
    }
}
