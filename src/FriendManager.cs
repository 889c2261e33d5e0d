/*
 * Keeps the client-side friend state for the logged-in player: the friend list, inbox messages,
 * pending friend requests, a capped queue of social logs, a peep-mode target and a tribute count.
 * LoginPostInit restores messages, social logs and the friend list from per-user JSON files. Later
 * server data flows in through SaveJson, AddMsgs, AddFriend and AddSocialLogs. SaveJson rewrites
 * the friend-list file, AddMsgs can save messages, and AddSocialLogs saves logs when anything
 * changed. PostLoadScene sends two non-blocking socket commands whose replies only set flags and
 * recount tributes. All callers share the one instance returned by GetInstance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Access goes through GetInstance, which creates the instance on first call; Init and Clear reset
/// state on that instance rather than replacing it.
/// </summary>
public class FriendManager : RootManager
{
    /// <summary>
    /// FriendMsgController sends the same command number to load messages; here the reply only sets
    /// the new-request and new-message flags.
    /// </summary>
    private const short FRIEND_REQ_INFO_COMMAND = 22000;
    private const short TRIBUTE_INFO_COMMAND = 22906;

    /// <summary>
    /// Friend list read from the friend-list file; after SetData it holds system friends first,
    /// each group in FriendInfo sort order.
    /// </summary>
    private List<FriendInfo> data_ = new List<FriendInfo>();
    /// <summary>
    /// Inbox messages, kept newest first by AddMsgs and capped by GlobalConfigManager.MsgMaxCount
    /// when that is positive.
    /// </summary>
    private List<FriendMsgInfo> msgData_ = new List<FriendMsgInfo>();
    /// <summary>
    /// Pending friend requests from the latest reply; AddFriend replaces it wholesale and
    /// RemoveFriend clears the new-request flag once it empties.
    /// </summary>
    private List<FriendInfo> friendData_ = new List<FriendInfo>();
    private long socialLastTime_ = 0;
    /// <summary>
    /// Time of the newest message seen; sent as lastTime with FRIEND_REQ_INFO_COMMAND and saved
    /// with the messages.
    /// </summary>
    private long lastTime_ = 0;
    /// <summary>
    /// Non-null exactly while a friend's data is being viewed; IsFriendPeepMode, IsFriend,
    /// IsSystemFriend and the id getters all test it.
    /// </summary>
    private FriendPlayerInfo friendPlayerInfo_;
    private bool isLoadFriendData_;
    private bool hasNewMsg_;
    private bool hasNewRequest_;
    /// <summary>
    /// The oldest entry sits at the front, so Dequeue in AddSocialLogs drops the oldest once the
    /// cap is passed.
    /// </summary>
    private Queue<FriendSocialLog> socialLogData_ = new Queue<FriendSocialLog>();
    private static string CONFIG_ROOT = "root";
    private static string CONFIG_TIMESTAMP = "timestamp";
    private static string SAVE_FILE_FORMAT = "FriendMsgData{0}";
    private static string SOCIAL_LOG_FILE_FORMAT = "FriendSocial{0}";
    private static string CONFIG_FRIENDS = "friends";
    private static string FRIEND_LIST_FILE_FORMAT = "FriendList";
    /// <summary>
    /// MD5 of the friends array last read by SetData; SaveJsonByData writes it back as the file's
    /// sign.
    /// </summary>
    private string sign_ = string.Empty;
    private string fbId_ = string.Empty;
    private int newTributeCount_;
    private JsonValue recommendFriendJsonData_;
    public JsonValue RecommendData
    {
        get { return recommendFriendJsonData_; }
        set { recommendFriendJsonData_ = value; }
    }

    private static FriendManager instance;
    public static FriendManager GetInstance()
    {
        if (instance == null)
        {
            instance = new FriendManager();
        }

        return instance;
    }

    public override void Init()
    {
        // Resets only the three flags; lists, timestamps and the peep target are left as they are,
        // unlike Clear.
        isLoadFriendData_ = false;
        hasNewRequest_ = false;
        hasNewMsg_ = false;
    }

    public void LoginPostInit()
    {
        // A non-empty inbox means this already ran; the error is logged but loading continues, and
        // AddMsgs skips messages whose id is already held.
        if (msgData_.Count != 0)
        {
            BJDebug.LogError("[FriendManager] Don't invoke this method again");
        }
        JsonValue jsonData = null;
        // Any exception while reading the message file is swallowed, leaving jsonData null so no
        // stored messages are restored.
        try
        {
            jsonData = HTUtility.ReadJsonFromFile(string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        }
        catch (Exception)
        {

        }
        
        if(jsonData!=null)
        {
            lastTime_ = jsonData.Get(CONFIG_TIMESTAMP).GetLong();
            // isSave is false so the file just read is not written straight back.
            AddMsgs(jsonData.Get(CONFIG_ROOT),false);
        }
        socialLogData_.Clear();
        JsonValue socialJsonData = HTUtility.ReadJsonFromFile(string.Format(SOCIAL_LOG_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        if (socialJsonData != null)
        {
            socialLastTime_ = socialJsonData.Get(CONFIG_TIMESTAMP).GetLong();
            JsonValue socialData = socialJsonData.Get(CONFIG_ROOT);
            if (!socialData.IsNull())
            {
                // Entries are enqueued in file order, which is the queue order SaveSocialLogData
                // wrote, so oldest-first order survives a restart.
                for (int i = 0; i < socialData.GetLength(); ++i)
                {
                    FriendSocialLog data = new FriendSocialLog();
                    data.Load(socialData.Get(i));
                    socialLogData_.Enqueue(data);
                }
            }
           
        }
  
        
        // Loads the friend list last; this also marks friend data as loaded even when the file is
        // missing.
        SetData();
    }

    public void SaveMsgData()
    {
        // Written as {root: [messages], timestamp: lastTime_} under FriendMsgData followed by the
        // user id, e.g. FriendMsgData42 for user 42; LoginPostInit reads the same shape.
        JsonValue jsonData = JsonValue.Object();
        JsonValue rootJsonData = JsonValue.Array();
        foreach(FriendMsgInfo msgInfo in msgData_)
        {
            rootJsonData.Add(msgInfo.ToJsonValue());
        }
        jsonData.Add(CONFIG_ROOT, rootJsonData);
        jsonData.Add(CONFIG_TIMESTAMP, lastTime_);
        HTUtility.WriteJsonToFile(jsonData, string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
    }
    public void SaveSocialLogData()
    {
        // Same shape as the message file, with socialLastTime_ as the timestamp and entries taken
        // front to back from the queue.
        JsonValue jsonData = JsonValue.Object();
        JsonValue rootJsonData = JsonValue.Array();
        foreach (FriendSocialLog socialLog in socialLogData_)
        {
            rootJsonData.Add(socialLog.Save());
        }
        jsonData.Add(CONFIG_ROOT, rootJsonData);
        jsonData.Add(CONFIG_TIMESTAMP, socialLastTime_);
        HTUtility.WriteJsonToFile(jsonData, string.Format(SOCIAL_LOG_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
    }

    public override void Clear()
    {
        // Empties all four collections and resets both timestamps and the three flags; sign_,
        // fbId_, the tribute count, the recommend data and the peep target keep their values.
        this.data_.Clear();
        this.msgData_.Clear();
        friendData_.Clear();
        socialLogData_.Clear();
        {
            socialLastTime_ = 0;
            lastTime_ = 0;
            isLoadFriendData_ = false;
            hasNewRequest_ = false;
            hasNewMsg_ = false;
        }
    }

    public void SetData()
    {
        // Set before the read, so IsLoadFriendData reports true even when no friend-list file
        // exists and data_ keeps its previous contents.
        isLoadFriendData_ = true;
        JsonValue jsonData = HTUtility.ReadJsonFromFile(GetFriendListPath());

        if (jsonData == null)
        {
            return;
        }

        jsonData = jsonData.Get(CONFIG_FRIENDS);

        // The sign is the MD5 of the friends array as read back from the file, not the sign value
        // the server sent to SaveJson.
        SetSign(HandleMD5(jsonData));
        data_.Clear();
        for (int i = 0, count = jsonData.GetLength(); i < count; ++i)
        {
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.Init(jsonData.Get(i));
            data_.Add(friendInfo);
        }

        // Sorted by FriendInfo's own ordering, then ResetSortData moves system friends to the
        // front.
        this.data_.Sort();
        ResetSortData();
    }

    public void SaveJson(JsonValue jsonData)
    {
        string sign = jsonData.Get("sign").GetString();           
        JsonValue data = jsonData.Get(CONFIG_FRIENDS);

        JsonValue sendJson = new JsonValue();

        JsonValue saveData = JsonValue.Array();
        // Each friend goes through FriendInfo Init and Save, so the file holds FriendInfo's saved
        // form rather than the raw server entries.
        for (int i = 0; i < data.GetLength(); ++i)
        {
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.Init(data.Get(i));

            saveData.Add(friendInfo.Save());

        }

        // With no friends the friends key is left out of the file.
        if (saveData.GetLength() > 0)
        {
            sendJson.Add(CONFIG_FRIENDS, saveData);
        }
        sendJson.Add("sign", sign);

        HTUtility.WriteJsonToFile(sendJson, GetFriendListPath());
        // Re-reads the file just written so data_, its order and sign_ all come from the stored
        // form.
        SetData();
    }


    public void SaveJsonByData()
    {
        // Writes data_ in its current order with the existing sign_; unlike SaveJson it neither
        // reloads nor recomputes the sign.
        JsonValue sendJson = new JsonValue();

        JsonValue saveData = JsonValue.Array();
        foreach (FriendInfo friendInfo  in data_)
        {
            saveData.Add(friendInfo.Save());
        }

        if (saveData.GetLength() > 0)
        {
            sendJson.Add(CONFIG_FRIENDS, saveData);
        }
        sendJson.Add("sign", GetSign());

        HTUtility.WriteJsonToFile(sendJson, GetFriendListPath());

    }
    private string HandleMD5(JsonValue json)
    {
        // The hash depends on the exact serialized text, so any change in FriendInfo's saved form
        // changes the sign.
        string str = MiniJson.JsonUtility.ToString(json);
        str = Md5Sum.Encode(str);
        Debug.Log("str MD5 is---------------" + str);

        return str;
    }
    private string GetFriendListPath()
    {
        // Joined with an underscore, e.g. FriendList_42 for user 42, unlike the message and
        // social-log names, which append the id directly.
        return FRIEND_LIST_FILE_FORMAT + "_" + PlayerInfo.GetInstance().GetUserId();
    }

    public List<FriendInfo> GetData()
    {
        // Returns the live list; ResetSortData replaces data_ with a new list, so a reference
        // taken before SetData misses later loads.
        return data_;
    }

    public void Remove(FriendInfo friend)
    {
        // Only memory changes here; nothing is written to the friend-list file.
        this.data_.Remove(friend);
    }

    public void Add(FriendInfo friend)
    {
        this.data_.Add(friend);
    }

    public void AddMsgs(JsonValue jsonData,bool isSave)
    {
        if (jsonData.IsNull())
        {
            return;
        }
        for (int i = 0, count = jsonData.GetLength(); i < count; ++i)
        {
            FriendMsgInfo msgInfo = new FriendMsgInfo();
            msgInfo.Init(jsonData.Get(i));
            // Contains compares by message id through FriendMsgInfo's IEquatable implementation,
            // so a message already held, from the file or an earlier reply, is skipped.
            if (msgData_.Contains(msgInfo))
            {
                continue;
            }

            // New messages go to the front, and when the count then exceeds a positive MsgMaxCount
            // the tail is dropped. For example, with a cap of 3 and three held messages, the
            // fourth insert removes the last element, which after the previous sort is the oldest
            // one.
            this.msgData_.Insert(0, msgInfo);
            if (msgData_.Count > GlobalConfigManager.MsgMaxCount && GlobalConfigManager.MsgMaxCount > 0)
            {
                this.msgData_.RemoveAt(msgData_.Count - 1);
            }
        }

        // CompareTo orders by descending time, so index 0 is the newest and lastTime_ only moves
        // forward.
        this.msgData_.Sort();
        if (msgData_.Count > 0 && this.lastTime_ < msgData_[0].GetTime())
        {
            this.lastTime_ = msgData_[0].GetTime();
        }

        if (isSave)
        {
            SaveMsgData();
        }
        
    }

    public void AddFriend(JsonValue jsonData)
    {
        // A null reply clears the new-request flag but leaves friendData_ as it was.
        if (jsonData.IsNull())
        {
            SetHasNewRequest(false);
            return;
        }
        
        friendData_.Clear();

        for (int i = 0, count = jsonData.GetLength(); i < count; ++i)
        {
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.Init(jsonData.Get(i));
            friendData_.Insert(0, friendInfo);
        }
        friendData_.Sort();

        // An empty array clears the list but leaves the flag unchanged.
        if (friendData_.Count > 0)
        {
            SetHasNewRequest(true);
        }
    }

    /// <summary>
    /// Merges a server batch of social logs into the capped queue and returns true, after saving,
    /// when at least one entry was added.
    /// </summary>
    public bool AddSocialLogs(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return false;
        }
        bool anyChange = false;
        Dictionary<string, FriendSocialLog> map = new Dictionary<string, FriendSocialLog>();
        long currentTime = GameManager.GetInstance().GetCurrentTime();
        // Walks the array from its last element to its first, so the queue receives entries in
        // reverse array order.
        for (int i = jsonData.GetLength() - 1; i >= 0; --i)
        {
            FriendSocialLog data = new FriendSocialLog();
            data.Load(jsonData.Get(i));
            // Steal logs merge per friend only within a window of 100 around an anchor that starts
            // at the current time. For example, with the clock at 1000, steals from one friend at
            // 990 and 985 become one log carrying both coin amounts. A log at 850 is 150 away, so
            // it clears the map and becomes the new anchor.
            if (Math.Abs(currentTime - data.GetCreateAt()) > 100)
            {
                map.Clear();
                currentTime = data.GetCreateAt();
            }
            if (data.GetLogType() == FriendSocialLogType.steal)
            {
                if (map.ContainsKey(data.GetFriendId()))
                {
                    // The matching log was already enqueued, so adding coins to it changes the
                    // queued entry, and this log is not enqueued itself.
                    map[data.GetFriendId()].AddCoin(data.GetCoin());
                    continue;
                }
                else
                {
                    map[data.GetFriendId()] = data;
                }
            }

            socialLogData_.Enqueue(data);
            anyChange = true;
            // Capped at GlobalConfigManager.LimiFriendSociallogsCount by dropping the front entry.
            if (socialLogData_.Count > GlobalConfigManager.LimiFriendSociallogsCount)
            {
                socialLogData_.Dequeue();
            }
        }
        if (anyChange)
        {
            // socialLastTime_ is the local clock at merge time, not the newest log's creation
            // time.
            socialLastTime_ = GameManager.GetInstance().GetCurrentTime();
            SaveSocialLogData();
            return true;
        }

        return false;
    }

    public FriendHeadRobInfo GetFriendHeadRobInfo()
    {
        // Valid only in peep mode; with friendPlayerInfo_ null this call throws a
        // NullReferenceException.
        return friendPlayerInfo_.GetFriendHeadRobInfo();
    }

    public FriendSocialLog[] GetFriendSocialLogs()
    {
        // Returns a copy in queue order, oldest first, so callers cannot change the queue through
        // it.
        FriendSocialLog[] logArray = new FriendSocialLog[socialLogData_.Count];
        socialLogData_.CopyTo(logArray, 0);
        return logArray;
    }

    public long GetSocialLastTime()
    {
        return socialLastTime_;
    }

    public List<FriendMsgInfo> GetMsgData()
    {
        return msgData_;
    }

    public void RemoveMsg(FriendMsgInfo msg)
    {
        this.msgData_.Remove(msg);
    }

    public List<FriendInfo> GetFriendData()
    {
        return friendData_;
    }

    public void RemoveFriend(FriendInfo friend)
    {
        friendData_.Remove(friend);
        if (friendData_.Count == 0)
        {
            SetHasNewRequest(false);
        }
    }

    public long GetLastTime()
    {
        return lastTime_;
    }

    //peep mode functions

    public void FetchFriendData(string friendId)
    {
        // The field is replaced before the fetch, so IsFriendPeepMode is true from this call on,
        // whatever the helper then does; SetNullFriendPlayerInfo ends peep mode.
        friendPlayerInfo_ = new FriendPlayerInfo();
        FriendInfoFetchHelper fetchHelper = new FriendInfoFetchHelper(friendPlayerInfo_, friendId);
        fetchHelper.FetchFriendData();
    }

    public bool IsFriendPeepMode()
    {
        return friendPlayerInfo_ != null;
    }

    public FriendPlayerInfo GetFriendPlayerInfo()
    {
        return friendPlayerInfo_;
    }

    public void SetNullFriendPlayerInfo()
    {
        friendPlayerInfo_ = null;
    }

    public void OnReturnPlayMode()
    {
        GameManager.GetInstance().SceneToShipOutSide();
    }

    public string GetFriendSocialId()
    {
        if (friendPlayerInfo_ == null)
        {
            return string.Empty;
        }
        return friendPlayerInfo_.GetUserId();
    }

    public string GetFriendFacebookId()
    {
        if (friendPlayerInfo_ == null)
        {
            return string.Empty;
        }
        return friendPlayerInfo_.GetFriendFBID();
    }

    public int GetIndex(string friendId)
    {
        // Linear search by GpID; returns the position in data_ or -1, and the position shifts
        // whenever SetData reorders the list.
        int index = 0;
        foreach (FriendInfo info in data_)
        {
            if (info.GetGpID() == friendId)
            {
                return index;
            }
            ++index;
        }
        return -1;
    }

    public FriendInfo GetFriendInfo(string friendId)
    {
        foreach (FriendInfo info in data_)
        {
            if (info.GetGpID() == friendId)
            {
                return info;
            }
        }

        return null;
    }

    public string GetFriendInfoId(int index)
    {
        // No range check; an index outside the list throws ArgumentOutOfRangeException.
        return data_[index].GetGpID();
    }

    public int GetFriendsCount()
    {
        return data_.Count;
    }

    public bool IsLoadFriendData()
    {
        return isLoadFriendData_;
    }
    public bool IsFriend()
    {
        if (friendPlayerInfo_ == null)
        {
            return false;
        }
        return GetIndex(friendPlayerInfo_.GetUserId()) != -1;
    }

    public bool HasNewMsg()
    {
        return hasNewMsg_;
    }

    public bool HasNewRequest()
    {
        return hasNewRequest_;
    }

    public void SetHasNewMsg(bool val)
    {
        hasNewMsg_ = val;
    }

    public void SetHasNewRequest(bool val)
    {
        hasNewRequest_ = val;
    }

    public void PostLoadScene()
    {
        // Both commands are non-blocking and skip global handling; their replies only update flags
        // and the tribute count.
        RequestNewRequest();
        RequestTributeInfo();
    }

    private void RequestNewRequest()
    {
        SocketNetCommand command = new SocketNetCommand(FRIEND_REQ_INFO_COMMAND, RequestNewRequestSuccess);
        command.AddField("lastTime", this.GetLastTime());
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command);
    }

    private void RequestNewRequestSuccess(JsonValue jsonData)
    {
        JsonValue reqJsonData = jsonData.Get("friends");
        // A missing or empty friends array clears the flag and any entry sets it; the requests
        // themselves are not stored here.
        if (reqJsonData.IsNull() || reqJsonData.GetLength() <= 0)
        {
            SetHasNewRequest(false);
        }
        else
        {
            SetHasNewRequest(true);
        }

        JsonValue msgJsonData = jsonData.Get("msgList");
        if (msgJsonData.IsNull() || msgJsonData.GetLength() <= 0)
        {
            SetHasNewMsg(false);
        }
        else
        {
            SetHasNewMsg(true);
        }
    }

    private void RequestTributeInfo()
    {
        SocketNetCommand command = new SocketNetCommand(TRIBUTE_INFO_COMMAND, RequestTributeInfoSuccess);
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command);
    }

    private void RequestTributeInfoSuccess(JsonValue jsonData)
    {
        // Recounted from zero on each reply: for example, three entries of which two report
        // IsHelped give a count of 2, after which RedTipManager reloads.
        newTributeCount_ = 0;
        JsonValue reqJsonData = jsonData.Get("data");
        if (!reqJsonData.IsNull() && reqJsonData.GetLength() > 0)
        {
            for(int i = 0; i < reqJsonData.GetLength(); ++i)
            {
                TributeInfo tributeInfo = new TributeInfo();
                tributeInfo.Init(reqJsonData.Get(i));
                if (tributeInfo.IsHelped())
                {
                    newTributeCount_ ++;
                }
            }
        }
        RedTipManager.GetInstance().Load();
    }

    public void SetTributeCount(int newTributeCount)
    {
        newTributeCount_ = newTributeCount;
        RedTipManager.GetInstance().ResetFriendRed();
    }

    public int GetTributeCount()
    {
        return newTributeCount_;
    }

    public void DecTributeCount()
    {
        newTributeCount_ --;
        RedTipManager.GetInstance().ResetFriendRed();
    }

    public void SetSign(string sign)
    {
        sign_ = sign;
    }

    public string GetSign()
    {
        return sign_;
    }

    public void SetIsSendedPPByID(string gpid, bool state)
    {
        // Every entry with that GpID is updated, then the whole list is rewritten with the current
        // sign_.
        foreach(FriendInfo info in data_)
        {
            if (info.GetGpID() == gpid)
            {
                info.SetIsSendedPP(state);
            }
        }
        this.SaveJsonByData();
    }

    public List<FriendInfo> GetCanHelpFriends()
    {
        List<FriendInfo> list = new List<FriendInfo>();
        foreach(FriendInfo info in data_)
        {
            if (info.GetCanHelpFriend())
            {
                list.Add(info);
            }
        }

        return list;
    }

    public bool IsSystemFriend()
    {
        if (friendPlayerInfo_ == null)
        {
            return false;
        }
        return friendPlayerInfo_.GetUserId() == GlobalConfigManager.SystemFriendGpId.ToString();
    }

    private void ResetSortData()
    {
        // Two passes build a new list: system friends first, then the rest, each keeping the order
        // from Sort; e.g. [A, S1, B, S2] becomes [S1, S2, A, B].
        List<FriendInfo> listCopy = new List<FriendInfo>();
        foreach (FriendInfo info in data_)
        {
            if (info.GetIsSysFriend())
            {                
                listCopy.Add(info);
            }
        }
        foreach(FriendInfo info in data_)
        {
            if (!info.GetIsSysFriend())
            {
                listCopy.Add(info);
            }
        }
        data_ = listCopy;
    }

    public void SetFBId(string id)
    {
        fbId_ = id;
    }

    public string GetFBId()
    {
        return fbId_;
    }
}
