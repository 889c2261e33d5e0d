/*
 * Holds one suit's config entry: base fields from RequireConfig, a sailor icon id, and two bonus
 * tables (suit and sailor) keyed by battle property name. Init reads each table from a JSON string
 * and keeps only nonzero rates, so lookups for absent properties return 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装饰台配置
/// </summary>
public class SuitConfig : RequireConfig
{
    //对应船工图标id
    public int sailorIcon_;
    //装饰台加成
    public Dictionary<string, BattlePropInfo> bonus_ = new Dictionary<string, BattlePropInfo>();
    //船工加成值
    public Dictionary<string, BattlePropInfo> sailorBonus_ = new Dictionary<string, BattlePropInfo>();
    
    public override void Init(MiniJson.JsonValue json)
    {
        base.Init(json);
        
        // addRate holds a JSON object as a string, which is parsed before reading the rates.
        MiniJson.JsonValue addRateJson = MiniJson.JsonUtility.ToObjectFromJS(json.Get("addRate").GetString());
        
        InitAddRate(addRateJson, bonus_);
        
        sailorIcon_ = json.Get("sailorId").GetInt();
        
        MiniJson.JsonValue sailorAddRateJson = MiniJson.JsonUtility.ToObjectFromJS(json.Get("sailorAddRate").GetString());
        
        InitAddRate(sailorAddRateJson, sailorBonus_);
    }
    
    /// <summary>
    /// Starts at index 1, so GlobalConfig.BattleProps[0] is never read. Zero rates are skipped, and
    /// Add throws if a property is already in the dictionary.
    /// </summary>
    private void InitAddRate(MiniJson.JsonValue addRateJson, Dictionary<string, BattlePropInfo> bonus)
    {
        for (int i = 1; i < GlobalConfig.BattleProps.Length; ++i)
        {
            string prop = GlobalConfig.BattleProps[i];
            int val = addRateJson.Get(prop).GetInt();
            
            if (val != 0)
            {
                BattlePropInfo tmp = new BattlePropInfo();
                tmp.Init(prop, val);
                
                bonus.Add(prop, tmp);
            }
        }
    }
    
    /// <summary>
    /// A missing name, including a property whose rate was 0, gives 0.
    /// </summary>
    public int GetBonusAddRate(string name)
    {
        if (!bonus_.ContainsKey(name))
        {
            return 0;
        }
        
        return bonus_[name].GetValue();
    }
    
    public int GetSailorBonusAddRate(string name)
    {
        if (!sailorBonus_.ContainsKey(name))
        {
            return 0;
        }
        
        return sailorBonus_[name].GetValue();
    }
}
