/// <summary>
/// Base for network commands. It holds a command code and a JSON object of request fields, which
/// callers fill with AddField or replace whole with SetField, and it groups protocol code aliases
/// and society occupation status codes.
/// </summary>
public class NetCommand {
    protected short code_;
    /// <summary>
    /// Starts as an empty JSON value; SetField replaces it, so fields added before that call are
    /// dropped.
    /// </summary>
    protected MiniJson.JsonValue fieldMap_ = new MiniJson.JsonValue();

    public void SetField(MiniJson.JsonValue fields) {
        fieldMap_ = fields;
    }

    public void AddField(string key, int value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, long value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, string value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, MiniJson.JsonValue value) {
        fieldMap_.Add(key, value);
    }

    public void AddField<T>(string key, T value) {
        object v = value;
        // Generic values that box to int use the int overload; everything else, longs included, is
        // stored as its string form, so 5L becomes "5".
        if (v is int) AddField(key, (int)v); else AddField(key, System.Convert.ToString(v));
    }

    /// <summary>
    /// Aliases of NetProtocol codes for single features, usable wherever a short command code is
    /// expected.
    /// </summary>
    public const short ArmamentMoveStep = NetProtocol.ON_ARMAMENT_MOVE_STEP;
    public const short CommodityExchange = NetProtocol.ON_BUY_KNAPSACK;
    public const short HalloweenMaking = NetProtocol.ON_MAKE_PUMPKIN;
    public const short HalloweenGetReward = NetProtocol.ON_GET_PET_BY_PUMPKIN;
    public const short HalloweenMakeTree = NetProtocol.ON_MAKE_CHRISTMAS_TREE;

    /// <summary>Society occupation (SocietyOccupyPanel) commands.</summary>
    public static class CODE_PROCESS {
        public const short SOCIETY_OCCUPY_POLL_FIRST = NetProtocol.ON_SOCIETY_OCCUPY_BUILD;
        public const short SOCEITY_OCCUPY_POLL = NetProtocol.ON_SOCIETY_OCCUPY_POLLING;
        public const short SOCEITY_OCCUPY_FIGHT = NetProtocol.ON_SOCIETY_OCCUPY_FIGHT;
        public const short SOCIETY_OCCUPY_EXIT = NetProtocol.ON_SOCIETY_OCCUPY_QUIT_ROOM;
        public const short SOCEITY_OCCUPY_GIVEUP = NetProtocol.ON_SOCIETY_OCCUPY_QUIT;
        public const short SOCEITY_OCCUPY_SPEEDUP = NetProtocol.ON_SOCIETY_OCCUPY_SPEED_UP;
    }

    /// <summary>Status codes (sc) of the society occupation commands.</summary>
    public static class STATUS {
        public const int SOCIETY_OCCUPY_NOT_JOINED = 3020;
        public const int SOCIETY_OCCUPIED = 3021;
        public const int SOCIETY_OCCUPY_IN_FREEZE = 3022;
        public const int SOCIETY_OCCUPY_LORD_CHANGED = 3023;
        public const int SOCIETY_OCCUPY_IS_FULLYOCCUPY = 3024;
        public const int SOCIETY_OCCUPY_ROOM_REMOVED_1 = 3025;
        public const int SOCIETY_OCCUPY_ROOM_REMOVED_2 = 3027;
    }

    public short GetCommandCode() {
        // code_ is never assigned in this class, so it stays 0 unless a derived class sets it.
        return code_;
    }
}
