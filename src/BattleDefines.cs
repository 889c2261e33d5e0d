/*
 * Gathers the string keys for team data, battle event names, extension info and skill actions.
 * Also holds BattleParam, the table of combat tuning values and formulas, and
 * TBPlayerBattleViewInfo, a player's display data. BattleParam starts from hard-coded defaults,
 * lets a JSON object override them by key, and exposes the cooldown, hit, crit and damage-rate
 * formulas that read those fields. Integer rates are in thousandths and are converted by
 * GetRealRate.
 */
using MiniJson;

public class TeamInfoKey
{
    public const string TEAM_SKILL_CD = "teamSkillCD";
    public const string MEMBERS = "members";
    public const string ATTACKS = "attacks";
    public const string DEFENDS = "defends";
    public const string SKILLS = "skills";
    public const string BASEDATA = "data";
    public const string ATTACKUSERINFO = "attackUserInfos";
    public const string DEFENDUSERINFO = "defendUserInfos";
};

public class BattleEvent
{
    public const string BATTLE_ATTACK_EVENT = "ATTACK_EVENT";       //战斗攻击事件
    public const string BATTLE_SKILL_BTN_EVENT = "SKILL_BTN_EVENT";       //技能事件
    public const string PAUSE_EFFECT_EVENT = "PAUSE_EFFECT_EVENT";  //暂停战斗播放
    public const string PAUSE_GLOBAL_EVENT = "PAUSE_GLOBAL_EVENT";  //暂停全局战斗（只针对自动战斗）
    public const string SPEED_CHANGE_EVENT = "SPEED_CHANGE_EVENT";  //播放变速
    public const string PLAYING_EFFECT_EVENT = "PLAYING_EFFECT_EVENT";//播放攻击状态
    public const string SKILL_CAST_UI_EVENT = "SKILL_CAST_UI_EVENT";//技能事件
    public const string BUFF_MOUNT_EVENT = "BUFF_MOUNT_EVENT";//buff挂载事件
    public const string INIT_USER_INTERFACE = "INIT_USER_INTERFACE"; //初始化界面技能，血量
    public const string SESSION_CHANGE = "SESSION_CHANGE";          //回合改变
    public const string SKILL_ANIM_COMPELET = "SKILL_ANIM_COMPELET";
    public const string BATTLE_FINISH = "BATTLE_FINISH";            //战斗最终结束

	public const string BATTLE_TALK = "BATTLE_TALK"; //处理台词
	public const string BATTLE_SCREEN_EFFECT = "BATTLE_SCREEN_EFFECT";      //屏幕特效
    public const string BATTLE_GUIDE_EVENT = "BATTLE_GUIDE_EVENT";          //新手引导
};

public class BattleExtionInfoKey
{
    public const string BATTLE_EXTION_TIMEOUT = "timeOut";           //战斗超时判定
};

public class SkillActionKey
{
    public const string CAST_ID = "castId";
    public const string CAST_TURN = "turn";
    public const string CAST_SKILL_ID = "skillId";
};

public class BattleParam
{
    /// <summary>
    /// Scale for permille values; GetRealRate and the buff classes divide by a literal 1000 rather
    /// than reading this constant.
    /// </summary>
    public const int PRECISION_FACTOR = 1000;       //预留的精度扩大系数
    //Json Data
    public string normalSkillData = "{\"id\" : 0, \"name\": \"normal\", \"type\": 0,"
        + "\"isAttack\": 1, \"data\" : {\"pro\": 700,"
                                        + "\"baseAttackRatio\": 1000}}";

    /// <summary>
    /// Parsed form of the built-in normal-attack skill, or of a normalSkillData string supplied in
    /// the config JSON. Every constructor path assigns it.
    /// </summary>
    public JsonValue normalSkillJson;                                     //普通技能对应的Json串

    //Values
    public double attackRange = 0.03;               //浮动攻击率
    public double timePerFrame = 0.15;              //刷新到动画延时的对应的实际时间
    public int skillCount = 6;                      //技能总的数目

    public double baseCritRatio = 1.3;              //默认暴击倍率
    public double motionRate = 0.65;                //计算冷却时间时的动力增幅比例基准
    public double motionAddValue = 8700;            //计算冷却时间时的动力影响的额外固定值
    public double motionFactor = 5;                 //计算冷却时间时基础参考值

