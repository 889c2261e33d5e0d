/*
 * Holds one combatant's battle stats as plain integers. Instances come from defaults or a JSON
 * object and are copied with Clone. They are combined field by field through Add, Sub, Multi and
 * Divid, which all route through Op with a different two-argument rule. AddPower and SubPower keep
 * power between zero and powerMax, AddHp caps hp only from above, and IsDead treats any hp at or
 * below zero as dead.
 */
using System;
using MiniJson;

public class AgentInfo
{
    /// <summary>
    /// String keys for the stat fields; ToJson and the JSON constructor use matching literal
    /// strings instead of these constants.
    /// </summary>
    public class AgentInfoKey
    {
        public const string NAME = "name";
        public const string ID = "id";
        public const string LEVEL = "level";
        public const string POWER = "power";
        public const string POWERMAX = "powerMax";
        public const string HP = "hp";
        public const string HPMAX = "hpMax";
        public const string ARMOR = "armor";
        public const string ATTACK = "attack";
        public const string MOTION = "motion";
        public const string DODGE = "dodge";
        public const string CRIT = "crit";
        public const string HIT = "hit";
        public const string TENACITY = "tenacity";
    };
    int id_;                    //id
    int level_;                 //level
    int hp_;                    //血量
    int hpMax_;                 //最大血量
    int power_;                 //当前怒气值
    int powerMax_;              //最大怒气值
    
    int attack_;                //攻击力
    int armor_;                 //防御力
    int motion_;                //动力
    int hit_;                   //命中
    int dodge_;                 //闪避
    int crit_;                  //暴击
    int tenacity_;              //韧性
    /// <summary>
    /// Starts a level-1 agent with 1000 hp and every other stat at zero. powerMax_ is never
    /// assigned here and keeps the int default of zero, so AddPower clamps power to zero until
    /// SetPowerMax is called.
    /// </summary>
    public AgentInfo()
    {
        id_ = 1;
        level_ = 1;
        hp_ = 1000;
        hpMax_ = 1000;
        armor_ = 0;
        attack_ = 0;
        motion_ = 0;
        dodge_ = 0;
        crit_ = 0;
        hit_ = 0;
        tenacity_ = 0;
        power_ = 0;
    }

    /// <summary>
    /// hpMax is taken from the starting hp and powerMax from the starting power, so an agent loaded
    /// with power 150 can never be raised above 150 by AddPower.
    /// </summary>
    public AgentInfo(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        level_ = json.Get("level").GetInt();
        hp_ = json.Get("hp").GetInt();
        hpMax_ = hp_;
        armor_ = json.Get("armor").GetInt();
        attack_ = json.Get("attack").GetInt();
        motion_ = json.Get("motion").GetInt();
        dodge_ = json.Get("dodge").GetInt();
        crit_ = json.Get("crit").GetInt();
        hit_ = json.Get("hit").GetInt();
        tenacity_ = json.Get("tenacity").GetInt();
        power_ = json.Get("power").GetInt();
        powerMax_ = power_;
    }

    /// <summary>
    /// Copies only the seven combat attributes; hp, power, their maximums, id and level keep their
    /// current values.
    /// </summary>
    public void SetInfo(AgentInfo info)
    {
        armor_ = info.armor_;
        attack_ = info.attack_;
        motion_ = info.motion_;
        dodge_ = info.dodge_;
        crit_ = info.crit_;
        hit_ = info.hit_;
        tenacity_ = info.tenacity_;
    }

    public override string ToString()
    {
        return JsonUtility.ToString(ToJson());
    }

    /// <summary>
    /// Writes current and maximum hp and power plus the seven attributes; id and level are not
    /// included.
    /// </summary>
    public JsonValue ToJson()
    {
        JsonValue json = JsonValue.Object();
        json.Add("hp", hp_);
        json.Add("hpMax", hpMax_);
        json.Add("power", power_);
        json.Add("powerMax", powerMax_);
        json.Add("armor", armor_);
        json.Add("attack", attack_);
        json.Add("motion", motion_);
        json.Add("dodge", dodge_);
        json.Add("crit", crit_);
        json.Add("hit", hit_);
        json.Add("tenacity", tenacity_);
        return json;
    }

    /// <summary>
    /// Copies every field, including powerMax, so AddPower on the clone clamps to the same
    /// maximum as the original.
    /// </summary>
    public AgentInfo Clone()
    {
        AgentInfo info = new AgentInfo();
        info.id_ = id_;
        info.level_ = level_;
        info.hp_ = hp_;
        info.hpMax_ = hpMax_;
        info.armor_ = armor_;
        info.attack_ = attack_;
        info.motion_ = motion_;
        info.dodge_ = dodge_;
        info.crit_ = crit_;
        info.hit_ = hit_;
        info.tenacity_ = tenacity_;
        info.power_ = power_;
        info.powerMax_ = powerMax_;
        return info;
    }

