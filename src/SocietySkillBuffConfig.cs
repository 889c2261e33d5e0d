/// <summary>
/// Holds one society skill buff definition, filled by InitJson with one JSON key per field and
/// exposed through read-only properties; only ID can also be set from outside. PropertyName is not
/// stored. Each read looks it up from the skill manager by Type, so it follows the manager's
/// current mapping.
/// </summary>
public class SocietySkillBuffConfig
{
    private int id_;
    private int duration_;
    private int source_;
    private string name_;
    private int iconId_;
    private int type_;
    private int times_;
    private int ratio_;
    private int currency_;

    public void InitJson(MiniJson.JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        duration_ = json.Get("duration").GetInt();
        source_ = json.Get("source").GetInt();
        name_ = json.Get("name").GetString();
        iconId_ = json.Get("iconId").GetInt();
        type_ = json.Get("type").GetInt();
        times_ = json.Get("times").GetInt();
        ratio_ = json.Get("ratio").GetInt();
        currency_ = json.Get("currency").GetInt();
    }

    public int ID
    {
        get { return this.id_; }
        set { this.id_ = value; }
    }

    public int Duration
    {
        get { return this.duration_; }
    }

    public int Source
    {
        get { return this.source_; }
    }

    public string Name
    {
        get { return this.name_; }
    }

    public int IconId
    {
        get { return this.iconId_; }
    }

    public int Type
    {
        get { return this.type_; }
    }

    public int Times
    {
        get { return this.times_; }
    }

    public int Ratio
    {
        get { return this.ratio_; }
    }

    public int Currency
    {
        get { return this.currency_; }
    }

    public string PropertyName
    {
        get { return SocietySkillManager.GetInstance().GetPropertyName(Type); }
    }
}
