/*
 * Accumulates artifact attribute values into eight counters, one for each attribute code from 1 to
 * 8, from level configs or knapsack entries. Load and Init add to the chosen counter rather than
 * replace it, so repeated calls on one instance sum their values. The setters overwrite those
 * totals.
 */
using UnityEngine;

public class ArtifactAttributeInfo
{
    /// <summary>
    /// Attribute codes, matched against the level config's current property and the knapsack
    /// entry's level field.
    /// </summary>
    private const int ATTACK = 1;
    private const int ARMOR = 2;
    private const int HP = 3;
    private const int MOTION = 4;
    private const int CRITICAL = 5;
    private const int TENACITY = 6;
    private const int DODGE = 7;
    private const int HIT = 8;

    private int id_;
    private int attack_;
    private int armor_;
    private int hp_;
    private int motion_;
    private int critical_;
    private int tenacity_;
    private int dodge_;
    private int hit_;

    public ArtifactAttributeInfo()
    {
		
    }

	/// <summary>
	/// Sets the id and adds the config's value to the counter for its property code. Loading an
	/// attack 10 config and then an attack 5 config gives attack 15. An unknown code changes only
	/// the id.
	/// </summary>
	public void Load(ArtifactLevelConfig levelConfig)
	{
        id_ = levelConfig.GetId();
        switch(levelConfig.GetCurPro())
        {
            case ATTACK:
                attack_ += levelConfig.GetCurProValue();
                break;
            case ARMOR:
                armor_ += levelConfig.GetCurProValue();
                break;
            case HP:
                hp_ += levelConfig.GetCurProValue();
                break;
            case MOTION:
                motion_ += levelConfig.GetCurProValue();
                break;
            case CRITICAL:
                critical_ += levelConfig.GetCurProValue();
                break;
            case TENACITY:
                tenacity_ += levelConfig.GetCurProValue();
                break;
            case DODGE:
                dodge_ += levelConfig.GetCurProValue();
                break;
            case HIT:
                hit_ += levelConfig.GetCurProValue();
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// Accumulates the same way as Load, with k.level as the attribute code and k.value as the
    /// amount.
    /// </summary>
    public void Init(KnapsackArt k, int id)
    {
        id_ = id;
        switch (k.level)
        {
            case ATTACK:
                attack_ += k.value;
                break;
            case ARMOR:
                armor_ += k.value;
                break;
            case HP:
                hp_ += k.value;
                break;
            case MOTION:
                motion_ += k.value;
                break;
            case CRITICAL:
                critical_ += k.value;
                break;
            case TENACITY:
                tenacity_ += k.value;
                break;
            case DODGE:
                dodge_ += k.value;
                break;
            case HIT:
                hit_ += k.value;
                break;
            default:
                break;
        }
    }

    public int GetId()
    {
        return id_;
    }

    /// <summary>
    /// Setters replace values outright, including totals built up by Load and Init.
    /// </summary>
    public void SetId(int id)
    {
        id_ = id;
    }

    public int GetAttack()
    {
        return attack_;
    }

    public void SetAttack(int attack)
    {
        attack_ = attack;
    }

    public int GetArmor()
    {
        return armor_;
    }

    public void SetArmor(int armor)
    {
        armor_ = armor;
    }

    public int GetHp()
    {
        return hp_;
    }

    public void SetHp(int hp)
    {
        hp_ = hp;
    }

    public int GetMotion()
    {
        return motion_;
    }

    public void SetMotion(int motion)
    {
        motion_ = motion;
    }

    public int GetHit()
    {
        return hit_;    
    }

    public void SetHit(int hit)
    {
        hit_ = hit;
    }

    public int GetDodge()
    {
        return dodge_;
    }

    public void SetDodge(int dodge)
    {
        dodge_ = dodge;
    }

    public int GetCritical()
    {
        return critical_;
    }

    public void SetCritical(int critical)
    {
        critical_ = critical;
    }

    public int GetTenacity()
    {
        return tenacity_;
    }

    public void SetTenacity(int tenacity)
    {
        tenacity_ = tenacity;
    }
}
