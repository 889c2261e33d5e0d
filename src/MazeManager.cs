/*
 * Runs the maze mode's client state and its exchange with the game server. A single instance
 * registers itself in Awake, and Init loads the level, maze and drop tables from JSON config into
 * dictionaries keyed by ID. Each Send…Msg method sends a socket command with a success and a
 * failure callback. The success callbacks record what the reply carries (counters, box IDs, reward
 * tallies), pass currency to NetUtility and broadcast an event named after the protocol so screens
 * can react. CurMazeID and CurSailorID tie the calls together: starting a game sets the maze, and
 * the end and sweep handlers credit experience to the sailor stored in Sailors under CurSailorID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using MiniJson;

public class MazeManager : MonoBehaviour
{
    /// <summary>
    /// Cell codes used in the level grids. MazeMapInfo treats every code except Wall as walkable.
    /// </summary>
    public enum MapType
    {
        Wall = 1,
        Box = 3,
        Start = 4,
        End = 5,
        Nav = 6,
    }

    private const string ConfigPath = "GameConfigMazeLevel";
    private const string ConfigPath2 = "GameConfigMaze";
    private const string ConfigPath3 = "GameConfigMazeReward";

    private Dictionary<int, MazeLevelConfig> mazeLevelConfigInfo = new Dictionary<int, MazeLevelConfig>();
    public Dictionary<int, MazeLevelConfig> MazeLevelConfigInfo
    {
        get { return mazeLevelConfigInfo; }
    }

    private Dictionary<int, MazeConfig> mazeConfigInfo = new Dictionary<int, MazeConfig>();
    public Dictionary<int, MazeConfig> MazeConfigInfo
    {
        get { return mazeConfigInfo; }
    }

    private MazeConfig curConfig;
    public MazeConfig CurConfig
    {
        get
        {
            // Looks up the entry for CurMazeID on every read, so it follows changes to the ID.
            // While CurMazeID is -1 or not a loaded key, the Dictionary indexer throws
            // KeyNotFoundException.
            curConfig = mazeConfigInfo[CurMazeID];
            return curConfig;
        }
    }


    private Dictionary<int, DropConfig> dropMap_ = new Dictionary<int, DropConfig>();
    public Dictionary<int, DropConfig> DropMap
    {
        get { return dropMap_; }
    }

    private bool isGameOver;
    public bool IsGameOver
    {
        get { return isGameOver; }
        set { isGameOver = value; }
    }

    private bool isGamePaused;
    public bool IsGamePaused
    {
        get { return isGamePaused; }
        set { isGamePaused = value; }
    }

    private bool isPass;
    public bool IsPass
    {
        get { return isPass; }
        set { isPass = value; }

    }

    private Dictionary<long, SailorInfo> sailors = new Dictionary<long, SailorInfo>();
    public Dictionary<long, SailorInfo> Sailors
    {
        get { return sailors; }
    }

    public long CurSailorID { get; set; } //当前使用的船员ID
    public int CurMazeID { get; set; } //当前的迷宫ID
    public int AvailCount { get; set; }
    public int HasBuyCount { get; set; }
    public int AvailBuyCount { get; set; }

    public int tickTime { get; set; }
    public int totalCoin { get; set; }
    public int totalExp { get; set; }
    public int totalMat { get; set; }

    //宝箱数
    private List<string> treasureIds = new List<string>();
    public List<string> TreasureIds
    {
        get { return treasureIds; }
        set { treasureIds = value; }

    }

    /// <summary>
    /// Grid cells (row, column) of boxes already opened in this run. The map builder leaves out
    /// boxes at these cells when Doc.IsEmpty is 0.
    /// </summary>
    public List<MazeInt2> usedPos = new List<MazeInt2>();

    private static MazeManager instance;
    public static MazeManager Instance
    {
        get { return instance; }
    }

    private Dictionary<KnapsackType, int> TreasureData_ = new Dictionary<KnapsackType, int>();
    public Dictionary<KnapsackType, int> TreasureData
    {
        get { return TreasureData_; }
        set { TreasureData_ = value; }
    }

    public MazeDoc Doc
    {
        get;
        set;
    }

    void Awake()
    {
        // -1 marks that no sailor or maze is chosen. OnStartGameFail restores the same values.
        instance = this;
        CurSailorID = -1;
        CurMazeID = -1;
    }

    public void Init()
    {
        InitConfig();
    }

    public void Load()
    {
    }

    public void Clear()
    {
        // Only the config tables are emptied. Sailors, counters and the run's box and reward data
        // are kept.
        mazeConfigInfo.Clear();
        mazeLevelConfigInfo.Clear();
        dropMap_.Clear();
    }

    public void InitConfig()
    {
        LoadMazeConfig();
    }

    public Dictionary<long, SailorInfo> LoadSailors()
    {
        // Rebuilds the ID lookup from the current ship's sailor list, then sorts that list by
        // star, highest first. Dictionary.Add throws if two sailors share an ID. The returned
        // dictionary is the one the end-of-game handlers index with CurSailorID.
        List<SailorInfo> sailorInfoList = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
        sailors.Clear();
        foreach (SailorInfo info in sailorInfoList) 
            sailors.Add(info.GetID(), info);

        List<SailorInfo> arrList = sailorInfoList;
        arrList.Sort(new SailorStarComparer());
        return sailors;
    }

    public void LoadMazeConfig()
    {
        JsonValue root = HTUtility.LoadJsonConfig(ConfigPath);
        root = root.Get("root");
        mazeLevelConfigInfo.Clear();

        for (int i = 0; i < root.GetLength(); i++)
        {
            MazeLevelConfig config = new MazeLevelConfig();
            config.Init(root.Get(i));
            // Levels are keyed by their level string parsed as an integer. A non-numeric level
            // throws FormatException, and a repeated number keeps the later entry.
            mazeLevelConfigInfo[int.Parse(config.level)] = config;
        }

        root = HTUtility.LoadJsonConfig(ConfigPath2);
        // A missing maze or drop table ends loading early. The dictionaries are cleared only after
        // this check, so a missing file leaves their earlier contents in place, and a missing maze
        // table also skips the drop table.
        if (root == null || root.IsNull())
            return;
        root = root.Get("root");
        mazeConfigInfo.Clear();

        for (int i = 0; i < root.GetLength(); i++)
        {
            MazeConfig config = new MazeConfig(root.Get(i));
            mazeConfigInfo[config.ID] = config;
        }

        root = HTUtility.LoadJsonConfig(ConfigPath3);
        if (root == null || root.IsNull())
            return;
        root = root.Get("root");
        DropMap.Clear();
        for (int i = 0; i < root.GetLength(); i++)
        {
            DropConfig config = new DropConfig(root.Get(i));
            DropMap[config.ID] = config;
        }
    }

    public void SendStartGameMsg(int mazeId)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_START_MAZE_GAME, 
            new CSharpCallbackFun(OnStartGameSuccess), new CSharpCallbackFun(OnStartGameFail));
        command.AddField("mazeId", mazeId);
        // Set before sending, so CurConfig already points at this maze while the reply is pending.
        // The failure handler resets it to -1.
        CurMazeID = mazeId;
        SocketManager.GetInstance().Send(command);
    }

    void OnStartGameSuccess(JsonValue jsonData)
    {
        JsonValue treasureIdsJson = jsonData.Get("treasureIds");
        // Box IDs, opened boxes, tallied rewards and the end flags are reset only on a successful
        // start, so a failed start keeps the previous run's data.
        treasureIds.Clear();
        usedPos.Clear();
        TreasureData.Clear();
        IsGameOver = IsPass = IsGamePaused = false;
        // treasureIds may be absent from the reply, in which case the run starts with no box IDs.
        if (!treasureIdsJson.IsNull())
        {
            for (int i = 0; i < treasureIdsJson.GetLength(); i++)
            {
                BJDebug.Log(treasureIdsJson.Get(i).GetString());
                treasureIds.Add(treasureIdsJson.Get(i).GetString());
            }
        }

        AvailCount = jsonData.Get("availCount").GetInt();
        PlayerInfo.GetInstance().SetFreeMazeTime(jsonData.Get("freeMazeTimes").GetInt());

        NetUtility.ProcessCurrency(jsonData, true);
        EventNotificationCenter.GetInstance().Broadcast((NetProtocol.ON_START_MAZE_GAME).ToString());
    }

    void OnStartGameFail(JsonValue jsonData)
    {
        CurSailorID = -1;
        CurMazeID = -1;
    }

    public void SendOpenMazeBoxMsg(string treasureId)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_OPEN_MAZE_BOX,
            new CSharpCallbackFun(OnOpenMazeBoxSuccess), new CSharpCallbackFun(OnOpenMazeBoxFail));
        command.AddField("treasureId", treasureId);
        SocketManager.GetInstance().Send(command);
    }

    void OnOpenMazeBoxSuccess(JsonValue jsonData)
    {
        // A reply with addCoin is counted only as coins, and its rewardInfo is not read. Otherwise
        // each rewardInfo entry is added to the tally for its type. Example: a Coin tally of 50
        // and an addCoin of 30 leave 80.
        if (!jsonData.Get("addCoin").IsNull())
        {
            int num = jsonData.Get("addCoin").GetInt();
            if (TreasureData.ContainsKey(KnapsackType.Coin))
                num += TreasureData[KnapsackType.Coin];
            // Remove then Add stores the summed value whether or not the key existed.
            TreasureData.Remove(KnapsackType.Coin);
            TreasureData.Add(KnapsackType.Coin, num);
        }
        else
        {
            JsonValue rewardJson = jsonData.Get("rewardInfo");
            if (!rewardJson.IsNull())
            {
                for (int i = 0; i < rewardJson.GetLength(); i++)
                {
                    int num = rewardJson.Get(i).Get("num").GetInt();
                    KnapsackType type = (KnapsackType)rewardJson.Get(i).Get("type").GetInt();
                    if (TreasureData.ContainsKey(type))
                        num += TreasureData[type];
                    TreasureData.Remove(type);
                    TreasureData.Add(type, num);
                }
            }
        }

        NetUtility.ProcessCurrency(jsonData, true);
        EventNotificationCenter.GetInstance().Broadcast<JsonValue>((NetProtocol.ON_OPEN_MAZE_BOX).ToString(), jsonData);
    }

    void OnOpenMazeBoxFail(JsonValue jsonData)
    {
        
    }

    public void SendEndGameMsg()
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_END_MAZE_GAME, 
            new CSharpCallbackFun(OnEndGameSuccess), new CSharpCallbackFun(OnEndGameFail));
        // Both IDs come from the current run, so SendStartGameMsg and a sailor choice have to come
        // first.
        command.AddField("mazeId", CurMazeID);
        command.AddField("sailorId", CurSailorID);
        SocketManager.GetInstance().Send(command);
    }

    void OnEndGameSuccess(JsonValue jsonData)
    {
        // A null reply is broadcast with a null RewardInfo payload, a normal one with the
        // JsonValue payload, both under the same event name.
        if (jsonData.IsNull())
        {
            EventNotificationCenter.GetInstance().Broadcast<RewardInfo>((NetProtocol.ON_END_MAZE_GAME).ToString(), null);
            return;
        }
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.Init(jsonData);
        NetUtility.ProcessCurrency(jsonData, true);
        // Sailors has to hold CurSailorID already (see LoadSailors), or the indexer throws
        // KeyNotFoundException.
        Sailors[CurSailorID].AddExp(jsonData.Get("addSailorExp").GetInt());
        EventNotificationCenter.GetInstance().Broadcast<JsonValue>((NetProtocol.ON_END_MAZE_GAME).ToString(), jsonData);
    }

    void OnEndGameFail(JsonValue jsonData)
    {
    }

    public void SetSweepEndMsg(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            EventNotificationCenter.GetInstance().Broadcast<RewardInfo>((NetProtocol.ON_END_MAZE_GAME).ToString(), null);
            return;
        }
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.Init(jsonData);
        NetUtility.ProcessCurrency(jsonData, true);
        // Beyond what OnEndGameSuccess does, this also credits addCoin straight to the player.
        PlayerInfo.GetInstance().AddCoin(jsonData.Get("addCoin").GetInt());
        Sailors[CurSailorID].AddExp(jsonData.Get("addSailorExp").GetInt());
        EventNotificationCenter.GetInstance().Broadcast<JsonValue>((NetProtocol.ON_END_MAZE_GAME).ToString(), jsonData);
    }
    /// <summary>
    /// Remembers the item type of the last request so the success handler can broadcast it. A
    /// second send before the reply overwrites it, and success resets it to 0.
    /// </summary>
    int curType = 0;
    public void SendUseMazeItemMsg(int type)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_USE_MAZE_ITEM,
            new CSharpCallbackFun(OnUseMazeItemSuccess), new CSharpCallbackFun(OnUseMazeItemFail));
        command.AddField("type", type);
        curType = type;
        SocketManager.GetInstance().Send(command);
    }

    void OnUseMazeItemSuccess(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return;
        }

        NetUtility.ProcessCurrency(jsonData, true);
        EventNotificationCenter.GetInstance().Broadcast<int>((NetProtocol.ON_USE_MAZE_ITEM).ToString(), curType);
        curType = 0;
    }

    void OnUseMazeItemFail(JsonValue jsonData)
    {

    }

    public void SendFetchMazeInfoMsg()
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FETCH_MAZE_INFO,
            new CSharpCallbackFun(OnFetchMazeInfoSuccess), new CSharpCallbackFun(OnFetchMazeInfoFail));
        SocketManager.GetInstance().Send(command);
    }
    void OnFetchMazeInfoSuccess(JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return;
        }

        // The broadcast carries no payload, so listeners read these three counters from the
        // properties.
        AvailCount = jsonData.Get("availCount").GetInt();
        HasBuyCount = jsonData.Get("hasBuyCount").GetInt();
        AvailBuyCount = jsonData.Get("availBuyCount").GetInt();
        EventNotificationCenter.GetInstance().Broadcast((NetProtocol.ON_FETCH_MAZE_INFO).ToString());
    }

    void OnFetchMazeInfoFail(JsonValue jsonData)
    {

    }

    public string TimeToString(int gameTime)
    {
        string time = string.Empty;
        // h is seconds within the minute and m is minutes within the hour, each padded to two
        // digits; hours are dropped. Example: 125 gives h 5, m 2 and "02 : 05", and 3725 gives the
        // same text.
        int h = gameTime % 60;
        int m = gameTime / 60 % 60;
        time = m + " : " + h;
        if (h < 10)
            time = m + " : 0" + h;
        if (m < 10)
            time = "0" + m + " : " + h;
        // Checked last, so it overrides the single-padding cases when both parts are below 10.
        if(h < 10 && m < 10)
            time = "0" + m + " : 0" + h;

        return time;
    }
}

public class SailorStarComparer : IComparer<SailorInfo>
{
    /// <summary>
    /// Puts higher stars first: a 5-star x against a 3-star y returns -1, so x is placed before y.
    /// Equal stars return 0.
    /// </summary>
    public int Compare(SailorInfo xItem, SailorInfo yItem)
    {
        if (xItem.GetStar() < yItem.GetStar())
            return 1;
        else if (xItem.GetStar() == yItem.GetStar())
            return 0;
        else
            return -1;
    }
}
