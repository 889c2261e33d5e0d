/*
 * Holds the player's ship state: cabins keyed by cabin index, sailors keyed by sailor ID, the
 * number of unlocked cabin groups and base battle stats. Init is the load path. It reads the ship
 * id, builds cabins from JSON together with the list of levels that trigger cabin refreshes, and
 * adds sailors. It then runs PostLoad, which recomputes stats, attaches each working sailor to its
 * cabin and takes the group count from the owner's level config. Growth goes through
 * CheckShiftShip and ActiveNextGroup, which create cabins for newly unlocked groups. The aggregate
 * queries walk open cabins and sum what they contribute into counts, capacities or fresh
 * BattleInfo objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class ShipInfo
{
    /// <summary>
    /// Keyed by each cabin's index. LoadCabins and AddCabin overwrite an existing index, while
    /// AddClosedCabin and BuildNewGroupCabins keep the cabin already there.
    /// </summary>
    Dictionary<int, CabinInfo> cabinInfoMap_ = new Dictionary<int, CabinInfo>();
    /// <summary>
    /// Keyed by SailorInfo.GetID(), so adding a sailor whose ID is already present replaces the
    /// earlier one.
    /// </summary>
    Dictionary<long, SailorInfo> sailorInfoMap_ = new Dictionary<long, SailorInfo>();
    int remainRoomCount_;
    int shipInfoId_;
    /// <summary>
    /// Number of cabin groups built so far. PostLoad and ActiveNextGroup set it from the player
    /// level config, and CheckShiftShip compares the current config against it.
    /// </summary>
    int cabinGroup_;
    /// <summary>
    /// Owning player; every stat and cabin-group lookup reads the level through it.
    /// </summary>
    [NonSerialized]
    UserEntity playerInfo_;

    /// <summary>
    /// Distinct player levels at which cabins should be refreshed. InitCabinLevel fills it during
    /// LoadCabins, and CheckRefreshCabin queries it.
    /// </summary>
    List<int> cabinRefreshLevelList_ = new List<int>();

    //BattleProp
    protected int hp_;
    protected int armor_;
    protected int motion_;
    protected int attack_;
    protected int hit_;
    protected int dodge_;
    protected int cri_;
    protected int tenacity_;
    protected int battlePropRate_;

    public ShipInfo(UserEntity playerInfo)
    {
        playerInfo_ = playerInfo;
    }

    /// <summary>
    /// Same as Init, with the success result discarded.
    /// </summary>
    public void Load(JsonValue cabinsJson)
    {
        Init(cabinsJson);
    }

    public void LoadCabins(JsonValue cabinsValue)
    {
        for (int i = 0; i < cabinsValue.GetLength(); i++)
        {
            JsonValue cabinJson = cabinsValue.Get(i);
            CabinInfo cabin = new CabinInfo();
            cabin.Init(cabinJson, this);
            // The map key comes from the JSON index field, so a later entry with the same index
            // replaces an earlier one.
            int index = cabinJson.Get("index").GetInt();
            cabinInfoMap_[index] = cabin;
        }
        // The refresh levels are rebuilt on every cabin load, so the list follows the current
        // config tables.
        InitCabinLevel();
    }

    public void ClearSailors()
    {
        sailorInfoMap_.Clear();
    }

    public void ClearCabin()
    {
        cabinInfoMap_.Clear();
    }

    public void LoadSailors(JsonValue sailorsValue)
    {
        // A null value leaves the sailor map as it is; existing sailors are not cleared here.
        if (sailorsValue == null)
        {
            return;
        }
        for (int i = 0; i < sailorsValue.GetLength(); i++)
        {
            SailorInfo sailor = new SailorInfo();
            sailor.Init(sailorsValue.Get(i));

            AddSailor(sailor);
        }
    }

    public void PostLoad()
    {
        RefreshBattleProps();
        foreach (var sailor in sailorInfoMap_.Values)
        {
            int workCabinId = sailor.GetWorkCabinId();
            if (workCabinId != 0)
            {
                // The dictionary indexer throws KeyNotFoundException if a sailor's nonzero work
                // cabin index was not loaded, so cabins must be in the map before this runs.
                CabinInfo cabin = cabinInfoMap_[workCabinId];
                cabin.AddSailor(sailor);
                sailor.SetWorkCabin(cabin);
            }
        }
        int level = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(level);
        // CheckShiftShip later compares the current level's group count against this recorded
        // count.
        cabinGroup_ = playerConfig.cabinGroupNum_;
    }

    public bool Init(JsonValue jsonValue)
    {
        shipInfoId_ = JsonUtility.GetInt(jsonValue, "shipInfoId", 0);

        JsonValue cabinsValue = jsonValue.Get("cabins");
        LoadCabins(cabinsValue);

        JsonValue sailorsValue = jsonValue.Get("sailors");
        LoadSailors(sailorsValue);

        // Must run after both cabins and sailors are loaded, because it links sailors into cabins.
        PostLoad();
        return true;
    }

    public void AddClosedCabin(CabinInfo cabin)
    {
        if (cabinInfoMap_.ContainsKey(cabin.GetIndex()))
        {
            return;
        }
        cabinInfoMap_.Add(cabin.GetIndex(), cabin);
    }

    public void RefreshBattleProps()
    {
        // Zeroes the stats before adding the level bases, so repeated calls don't accumulate.
        hp_ = armor_ = motion_ = attack_ = hit_ = dodge_ = cri_ = tenacity_ = 0;

        int level = playerInfo_.GetLevel();
        PlayerConfig levelConfig = PlayerManager.GetInstance().GetPlayerConfig(level);
        hp_ += levelConfig.baseHp_;
        armor_ += levelConfig.baseArmor_;
        motion_ += levelConfig.baseMotion_;
        attack_ += levelConfig.baseAttack_;
        hit_ += levelConfig.baseHit_;
        dodge_ += levelConfig.baseDodge_;
        cri_ += levelConfig.baseCrit_;
        tenacity_ += levelConfig.baseTenacity_;

        // The rate is assigned whole from SailorTokenManager rather than added to.
        battlePropRate_ = SailorTokenManager.GetInstance().CalSailorAddRate();
    }

    public bool CheckShiftShip()
    {
        int level = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(level);
        // True only when the level config allows more groups than are built, e.g. a stored 2
        // against a config value of 3.
        if (playerConfig.cabinGroupNum_ > cabinGroup_)
        {
            return true;
        }
        return false;
    }

    private void BuildNewGroupCabins(int groupCount)
    {
        for (int i = 0; i < GlobalConfig.CABIN_ROW_COUNT; i++)
        {
            // Each row has its own number of cabins per group, taken from CABIN_PER_TYPE.
            for (int j = 0; j < GlobalConfig.CABIN_PER_TYPE[i]; j++)
            {
                CabinInfo newCabin = new CabinInfo();
                // The slot inside the row is offset by the groups before this one: with 3 cabins
                // per group in row i, group 2 uses positions 3, 4 and 5.
                int cabinIndex = GlobalConfig.GetCabinIndex(i, j + (groupCount - 1) * GlobalConfig.CABIN_PER_TYPE[i]);
                if(!newCabin.SetupData(cabinIndex, this))
                {
                    // A failed setup abandons the rest of this group, later rows included; cabins
                    // already added stay in the map.
                    return;
                }
                if (cabinInfoMap_.ContainsKey(cabinIndex))
                {
                    BJDebug.Log("already has the cabin now with id " + cabinIndex);
                    // An existing cabin at this index is kept and the new one is dropped.
                    continue;
                }
                cabinInfoMap_.Add(cabinIndex, newCabin);
            }
        }
    }

    public void ActiveNextGroup()
    {
        int lastGroupCount = cabinGroup_;
        int level = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(level);
        cabinGroup_ = playerConfig.cabinGroupNum_;

        // Builds every group between the old and new counts, so going from 1 to 3 builds groups 2
        // and 3. If the config count is not higher, the loop does nothing, but cabinGroup_ is
        // still overwritten.
        for (int i = lastGroupCount + 1; i <= cabinGroup_; i++)
        {
            BuildNewGroupCabins(i);
        }
    }

    public JsonValue GetCabinsJsonData()
    {
        // Each cabin serializes itself; the array follows the dictionary's enumeration order.
        JsonValue json = JsonValue.Array();
        foreach (var v in cabinInfoMap_.Values)
        {
            json.Add(v.GetJsonData());
        }
        return json;
    }

    public int GetActiveCabinNumber()
    {
        int count = 0;
        foreach (var v in cabinInfoMap_.Values)
        {
            if (v.IsOpen())
            {
                count++;
            }
        }
        return count;
    }

    public int GetActiveCabinTypeNumber(CabinType type)
    {
        int count = 0;
        foreach (var v in cabinInfoMap_.Values)
        {
            if (v.GetCabinType() != type) continue;
            if (v.IsOpen())
            {
                count++;
            }
        }
        return count;
    }

    public int GetCabinNumber()
    {
        return cabinInfoMap_.Count;
    }

    public int GetLimitCabinNumber(int row)
    {
        // A row's limit is groups times cabins per group, e.g. 2 groups with 3 per group gives 6.
        return cabinGroup_ * GlobalConfig.CABIN_PER_TYPE[row];
    }

    public int GetCabinNumber(CabinType type)
    {
        int count = 0;
        foreach (var v in cabinInfoMap_.Values)
        {
            if (v.GetCabinType() != type) continue;
            // Unlike GetActiveCabinTypeNumber, this counts cabins of the type that report
            // IsWorking, not IsOpen.
            if (v.IsWorking())
            {
                count++;
            }
        }
        return count;
    }

    public CabinInfo GetCabin(int index)
    {
        if (!cabinInfoMap_.ContainsKey(index))
        {
            return null;
        }
        return cabinInfoMap_[index];
    }

    /// <summary>
    /// Returns a copy of the map's cabins, so cabins can be added or removed while it is walked.
    /// </summary>
    public List<CabinInfo> GetCabins()
    {
        return new List<CabinInfo>(cabinInfoMap_.Values);
    }

    public List<SailorInfo> GetSailors()
    {
        // Returns a new list, so callers can add or remove sailors while walking it.
        return new List<SailorInfo>(sailorInfoMap_.Values);
    }

    public List<SailorInfo> GetSailorList()
    {
        var list = new List<SailorInfo>(GetSailors());
        // Sorts with SailorInfo's default comparison, since the map itself has no order.
        list.Sort();
        return list;
    }


    public int GetCabinGroup()
    {
        return cabinGroup_;
    }

    public SailorInfo GetSailor(long sailorId)
    {
        if (!sailorInfoMap_.ContainsKey(sailorId))
        {
            return null;
        }
        return sailorInfoMap_[sailorId];
    }

    public int GetSailorCount()
    {
        return sailorInfoMap_.Count;
    }

    public bool IsCabinIn(int index)
    {
        return cabinInfoMap_.ContainsKey(index);
    }

    public bool IsSailorIn(long id)
    {
        return sailorInfoMap_.ContainsKey(id);
    }

    public bool IsSailorIdIn(long id)
    {
        // Scans the values instead of using the key. Because AddSailor keys by GetID, the answer
        // matches IsSailorIn.
        foreach (var sailorInfo in sailorInfoMap_.Values)
        {
            if (sailorInfo.GetID() == id)
            {
                return true;
            }
        }
        return false;
    }
    public SailorInfo GetSailorByIcon(long id)
    {
        // If several sailors share an icon, the first one the dictionary enumerates is returned;
        // null when none match.
        foreach (var sailorInfo in sailorInfoMap_.Values)
        {
            if (sailorInfo.GetIcon() == id)
            {
                return sailorInfo;
            }
        }
        return null;
    }

    public void AddCabin(CabinInfo cabin)
    {
        // Replaces any cabin already at this index, unlike AddClosedCabin.
        cabinInfoMap_[cabin.GetIndex()] = cabin;
    }

    public void AddSailor(SailorInfo sailor)
    {
        sailorInfoMap_[sailor.GetID()] = sailor;
    }

    public void RemoveSailor(SailorInfo sailor)
    {
        sailorInfoMap_.Remove(sailor.GetID());
    }

    public int GetCoinCapacity()
    {
        int total = 0;
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            // Only cabins that are both open and business cabins add capacity.
            if (!cabin.IsOpen())
                continue;
            if(!cabin.IsBusinessCabin())
                continue;
            total += cabin.GetCoinCapacity();
        }
        return total;
    }

    public int GetBattlePropBonus(string propType)
    {
        int total = 0;
        // The prop name is mapped to an index once and used for both the cabin sum and the
        // armament sum.
        int battlePropIndex = GlobalConfig.GetBattlePropsIndex(propType);
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            total += cabin.GetSumBonusValue(battlePropIndex);
        }
        // The armament bonus is added once, however many cabins are open.
        total += ArmamentManager.GetInstance().GetSumBonusValue(battlePropIndex);
        return total;
    }

    public BattleInfo GetCrstalsBattleInfo()
    {
        // A fresh BattleInfo is made per call, and each open cabin adds its contribution into it.
        // The other battle-info getters below follow the same pattern, each with its own cabin
        // method.
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddCrystalBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetCabinBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddCabinBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetCabinNormalBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddCabinNormalBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetCabinDreamBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddDreamCabinBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetSailorTrainBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddSailorTrainBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetSailorBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddSailorBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetSailorNormalBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddSailorNormalBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetSailorDreamBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsOpen())
                continue;
            cabin.AddSailorDreamBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public void Upgrade(string name)
    {
    }

    public int GetShipInfoId()
    {
        return shipInfoId_;
    }

    public void SetShipInfoId(int id)
    {
        shipInfoId_ = id;
    }

    public Dictionary<int, int> GetAllSailorSkills()
    {
        Dictionary<int, int> skillIDs = new Dictionary<int, int>();
        foreach (var skill in sailorInfoMap_.Values)
        {
            // Skill data comes from the SailorTokenManager entry with the same ID, while the star
            // comes from the owned sailor.
            SailorInfo config = SailorTokenManager.GetInstance().GetSailorByID(skill.GetID());
            if (config.HasSkill())
            {
                int level;
                // Levels for the same skill add up: two sailors sharing skill 7 whose stars map to
                // levels 1 and 2 give skill 7 a level of 3. The star indexes
                // SAILOR_STAR_TO_SKILL_LEVEL directly, so it must be a valid index into that
                // table.
                if (skillIDs.TryGetValue(config.GetSkillId(), out level))
                {
                    level += GlobalConfig.SAILOR_STAR_TO_SKILL_LEVEL[skill.GetStar()];
                    skillIDs[config.GetSkillId()] = level;
                }
                else
                {
                    skillIDs.Add(config.GetSkillId(), GlobalConfig.SAILOR_STAR_TO_SKILL_LEVEL[skill.GetStar()]);
                }
            }
        }
        return skillIDs;
    }


    public bool HasSailorWithID(long id)
    {
        bool bPose = false;
        foreach (var skill in sailorInfoMap_.Values)
        {
            if (skill.GetID() == id)
            {
                bPose = true;
                break;
            }
        }
        return bPose;
    }

    public bool HasAllIllustratedSailors()
    {
        bool isGetAll = true;
        // With no reward sailors the loop never runs and the result stays true.
        Dictionary<long, SailorInfo> sailorInfos = SailorTokenManager.GetInstance().GetRewardSailors();
        foreach (var v in sailorInfos)
        {
            if (!HasSailorWithID(v.Value.GetID()))
            {
                isGetAll = false;
                break;
            }
        }
        return isGetAll;
    }

    private void InitCabinLevel()
    {
        cabinRefreshLevelList_.Clear();
        // Levels from both sources are merged and duplicates dropped, so lists {5, 10} and {10,
        // 15} give 5, 10, 15.
        List<int> levelList = GlobalConfigManager.GetMilitaryOpenLevelList();
        foreach (int level in levelList)
        {
            if (!cabinRefreshLevelList_.Contains(level))
            {
                cabinRefreshLevelList_.Add(level);
            }
        }
        Dictionary<int, CabinNamesConfig> cabinNameMap = CabinConfigManager.GetInstance().GetCabinNameMap();
        foreach (CabinNamesConfig nameConfig in cabinNameMap.Values)
        {
            if (!cabinRefreshLevelList_.Contains(nameConfig.level_))
            {
                cabinRefreshLevelList_.Add(nameConfig.level_);
            }
        }
    }

    public bool CheckRefreshCabin(int playerLevel)
    {
        // Exact match only; a level that falls between two listed levels returns false.
        if (cabinRefreshLevelList_.Contains(playerLevel))
        {
            return true;
        }
        return false;
    }

    public bool IsOpenFirstGroupCabin()
    {
        // Once the session flag is set this returns false, so the true result is reported at most
        // once for each flag.
        if (SessionManager.GetInstance().IsFinishFirstGroupCabin())
        {
            return false;
        }
        // All three listed cabin indices must be present and active; each ContainsKey check guards
        // the GetCabin call after it from returning null.
        if (cabinInfoMap_.ContainsKey(100) && GetCabin(100).IsActive()
            && cabinInfoMap_.ContainsKey(202) && GetCabin(202).IsActive()
            && cabinInfoMap_.ContainsKey(301) && GetCabin(301).IsActive())
        {
            SessionManager.GetInstance().SetFinishFirstGroupCabin();
            return true; 
        }
        return false;
    }
    public bool IsOpenSecondGroupCabin()
    {
        // Same one-time check as IsOpenFirstGroupCabin, with its own three indices and session
        // flag; the third and fourth checks below follow this pattern too.
        if (SessionManager.GetInstance().IsFinishSecondGroupCabin())
        {
            return false;
        }
        if (cabinInfoMap_.ContainsKey(101) && GetCabin(101).IsActive()
            && cabinInfoMap_.ContainsKey(205) && GetCabin(205).IsActive()
            && cabinInfoMap_.ContainsKey(303) && GetCabin(303).IsActive())
        {
            SessionManager.GetInstance().SetFinishSecondGroupCabin();
            return true;
        }
        return false;
    }
    public bool IsOpenThirdGroupCabin()
    {
        if (SessionManager.GetInstance().IsFinishThirdGroupCabin())
        {
            return false;
        }
        if (cabinInfoMap_.ContainsKey(102) && GetCabin(102).IsActive()
            && cabinInfoMap_.ContainsKey(208) && GetCabin(208).IsActive()
            && cabinInfoMap_.ContainsKey(305) && GetCabin(305).IsActive())
        {
            SessionManager.GetInstance().SetFinishThirdGroupCabin();
            return true; 
        }
        return false;
    }
    public bool IsOpenFourthGroupCabin()
    {
        if (SessionManager.GetInstance().IsFinishFourthGroupCabin())
        {
            return false;
        }
        if (cabinInfoMap_.ContainsKey(103) && GetCabin(103).IsActive()
            && cabinInfoMap_.ContainsKey(211) && GetCabin(211).IsActive()
            && cabinInfoMap_.ContainsKey(307) && GetCabin(307).IsActive())
        {
            SessionManager.GetInstance().SetFinishFourthGroupCabin();
            return true; 
        }
        return false;
    }
}

/// <summary>
/// Five integers read from and written to JSON under the keys id, mesh, logo, meshColor and
/// logoColor.
/// </summary>
public class SuitInfo
{
    public int id_;
    public int meshId_;
    public int meshColor_;
    public int logoId_;
    public int logoColor_;

    public SuitInfo()
    {
    }
    
    public void Init(JsonValue json)
    {
        // Missing or JSON-null input only resets the id to the default; the other fields keep
        // their current values, which are 0 on a new object.
        if (json == null || json.IsNull())
        {
            SetupData();
            return;
        }
        // Only the id has a fallback when its key is absent.
        this.id_ = JsonUtility.GetInt(json, "id", GlobalConfig.DEFAULT_SUIT_ID);
        this.meshId_ = json.Get("mesh").GetInt();
        this.logoId_ = json.Get("logo").GetInt();
        this.meshColor_ = json.Get("meshColor").GetInt();
        this.logoColor_ = json.Get("logoColor").GetInt();
    }
    
    public void SetupData()
    {
        id_ = GlobalConfig.DEFAULT_SUIT_ID;
    }

    public SuitInfo Copy()
    {
        return new SuitInfo()
        {
            id_ = this.id_,
            meshId_ = this.meshId_,
            meshColor_ = this.meshColor_,
            logoId_ = this.logoId_,
            logoColor_ = this.logoColor_
        };
    }

    public JsonValue ToJson()
    {
        // The keys mirror Init, so Init can read this output back.
        JsonValue json = new JsonValue();
        json.Add("id", this.id_);
        json.Add("mesh", this.meshId_);
        json.Add("logo", this.logoId_);
        json.Add("meshColor", this.meshColor_);
        json.Add("logoColor", this.logoColor_);
        return json;
    }
}
