/*
 * Keeps mutable combat stats for one fighter, plus a single bonus entry for display. Init fills
 * BattleInfo from JSON, and Add, Sub, Multi and Divid then combine it in place. Each of these
 * changes only the eight core stats and returns this, so calls chain. Clone gives an independent
 * copy to combine into without touching the source. BattlePropInfo pairs a stat type with a value
 * and builds its localized display text once in Init.
 */
using System;
using MiniJson;

public class BattleInfo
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

    public int hp_; //生命
    public int hpMax_;//生命最大值
    public int attack_; //物理攻击
    public int armor_; //护甲
    public int motion_; //速度
    public int hit_; //命中
    public int dodge_; //闪避
    public int critical_; //暴击
    public int tenacity_; //免爆
    /// <summary>
    /// Init sets hurtReduceRate_ and skillProRate_ to 1 and criRatio_ to 0; attackCD_ is only
    /// copied by Clone.
    /// </summary>
    public int hurtReduceRate_;
    public int criRatio_;
    public int skillProRate_;
    public int attackCD_;

    public BattleInfo()
    {
    }

    public override string ToString()
    {
        string info = "hp = " + hp_ + " / " + hpMax_;
        info += "\n";
        info += "attack = " + attack_;
        info += "\n";
        info += "armor_ = " + armor_;
        info += "\n";
        info += "motion_ = " + motion_;
        info += "\n";
        info += "hit_ = " + hit_;
        info += "\n";
        info += "dodge_ = " + dodge_;
        info += "\n";
        info += "critical_ = " + critical_;
        info += "\n";
        info += "tenacity_ = " + tenacity_;
        info += "\n";
        info += "hurtReduceRate_ = " + hurtReduceRate_;
        info += "\n";
        info += "criRatio_ = " + criRatio_;
        info += "\n";
        info += "skillProRate_ = " + skillProRate_;
        info += "\n";

        return info;
    }

    public void Init(JsonValue jsonData)
    {
        hp_ = jsonData.Get(HP_NAME).GetInt();
        // If Get returns null for hpMax, max hp starts equal to current hp.
        if (jsonData.Get(HPMAX_NAME) == null)
        {
            hpMax_ = hp_;
        }
        else
        {
            hpMax_ = jsonData.Get(HPMAX_NAME).GetInt();
        }
        armor_ = jsonData.Get(ARMOR_NAME).GetInt();
        attack_ = jsonData.Get(ATTACK_NAME).GetInt();
        motion_ = jsonData.Get(MOTION_NAME).GetInt();
        hit_ = jsonData.Get(HIT_NAME).GetInt();
        critical_ = jsonData.Get(CRIT_NAME).GetInt();
        dodge_ = jsonData.Get(DODGE_NAME).GetInt();
        tenacity_ = jsonData.Get(TENACITY_NAME).GetInt();
        skillProRate_ = 1;
        hurtReduceRate_ = 1;
        criRatio_ = 0;
    }

    public bool CheckAlive()
    {
        // Only negative hp counts as dead; hp of exactly 0 passes as alive.
        if (hp_ < 0)
        {
            BJDebug.Log(this + "dead ");
            return false;
        }
        return true;
    }

    public int[] GetProps()
    {
        // Order is hp, hpMax, armor, attack, motion, hit, dodge, critical, tenacity. Armor comes
        // before attack, unlike the field order, so any indexing into the result relies on this
        // layout.
        int[] props = new int[]
        {
            hp_,
            hpMax_,
            armor_,
            attack_,
            motion_,
            hit_,
            dodge_,
            critical_,
            tenacity_
        };
        return props;
    }

    public BattleInfo Add(BattleInfo info)
    {
        // hpMax_ and the rate fields are not changed, so adding hp here can push hp_ above hpMax_.
        hp_ += info.hp_;
        attack_ += info.attack_;
        armor_ += info.armor_;
        motion_ += info.motion_;
        hit_ += info.hit_;
        dodge_ += info.dodge_;
        critical_ += info.critical_;
        tenacity_ += info.tenacity_;
        return this;
    }

    public BattleInfo Sub(BattleInfo info)
    {
        hp_ -= info.hp_;
        attack_ -= info.attack_;
        armor_ -= info.armor_;
        motion_ -= info.motion_;
        hit_ -= info.hit_;
        dodge_ -= info.dodge_;
        critical_ -= info.critical_;
        tenacity_ -= info.tenacity_;
        return this;
    }

    public BattleInfo Add(PlayerConfig config)
    {
        // Adds each of the config's base values onto its matching stat.
        hp_ += config.baseHp_;
        attack_ += config.baseAttack_;
        armor_ += config.baseArmor_;
        motion_ += config.baseMotion_;
        hit_ += config.baseHit_;
        dodge_ += config.baseDodge_;
        critical_ += config.baseCrit_;
        tenacity_ += config.baseTenacity_;
        return this;
    }

    public BattleInfo Multi(BattleInfo info)
    {
        // Works stat by stat against the counterpart: hp 10 times hp 3 gives 30.
        hp_ *= info.hp_;
        attack_ *= info.attack_;
        armor_ *= info.armor_;
        motion_ *= info.motion_;
        hit_ *= info.hit_;
        dodge_ *= info.dodge_;
        critical_ *= info.critical_;
        tenacity_ *= info.tenacity_;
        return this;
    }

    public BattleInfo Divid(BattleInfo info)
    {
        // Integer division truncates toward zero, so 7 divided by 2 leaves 3. Each divisor field
        // must be nonzero, or a DivideByZeroException is thrown.
        hp_ /= info.hp_;
        attack_ /= info.attack_;
        armor_ /= info.armor_;
        motion_ /= info.motion_;
        hit_ /= info.hit_;
        dodge_ /= info.dodge_;
        critical_ /= info.critical_;
        tenacity_ /= info.tenacity_;
        return this;
    }

    /// <summary>
    /// Scales all eight core stats by the same factor; hpMax_ stays as it was.
    /// </summary>
    public BattleInfo Multi(int value)
    {
        hp_ *= value;
        attack_ *= value;
        armor_ *= value;
        motion_ *= value;
        hit_ *= value;
        dodge_ *= value;
        critical_ *= value;
        tenacity_ *= value;
        return this;
    }

    public BattleInfo Add(int value)
    {
        hp_ += value;
        attack_ += value;
        armor_ += value;
        motion_ += value;
        hit_ += value;
        dodge_ += value;
        critical_ += value;
        tenacity_ += value;
        return this;
    }

    public BattleInfo Divid(int value)
    {
        // Truncates the same way as the stat-by-stat Divid: -7 divided by 2 gives -3.
        hp_ /= value;
        attack_ /= value;
        armor_ /= value;
        motion_ /= value;
        hit_ /= value;
        dodge_ /= value;
        critical_ /= value;
        tenacity_ /= value;

        return this;
    }

    public BattleInfo Clone()
    {
        // Copies all thirteen fields, including hpMax_ and attackCD_, so arithmetic on the copy
        // leaves this instance untouched.
        return new BattleInfo()
        {
            hp_ = this.hp_,
            hpMax_ = this.hpMax_,
            armor_ = this.armor_,
            attack_ = this.attack_,
            motion_ = this.motion_,
            hit_ = this.hit_,
            dodge_ = this.dodge_,
            critical_ = this.critical_,
            tenacity_ = this.tenacity_,
            hurtReduceRate_ = this.hurtReduceRate_,
            criRatio_ = this.criRatio_,
            skillProRate_ = this.skillProRate_,
            attackCD_ = this.attackCD_,
        };
    }

    private void AddHp(int hp)
    {
        // Clamps to hpMax_ first: with hpMax_ 100 and hp_ 90, adding 20 gives 100. The dead check
        // runs only when no clamp happened, and a dead fighter is set to 0 and not healed.
        if (hp_ + hp > hpMax_)
        {
            hp_ = hpMax_;
            return;
        }
        else if (!CheckAlive())
        {
            hp_ = 0;
            return;
        }
        BJDebug.Log("hp add " + hp_);
        hp_ += hp;
    }
}

