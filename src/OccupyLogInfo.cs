/*
 * Holds one occupy battle record for mail display and for local saving. Init and Load both parse
 * the chapter, the two societies and their member lists, the id, the creation time and the win
 * flag, and keep a separate copy of the source JSON as the cache returned by Save. Load also
 * restores the replay flag and the log path from the "hasLog" and "battleLog" fields, while Init
 * marks the record as having no log. SaveLogToLocal writes a battle log through HTUtility, records
 * the result in the cache, and asks OccupyConfigManager to save the logs.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 占领活动发送邮件描述
/// </summary>
public class OccupyLogInfo : LogInfo
{
    public const string CHAPTER_ID_KEY = "chapterId";
    public const string LORD_SOCIETY_KEY = "lordSociety";
    public const string OCCUPY_SOCIETY_KEY = "occupySociety";
    public const string LORD_MEMBERS_KEY = "lordMembers";
    public const string OCCUPY_MEMBERS_KEY = "occupyMembers";
    public const string INFO_ID_KEY = "id";
    public const string IS_WIN_KEY = "isWin";
    public const string CREATED_AT_KEY = "createdAt";
    public const string LOG_KEY = "log";
    public const string LOG_FILE_KEY = "battleLog";
    public const string HAS_LOG_KEY = "hasLog";
    /// <summary>
    /// 被占领据点
    /// </summary>
    private int chapterId_;
    /// <summary>
    /// 领主公会
    /// </summary>
    private SocietyInfo lordSocietyInfo_;
    /// <summary>
    /// 挑战军团
    /// </summary>
    private SocietyInfo occupySocietyInfo_;
    /// <summary>
    /// 是否胜利
    /// </summary>
    private bool isWin_;
    /// <summary>
    /// 保存用缓存
    /// </summary>
    private MiniJson.JsonValue jsonCache_;
    private List<SocietyLordInfo> lordMembersCache_ = new List<SocietyLordInfo>();
    private List<SocietyLordInfo> occupyMembersCache_ = new List<SocietyLordInfo>();

    public void Init(MiniJson.JsonValue json)
    {
        BaseInit(json);
        hasLog_ = false;
    }
    private void BaseInit(MiniJson.JsonValue json)
    {
        chapterId_ = json.Get(CHAPTER_ID_KEY).GetInt();

        lordSocietyInfo_ = new SocietyInfo();
        lordSocietyInfo_.Init(json.Get(LORD_SOCIETY_KEY));

        occupySocietyInfo_ = new SocietyInfo();
        occupySocietyInfo_.Init(json.Get(OCCUPY_SOCIETY_KEY));

        // Each member list is cleared before it is refilled, so calling Init or Load again
        // replaces the members instead of appending to them.
        MiniJson.JsonValue lordMembersJson = json.Get(LORD_MEMBERS_KEY);
        lordMembersCache_.Clear();
        for (int i = 0; i < lordMembersJson.GetLength(); ++i)
        {
            MiniJson.JsonValue obj = lordMembersJson.Get(i);
            SocietyLordInfo info = new SocietyLordInfo();
            info.Init(obj);
            lordMembersCache_.Add(info);
        }

        MiniJson.JsonValue occupyMembersJson = json.Get(OCCUPY_MEMBERS_KEY);
        occupyMembersCache_.Clear();
        for (int i = 0; i < occupyMembersJson.GetLength(); ++i)
        {
            MiniJson.JsonValue obj = occupyMembersJson.Get(i);
            SocietyLordInfo info = new SocietyLordInfo();
            info.Init(obj);
            occupyMembersCache_.Add(info);
        }
        // The id can arrive as a string or as a number; either way it is stored as a string, so
        // 12345 becomes "12345".
        if (json.Get(INFO_ID_KEY).GetValueType() == typeof(string))
        {
            id_ = json.Get(INFO_ID_KEY).GetString();
        }
        else
        {
            id_ = json.Get(INFO_ID_KEY).GetLong().ToString();
        }


        createdAt_ = json.Get(CREATED_AT_KEY).GetLong();

        // Serializes the source and parses it back so that jsonCache_ is a separate object from
        // the input. The value is wrapped under "root" for parsing and unwrapped afterwards.
        string tempJson = "{\"root\" : " + MiniJson.JsonUtility.ToString(json) + "}";
        jsonCache_ = MiniJson.JsonUtility.ToObject(tempJson);
        jsonCache_ = jsonCache_.Get("root");
        isWin_ = json.Get(IS_WIN_KEY).GetInt() > 0 ? true : false;
    }
    public void Load(MiniJson.JsonValue json)
    {
        BaseInit(json);
        // Any positive "hasLog" means there is a log. When there is none, battleLog_ is not
        // touched.
        hasLog_ = json.Get(HAS_LOG_KEY).GetInt() > 0 ? true : false;
        if (hasLog_)
        {

            if (json.Get(LOG_FILE_KEY).IsNull())
            {
                battleLog_ = string.Empty;
            }
            else
            {
                battleLog_ = json.Get(LOG_FILE_KEY).GetString();
            }
        }
    }
    /// <summary>
    /// Marks the record as having a log even when the given log is empty. In that case it stores an
    /// empty path. Both branches record "hasLog" and "battleLog" in the cache and then save.
    /// </summary>
    public override void SaveLogToLocal(MiniJson.JsonValue logJson)
    {

        hasLog_ = true;
        jsonCache_.Add(HAS_LOG_KEY, 1);
        if (logJson == null || logJson.IsNull() || string.IsNullOrEmpty( logJson.GetString() ))
        {
            battleLog_ = string.Empty;
            jsonCache_.Add(LOG_FILE_KEY, battleLog_);
            OccupyConfigManager.GetInstance().SaveLogs();
            return;
        }
        //保存战斗的二进制文件到本地.并且得到路径.
        battleLog_ = HTUtility.SaveBattleLogToLocal(logJson, GameManager.GetInstance().GetCurrentTime());
        jsonCache_.Add(LOG_FILE_KEY, battleLog_);
        OccupyConfigManager.GetInstance().SaveLogs();
    }

    /// <summary>
    /// Returns the cache itself, including any hasLog and battleLog entries that SaveLogToLocal
    /// added.
    /// </summary>
    public MiniJson.JsonValue Save()
    {
        return jsonCache_;
    }
    public int GetChapterId()
    {
        return chapterId_;
    }
    public SocietyInfo GetLordSocietyInfo()
    {
        return lordSocietyInfo_;
    }
    public SocietyInfo GetOccupySocietyInfo()
    {
        return occupySocietyInfo_;
    }
    public List<SocietyLordInfo> GetLordMembers()
    {
        return lordMembersCache_;
    }
    public List<SocietyLordInfo> GetOccupyMembers()
    {
        return occupyMembersCache_;
    }
    public bool IsWin()
    {
        return isWin_;
    }
}
