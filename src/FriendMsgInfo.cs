/*
 * Holds one friend-inbox message parsed from a server or locally saved JSON object, with optional
 * price and reward data for friend-request messages. Init reads the raw fields, then HandleType
 * replaces the display name or text according to the message type. ToJsonValue writes the same
 * keys back, marked local, so FriendManager can reload them. Messages compare by time, newest
 * first, and are equal when their ids match; FriendManager relies on this to sort the inbox and
 * skip duplicates.
 */
using System;
using MiniJson;


public class FriendMsgInfo : IComparable<FriendMsgInfo>, IEquatable<FriendMsgInfo>
{

    private long id_;
    private string name_;
    private string gpId_;
    private long time_;
    private string content_;
    private int type_;
    private int nobility_;
    /// <summary>
    /// Set from the isLocal key; ToJsonValue always writes 1, so messages reloaded from the file
    /// skip the society name formatting.
    /// </summary>
    private bool isLocal_;

    //below for friend request
    private RewardInfo rewardInfo_;
    /// <summary>
    /// -1 means no price data; ToJsonValue writes the product, currency and drifting reward keys
    /// only when it differs.
    /// </summary>
    private int productId_ = -1;
    private int money_;
    private MoneyType moneyType_;
    private JsonValue rewardJson_ = new JsonValue();
    //above for friend request

    public void Init(JsonValue jsonData)
    {
        // Keys match those ToJsonValue writes, so one parser handles both server replies and the
        // local file; isLocal counts as true for any value above zero.
        id_ = jsonData.Get("id").GetLong();
        name_ = jsonData.Get("fromName").GetString();
        gpId_ = jsonData.Get("fromGpId").GetString();
        time_ = jsonData.Get("time").GetLong();
        content_ = jsonData.Get("msg").GetString();
        type_ = jsonData.Get("type").GetInt();
        nobility_ = jsonData.Get("nobility").GetInt();
        isLocal_ = jsonData.Get("isLocal").GetInt() > 0;

        if (!jsonData.Get("productId").IsNull())
        {
            productId_ = jsonData.Get("productId").GetInt();
            money_ = jsonData.Get("currency").GetInt();
            moneyType_ = (MoneyType)jsonData.Get("currencyType").GetInt();
        }

        if (!jsonData.Get("driftingInfo").IsNull())
        {
            // RewardInfo.Init receives the reward wrapped as {rewardInfo: ...}, while the raw
            // object is kept in rewardJson_ for saving.
            JsonValue jsonRewardData = JsonValue.Object();
            jsonRewardData.Add("rewardInfo", jsonData.Get("driftingInfo"));
            rewardInfo_ = new RewardInfo();
            rewardInfo_.Init(jsonRewardData);
            rewardJson_ = jsonData.Get("driftingInfo");
        }

        HandleType(jsonData);
    }

    public void HandleType(JsonValue jsonData)
    {
        // Casts the raw type to MsgInfo.MsgType; types without a case keep the name and content
        // from the JSON.
        switch ((MsgInfo.MsgType)type_)
        {
            case MsgInfo.MsgType.System:
                name_ = LanguageManager.GetInstance().GetText("system_nickname");         
                break;
            case MsgInfo.MsgType.BuyMoney:
                name_ = LanguageManager.GetInstance().GetText("system_nickname");
                if (string.IsNullOrEmpty(content_))
                {
                    // Built only when the message has no text, from orderNo, orinalDeltaMoney and
                    // deltaMoney in the same JSON object.
                    content_ = string.Format(LanguageManager.GetInstance().GetText("dialog_msg_buy_money_notify"), jsonData.Get("orderNo").GetString(), jsonData.Get("orinalDeltaMoney").GetInt(), jsonData.Get("deltaMoney").GetInt());
                }
                break;
            case MsgInfo.MsgType.Society:
                if (!isLocal_)
                {
                    // Wraps the sender name in the society format only for server messages, so a
                    // saved and reloaded message is not wrapped twice.
                    name_ = string.Format(LanguageManager.GetInstance().GetText("society_nickname"), name_);
                }
                break;
            case MsgInfo.MsgType.FriendRequest:
                content_ = LanguageManager.GetInstance().GetText("dialog_request_drift_reward");
                break;
        }
        
        // Runs after the switch, so a sender id of "0" or empty overrides any name set above with
        // the system nickname.
        if (gpId_ == "0" || string.IsNullOrEmpty(gpId_))
        {
            name_ = LanguageManager.GetInstance().GetText("system_nickname");
        }
    }