    public double armorRate = 1.25;                 //防御影响时.相当于降低固定的比例。
    public double hurtFactor = 4;                   //受伤时的固定比例值

    public double largerCritProRate = 1.76;         //暴击率大于韧性时的比例系数
    public double largerCritProAddValue = 2500;     //暴击率大于韧性时的固定值
    public double critProOuterValue = 0.06;         //暴击率基础值
    public double weakerCritProRate = 17;           //暴击率小于时的比例系数
    public double weakerCritProValue = 5000;        //暴击率小于韧性时的固定值
    
    public double critRatioA = 1.5;                 //计算暴击傷害的系数1
    public double critRatioB = 2;                   //计算暴击伤害的系数2

    public double largerDodgeProRate = 2.85;        //闪避概率大于命中时的比例系数
    public double largerDodgeProAddValue = 1725;    //闪避概率大于命中时的固定值
    public double dodgeProOuterValue = 0.1;         //闪避概率的基础值
    public double weakerDodgeProRate = 10;          //闪避概率小于命中时的比例系数
    public double weakerDodgeProValue = 5000;       //闪避概率小于命中时的固定值

    public int maxPower = 150;                      //最大怒气值
    public int maxTurns = 120;                      //每场战斗的最大的回合数
    public int attackAddPower = 25;                 //每次进攻增加的怒气值
    public int defendAddPower = 20;                 //每次受击击增加的怒气值

    public double aiRecoveryHpRate = 0.5;           //AI选择技能时，当自己的血量低于50%，则尽量回血
    public double aiMaxRecoveryHpRate = 0.9;        //AI选择技能时，当自己的血量高于90%，则不回血

    /// <summary>
    /// With a null JSON every tuning value keeps its initializer. Otherwise each lookup passes the
    /// current value as the fallback, so absent keys leave the default in place. attackRange,
    /// skillCount and timePerFrame's neighbours are read individually, but attackRange and
    /// skillCount are never read from JSON.
    /// </summary>
    public BattleParam(JsonValue json)
    {
        if (json.IsNull())
        {
            normalSkillJson = JsonUtility.ToObject(normalSkillData);
            return;
        }
        timePerFrame = JsonUtility.GetDouble(json, "timePerFrame", timePerFrame);
        baseCritRatio = JsonUtility.GetDouble(json, "baseCritRatio", baseCritRatio);
        motionRate = JsonUtility.GetDouble(json, "motionRate", motionRate);
        motionAddValue = JsonUtility.GetDouble(json, "motionAddValue", motionAddValue);
        motionFactor = JsonUtility.GetDouble(json, "motionFactor", motionFactor);
        armorRate = JsonUtility.GetDouble(json, "armorRate", armorRate);
        hurtFactor = JsonUtility.GetDouble(json, "hurtFactor", hurtFactor);

        largerCritProRate = JsonUtility.GetDouble(json, "largerCritProRate", largerCritProRate);
        largerCritProAddValue = JsonUtility.GetDouble(json, "largerCritProAddValue", largerCritProAddValue);
        critProOuterValue = JsonUtility.GetDouble(json, "critProOuterValue", critProOuterValue);
        weakerCritProRate = JsonUtility.GetDouble(json, "weakerCritProRate", weakerCritProRate);
        weakerCritProValue = JsonUtility.GetDouble(json, "weakerCritProValue", weakerCritProValue);

        critRatioA = JsonUtility.GetDouble(json, "critRatioA", critRatioA);
        critRatioB = JsonUtility.GetDouble(json, "critRatioB", critRatioB);

        largerDodgeProRate = JsonUtility.GetDouble(json, "largerDodgeProRate", largerDodgeProRate);
        largerDodgeProAddValue = JsonUtility.GetDouble(json, "largerDodgeProAddValue", largerDodgeProAddValue);
        dodgeProOuterValue = JsonUtility.GetDouble(json, "dodgeProOuterValue", dodgeProOuterValue);
        weakerDodgeProRate = JsonUtility.GetDouble(json, "weakerDodgeProRate", weakerDodgeProRate);
        weakerDodgeProValue = JsonUtility.GetDouble(json, "weakerDodgeProValue", weakerDodgeProValue);

        maxPower = JsonUtility.GetInt(json, "maxPower", maxPower);
        maxTurns = JsonUtility.GetInt(json, "maxTurns", maxTurns);
        attackAddPower = JsonUtility.GetInt(json, "attackAddPower", attackAddPower);
        defendAddPower = JsonUtility.GetInt(json, "defendAddPower", defendAddPower);

        aiRecoveryHpRate = JsonUtility.GetDouble(json, "aiRecoveryHpRate", aiRecoveryHpRate);
        aiMaxRecoveryHpRate = JsonUtility.GetDouble(json, "aiMaxRecoveryHpRate", aiMaxRecoveryHpRate);

        // 这个一定最后一个
        if (!json.Get("normalSkillData").IsNull())
        {
            normalSkillJson = JsonUtility.ToObjectFromJS(json.Get("normalSkillData").GetString());
        }
        else
        {
            normalSkillJson = JsonUtility.ToObject(normalSkillData);
        }
    }

