/*
 * Holds one row of the per-level player table; Init copies the level, cabin group count, required
 * exp, the base combat stats, the stamina reward and the pillage search coin from JSON.
 */
using MiniJson;
using UnityEngine;

/// <summary>
/// 配置表
/// </summary>
public class PlayerConfig
{
    //等级
    public int level_;
    public int cabinGroupNum_;
    public int needExp_;

    public int baseAttack_;
    public int baseArmor_;
    public int baseHp_;
    public int baseMotion_;
    public int baseCrit_;
    public int baseTenacity_;
    public int baseDodge_;
    public int baseHit_;
    //奖励
    public int rewardPhysicalPower_; //奖励体力点

    public int pillageSearchCoin_;

    public void Init(JsonValue json)
    {
        level_ = json.Get("level").GetInt();
        cabinGroupNum_ = json.Get("cabinGroupNum").GetInt();
        needExp_ = json.Get("needExp").GetInt();
        // The JSON names drop the base prefix: attack fills baseAttack_, and the same holds for
        // every stat through hit.
        baseAttack_ = json.Get("attack").GetInt();
        baseArmor_ = json.Get("armor").GetInt();
        baseHp_ = json.Get("hp").GetInt();
        baseMotion_ = json.Get("motion").GetInt();
        baseCrit_ = json.Get("crit").GetInt();
        baseTenacity_ = json.Get("tenacity").GetInt();
        baseDodge_ = json.Get("dodge").GetInt();
        baseHit_ = json.Get("hit").GetInt();
        rewardPhysicalPower_ = json.Get("rewardPhysicalPower").GetInt();
        pillageSearchCoin_ = json.Get("pillageSearchCoin").GetInt();
    }
}