    delegate int OpImpl(int a1, int a2);

    /// <summary>
    /// Applies opImpl to each pair of fields, with this instance as the left operand and info as
    /// the right. hpMax, powerMax, id and level are not touched, so after Add the hp can be above
    /// hpMax until AddHp next caps it.
    /// </summary>
    void Op(AgentInfo info, OpImpl opImpl) {
        power_ = opImpl(power_, info.power_);
        hp_ = opImpl(hp_, info.hp_);
        armor_ = opImpl(armor_, info.armor_);
        attack_ = opImpl(attack_, info.attack_);
        motion_ = opImpl(motion_, info.motion_);
        dodge_ = opImpl(dodge_, info.dodge_);
        crit_ = opImpl(crit_, info.crit_);
        hit_ = opImpl(hit_, info.hit_);
        tenacity_ = opImpl(tenacity_, info.tenacity_);
    }

    public bool IsDead() {
        return hp_ <= 0;
    }

    public void Add(AgentInfo info)
    {
        Op(info, AddImpl);
    }

    public void Sub(AgentInfo info)
    {
        Op(info, SubImpl);
    }

    public void Multi(AgentInfo info)
    {
        Op(info, MulImpl);
    }

    public void Divid(AgentInfo info)
    {
        Op(info, DivImpl);
    }

    int AddImpl(int a1, int a2) {
        return a1 + a2;
    }

    int SubImpl(int a1, int a2) {
        return a1 - a2;
    }

    /// <summary>
    /// Treats a2 as a permille bonus: attack 200 with a2 100 gives 200 * 1100 / 1000 = 220. Integer
    /// division truncates toward zero.
    /// </summary>
    int MulImpl(int a1, int a2) {
        return a1 * (1000 + a2) / 1000;
    }

    /// <summary>
    /// Reverses MulImpl for the same a2, but truncation can lose a point. Multiplying 205 by a2 100
    /// gives 225, and dividing that back gives 225000 / 1100 = 204. An a2 of -1000 makes the
    /// divisor zero, which throws DivideByZeroException.
    /// </summary>
    int DivImpl(int a1, int a2) {
        return a1 * 1000 / (1000 + a2); 
    }

    public int GetId()
    {
        return id_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public void SetPowerMax(int powerMax)
    {
        powerMax_ = powerMax;
    }

    public int GetPowerMax()
    {
        return powerMax_;
    }

    public int GetPower()
    {
        return power_;
    }

    public void SetPower(int val)
    {
        power_ = val;
    }

    /// <summary>
    /// Adds val, which may be negative, then clamps the result into 0..powerMax. With powerMax 150,
    /// power 140 and val 25 the result is 150.
    /// </summary>
    public void AddPower(int val)
    {
        power_ += val;
        if (power_ < 0)
        {
            power_ = 0;
        }

        if (power_ > powerMax_)
        {
            power_ = powerMax_;
        }
    }

    /// <summary>
    /// Clamps into 0..powerMax after subtracting, the same way AddPower does, so a negative val
    /// raises power but never past powerMax.
    /// </summary>
    public void SubPower(int val)
    {
        power_ -= val;
        if (power_ < 0)
        {
            power_ = 0;
        }
        if (power_ > powerMax_)
        {
            power_ = powerMax_;
        }
    }

    public int GetHpMax()
    {
        return hpMax_;
    }

    public int GetHp()
    {
        return hp_;
    }

    /// <summary>
    /// Sets hp directly with no bounds check; AddHp is the path that keeps the cap.
    /// </summary>
    public void SetHp(int value)
    {
        hp_ = value;
    }

    /// <summary>
    /// Caps hp at hpMax but has no lower bound, so hp can go below zero, and IsDead then reports
    /// true.
    /// </summary>
    public void AddHp(int addHp)
    {
        hp_ += addHp;
        if (hp_ > hpMax_)
        {
            hp_ = hpMax_;
        }
    }

    public int GetArmor()
    {
        return armor_;
    }

    public int GetAttack()
    {
        return attack_;
    }

    public void SetAttack(int attack)
    {
        attack_ = attack;
    }

    public int GetMotion()
    {
        return motion_;
    }

    public int GetDodge()
    {
        return dodge_;
    }

    public int GetCrit()
    {
        return crit_;
    }

    public int GetHit()
    {
        return hit_;
    }

    public int GetTenacity()
    {
        return tenacity_;
    }
}
