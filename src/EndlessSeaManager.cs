/*
 * Singleton that holds the endless-sea config and the player's endless-sea session state.
 * InitConfig loads floor info and a warship definition per sea id. The other state is pushed in
 * through setters: current and next floor, reset and relive counts, sweep times and the total
 * reward JSON. GetInstance returns null until Awake has run. Lookups by id fall back to fresh
 * empty objects instead of failing when the id is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class EndlessSeaManager : MonoBehaviour
{
    private static string CONFIG_NAME = "GameConfigEndlessSea";

    private static EndlessSeaManager instance_;

    /// <summary>
    /// Both maps are keyed by sea id and filled together in InitConfig.
    /// </summary>
    private Dictionary<int, EndlessSeaInfo> data_ = new Dictionary<int, EndlessSeaInfo>();
    private Dictionary<int, WarShipInfo> shipData_ = new Dictionary<int,WarShipInfo>();

    private int curFloor_ = 0;
    private int resetNum_ = -1;
    private int reliveNum_ = -1;
    private bool isInsprite_ = false;
    private JsonValue totalRewardInfo_;
    private float addRate_ = 1.0f;
    private GameObject rightObj_;
    private int myRecordNum_ = -1;
    private int seaEndId_;
    private bool isPass_;
    /// <summary>
    /// First id in config order, or -1 before any config loads. It stands in for floor 0.
    /// </summary>
    private int defaultId = -1;
    private int availableBuyCount_ = -1;
    private int nextFloor_ = 1;
    private long totalSweepTime_;
    private long nextSweepTime_;

    private bool isLeftOpen_ = true;

    public static EndlessSeaManager GetInstance()
    {
        return instance_;
    }

    void Awake()
    {
        if(instance_)
        {
            // A second instance only logs; it still replaces instance_.
            BJDebug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    /// <summary>
    /// The config-derived defaultId and seaEndId_ and the current floor are kept across Clear.
    /// </summary>
    public void Clear()
    {
        data_.Clear();
        shipData_.Clear();

        addRate_ = 1.0f;
        isPass_ = false;
    }

    public void InitConfig()
    {
        JsonValue rootJs = HTUtility.LoadJsonConfig(CONFIG_NAME);
        JsonValue jv = rootJs.Get("root");

        data_.Clear();
        // 读配置表数据
        for (int i = 0; i < jv.GetLength(); ++i)
        {
            EndlessSeaInfo sea = new EndlessSeaInfo();
            sea.Init(jv.Get(i));
            // A repeated sea id replaces the earlier row in both maps.
            data_[sea.GetID()] = sea;

            WarShipInfo warShip = new WarShipInfo();
            // shipDef holds JSON as a string, so it is parsed into an object before Load.
            warShip.Load(JsonUtility.ToObjectFromJS(jv.Get(i).Get("shipDef").GetString()));
            shipData_[sea.GetID()] = warShip;
            
            if (defaultId == -1)
            {
                defaultId = sea.GetID();
            }

            // seaEndId_ tracks the largest id. It starts at 0, so an empty config leaves it at 0.
            seaEndId_ = Mathf.Max(seaEndId_, sea.GetID());
        }
    }

    public Dictionary<int, EndlessSeaInfo> GetData()
    {
        return data_;
    }

    /// <summary>
    /// Resolution order: -1 means the current floor, 0 means the defaultId row, and any id present
    /// in data_ wins. For example, with ids 101 to 150 and defaultId 101, id 0 returns row 101. An
    /// unknown id returns a new empty info with zero fields.
    /// </summary>
    public EndlessSeaInfo GetDataById(int id = -1)
    {
        if (id == -1)
        {
            id = curFloor_;
        }

        EndlessSeaInfo info = new EndlessSeaInfo();
        if (id == 0)
        {
            info = data_[defaultId];
        }

        if (data_.ContainsKey(id))
        {
            info = data_[id];
        }

        return info;
    }

    public void SetTotalRewardInfo(JsonValue json)
    {
        totalRewardInfo_ = json;
    }

    /// <summary>
    /// Builds a new RewardInfo from the stored JSON on every call.
    /// </summary>
    public RewardInfo GetTotalRewardInfo()
    {
        RewardInfo reward = new RewardInfo();

        reward.Init(totalRewardInfo_);

        return reward;
    }

    public int GetCurFloor()
    {
        return curFloor_;
    }

    /// <summary>
    /// 0 maps to the first config id. With seaEndId_ 150, SetCurFloor(151) stores 151 and sets the
    /// pass flag. Smaller values never clear that flag.
    /// </summary>
    public void SetCurFloor(int curFloor)
    {
        if (curFloor == 0)
            curFloor_ = defaultId;
        else
        {
            curFloor_ = curFloor;
            if (curFloor_ > seaEndId_)
            {
                SetIsPass(true);
            }
        }
    }

    public int GetResetNum()
    {
        return resetNum_;
    }

    public void SetResetNum(int resetNum)
    {
        resetNum_ = resetNum;
    }
    public int GetReliveNum()
    {
        return reliveNum_;
    }

    public void SetReliveNum(int reliveNum)
    {
        reliveNum_ = reliveNum;
    }

    public bool GetIsInsprite()
    {
        return isInsprite_;
    }

    public void SetIsInsprite(bool isInsprite)
    {
        isInsprite_ = isInsprite;
    }

    public int GetMyRecordNum()
    {
        return myRecordNum_;
    }

    public void SetMyRecordNum(int myRecordNum)
    {
        myRecordNum_ = myRecordNum;
    }

    public int GetAvailableButCount()
    {
        return availableBuyCount_;
    }

    public void SetAvailableButCount(int availableBuyCount)
    {
        availableBuyCount_ = availableBuyCount;
    }

    public GameObject GetRightObj()
    {
        return rightObj_;
    }

    public void SetRightObj(GameObject rightObj)
    {
        rightObj_ = rightObj;
    }

    public float GetAddRate()
    {
        return addRate_;
    }
    
    public void SetAddRate(float addRate)
    {
        addRate_ = addRate;
    }

    public bool GetIsResetState()
    {
        // Initial -1 and 0 both count as not resetting.
        return resetNum_ > 0 ? true : false;
    }

    public int GetEndSeaEndId()
    {
        return seaEndId_;
    }

    /// <summary>
    /// True only while on the highest configured id.
    /// </summary>
    public bool IsEndId()
    {
        return (curFloor_ == seaEndId_);
    }

    public void SetNextSeaFloor(int nextId)
    {
        nextFloor_ = nextId;
    }

    public int GetNextSeaFloor()
    {
        return nextFloor_;
    }

    public void SetIsPass(bool isPass)
    {
        isPass_ = isPass;
    }

    public bool GetIsPass()
    {
        return isPass_;
    }

    /// <summary>
    /// Sums only Coin items. For example, coin 50, coin 30 and one other item give 80.
    /// </summary>
    public int GetCoin(RewardInfo info)
    {
        int coin = 0;
        foreach (var v in info.GetItems())
        {
            if (v.GetItemType() == KnapsackType.Coin)
            {
                coin += v.GetNum();
            }
        }

        return coin;
    }

    public void SetTotalSweepTime(long totalSweepTime)
    {
        totalSweepTime_ = totalSweepTime;
    }

    public long GetTotalSweepTime()
    {
        return totalSweepTime_;
    }

    public void SetNextSweepTime(long nextSweepTime)
    {
        nextSweepTime_ = nextSweepTime;
    }

    public long GetNextSweepTime()
    {
        return nextSweepTime_;
    }

    public WarShipInfo GetWarShipInfoById(int seaId)
    {
        // An unknown id gets a new empty WarShipInfo, which is not stored in shipData_.
        WarShipInfo warShip = new WarShipInfo();
        if (shipData_.ContainsKey(seaId))
        {
            warShip = shipData_[seaId];
        }

        return warShip;
    }

    public void SetIsLeftOpen(bool isLeftOpen)
    {
        isLeftOpen_ = isLeftOpen;
    }

    public bool GetIsLeftOpen()
    {
        return isLeftOpen_;
    }
}
