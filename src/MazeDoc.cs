/*
 * Holds the saved state of a maze run and keeps it as JSON in a per-user file. Each property
 * setter stores its value and writes it under its key into resultJson, so resultJson mirrors what
 * was last set; Save wraps it under "root" and writes the file. Load reads the file back through
 * the same setters. Empty overwrites the file with a root that holds only isEmpty = 1. IsEmpty is
 * 1 while there is no usable save and 0 after Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;
public class MazeDoc {

    /// <summary>
    /// JSON keys of the saved file; Load and the setters must use the same names.
    /// </summary>
    const string CURTIME = "curTime";
    const string CURPOSX = "curPosx";
    const string CURPOSY = "curPosy";
    const string CURPOSZ = "curPosz";
    const string CURMAZEID = "curMazeID";
    const string CURSAILORID = "curSailorID";
    const string CURTREASUREIDS = "treasureIds";
    const string CURTREASUREPOS = "curTreasurePos";
    const string ISEMPTY = "isEmpty";
    const string CURFORWARDX = "curForwardx";
    const string CURFORWARDY = "curForwardy";
    const string CURFORWARDZ = "curForwardz";
    const string CURCOIN = "curCoin";
    const string CUREXP = "curExp";
    const string CURMAT = "curMat";
    const string CURTREASUREDATA = "treasureData";


    private int curTime;
    private int curMazeID;
    private long curSailorID;
    private int curCoin = 0;
    private int curExp = 0;
    private int curMat = 0;

    /// <summary>
    /// Collects every value passed through a setter; Save writes it as it stands, so a field never
    /// set in this instance is absent from the file.
    /// </summary>
    private MiniJson.JsonValue resultJson = new MiniJson.JsonValue();
    /// <summary>
    /// 1 means no saved run and 0 means a saved run exists; it starts at 1 until Load or Save
    /// changes it.
    /// </summary>
    private int isEmpty = 1;
    private Vector2 curPos = Vector2.zero;
    private Vector3 curForward = Vector3.zero;
    private List<string> treasureIds = new List<string>();
    private List<MazeInt2> treasurePoses = new List<MazeInt2>();

    private Dictionary<KnapsackType, int> TreasureData_ = new Dictionary<KnapsackType, int>();

    public int IsEmpty
    {
        get
        {
            return isEmpty;
        }
        set
        {
            isEmpty = value;
            resultJson.Add(ISEMPTY, isEmpty);
        }
    }
    public int CurTime
    {
        get
        {
            return curTime;
        }
        set
        {
            curTime = value;
            resultJson.Add(CURTIME, curTime);
        }
    }
    /// <summary>
    /// Only x and y are written, under curPosx and curPosy.
    /// </summary>
    public Vector2 CurPos
    {
        get
        {
            return curPos;
        }
        set
        {
            curPos = value;
            resultJson.Add(CURPOSX, curPos.x);
            resultJson.Add(CURPOSY, curPos.y);
        }
    }
    public Vector3 CurForward
    {
        get
        {
            return curForward;
        }
        set
        {
            curForward = value;
            resultJson.Add(CURFORWARDX, curForward.x);
            resultJson.Add(CURFORWARDY, curForward.y);
            resultJson.Add(CURFORWARDZ, curForward.z);
        }
    }

    public int CurMazeID
    {
        get
        {
            return curMazeID;
        }
        set
        {
            curMazeID = value;
            resultJson.Add(CURMAZEID, curMazeID);
        }
    }
    public long CurSailorID
    {
        get
        {
            return curSailorID;
        }
        set
        {
            curSailorID = value;
            resultJson.Add(CURSAILORID, curSailorID);
        }
    }
    /// <summary>
    /// The list is kept by reference, but its JSON is built only here, so items added to the list
    /// later reach the file only after the setter runs again.
    /// </summary>
    public List<string> TreasureIds
    {
        get
        {
            return treasureIds;
        }
        set
        {
            treasureIds = value;
            MiniJson.JsonValue json = MiniJson.JsonValue.Array();
            foreach (string r in treasureIds)
            {
                json.Add(r);
            }
            resultJson.Add(CURTREASUREIDS, json);
        }
    }
    /// <summary>
    /// Each position becomes {"x":..,"y":..}; the same by-reference rule as TreasureIds applies.
    /// </summary>
    public List<MazeInt2> TreasurePoses
    {
        get
        {
            return treasurePoses;
        }
        set
        {
            treasurePoses = value;
            MiniJson.JsonValue json = MiniJson.JsonValue.Array();
            foreach (MazeInt2 r in treasurePoses)
            {
                MiniJson.JsonValue j = new MiniJson.JsonValue();
                j.Add("x", r.x);
                j.Add("y", r.y);
                json.Add(j);
            }
            resultJson.Add(CURTREASUREPOS, json);
        }
    }

    public int CurCoin
    {
        get
        {
            return curCoin;
        }
        set
        {
            curCoin = value;
            resultJson.Add(CURCOIN, curCoin);
        }
    }
    public int CurExp
    {
        get
        {
            return curExp;
        }
        set
        {
            curExp = value;
            resultJson.Add(CUREXP, curExp);
        }
    }
    public int CurMat
    {
        get
        {
            return curMat;
        }
        set
        {
            curMat = value;
            resultJson.Add(CURMAT, curMat);
        }
    }

    /// <summary>
    /// Stored as an array of one-key objects named after the enum member, such as
    /// [{"MetallAir":3}], which Load parses back by name.
    /// </summary>
    public Dictionary<KnapsackType, int> TreasureData
    {
        get
        {
            return TreasureData_;
        }
        set
        {
            TreasureData_ = value;
            MiniJson.JsonValue json = MiniJson.JsonValue.Array();
            foreach (KeyValuePair<KnapsackType, int> kvp in TreasureData_)
            {
                MiniJson.JsonValue j = new MiniJson.JsonValue();
                j.Add(Enum.GetName(typeof(KnapsackType), kvp.Key), kvp.Value);
                json.Add(j);
            }
            resultJson.Add(CURTREASUREDATA, json);
        }
    }

    /// <summary>
    /// If the file read returns null or has no root, the doc is marked empty and the other fields
    /// stay as they were.
    /// </summary>
    public void Load()
    {
        MiniJson.JsonValue value = HTUtility.ReadJsonFromFile(GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
        if (value == null)
        {
            BJDebug.Log("读档失败，文件不存在");
            IsEmpty = 1;
            return;
        }
        value = value.Get("root");
        //读档
        if (value.IsNull())
        {
            //读档错误处理
            IsEmpty = 1;
            return;
        }

        CurTime = value.Get(CURTIME).GetInt();

        float x = value.Get(CURPOSX).GetFloat();
        float y = value.Get(CURPOSY).GetFloat();
        float z = value.Get(CURPOSZ).GetFloat();
        // The Vector3 converts implicitly to the Vector2 property, dropping z.
        CurPos = new Vector3(x, y, z);

        x = value.Get(CURFORWARDX).GetFloat();
        y = value.Get(CURFORWARDY).GetFloat();
        z = value.Get(CURFORWARDZ).GetFloat();
        CurForward = new Vector3(x, y, z);

        CurMazeID = value.Get(CURMAZEID).GetInt();
        CurSailorID = value.Get(CURSAILORID).GetLong();
        IsEmpty = value.Get(ISEMPTY).GetInt();

        CurCoin = value.Get(CURCOIN).GetInt();
        CurExp = value.Get(CUREXP).GetInt();
        CurMat = value.Get(CURMAT).GetInt();

        List<string> ids = new List<string>();
        MiniJson.JsonValue v = value.Get(CURTREASUREIDS);
        for (int i = 0; i < v.GetLength(); i++)
        {
            ids.Add(v.Get(i).GetString());
        }
        TreasureIds = ids;
        List<MazeInt2> poses = new List<MazeInt2>();
        v = value.Get(CURTREASUREPOS);
        int _x = 0;
        int _y = 0;
        for (int i = 0; i < v.GetLength(); i++)
        {
            _x = v.Get(i).Get("x").GetInt();
            _y = v.Get(i).Get("y").GetInt();
            poses.Add(new MazeInt2(_x, _y));
        }
        TreasurePoses = poses;

        Dictionary<KnapsackType, int> teamsureData = new Dictionary<KnapsackType, int>();
        MiniJson.JsonValue vv = value.Get(CURTREASUREDATA);
        KnapsackType p = KnapsackType.None;
        int _num = 0;
        // Each entry's first key is parsed as a KnapsackType name; an unknown name makes
        // Enum.Parse throw and a repeated one makes Dictionary.Add throw.
        for (int i = 0; i < vv.GetLength(); i++)
        {
            string[] key = vv.Get(i).GetKeys();
            p = (KnapsackType)Enum.Parse(typeof(KnapsackType), key[0]);
            _num = vv.Get(i).Get(key[0]).GetInt();
            teamsureData.Add(p, _num);
        }
        TreasureData = teamsureData;
    }

    /// <summary>
    /// IsEmpty is set to 0 first so that the written file records a saved run.
    /// </summary>
    public void Save()
    {
        IsEmpty = 0;
        MiniJson.JsonValue j = new MiniJson.JsonValue();
        j.Add("root", resultJson);
        HTUtility.WriteJsonToFile(j, GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// Marks the file as holding no run; resultJson in memory is left unchanged.
    /// </summary>
    public void Empty()
    {
        MiniJson.JsonValue j = new MiniJson.JsonValue();
        MiniJson.JsonValue j1 = new MiniJson.JsonValue();
        j1.Add(ISEMPTY, 1);
        j.Add("root", j1);
        HTUtility.WriteJsonToFile(j, GlobalConfig.GetMazeLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    public string GetCheckInfo()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        return sb.ToString();
    }

}
