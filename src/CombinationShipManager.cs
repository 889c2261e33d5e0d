/*
 * Holds the ship-combination table and derives the stat bonuses it grants. InitConfig loads the
 * combinations from a JSON config and marks each one activated when the player owns both its ship
 * and its cloth ship. Along the way it caches the owned lists that IsShipHas, IsClothShipHas and
 * the count methods later read. Property ids index propertyArr directly and languageArray at id −
 * 1. GetPercentNum sums bonuses per id, and GetSpecificPercentNum applies them to the player's
 * current stats in the same id order. The static instance is set in Awake, so GetInstance returns
 * null before that.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 搭配船只管理器
/// </summary>
public class CombinationShipManager : MonoBehaviour {

    #region field
    /// <summary>
    /// Singleton reference set by Awake; a second component would replace it.
    /// </summary>
    private static CombinationShipManager instance_;
    private static string CONFIG_FILE = "GameConfigShipCombination";

    /// <summary>
    /// 搭配信息表
    /// </summary>
    private Dictionary<int, CombinationShipInfo> shipCombinData_ = new Dictionary<int, CombinationShipInfo>();
    /// <summary>
    /// 当前有战舰列表
    /// </summary>
    private List<WarShipInfo> curShipHas_ = new List<WarShipInfo>();
    /// <summary>
    /// 当前拥有的战舰时装列表
    /// </summary>
    private List<ShipClothInfo> curClothShipHas_ = new List<ShipClothInfo>();

    /// <summary>
    /// 属性对应的多语言字符串数组，与propertyArr对应
    /// </summary>
    string[] languageArray = new string[]
    {
        "user_attr_attack",
        "user_attr_armor",
        "user_attr_hp",
        string.Empty,
        "user_attr_crit",
        "user_attr_tenacity",
        "user_attr_dodge",
        "user_attr_hit"
    };

    /// <summary>
    /// 属性表(下标为1时attack...)配置表有顺序
    /// </summary>
    private string[] propertyArr = new string[] { string.Empty, "attack", "armor", "hp", "motion", "crit", "tenacity", "dodge", "hit" };
    #endregion

    #region function
    private void Awake()
    {
        instance_ = this;
    }

    public static CombinationShipManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        //从json文件获得对应的船只搭配表
        var data = HTUtility.LoadJsonConfig(CONFIG_FILE);
        var dataList = data.Get("root");
        for (int i = 0; i < dataList.GetLength(); i++)
        {
            CombinationShipInfo shipInfo = new CombinationShipInfo();
            shipInfo.Init(dataList.Get(i));
            SetCombinIsActivated(shipInfo);
            // Indexer assignment means a duplicate ID in the config overwrites the earlier entry
            // instead of throwing.
            this.shipCombinData_[shipInfo.GetID()] = shipInfo;
        }
    }

    /// <summary>
    /// After Clear, queries see an empty table and empty owned lists until InitConfig runs again.
    /// </summary>
    public void Clear()
    {
        shipCombinData_.Clear();
        curShipHas_.Clear();
        curClothShipHas_.Clear();
    }

    /// <summary>
    /// 设置船只搭配信息是否激活
    /// </summary>
    /// <param name="shipInfo"></param>
    public void SetCombinIsActivated(CombinationShipInfo shipInfo)
    {
        // Both owned lists are fetched again for every combination, and the cached fields keep
        // whatever the last call fetched.
        this.curShipHas_ = WarShipManager.GetInstance().GetAvailShipInfo();
        this.curClothShipHas_ = WarShipManager.GetInstance().GetHasShipClothList();
        bool shipHas = false;
        bool clothShipHas = false;
        bool isActived = false;

        foreach (WarShipInfo warShipData in curShipHas_)
        {
            if (warShipData.GetId() == shipInfo.GetShipID())
            {
                shipHas = true;
                break;
            }
        }

        foreach (ShipClothInfo clothShipData in curClothShipHas_)
        {
            if (clothShipData.GetId() == shipInfo.GetClothShipID())
            {
                clothShipHas = true;
                break;
            }
        }

        //cloth ship 可能为空
        if (shipInfo.GetClothShipID() == 0)
        {
            clothShipHas = true;
        }

        isActived = shipHas && clothShipHas ? true : false;
        shipInfo.SetIsActivated(isActived);
    }

    public Dictionary<int, CombinationShipInfo> GetShipCombinData()
    {
        return this.shipCombinData_;
    }

    public CombinationShipInfo GetShipCombinDataInfo(int id)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that is not in the table.
        return this.shipCombinData_[id];
    }

    /// <summary>
    /// 根据id获得属性字符串
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetLanguageById(int id)
    {
        // Id 0 means no property; any other id maps to languageArray[id − 1], e.g. 1 gives the
        // attack key and 4 gives an empty string.
        if (id == 0)
        {
            return string.Empty;
        }

        return this.languageArray[id - 1];
    }

    public bool IsShipHas(int id)
    {
        List<WarShipInfo> shipList = this.curShipHas_;
        bool isHas = false;

        foreach (WarShipInfo shipInfo in shipList)
        {
            if (shipInfo.GetId() == id)
            {
                isHas = true;
                break;
            }
        }
        return isHas;
    }

    public bool IsClothShipHas(int id)
    {


        List<ShipClothInfo> clothShipList = this.curClothShipHas_;
        bool isHas = false;
        foreach (ShipClothInfo clothShipInfo in clothShipList)
        {
            if (clothShipInfo.GetId() == id)
            {
                isHas = true;
                break;
            }
        }
        return isHas;
    }

    /// <summary>
    /// 获得船只图册船只总个数
    /// </summary>
    /// <returns></returns>
    public int GetCombinShipTotalCount()
    {
        int count = shipCombinData_.Count;
        return count;
    }

    /// <summary>
    /// 获得当前激活的图播船只搭配的个数
    /// </summary>
    /// <returns></returns>
    public int GetCurCombinShipCount()
    {
        int count = 0;
        foreach (CombinationShipInfo shipInfo in shipCombinData_.Values)
        {
            if (shipInfo.GetIsActivated())
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 获得图册界面船只总个数
    /// </summary>
    /// <returns></returns>
    public int GetTotalShipCount()
    {
        Dictionary<int, WarShipInfo> shipTotalList = WarShipManager.GetInstance().GetAllShipInfo();
        return shipTotalList.Count;
    }

    /// <summary>
    /// 得到当前拥有船只个数
    /// </summary>
    /// <returns></returns>
    public int GetCurHasShipCount()
    {
        List<WarShipInfo> shipList = this.curShipHas_;
        int count = shipList.Count;
        return count;
    }

    public int GetCurHasClothSHipCount()
    {
        List<ShipClothInfo> clothList = this.curClothShipHas_;
        int count = clothList.Count;
        return count;
    }

    /// <summary>
    /// 根据id获得当前激活且为相关属性加成的百分比数总值
    /// </summary>
    /// <returns></returns>
    public int GetPercentNum(int attrId)
    {
        int num = 0;
        foreach (CombinationShipInfo shipCombinInfo in shipCombinData_.Values)
        {
            // Only activated combinations for this property with a positive percent count; the sum
            // is in tenths of a percent, e.g. 50 and 105 give 155, which callers show as 15% after
            // dividing by 10.
            if (shipCombinInfo.GetProperty() == attrId && shipCombinInfo.GetIsActivated() && shipCombinInfo.GetPercentNum() > 0)
            {
                num += shipCombinInfo.GetPercentNum();
            }
            else
            {
                continue;
            }
        }
        return num;
    }

    public int GetShipAtalsRate(string str)
    {
        int num = 0;

        // Maps a property name to its id by position in propertyArr, e.g. "armor" gives 2; an
        // unknown name leaves the result at 0.
        for (int i = 0; i < propertyArr.Length; ++i)
        {
            if (this.propertyArr[i] == str)
            {
                num = this.GetPercentNum(i);
                break;
            }
        }

        return num;
    }

    /// <summary>
    /// 获得当前玩家本身属性值(attack,hp,armor,crit,tenacity,dodge,hit)
    /// </summary>
    /// <returns></returns>
    public List<int> GetOriginalPropertyNum()
    {
        List<int> numList = new List<int>();
        BattleInfo battleInfoOrigin = new BattleInfo();

        battleInfoOrigin.Add(WarShipManager.GetInstance().GetAddBattleInfo());
        
        //文物技能
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
        {
            BattleInfo artifactInfo = ArtifactManager.GetInstance().GetAddBattleInfo();
            battleInfoOrigin.Add(artifactInfo);
        }

        battleInfoOrigin.Add(SailorTokenManager.GetInstance().GetAddBattleInfo());
        battleInfoOrigin.Add(PetManager.GetInstance().GetAddBattleInfo());

        PlayerConfig battleInfo = PlayerManager.GetInstance().GetPlayerConfig(PlayerInfo.GetInstance().GetLevel());
        // Each stat is the sum of the manager bonuses above, the base value for the player's level
        // and the current ship's bonus for that stat name.
        battleInfoOrigin.hp_ = battleInfoOrigin.hp_ + battleInfo.baseHp_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("hp");
        battleInfoOrigin.attack_ = battleInfoOrigin.attack_ + battleInfo.baseAttack_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("attack");
        battleInfoOrigin.armor_ = battleInfoOrigin.armor_ + battleInfo.baseArmor_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("armor");
        battleInfoOrigin.motion_ = battleInfoOrigin.motion_ + battleInfo.baseMotion_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("motion");
        battleInfoOrigin.hit_ = battleInfoOrigin.hit_ + battleInfo.baseHit_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("hit");
        battleInfoOrigin.dodge_ = battleInfoOrigin.dodge_ + battleInfo.baseDodge_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("dodge");
        battleInfoOrigin.critical_ = battleInfoOrigin.critical_ + battleInfo.baseCrit_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("crit");
        battleInfoOrigin.tenacity_ = battleInfoOrigin.tenacity_ + battleInfo.baseTenacity_ + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("tenacity");

        // The list order must match propertyArr ids 1 to 8, since GetSpecificPercentNum pairs
        // entry i − 1 with property id i.
        numList.Add(battleInfoOrigin.attack_);
        numList.Add(battleInfoOrigin.armor_);
        numList.Add(battleInfoOrigin.hp_);
        numList.Add(battleInfoOrigin.motion_);
        numList.Add(battleInfoOrigin.critical_);
        numList.Add(battleInfoOrigin.tenacity_);
        numList.Add(battleInfoOrigin.dodge_);
        numList.Add(battleInfoOrigin.hit_);
        return numList;
    }

    /// <summary>
    /// 根据各属性原数值计算出给出Ship Atlas Suit加成百分比后的数值
    /// </summary>
    /// <returns></returns>
    public List<int> GetSpecificPercentNum()
    {
        List<int> calculatedValueList = new List<int>();
        List<int> originalValueList = this.GetOriginalPropertyNum();

        // Each bonus is the stat times its tenths-of-a-percent sum divided by 1000, truncated:
        // attack 2000 with 155 gives 2000 × 155 / 1000 = 310.
        for (int i = 1; i <= originalValueList.Count; ++i)
        {
            int percentBuffer = originalValueList[i - 1] * this.GetPercentNum(i);
            calculatedValueList.Add(percentBuffer / 1000);
        }

        return calculatedValueList;
    }

    public int GetMatchingNum(string str)
    {
        List<int> percentNumberList = this.GetSpecificPercentNum();
        int valueBuffer = 0;

        for (int i = 0; i < this.propertyArr.Length; ++i)
        {
            if (this.propertyArr[i] == str)
            {
                // Entry i − 1 of the bonus list belongs to property id i, e.g. "hp" at index 3
                // reads the third bonus; an unmatched name returns 0.
                valueBuffer = percentNumberList[i - 1];
                break;
            }
        }

        return valueBuffer;
    }
    #endregion
}
