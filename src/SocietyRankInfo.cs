/// <summary>
/// Holds one society's entry in the ranking or search list. Init fills it from a JSON object, and
/// the list rows read it through plain getters. Init reads every field in one pass; the JSON key
/// name becomes the society name and societyLordName the lord name. Until Init runs, strings are
/// null, numbers are zero and the king flag is false. The rows show a negative rank as unranked.
/// </summary>
public class SocietyRankInfo
{
    private string id_;
    private string idname_;
    private int rank_;
    private int logo_;
    private int fame_;
    private string societyLordName_;
    private int memberNum_;
    private int maxMemberNum_;
    private int chapterCount_;
    private bool isKing_;

    public void Init(MiniJson.JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetString();
        idname_ = jsonData.Get("name").GetString();
        rank_ = jsonData.Get("rank").GetInt();
        logo_ = jsonData.Get("logo").GetInt();
        fame_ = jsonData.Get("fame").GetInt();
        societyLordName_ = jsonData.Get("societyLordName").GetString();
        memberNum_ = jsonData.Get("memberNum").GetInt();
        maxMemberNum_ = jsonData.Get("maxMemberNum").GetInt();
        chapterCount_ = jsonData.Get("chapterCount").GetInt();
        isKing_ = jsonData.Get("isKing").GetBoolean();
    }

    public bool IsKing()
    {
        return this.isKing_;
    }

    public string GetSocietyID()
    {
        return this.id_;
    }

    public string GetSocietyName()
    {
        return this.idname_;
    }

    public int GetSocietyRank()
    {
        return this.rank_;
    }

    public int GetSocietyLogo()
    {
        return this.logo_;
    }

    public int GetSocietyFame()
    {
        return this.fame_;
    }

    public string GetSocietyLordName()
    {
        return this.societyLordName_;
    }

    public int GetSocietyMemberNum()
    {
        return this.memberNum_;
    }

    public int GetSocietyMaxNum()
    {
        return this.maxMemberNum_;
    }

    public int GetChapterCount()
    {
        return this.chapterCount_;
    }
}
