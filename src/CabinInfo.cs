/*
 * Holds one cabin of a ship: its slot index, state, level, build end time, assigned sailor ids and
 * four crystal slots. Init and Refresh fill it from server JSON, while SetupData and Clean reset
 * it locally. GetJsonData writes the core fields back, plus business or military extras chosen by
 * the cabin type that GlobalConfig derives from the index. The methods that read bonuses_ first
 * reload it from CabinManager for the current level and then add values into a BattleInfo, so
 * results depend on level_ and cabinNameId_ already being set. The text getters resolve localized
 * names and descriptions through LanguageManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class CabinInfo
{
    /// <summary>
    /// Slot index. GetColumn takes it modulo 100, GlobalConfig maps it to the cabin type, and
    /// IsTurnToBought looks up index_ - 1 as the preceding slot.
    /// </summary>
    int index_;
    CabinState state_;
    int level_;
    /// <summary>
    /// Assigned sailor ids in insertion order; the first entry is the working sailor used by
    /// GetSailorId, GetWorkSailor and the battle methods. AddSailor does not check for duplicates,
    /// RemoveSailor drops only the first match, and neither Init nor SetupData changes this list.
    /// </summary>
    List<long> sailors_ = new List<long>();
    /// <summary>
    /// End time of the current build or upgrade; SetState copies it into startTime_ when the cabin
    /// switches to working.
    /// </summary>
    long buildEndTime_;
    CabinType type_;
    int cabinNameId_;
    /// <summary>
    /// Crystal slots keyed 1 to 4. After Init all four keys exist, with null for an empty slot, so
    /// every reader must skip nulls.
    /// </summary>
    Dictionary<int, CrystalItem> crystals_ = new Dictionary<int, CrystalItem> ();
    /// <summary>
    /// Owning ship, used to look up sailors and the neighbouring cabin. Init keeps the current
    /// value when given null, which lets Refresh update a cabin in place.
    /// </summary>
    ShipInfo ship_;
    /// <summary>
    /// Start of business profit counting; SetupData resets it to 0, and Clean does too for business
    /// cabins.
    /// </summary>
    long startTime_;
    /// <summary>
    /// Prop set fetched by the most recent bonus-reading call (military, normal or dream), so its
    /// content, and what SaveMilitary writes, depends on which of those methods ran last.
    /// </summary>
    BattlePropInfo[] bonuses_;
    bool isSteal_;
	bool canHelpSpeed_;//剩余时间加速是否可用
	bool canBeHelp_;//是否可帮助加速
	bool hasTimeHelpSpeed_;// 是否有时间加速数据

    public CabinInfo()
    {
    }

    /// <summary>
    /// Parses a cabin from server JSON. The type comes from the index rather than from the JSON,
    /// and level is read only when a cabin name id is present. Both return paths give true.
    /// </summary>
    public bool Init(JsonValue jsonValue, ShipInfo ship)
    {
        if (ship != null) {
            ship_ = ship;
        }

        index_ = jsonValue.Get("index").GetInt();

        state_ = (CabinState)jsonValue.Get("state").GetInt();
		buildEndTime_ = jsonValue.Get("buildEndTime").GetLong();

        cabinNameId_ = jsonValue.Get("cabinNameId").GetInt();
        // The type is derived from index_, so this must follow the index read.
        type_ = GlobalConfig.GetCabinType(index_);

        // A zero cabinNameId means nothing is built here, and level_ keeps its prior value (0
        // after construction, SetupData or Clean).
        if (cabinNameId_ != 0) {
            level_ = jsonValue.Get("level").GetInt();
        }

		// The three help flags are optional: a missing key leaves the current value unchanged, and
		// any positive number means true.
		if (!jsonValue.Get("canHelpSpeed").IsNull()) {
			canHelpSpeed_ =  jsonValue.Get("canHelpSpeed").GetInt() > 0;
		}

		if (!jsonValue.Get("hasTimeHelpSpeed").IsNull()) {
			hasTimeHelpSpeed_ =  jsonValue.Get("hasTimeHelpSpeed").GetInt() > 0;
		}

		if (!jsonValue.Get("canBeHelp").IsNull()) {
			canBeHelp_ =  jsonValue.Get("canBeHelp").GetInt() > 0;
		}


        // Crystal ids arrive as a comma-separated list mapped to slots 1 to 4 in order. For
        // example "12,7" gives slot 1 id 12, slot 2 id 7, and nulls in slots 3 and 4. Ids past the
        // fourth are ignored, and a non-numeric entry makes int.Parse throw.
        string crystal = jsonValue.Get("crystals").GetString();
        if (string.IsNullOrEmpty(crystal)) {
            for (int i = 1; i <= 4; i++) {
                crystals_[i] = null;
            }
        } else {
            string[] crystalIds = crystal.Split(',');
            for (int i = 0; i < 4; i++) {

                if (i >= crystalIds.Length){
                    crystals_[i+1] = null;
                    continue;
                }
                crystals_[i+1] = CrystalManager.GetInstance().Create(int.Parse(crystalIds[i]));
            }
        }
        

        // Cabins that are neither working nor upgrading stop here, so for them LoadBusiness is
        // skipped and startTime_ and isSteal_ keep their earlier values.
        if (IsWorking() == false && state_ != CabinState.upgrading)
        {
            return true;
        }
        


        // Only business and big business cabins load extra data here; military and other types
        // have nothing more to read.
        switch (type_)
        {
            case CabinType.bigBusiness:
            case CabinType.business:
                LoadBusiness(jsonValue);
                break;
            case CabinType.military:
                break;
            default:
                break;
        }

        // Any positive value sets the steal flag.
        isSteal_ = jsonValue.Get("steal").GetInt() > 0;
        
        return true;
    }

	/// <summary>
	/// Re-parses server JSON onto this object; passing null keeps the existing ship_ because Init
	/// assigns only a non-null ship.
	/// </summary>
	public void Refresh(JsonValue jsonValue)
	{
		Init (jsonValue, null);
	}

    #region

    public void ClearBonus()
    {
    }

    /// <summary>
    /// Writes each bonus as numbered pairs starting at 1, for example militaryType1/militaryValue1.
    /// Nothing is written while bonuses_ is null; SetupData clears it, and it is set only by the
    /// bonus methods.
    /// </summary>
    public void SaveMilitary(JsonValue json)
    {
        if (bonuses_ == null)
        {
            return;
        }
        int index = 1;
        foreach(BattlePropInfo bonus in bonuses_)
        {
            int militaryType = bonus.GetTypeIndex();
            int militaryValue = bonus.GetValue();
            json.Add("militaryType"+index, militaryType);
            json.Add("militaryValue"+index, militaryValue);
            index++;
        }
    }

    #endregion

    /// <summary>
    /// Reads profitsStatTime into startTime_. SaveBusiness writes the same key back, so the two
    /// names must stay in step.
    /// </summary>
    public void LoadBusiness(JsonValue json)
    {
        startTime_ = MiniJson.JsonUtility.GetLong(json, "profitsStatTime", GameManager.GetInstance().GetCurrentTime());
    }

    public void SaveBusiness(JsonValue json)
    {
        json.Add("profitsStatTime", startTime_);
    }

    /// <summary>
    /// Resets this object to an empty closed cabin at the given slot and re-derives the type from
    /// the new index. It leaves sailors_, crystals_ and the help and steal flags untouched. Always
    /// returns true.
    /// </summary>
    public bool SetupData(int infoIndex, ShipInfo ship)
    {
        ship_ = ship;
        index_ = infoIndex;
        state_ = CabinState.closed;
        level_ = 0;

        buildEndTime_ = 0;

        type_ = GlobalConfig.GetCabinType(index_);
        cabinNameId_ = 0;
        
        // With bonuses_ cleared, SaveMilitary writes nothing until a bonus-reading method reloads
        // it.
        bonuses_ = null;

        startTime_ = 0;

        return true;
    }

    /// <summary>
    /// Builds the save record: five core fields for every cabin, then profitsStatTime for business
    /// types or the numbered military pairs for military ones. Crystals, sailors, and the steal and
    /// help flags are not included.
    /// </summary>
    public JsonValue GetJsonData()
    {
        JsonValue json = new JsonValue();

        json.Add("index", index_);
        // State is written as its integer value, matching the cast Init applies when reading it.
        json.Add("state", GetState());
        json.Add("level", level_);
        json.Add("buildEndTime", buildEndTime_);
        json.Add("cabinNameId", cabinNameId_);

            switch (type_)
            {
                case CabinType.bigBusiness:
                case CabinType.business:
                    SaveBusiness(json);
                    break;
                case CabinType.military:
                    SaveMilitary(json);
                    break;
                default:
                    break;
            }


        return json;
    }

    /// <summary>
    /// Returns the cabin to the reset state with level and build end time cleared. Unlike SetupData
    /// it keeps cabinNameId_, sailors and crystals, and it clears startTime_ only for business
    /// cabins.
    /// </summary>
    public void Clean()
    {
        state_ = CabinState.reset;
        level_ = 0;
        buildEndTime_ = 0;
        type_ = GlobalConfig.GetCabinType(index_);
    
        if (IsBusinessCabin())
        {
            startTime_ = 0;
        }
    }

    /// <summary>
    /// Appends the id, so the first sailor added becomes the working sailor.
    /// </summary>
    public void AddSailor(SailorInfo sailor)
    {
        sailors_.Add(sailor.GetID());
    }

    /// <summary>
    /// Starts construction of the named cabin at level 1. Switching to building changes only
    /// state_, so startTime_ stays as it was until the cabin later switches to working.
    /// </summary>
    public void Build(int cabinNameId, int endTime)
    {
        cabinNameId_ = cabinNameId;

        level_ = 1;

        buildEndTime_ = endTime;
        SetState(CabinState.building);
    }

    /// <summary>
    /// Changes state and returns early when it is unchanged. Only the switch to working has side
    /// effects: from upgrading it raises level by one, so an upgrade from level 2 finishes at 3. It
    /// also copies buildEndTime_ into startTime_ so profit counting starts when construction ended.
    /// </summary>
    public void SetState(CabinState newState)
    {
        if (state_ == newState)
        {
            return;
        }

        switch (newState)
        {
            case CabinState.building:
                break;
            case CabinState.working:
                if (state_ == CabinState.upgrading)
                {
                    level_++;
                    state_ = newState;
                }
                else if (state_ == CabinState.building)
                {
                    
                    state_ = newState;
                }

                else {
                    // From a state other than upgrading or building, the switch to working logs an
                    // error and still continues.
                    BJDebug.LogError("error");
                }
                startTime_ = buildEndTime_;
                break;
            case CabinState.upgrading:
                break;
            default:
                break;
        }
        // This assignment runs for every target state, including the branch that logged an error.
        state_ = newState;
    }

    public int GetState()
    {
        return (int)state_;
    }

    void SetBonus(BattlePropInfo[] bonuses)
    {
        bonuses_ = bonuses;
    }

    /// <summary>
    /// Totals one battle property for this cabin. It starts from the matching military prop at the
    /// current level (value plus additional value), adds the working sailor's bonus for that
    /// property, then adds every non-null crystal whose prop matches. Returns 0 when nothing is
    /// built.
    /// </summary>
    public int GetSumBonusValue(int propTypeIndex)
    {
        if (GetCabinNameId() == 0)
        {
            return 0;
        }
        int sum = 0;

		// Reloads bonuses_ with the military props for this level, replacing whatever an earlier
		// call left there.
		SetBonus (CabinManager.GetInstance ().GetMilitaryProps (this, level_));
		foreach (BattlePropInfo info in bonuses_) {
			if (info.GetTypeIndex () == propTypeIndex) {
				sum = info.GetValue () + info.GetAdditionalValue();
			}
		}


        // GetSailorId gives -1 when no sailor is assigned; the sailor step is skipped whenever the
        // lookup yields null.
        SailorInfo sailor = ship_.GetSailor(GetSailorId());
        if(sailor != null)
        {
            // The numeric type index is mapped through GlobalConfig.BattleProps before the sailor
            // is asked for its bonus.
            sum += sailor.GetBonusValue(GlobalConfig.BattleProps[propTypeIndex]);
        }
        
        foreach(CrystalItem item in crystals_.Values)
        {
            if(item == null)
            {
                continue;
            }
            if (item.GetBattleProp().GetTypeIndex() == propTypeIndex)
            {
                sum += item.GetBattleProp().GetValue() + item.GetBattleProp().GetAdditionalValue();
            }
        }
        return sum;
    }

    /// <summary>
    /// Adds each filled crystal's value plus additional value to the BattleInfo field for its
    /// property. Each of the eight names maps to one field, with crit going to critical_, and
    /// crystals of any other type add nothing. Does not touch bonuses_.
    /// </summary>
    public void AddCrystalBattleInfo(BattleInfo result)
    {
		if (GetCabinNameId () == 0) 
		{
			return;
		}

        foreach (CrystalItem item in crystals_.Values)
        {
            if (item == null)
            {
                continue;
            }
			int indexType = item.GetBattleProp ().GetTypeIndex ();
			if (indexType == GlobalConfig.GetBattlePropsIndex ("attack")) {
				result.attack_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("armor")) {
				result.armor_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("motion")) {
				result.motion_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("hp")) {
				result.hp_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("crit")) {
				result.critical_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("tenacity")) {
				result.tenacity_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("dodge")) {
				result.dodge_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
			if (indexType == GlobalConfig.GetBattlePropsIndex ("hit")) {
				result.hit_ += item.GetBattleProp ().GetValue () + item.GetBattleProp ().GetAdditionalValue ();
			}
        }
    }

    /// <summary>
    /// Adds only the base values of the level's military props. AddSailorBattleInfo adds the
    /// additional values from the same set, so calling both counts each prop's full value once.
    /// </summary>
    public void AddCabinBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }

        SetBonus(CabinManager.GetInstance().GetMilitaryProps(this, level_));
        
        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetValue();
			}
        }
    }

    /// <summary>
    /// Same as AddCabinBattleInfo but with the normal prop set; it pairs with
    /// AddSailorNormalBattleInfo, which adds the additional values.
    /// </summary>
    public void AddCabinNormalBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }

        SetBonus(CabinManager.GetInstance().GetNormalMilitaryProps(this, level_));
        
        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetValue();
			}
        }
    }

    /// <summary>
    /// Same as AddCabinBattleInfo but with the dream prop set; it pairs with
    /// AddSailorDreamBattleInfo.
    /// </summary>
    public void AddDreamCabinBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }

        SetBonus(CabinManager.GetInstance().GetDreamMilitaryProps(this, level_));

        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetValue();
			}
            
            // Logs every prop in the set, including any outside the eight handled types.
            BJDebug.LogCG("AddDreamCabinBattleInfo type: " + info.GetPropType () + " value: " +  info.GetValue()  + " AdditionalValue: " + info.GetAdditionalValue());
        }
    }

    /// <summary>
    /// Adds the working sailor's own eight stats. Returns with no change when nothing is built or
    /// the sailor lookup gives null. It neither reads nor changes bonuses_.
    /// </summary>
    public void AddSailorTrainBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }
        SailorInfo sailor = ship_.GetSailor(GetSailorId());
        if(sailor == null)
        {
            return;
        }
        result.attack_ += sailor.GetAttack();
        result.armor_ += sailor.GetArmor();
        result.motion_ += sailor.GetMotion();
        result.hp_ += sailor.GetHp();
        result.critical_ += sailor.GetCri();
        result.tenacity_ += sailor.GetTenacity();
        result.dodge_ += sailor.GetDodge();
        result.hit_ += sailor.GetHit();
    }

    /// <summary>
    /// Counterpart of AddCabinBattleInfo that adds only the additional values from the same
    /// military props. For a prop with value 10 and additional value 4, AddCabinBattleInfo adds 10
    /// and this method adds 4.
    /// </summary>
    public void AddSailorBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }

        SetBonus(CabinManager.GetInstance().GetMilitaryProps(this, level_));

        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetAdditionalValue();
			}
        }
    }

    /// <summary>
    /// Additional-value counterpart of AddCabinNormalBattleInfo, reading the normal prop set.
    /// </summary>
    public void AddSailorNormalBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }
        SetBonus(CabinManager.GetInstance().GetNormalMilitaryProps(this, level_));

        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetAdditionalValue();
			}
        }
    }



    /// <summary>
    /// Additional-value counterpart of AddDreamCabinBattleInfo, reading the dream prop set.
    /// </summary>
    public void AddSailorDreamBattleInfo(BattleInfo result)
    {
        if (GetCabinNameId() == 0)
        {
            return;
        }
        SetBonus(CabinManager.GetInstance().GetDreamMilitaryProps(this, level_));

        foreach (BattlePropInfo info in bonuses_)
        {
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack")) {
				result.attack_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor")) {
				result.armor_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion")) {
				result.motion_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp")) {
				result.hp_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit")) {
				result.critical_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity")) {
				result.tenacity_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge")) {
				result.dodge_ += info.GetAdditionalValue();
			}
			if (info.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit")) {
				result.hit_ += info.GetAdditionalValue();
			}
        }
    }

    /// <summary>
    /// Fetches the military props fresh on each call without storing them, so what SaveMilitary
    /// would write stays the same.
    /// </summary>
    public BattlePropInfo[] GetBonuses()
    {
        return CabinManager.GetInstance().GetMilitaryProps(this, level_);
    }

    public long GetBusinessStartTime()
    {
        return startTime_;
    }

    /// <summary>
    /// Capacity comes solely from the level config entry for this cabin name id and level.
    /// </summary>
    public int GetCoinCapacity()
    {
        int capacity = 0;


            CabinValueConfig control = CabinConfigManager.GetInstance().GetLevelValueConfig(GetCabinNameId(), level_);
            capacity += control.coinCapacity_;

        return capacity;
    }

    public void SetBusinessStartTime(int startTime)
    {
        startTime_ = startTime;
    }

    public CabinType GetCabinType()
    {
        return type_;
    }

    /// <summary>
    /// The row is the numeric value of the cabin type.
    /// </summary>
    public int GetRow()
    {
        return (int)type_;
    }

    /// <summary>
    /// Column is the index modulo 100, so 203 gives 3. Column 0 passes IsTurnToBought without a
    /// neighbour check.
    /// </summary>
    public int GetColumn()
    {
        return index_ % 100;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetIndex()
    {
        return index_;
    }

    public void SetIndex(int newIndex)
    {
        index_ = newIndex;
    }

    public ShipInfo GetShip()
    {
        return ship_;
    }

    /// <summary>
    /// Position of the sailor's id in the list, or -1 when absent, as List.IndexOf returns.
    /// </summary>
    public int GetSailorOrder(SailorInfo sailor)
    {
        return sailors_.IndexOf(sailor.GetID());
    }

    public void RemoveSailor(SailorInfo sailor)
    {
        sailors_.Remove(sailor.GetID());
    }

    /// <summary>
    /// Returns a new array, so changing it does not alter the assignment list.
    /// </summary>
    public long[] GetSailors()
    {
        return sailors_.ToArray ();
    }

    /// <summary>
    /// Reads the first id directly, so at least one sailor must be assigned or the list indexer
    /// throws; GetSailorId returns -1 instead.
    /// </summary>
    public SailorInfo GetWorkSailor()
    {
        return ship_.GetSailor(sailors_[0]);
    }

    /// <summary>
    /// The -1 sentinel marks a cabin with no assigned sailor.
    /// </summary>
    public long GetSailorId()
    {
        if (sailors_.Count == 0)
        {
            return -1;
        }
        return sailors_[0];
    }

    /// <summary>
    /// The index is not range-checked and must lie within the list.
    /// </summary>
    public long GetSailorId(int index)
    {
        return sailors_[index];
    }

    /// <summary>
    /// The enum member's name is the key passed through GlobalConfig to the localisation lookup.
    /// </summary>
    public string GetTypeText()
    {
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalType(type_.ToString()));
    }

    /// <summary>
    /// Business cabins are localised by their model object name from CabinFactory, other cabins by
    /// the decimal text of cabinNameId_.
    /// </summary>
    public string GetNameText()
    {
        if (IsBusinessCabin())
        {
            String name = CabinFactory.GetInstance().GetModelObjectName(GetCabinNameId());
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(name));
        }
        else
        {
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(cabinNameId_.ToString()));
        }
    }

    /// <summary>
    /// Business cabins named Maze, Metall or Budo show the dialog_cabin_extra_developing text until
    /// the session's cut version reaches VERSION_CODE_21. Artifact waits for VERSION_CODE_23, and
    /// Divine and EndlessSea wait for VERSION_CODE_25. All other business names get their own
    /// description.
    /// </summary>
    public string GetCabinDesc()
    {

        
        String name = CabinFactory.GetInstance().GetModelObjectName(GetCabinNameId());
        if (IsBusinessCabin())
        {
            if( name == "Maze")
            {
                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                }
            }else if ( name == "Metall")
            {
                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                } 
            }else if ( name == "Budo"  )
            {
                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                }
            }else if ( name == "Artifact"  )
            {
                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_23)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                }
            }else if ( name == "Divine"  ){

                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                }
            }else if ( name == "EndlessSea"  ){
                
                if(SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
                {
                    return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
                }
                else
                {
                    return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
                }
            }
            else
            {
                return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(name));
            }
        }
        else
        {
            // Non-business cabins are described by the decimal text of cabinNameId_.
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinNameId_.ToString()));
        }

    }

    public int GetCabinNameId()
    {
        return cabinNameId_;
    }

    public long GetBuildEndTime()
    {
        return buildEndTime_;
    }

    public void SetBuildEndTime(long buildEndTime)
    {
        buildEndTime_ = buildEndTime;
    }

    /// <summary>
    /// Upgrading counts as building, so this is true while any construction timer runs.
    /// </summary>
    public bool IsBuilding()
    {
        return state_ == CabinState.building || state_ == CabinState.upgrading;
    }

    /// <summary>
    /// Decides whether this slot can be bought now. Business cabins need the player level to reach
    /// the configured level of the cabin name mapped from this index. Military cabins use an open
    /// level looked up by the index modulo 300, so 302 gives 2. Other types skip the level check.
    /// Column 0 is then available, and any other slot needs the preceding index to be active.
    /// </summary>
    public bool IsTurnToBought()
    {
        if ( IsBigBusinessCabin() || IsBusinessCabin() )
        {
            int cabinNameID = CabinConfigManager.GetInstance().GetCabinNameIDByIndex(GetIndex());
            CabinNamesConfig control = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinNameID);
            if (control.level_ > PlayerInfo.GetInstance().GetLevel())
            {
                return false;
            }
        }
		else if (IsMilitaryCabin())
		{
			int openLevel = GlobalConfigManager.GetMilitaryOpenLevel(GetIndex() % 300);
			if (openLevel > PlayerInfo.GetInstance().GetLevel()) {
				return false;
			}
		}
        if (GetColumn() == 0)
        {
            return true;
        }

        int lastIndex = index_ - 1;
        CabinInfo lastCabinInfo = ship_.GetCabin(lastIndex);
        if (lastCabinInfo.IsActive())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when exactly one sailor is assigned and that sailor reports IsAtDreamWork; with
    /// zero or several sailors it is false.
    /// </summary>
    public bool IsDreamAt()
    {
        if (sailors_.Count == 1)
        {
            SailorInfo rolestate = ship_.GetSailor(sailors_[0]);
            if (rolestate.IsAtDreamWork()) {
                return true;
            }
            return false;
        }

        return false;

    }

    /// <summary>
    /// Unlike IsActive, which counts every state except closed, this excludes reset, so a cleaned
    /// cabin is active but not open.
    /// </summary>
    public bool IsOpen()
    {
        return state_ == CabinState.working || state_ == CabinState.building || state_ == CabinState.upgrading;
    }

    public bool IsSteal()
    {
        return isSteal_;
    }

    public void SetSteal(bool isSteal)
    {
        isSteal_ = isSteal;
    }

    public bool IsActive()
    {
        return state_ != CabinState.closed;
    }

    public bool IsWorking()
    {
        return state_ == CabinState.working;
    }

    public bool IsBigBusinessCabin()
    {
        return type_ == CabinType.bigBusiness;
    }

    /// <summary>
    /// Big business cabins also count as business here, while IsBigBusinessCabin matches only
    /// bigBusiness.
    /// </summary>
    public bool IsBusinessCabin()
    {
        return type_ == CabinType.business || type_ == CabinType.bigBusiness;
    }

    public bool IsMilitaryCabin()
    {
        return type_ == CabinType.military;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by a caller alter this cabin's slots.
    /// </summary>
    public Dictionary<int, CrystalItem> GetCrystals()
    {
        return crystals_;
    }
    
	public bool GetCanHelpSpeed()
	{
		return canHelpSpeed_;
	}

	public void SetCanHelpSpeed(bool canHelpSpeed)
	{
		canHelpSpeed_ = canHelpSpeed;
	}
	public bool GetHasTimeHelpSpeed()
	{
		return hasTimeHelpSpeed_;
	}

	public void SetHasTimeHelpSpeed(bool hasTimeHelpSpeed)
	{
		hasTimeHelpSpeed_ = hasTimeHelpSpeed;
	}

	public bool GetCanBeHelp()
	{
		return canBeHelp_;
	}
	
	public void SetCanBeHelp(bool canBeHelp)
	{
		canBeHelp_ = canBeHelp;
	}


    /// <summary>
    /// Follows the same split as GetNameText but resolves through the other-id localisation keys.
    /// </summary>
    public string GetOtherNameText()
	{
		if (IsBusinessCabin())
        {
            String name = CabinFactory.GetInstance().GetModelObjectName(GetCabinNameId());
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalOtherId(name));
        }
		else
		{
			return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalOtherId(cabinNameId_.ToString()));
		}
	}

}
