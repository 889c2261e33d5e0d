/// <summary>
/// Holds one level of a society skill, filled by InitJson from a JSON object. buffId becomes ID,
/// times becomes MaxStep, currencyType and currency become MoneyType and MoneyNums, and ratio is
/// read as a float into Percent.
/// </summary>
public class SocietySkillConfig
{
    private int id_;
    private int level_;
    private int maxStep_;
    private int moneyType_;
    private int moneyNums_;
    private float percent_;

    public void InitJson(MiniJson.JsonValue json)
    {
        id_ = json.Get("buffId").GetInt();
        level_ = json.Get("level").GetInt();
        maxStep_ = json.Get("times").GetInt();
        moneyType_ = json.Get("currencyType").GetInt();
        moneyNums_ = json.Get("currency").GetInt();
        percent_ = json.Get("ratio").GetFloat();
    }

    public int ID
    {
        get { return this.id_; }
    }

    public int Level
    {
        get { return this.level_; }
    }

    public int MaxStep
    {
        get { return this.maxStep_; }
    }

    public int MoneyType
    {
        get { return this.moneyType_; }
    }

    public int MoneyNums
    {
        get { return this.moneyNums_; }
    }

    public float Percent
    {
        get { return this.percent_; }
    }
}