public class BattlePropInfo
{
    private string type_;
    /// <summary>
    /// value_ is the main amount for type_; additionalValue_ is a separate running total that
    /// starts at 0.
    /// </summary>
    private int value_;
    private int additionalValue_;
    private string text_;

    public BattlePropInfo()
    {
    }

    public bool Init(string type, int val)
    {
        type_ = type;
        value_ = val;
        additionalValue_ = 0;
        // The text is built once here, so later AddValue calls do not change what ToString
        // returns.
        text_ = LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalName(type_)) + " + " + value_.ToString();
        return true;
    }

    public override string ToString()
    {
        return text_;
    }

    public int GetValue(string addType)
    { 
        // Returns value_ only for a matching type and 0 otherwise, so summing GetValue(t) over
        // several props gives the total for t.
        if (type_.Equals(addType))
        {
            return value_; 
        }
        else
        {
            return 0;
        }
    }

    public void AddValue(int addProp)
    {
        value_ += addProp;
    }
    public void AddAdditionalValue(int addProp)
    {
        additionalValue_ += addProp;
    }
    public int GetAdditionalValue()
    {
         return additionalValue_;
    }
    public int GetTypeIndex()
    {
        return GlobalConfig.GetBattlePropsIndex(type_);
    }
    public int GetValue()
    {
        return value_;
    }
    public string GetPropType()
    {
        return type_;
    }
    public string GetPropTypeText()
    {
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalName(type_));
    }
}
