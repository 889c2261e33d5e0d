/*
 * Holds one crystal's fixed settings, read from a JSON record: id, type, level, the id of the next
 * crystal in its upgrade chain, and one battle property. Init must run before any getter. The id
 * also serves as the crystal's KnapsackType value.
 */
using System;
using MiniJson;

public class CrystalConfig
{
    private int id_;
    private CrystalType type_;
    private int level_;
    private int nextId_;
    
    private BattlePropInfo battleProp_;

    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetInt();
        type_ = (CrystalType)(jsonData.Get("type").GetInt());
        nextId_ = jsonData.Get("nextId").GetInt();
        level_ = jsonData.Get("level").GetInt();

        BattlePropInfo prop = new BattlePropInfo();
        // militaryType selects the property text from GlobalConfig.BattleProps, and militaryValue
        // supplies its amount.
        String propStr = GlobalConfig.BattleProps[jsonData.Get("militaryType").GetInt()];
        prop.Init(propStr, jsonData.Get("militaryValue").GetInt());
        battleProp_ = prop;

    }

    public int GetID()
    {
        return id_;
    }

    public KnapsackType GetKnapsackType()
    {
        return (KnapsackType)id_;
    }

    public CrystalType GetItemType()
    {
        return type_;
    }

    public int GetNextId()
    {
        return nextId_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public BattlePropInfo GetBattleProp()
    {
        return battleProp_;
    }
}
