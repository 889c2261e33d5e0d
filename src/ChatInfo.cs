/*
 * Holds one chat message: sender, recipient, channel, content, time, language and a local read
 * flag. Messages come from server JSON through Init, or are built from scratch with setters, and
 * ToJson writes them back with the same keys. Messages sort by time and count as equal when their
 * ids match.
 */
using System;
using System.Text;
using MiniJson;

public class ChatInfo : IComparable<ChatInfo>, IEquatable<ChatInfo>
{
    protected string id_ = string.Empty;
    protected string fromGpId_ = string.Empty;
    protected string fromName_ = string.Empty;
    protected string toGpId_ = string.Empty;
    protected string toName_ = string.Empty;
    protected string content_ = string.Empty;
    protected ChatType chatType_;
    protected int fromLevel_;
    protected int fromIcon_;
    protected long time_;
    /// <summary>
    /// Local only. It is not written by ToJson, and Init always clears it.
    /// </summary>
    protected bool isRead_;
    protected string lang_;

    /// <summary>
    /// Only Init sets this, so messages built with setters return null from GetChatter.
    /// </summary>
    protected ChatterInfo chatter_;

    public ChatInfo()
    {
    }

    /// <summary>
    /// Reads every field using the keys ToJson writes, unescapes the content, and builds a chatter
    /// from the sender's details and the channel. The message starts out unread.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetString();
        fromGpId_ = jsonData.Get("fromGpId").GetString();
        fromName_ = jsonData.Get("fromName").GetString();
        toGpId_ = jsonData.Get("toGpId").GetString();
        toName_ = jsonData.Get("toName").GetString();
        content_ = JsonUtility.UnEscapeJavascriptString(jsonData.Get("content").GetString());
        chatType_ = (ChatType)jsonData.Get("type").GetInt();
        fromLevel_ = jsonData.Get("fromLevel").GetInt();
        fromIcon_ = jsonData.Get("fromIcon").GetInt();
        time_ = jsonData.Get("time").GetLong();
        lang_ = jsonData.Get("lang").GetString();

        chatter_ = new ChatterInfo();
        chatter_.SetGpId(fromGpId_);
        chatter_.SetName(fromName_);
        chatter_.SetLevel(fromLevel_);
        chatter_.SetIcon(fromIcon_);
        chatter_.SetChatType(chatType_);

        isRead_ = false;
    }

    //-------------------------------------------------------------------
    // SetGet
    //-------------------------------------------------------------------
    public void SetID(string val) { id_ = val; }
    public string GetID() { return id_; }

    public void SetFromGpId(string val) { fromGpId_ = val; }
    public string GetFromGpId() { return fromGpId_; }

    public void SetFromName(string val) { fromName_ = val; }
    public string GetFromName() { return fromName_; }

    public void SetToGpId(string val) { toGpId_ = val; }
    public string GetToGpId() { return toGpId_; }

    public void SetToName(string val) { toName_ = val; }
    public string GetToName() { return toName_; }

    public void SetContent(string val) { content_ = val; }
    public string GetContent() { return content_; }

    public void SetChatType(ChatType val) { chatType_ = val; }
    public ChatType GetChatType() { return chatType_; }

    public void SetFromLevel(int val) { fromLevel_ = val; }
    public int GetFromLevel() { return fromLevel_; }

    public void SetFromIcon(int val) { fromIcon_ = val; }
    public int GetFromIcon() { return fromIcon_; }

    public void SetTime(long val) { time_ = val; }
    public long GetTime() { return time_; }

    //-------------------------------------------------------------------
    // Sort
    //-------------------------------------------------------------------
    public int CompareTo(ChatInfo other)
    {
        // Orders by time, oldest first.
        return (int)(GetTime() - other.GetTime());
    }

    public bool Equals(ChatInfo b)
    {
        // Equality depends only on the id, so two messages with the same id but different content
        // are equal.
        return GetID() == b.GetID();
    }

    //-------------------------------------------------------------------
    // Time
    //-------------------------------------------------------------------
    public string GetTimeStr()
    {
        // time_ is in seconds. It is multiplied by 1000 into milliseconds, converted to local time
        // and shown as 24-hour hours:minutes:seconds.
        return HTUtility.ToDataTime(time_ * 1000).ToLocalTime().ToString("HH:mm:ss");
    }

    //-------------------------------------------------------------------
    // Read
    //-------------------------------------------------------------------
    public bool IsRead()
    {
        return isRead_;
    }

    public void SetRead()
    {
        isRead_ = true;
    }

    //-------------------------------------------------------------------
    // Chatter
    //-------------------------------------------------------------------
    public ChatterInfo GetChatter()
    {
        return chatter_;
    }
    //-------------------------------------------------------------------
    // Lang
    //-------------------------------------------------------------------
    public string GetLang()
    {
        return lang_;
    }

    public void SetLang(string lang)
    {
        lang_ = lang;
    }

    //-------------------------------------------------------------------
    // JSON
    //-------------------------------------------------------------------
    public JsonValue ToJson()
    {
        JsonValue jsonData = new JsonValue();
        jsonData.Add("id", id_);
        jsonData.Add("fromGpId", fromGpId_);
        jsonData.Add("fromName", fromName_);
        jsonData.Add("toGpId", toGpId_);
        jsonData.Add("toName", toName_);
        jsonData.Add("content", content_);
        // The channel is sent as its integer value, which Init casts back to ChatType.
        int chatTypeVal = (int)chatType_;
        jsonData.Add("type", chatTypeVal);
        jsonData.Add("fromLevel", fromLevel_);
        jsonData.Add("fromIcon", fromIcon_);
        jsonData.Add("time", time_);
        jsonData.Add("lang", lang_);
        return jsonData;
    }
}
