/*
 * Reads one pet's static configuration row from JSON, including a skill bonus rate stored in
 * thousandths, and builds its cost from the same JSON object through RewardInfo.InitWithConfig.
 */
using MiniJson;

public class PetConfig
{
    private int id_;
    private int star_;
    private int skillAddId_;
    private int skillAddRate_;
    private string name_;
    private int source_;
    private RewardInfo costInfo_;

    public PetConfig(JsonValue json)
    {
        id_ = json.Get("petId").GetInt();
        star_ = json.Get("initStar").GetInt();
        skillAddId_ = json.Get("buffSkillId").GetInt();
        skillAddRate_ = json.Get("buffSkillRate").GetInt();
        name_ = json.Get("petName").GetString();
        source_ = json.Get("source").GetInt();
        costInfo_ = new RewardInfo();
        costInfo_.InitWithConfig(json);
    }

    public int GetId()
    {
        return id_;
    }

    public int GetStar()
    {
        return star_;
    }

    public int GetSkillAddID()
    {
        return skillAddId_;
    }

    public float GetSkillAddRate()
    {
        // Converts thousandths to a fraction, so 150 gives 0.15; GetSkillAddRateN returns the raw
        // 150.
        return skillAddRate_ / 1000.0f;
    }

    public int GetSkillAddRateN()
    {
        return skillAddRate_;
    }

    public string GetName()
    {
        return name_;
    }

    public int GetSource()
    {
        return source_;
    }

    public RewardInfo GetCostInfo()
    {
        return costInfo_;
    }
}