    public BattleParam()
    {
        normalSkillJson = JsonUtility.ToObject(normalSkillData);
    }

    /// <summary>
    /// Cooldown falls as motion grows. With the defaults, motion 0 gives exactly motionFactor, 5,
    /// and motion 1000 gives (1 - 1000 / 9350) * 5 ≈ 4.47.
    /// </summary>
    public double CalCD(double motion)
    {
        return (1 - motion / (motionRate * motion + motionAddValue)) * motionFactor;
    }

    /// <summary>
    /// Returns the chance to hit as one minus a dodge chance. The dodge chance equals
    /// dodgeProOuterValue when hit equals dodge, rises as dodge leads, and falls toward zero as hit
    /// leads. With the defaults, dodge 1000 against hit 0 gives 1000 / 4575 + 0.1 ≈ 0.319, so the
    /// hit chance is ≈ 0.681. Hit 1000 against dodge 0 gives 0.1 - 1000 / 15000 ≈ 0.033, so the hit
    /// chance is ≈ 0.967.
    /// </summary>
    public double CalHitPro(int dodge, int hit)
    {
        double dodgeOuterPro = 0.0;
        if (hit < dodge)
        {
            // The int difference is divided by a double expression, so the division is floating
            // point and does not truncate.
            dodgeOuterPro = (dodge - hit) / ((dodge - hit) * largerDodgeProRate + largerDodgeProAddValue) + dodgeProOuterValue;
        }
        else
        {
            dodgeOuterPro = dodgeProOuterValue - (hit - dodge) / ((hit - dodge) * weakerDodgeProRate + weakerDodgeProValue);
        }

        return (1 - dodgeOuterPro);
    }

    /// <summary>
    /// Feeds the crit chance p from CalCriPro into p² * critRatioA + p * critRatioB. At equal crit
    /// and tenacity p is 0.06, giving 0.0054 + 0.12 = 0.1254.
    /// </summary>
    public double CalCriRatio(double tenacity, double crit)
    {
        double critOuterPro = CalCriPro(tenacity, crit);
        return critOuterPro * critOuterPro * critRatioA + critOuterPro * critRatioB;
    }

    /// <summary>
    /// With the defaults, crit 1000 against tenacity 0 gives 1000 / 4260 + 0.06 ≈ 0.295. Tenacity
    /// 1000 against crit 0 gives 0.06 - 1000 / 22000 ≈ 0.015. As tenacity leads further, the value
    /// approaches 0.06 - 1/17 ≈ 0.0012 and stays positive.
    /// </summary>
    public double CalCriPro(double tenacity, double crit)
    {
        //暴击率 = （暴击率 - 韧性） / （（暴击率 - 韧性） * 1.76 + 2500     ） + 6%   当暴击率大于韧性时
        //暴击率 = 6% -（韧性 - 暴击率）/ （（韧性 - 暴击率）* 17 + 5000 ）         当暴击率小于时

        double critOuterPro = 0.0;
        if (crit > tenacity)
        {
            critOuterPro = (crit - tenacity) / ((crit - tenacity) * largerCritProRate + largerCritProAddValue) + critProOuterValue;
        }
        else
        {
            critOuterPro = critProOuterValue - (tenacity - crit) / ((tenacity - crit) * weakerCritProRate + weakerCritProValue);
        }

        return critOuterPro;
    }