    public long GetID()
    {
        return id_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetContent()
    {
        return JsonUtility.UnEscapeJavascriptString(content_);
    }



    public string GetTimeStr()
    {
        DateTime messageTime;
        // A 10-digit value is taken as seconds and multiplied by 1000; any other length is used as
        // milliseconds before local formatting.
        if (this.time_.ToString().Length == 10)
        {
            messageTime = HTUtility.ToDataTime(this.time_*1000);
        }
        else
        {
            messageTime = HTUtility.ToDataTime(this.time_);
        }
        // The default pattern is year-month-day; the platform check switches it to day-month-year.
        string timeStr = messageTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
        if (GamePlatform.GetInstance().IsSytaLiaPlatform())
        {
            timeStr = messageTime.ToLocalTime().ToString("dd-MM-yyyy HH:mm");
        }
        return timeStr;
    }

    public string GetGpID()
    {
        return gpId_;
    }

    public long GetTime()
    {
        return time_;
    }

    public bool IsFriendType()
    {
        // These checks compare the raw stored type number, not the MsgType enum.
        return this.type_ == 4;
    }

    public bool IsSystemType()
    {
        return this.type_ == 0; 
    }

    public bool IsFriendRequest()
    {
        return this.type_ == 7;
    }

    public int CompareTo(FriendMsgInfo other)
    {
        // The reversed comparison sorts newest first, e.g. times 200 and 100 order as 200 then
        // 100.
        return other.GetTime().CompareTo(this.GetTime());
    }

    public bool Equals(FriendMsgInfo b)
    {
        // Equality is by id only, so List.Contains treats two messages with the same id as one
        // even when other fields differ.
        return this.GetID() == b.GetID();
    }

    public int GetNobility()
    {
        return nobility_;
    }

    public int GetProductId()
    {
        return productId_;
    }

    public RewardInfo GetReward()
    {
        return rewardInfo_;
    }

    public int GetMoney()
    {
        return money_;
    }

    public MoneyType GetMoneyType()
    {
        return moneyType_;
    }

    //本地序列化后的JSON格式
    public JsonValue ToJsonValue()
    {
        JsonValue json = JsonValue.Object();
        json.Add("id", id_);
        json.Add("fromName", name_);
        json.Add("fromGpId", gpId_);
        json.Add("time", time_);
        // Content is escaped for storage, and GetContent unescapes it for display.
        json.Add("msg", JsonUtility.EscapeJavascriptString(content_));
        json.Add("type", type_);
        json.Add("nobility", nobility_);
        json.Add("isLocal" , 1);

        if (productId_ != -1)
        {
            json.Add("driftingInfo", rewardJson_);
            json.Add("productId", productId_);
            json.Add("currency", money_);
            json.Add("currencyType", moneyType_);
        }
        return json;
    }
    public JsonValue SystemMsg()
    {
        JsonValue json = JsonValue.Object();
        // Fills this object as the system friend's greeting and returns it as a one-element array
        // for FriendManager.AddMsgs. The id is the current time times 10000 plus the last area id,
        // e.g. time 5 and area 3 give 50003. The greeting text goes only into the JSON; content_
        // is not set here.
        this.id_ = GameManager.GetInstance().GetCurrentTime() * 10000 + SessionManager.GetInstance().GetLastAreaId();
        this.name_ = LanguageManager.GetInstance().GetText("system_friend_name");
        this.gpId_ = GlobalConfigManager.SystemFriendGpId.ToString();
        this.time_ = GameManager.GetInstance().GetCurrentTime();
        this.type_ = 4;
        this.nobility_ = 14;
        json.Add("id", id_);
        json.Add("fromName", name_);
        json.Add("fromGpId", gpId_);
        json.Add("time", time_);
        json.Add("msg", LanguageManager.GetInstance().GetText("system_friend_default_msg"));
        json.Add("type", type_);
        json.Add("nobility", nobility_);
        json.Add("isLocal", 1);

        JsonValue jsonData = JsonValue.Array();
        jsonData.Add(json);

        return jsonData;
    }
}
