/// <summary>
/// Holds one row of the passive-skill config, read by Init from the fields id, name, desc, level
/// and order. passiveSkillLevel_ is never set by Init, so it stays at 1.
/// </summary>
public class SkillPassiveTable {

    private int id_;
    private string titleName_;
    private string desc_;
    private int debLockLevel_;
    private int passiveSkillLevel_ = 1;

    private int order_;

    public void Init(MiniJson.JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        titleName_ = json.Get("name").GetString();
        desc_ = json.Get("desc").GetString();
        debLockLevel_ = json.Get("level").GetInt();
        order_ = json.Get("order").GetInt();
    }

    public int GetID()
    {
        return id_;
    }

    public string GetTitleName()
    {
        return titleName_;
    }

    public string GetDesc()
    {
        return desc_;
    }

    public int GetDebLockLevel()
    {
        return debLockLevel_;
    }

    public int GetPassiveSkillLevel()
    {
        return passiveSkillLevel_;
    }

    public int GetOrder()
    {
        return order_;
    }

    /// <summary>
    /// Returns true when the manager reports a level above 0 for this id. A level of 0 or a missing
    /// entry gives false.
    /// </summary>
    public bool IsLock()
    {

        return SkillPassiveManager.GetInstance().GetPassiveLevel(id_) > 0 ? true : false;
    } 
}