    /// <summary>
    /// basicRate is attack's share against the first armor argument divided by armorRate. The
    /// result multiplies it by hurtFactor times selfArmor's scaled share against attack. Attack
    /// 1000 with armor and selfArmor both 1250 gives 0.5 * (1000 / 2000 * 4) = 1.0, and selfArmor 0
    /// gives 0.
    /// </summary>
    public double CalDefendHurtRate(double armor, double attack, double selfArmor)
    {
        double basicRate = attack / (attack + armor / armorRate);
        return basicRate * (selfArmor / armorRate / (selfArmor / armorRate + attack) * (hurtFactor));
    }

    /// <summary>
    /// Converts a permille integer to a fraction: 700 gives 0.7.
    /// </summary>
    public static double GetRealRate(int pro)
    {
        return 1.0 * pro / 1000;
    }
}

public class SkillKey
{
    /// <summary>
    /// HP_KEY, LOSS_KEY and GAIN_KEY all hold "hp", so code using any of them addresses the same
    /// entry.
    /// </summary>
    public const string HP_KEY = "hp";
    public const string LOSS_KEY = "hp";
    public const string GAIN_KEY = "hp";
    public const string POWER_KEY = "power";
    public const string TARGET_KEY = "target";
    public const string ENEMY_KEY = "enemy";
    public const string DODGE_KEY = "dodge";
    public const string CRIT_KEY = "crit";
    public const string GUARD_KEY = "guard";
    public const string HURT_KEY = "hurt";
    public const string CURE_KEY = "cure";
    public const string ATTRIBUTE_KEY = "attribute";
};

/// <summary>
/// Display data for one battle participant. Init fills it from JSON, and the parameterless
/// constructor sets sentinel values of -1 and empty strings.
/// </summary>
public class TBPlayerBattleViewInfo
{
    protected int icon_;
    protected int level_;
    protected string society_;
    protected string name_;
    protected string serverName_;
    protected JsonValue shipJson_;

    public TBPlayerBattleViewInfo(JsonValue json)
    {
        Init(json);
    }

    /// <summary>
    /// shipJson_ is not assigned here and stays null until Init or SetShipJson runs.
    /// </summary>
    public TBPlayerBattleViewInfo()
    {
        icon_ = -1;
        level_ = -1;
        society_ = string.Empty;
        name_ = string.Empty;
        serverName_ = string.Empty;
    }

    /// <summary>
    /// Reads the keys icon, level, society, name, server and ship; the JSON key "server" fills the
    /// server name. Being public, it can overwrite an instance built earlier.
    /// </summary>
    public void Init(JsonValue json)
    {
        icon_ = json.Get("icon").GetInt();
        level_ = json.Get("level").GetInt();
        society_ = json.Get("society").GetString();
        name_ = json.Get("name").GetString();
        serverName_ = json.Get("server").GetString();
        shipJson_ = json.Get("ship");
    }

    public int GetIcon()
    {
        return icon_;
    }

    public void SetIcon(int value)
    {
        icon_ = value;
    }

    public int GetLevel()
    {
        return level_;
    }

    public void SetLevel(int value)
    {
        level_ = value;
    }

    public string GetSocietyName()
    {
        return society_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetServerName()
    {
        return serverName_;
    }

    public JsonValue GetShipJson()
    {
        return shipJson_;
    }

    /// <summary>
    /// This setter and the next two are protected, so after construction only subclasses can change
    /// these names.
    /// </summary>
    protected void SetSocietyName(string value)
    {
        society_ = value;
    }

    protected void SetName(string value)
    {
        name_ = value;
    }

    protected void SetServerName(string value)
    {
        serverName_ = value;
    }

    /// <summary>
    /// Also logs the serialized ship JSON on every call.
    /// </summary>
    public void SetShipJson(JsonValue json)
    {
        shipJson_ = json;
        BJDebug.LogCG("ship json is " + JsonUtility.ToString(shipJson_));
    }
}
