/*
 * Holds one tournament participant entry, filled from two JSON shapes: LoadPerson reads the
 * player's identity fields and LoadBase reads the match context. Both can be called on the same
 * object, and LoadPerson keeps the win flag set by LoadBase when its own reply has no isWin. Each
 * field is exposed through a read-write property.
 */
using System;
using MiniJson;

public class BudoItemInfo
{
    private long timeStamp_;
    private long logId_;
    private string gpId_;
    private string name_;
    private int lv_;
    private int iconID_;
    private int nobility_;
    private int rank_;
    private bool roleType_;
    private int cup_;
    private int stage_;
    private int group_;
    private bool isWinner_;
    private bool isReceive_;
    public void LoadPerson(MiniJson.JsonValue json)
    {
        gpId_ = json.Get("gpId").GetString();
        name_ = json.Get("name").GetString();
        // A level of 0 falls back to the lv key, so level 0 with lv 35 yields 35; a non-zero level
        // is used as is.
        lv_ = json.Get("level").GetInt() == 0 ? json.Get("lv").GetInt() : json.Get("level").GetInt();
        iconID_ = json.Get("icon").GetInt();
        rank_ = json.Get("rank").GetInt();
        nobility_ = json.Get("nobility").GetInt();
        isWinner_ = json.Get("isWin").IsNull() ? isWinner_ : (json.Get("isWin").GetInt() > 0);
    }
    public void LoadBase(MiniJson.JsonValue json)
    {
        timeStamp_ = json.Get("currentTime").GetLong();
        cup_ = json.Get("session").GetInt();
        // The stage is the BudoStage member named "Stage_" plus budoType, stored as its int;
        // Enum.Parse throws ArgumentException when no member has that name.
        stage_ = (int)Enum.Parse(typeof(BudoStage), "Stage_" + json.Get("budoType").GetString());
        group_ = json.Get("groupNum").GetInt();
        // isAttack and isWin are integers here, and any value above 0 counts as true.
        roleType_ = json.Get("isAttack").GetInt() > 0;
        isWinner_ = json.Get("isWin").GetInt() > 0;
        isReceive_ = json.Get("hasGetReward").GetBoolean();
        logId_ = json.Get("log").GetLong();
    }
    public long TimeStamp { get { return timeStamp_; } set { timeStamp_ = value; } }
    public long LogId { get { return logId_; } set { logId_ = value; } }
    public string GpId { get { return gpId_; } set { gpId_ = value; } }
    public string Name { get { return name_; } set { name_ = value; } }
    public int Level { get { return lv_; } set { lv_ = value; } }
    public int IconID { get { return iconID_; } set { iconID_ = value; } }
    public int Nobility { get { return nobility_; } set { nobility_ = value; } }
    public int Rank { get { return rank_; } set { rank_ = value; } }
    public bool RoleType { get { return roleType_; } set { roleType_ = value; } }
    public int Cup { get { return cup_; } set { cup_ = value; } }
    public int Stage { get { return stage_; } set { stage_ = value; } }
    public int Group { get { return group_; } set { group_ = value; } }
    public bool IsWinner { get { return isWinner_; } set { isWinner_ = value; } }
    public bool IsReceive { get { return isReceive_; } set { isReceive_ = value; } }
}
