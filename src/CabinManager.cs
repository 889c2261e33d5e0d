/*
 * Keeps a single scene-wide manager that builds the ship-interior model from a player's cabin data
 * and passes cabin lookups and build, upgrade and completion events to that model. CreateModel
 * must run before the lookup and refresh methods, because they call through shipInsideController_;
 * ReleaseModel tears the model down again. The isLoadinFinished_ flag lets cabin data change
 * before the model is ready, since view refreshes are skipped until loading has finished. Build
 * and upgrade raise the player's building count and BuildFinished lowers it, while the value
 * methods combine per-level cabin config with the assigned sailor's stats to give base and bonus
 * figures.
 */
using UnityEngine;
using System.Collections.Generic;
public class CabinManager : MonoBehaviour
{
	public const string RESOURCE_SHIP = "Ship/";

	private static CabinManager instance_;

	/// <summary>
	/// Registers this component as the shared instance; if one already exists an error is logged,
	/// but the newer component still replaces it.
	/// </summary>
	public void Awake()
	{
		if (instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	#region 创建船舱数据
	// 获取实例
	public static CabinManager GetInstance()
	{
		return instance_;
	}

	/// <summary>
	/// Destroys the interior model and clears the loaded flag, so later refresh requests from
	/// ActiveNextCabin or BuildFinished only update data; the building count stays at zero until
	/// CreateModel counts again.
	/// </summary>
	public void ReleaseModel() 
	{
		if(shipInsideController_ != null)
		{
			Destroy(shipInsideController_.gameObject); 
		}
		shipInsideController_ = null; 
		isLoadinFinished_ = false;

		PlayerInfo.GetInstance().SetBuildingCount(0); 
	}
	public void CreateModel()
	{
		CreateModel(PlayerInfo.GetInstance()); 
	}
	/// <summary>
	/// Instantiates the interior prefab, hands the entity to its controller, then recounts cabins
	/// under construction. The count is reset on the PlayerInfo instance but raised on entity, so
	/// with the parameterless overload, where both are the same object, a ship with two building
	/// cabins ends at a count of two. The loaded flag is set only after all of this.
	/// </summary>
	public void CreateModel(UserEntity entity)
	{
		activeCabin = null;
		// 添加船模型
		BJDebug.Log("Init Cabin Manager"); 
		GameObject curShip = (GameObject)Instantiate(Resources.Load("NewCabin/_ShipInside") as GameObject); 
		shipInsideController_ = curShip.GetComponent<ShipInsideController>();
		shipInsideController_.Init(entity);

		PlayerInfo.GetInstance().SetBuildingCount(0);

		ShipInfo curInfo = entity.GetCurShip(); 
		List<CabinInfo> cabins = curInfo.GetCabins();
		foreach (CabinInfo cabin in cabins)
		{
			if (cabin.IsBuilding())
			{
				entity.IncBuildingCount();
			}
		}

		isLoadinFinished_ = true;
	}
    public bool CheckShiftShip()
    {
        int level = PlayerInfo.GetInstance().GetLevel();
        PlayerConfig playerConfig =PlayerManager.GetInstance().GetPlayerConfig(level);
        // True when the player's level allows more cabin groups than the current model has; a
        // config value of 3 against 2 groups gives true.
        if(playerConfig.cabinGroupNum_> shipInsideController_.GetCabinGroup())
        {
            return true;
        }
        else
        {
            return false;
        }
    }
	#endregion

		#region 船舱操作	
	public ShipInsideController GetShipInsideController()
	{
		return shipInsideController_; 
	}
	public CabinBehavior GetCabin(int index)
	{
		return shipInsideController_.GetCabin(index); 
	}
	public CabinBehavior GetCabin(CabinInfo cabin)
	{
		return shipInsideController_.GetCabin(cabin); 
	}
	/// <summary>
	/// The neighbour at index + 1 counts only when it has the same cabin type and is open; any
	/// other case returns null. GetPrevCabin applies the same rules at index - 1.
	/// </summary>
	public CabinBehavior GetNextCabin(CabinInfo cabinInfo)
	{
		CabinBehavior cb = GetCabin(cabinInfo.GetIndex() + 1);
		if (cb == null) 
		{
			return null;
		}
		if (cb.GetInformationSource().GetCabinType() != cabinInfo.GetCabinType())
		{
			return null; 
		}
		if( !cb.GetInformationSource().IsOpen() )
		{
			return null;
		}
		return cb;
	}
	public CabinBehavior GetPrevCabin(CabinInfo cabinInfo)
	{
		CabinBehavior cb = GetCabin(cabinInfo.GetIndex() - 1);
		if (cb == null) 
		{
			return null;
		}
		if (cb.GetInformationSource().GetCabinType() != cabinInfo.GetCabinType())
		{
			return null; 
		}
		if( !cb.GetInformationSource().IsOpen() )
		{
			return null;
		}
		return cb;
	}
	/// <summary>
	/// Rows 0, 1 and 2 hold big-business, business and military cabins, and the first cabin is
	/// column 0 of the matching row. Any other type, a missing cabin or a closed cabin gives null.
	/// </summary>
	public CabinBehavior GetFirstCabinByType(CabinType type)
	{
		CabinBehavior firstCabin = null; 
		if (type == CabinType.bigBusiness) 
		{
			firstCabin = GetCabin(GlobalConfig.GetNewCabinIndex(0, 0));
		}
		if (type == CabinType.business) 
		{
			firstCabin = GetCabin(GlobalConfig.GetNewCabinIndex(1, 0));
		}
		if (type == CabinType.military) 
		{
			firstCabin = GetCabin(GlobalConfig.GetNewCabinIndex(2, 0));
		}

		if (firstCabin != null && firstCabin.GetInformationSource().IsOpen() == false)
		{
			firstCabin = null; 
		}
		return firstCabin;
	}
	/// <summary>
	/// Walks the type's row from its highest allowed column towards column 0 and stops at the first
	/// open cabin.
	/// </summary>
	public CabinBehavior GetLastCabinByType(CabinType type)
	{
		CabinBehavior lastCabin = null;
		//检查有效舱室
		if (type == CabinType.bigBusiness) 
		{
			// The loop starts at i = 1, so the columns looked at run from limit - 1 down to 0;
			// with a limit of 4 that is columns 3, 2, 1 and 0. A limit of 0 or less skips the loop
			// and returns null.
			for (int i = 1; i <= PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(0); i++)
			{
				lastCabin = GetCabin(GlobalConfig.GetNewCabinIndex(0, PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(0) - i));
				if (lastCabin != null)
				{
					if (lastCabin.GetInformationSource().IsOpen()) 
					{
						break; 
					}
				}
			}
		}
		if (type == CabinType.business) 
		{
			for (int i = 1; i <= PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(1); i++)
			{
				lastCabin = GetCabin(GlobalConfig.GetNewCabinIndex(1, PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(1) - i));
				if (lastCabin != null)
				{
					if (lastCabin.GetInformationSource().IsOpen()) 
					{
						break; 
					}
				}
			}
		}
		if (type == CabinType.military) 
		{
			for (int i = 1; i <= PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(2); i++)
			{
				lastCabin = GetCabin(GlobalConfig.GetNewCabinIndex(2, PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(2) - i));
				if (lastCabin != null)
				{
					if (lastCabin.GetInformationSource().IsOpen()) 
					{
						break; 
					}
				}
			}
		}

		// If no open cabin was found, lastCabin holds the column-0 result, which may be closed, so
		// it is cleared here; only open cabins are returned.
		if (lastCabin != null && lastCabin.GetInformationSource().IsOpen() == false)
		{
			lastCabin = null; 
		}
		return lastCabin;

	}
	public int GetCabinCount()
	{
		return shipInsideController_.GetCabinCount(); 
	}
	
	public int GetCabinGroup()
	{
		return shipInsideController_.GetCabinGroup(); 
	}
	/// <summary>
	/// The cabin centre is raised by a third of its height, so a cabin at y = 10 with size.y = 6
	/// gives y = 12. The cabin must exist, because its transform is read directly.
	/// </summary>
	public Vector3 GetCabinPosition(int index)
	{
		CabinBehavior cabin = GetCabin(index);
		Vector3 center = cabin.transform.position; 
		center.y += cabin.GetCabinSize().y / 3f; 
		return center; 
	}

	/// <summary>
	/// The only condition checked is whether the builder is busy; countLimit is returned in that
	/// case.
	/// </summary>
	public UpgradePermitCode PermitUpgrade(CabinInfo cabinInfo)
	{
		if (PlayerInfo.GetInstance().IsBuilderBusy())
		{
			return UpgradePermitCode.countLimit; 
		}
		return UpgradePermitCode.ok; 
	}
	public bool PermitBuild(CabinInfo cabinInfo)
	{
		if (PlayerInfo.GetInstance().IsBuilderBusy())
		{
			return false; 
		}
		return true; 
	}
	/// <summary>
	/// Updates the cabin data first and counts it as a running build. It then unlocks the next
	/// column, so the final refresh shows the built cabin against current data. RefreshCabin is not
	/// behind the loaded flag here, so the model must exist.
	/// </summary>
	public void BuildCabin(CabinInfo cabinInfo, int nameId, int endTime)
	{ 
		cabinInfo.Build(nameId, endTime); 
		PlayerInfo.GetInstance().IncBuildingCount(); 
		ActiveNextCabin(cabinInfo); 
		RefreshCabin(cabinInfo); 
	}
	/// <summary>
	/// Each upgrade raises the building count, and BuildFinished lowers it again when the upgrade
	/// completes.
	/// </summary>
	public void UpgradeCabin(CabinInfo cabinInfo, int buildEndTime)
	{
		cabinInfo.SetState(CabinState.upgrading); 
		cabinInfo.SetBuildEndTime(buildEndTime);

		PlayerInfo.GetInstance().IncBuildingCount();

		RefreshCabin(cabinInfo);
		RefreshSailor(cabinInfo); 
	}
	public void RebuildCabin(CabinInfo cabinInfo)
	{ 
		RefreshCabin(cabinInfo);
		RefreshSailor(cabinInfo); 
	}
	/// <summary>
	/// Views are refreshed only once the model has loaded, but the building count is lowered in
	/// either case, so it stays paired with the increment from BuildCabin or UpgradeCabin.
	/// </summary>
	public void BuildFinished(CabinInfo cabinInfo)
	{
		cabinInfo.SetState (CabinState.working);
        if (isLoadinFinished_)
        {
            RefreshCabin(cabinInfo);
            RefreshSailor(cabinInfo);
        }
		PlayerInfo.GetInstance().DecBuildingCount(); 
	}
	public void RefreshCabin(CabinInfo newCabinInfo)
	{		
		shipInsideController_.RefreshCabin(newCabinInfo);
	}

	#endregion
	#region 船舱数值相关
	// 获取不同状态下的属性 
	// 计算玩家生产数值
	public Vector2 GetBusinessProps(CabinInfo cabinInfo, int level)
	{
		// x is the level's base profit and y is the extra a sailor adds, CalCabinProp(base,
		// business) - base. Without an assigned sailor, y is 0.
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo.GetCabinNameId(), level);
		Vector2 props = new Vector2();
		props.x = config.bussinessProfitsAmount_;
		long sailorId = cabinInfo.GetSailorId();
		SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
		if( sailor == null ) 
		{ 
			props.y = 0f;
			return props; 
		}
		int business = SailorManager.GetInstance().GetSailorLevelInfo(sailor.GetLevel(), sailor.GetStar()).GetBusiness() ;
		int sailorProp = GlobalConfig.CalCabinProp(config.bussinessProfitsAmount_,business);
		
		props.y = (sailorProp - config.bussinessProfitsAmount_);
		return props; 
	}
    public Vector2 GetDreamBusinessProps(CabinInfo cabinInfo, int level)
    {
        CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo.GetCabinNameId(), level);
        Vector2 props = new Vector2();
        props.x = config.bussinessProfitsAmount_;
        long sailorId = cabinInfo.GetSailorId();
        SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
        if (sailor == null)
        {
            props.y = 0f;
            return props;
        }
        int business = SailorManager.GetInstance().GetSailorLevelInfo(sailor.GetLevel(), sailor.GetStar()).GetBusiness();
		int sailorProp = 0;

		// Outside dream state sailorProp equals the base, so y becomes 0. In dream state the
		// factor passed is business scaled by PerfectDreamValue / 1000, minus business itself;
		// with business 20 and a PerfectDreamValue of 1500 that is 30 - 20 = 10.
		if(cabinInfo.IsDreamAt() )
		{
			sailorProp = GlobalConfig.CalCabinProp(config.bussinessProfitsAmount_, (float)(business*GlobalConfigManager.PerfectDreamValue/1000.0)-business);
		}
		else
		{
			sailorProp = config.bussinessProfitsAmount_;
		}

        props.y = (sailorProp - config.bussinessProfitsAmount_);
        return props;
    }
	public BattlePropInfo[] GetMilitaryProps(CabinInfo cabinInfo, int level)
	{
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo.GetCabinNameId(), level);
		// Holds one result per configured bonus, in config order, each carrying its base value
		// plus the sailor's extra.
		BattlePropInfo[] props = new BattlePropInfo[config.GetBonus().Count];
		int military = 0;
		long sailorId = cabinInfo.GetSailorId();
		SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
		if(sailor != null)
		{
			military = SailorManager.GetInstance().GetSailorLevelInfo(sailor.GetLevel(), sailor.GetStar()).GetMilitary();
		}

		SailorInfo mSailor = SailorTokenManager.GetInstance().GetSailorByID(sailorId);
		int i = 0;
		foreach (BattlePropInfo info in config.GetBonus())
		{
			BattlePropInfo newInfo = new BattlePropInfo();
			newInfo.Init(info.GetPropType(), info.GetValue());
			int cabinValue = 0;
			// In dream state the sailor's military value is scaled by (1000 + dream battle ratio)
			// / 1000 before CalCabinProp, so military 40 with a ratio of 250 gives 50. The extra
			// is the result minus the base value.
			if( cabinInfo.IsDreamAt() )
			{
				cabinValue = GlobalConfig.CalCabinProp(info.GetValue(), 1f*military*(1000+mSailor.GetDreamBattleRatio())/1000f) - info.GetValue();
				newInfo.AddAdditionalValue(cabinValue); 
			}
			else
			{
				cabinValue = GlobalConfig.CalCabinProp(info.GetValue(), military) - info.GetValue();
				newInfo.AddAdditionalValue(cabinValue); 
			}
			props[i++] = newInfo;
		}
		return props;
	}

	/// <summary>
	/// Works like GetMilitaryProps but always uses the plain military value, whatever the dream
	/// state.
	/// </summary>
	public BattlePropInfo[] GetNormalMilitaryProps(CabinInfo cabinInfo, int level)
	{
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo.GetCabinNameId(), level);
		BattlePropInfo[] props = new BattlePropInfo[config.GetBonus().Count];
		int military = 0;
		long sailorId = cabinInfo.GetSailorId();
		SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
		if(sailor != null)
		{
			military = SailorManager.GetInstance().GetSailorLevelInfo(sailor.GetLevel(), sailor.GetStar()).GetMilitary();
		}
		int i = 0;
		foreach (BattlePropInfo info in config.GetBonus())
		{
			BattlePropInfo newInfo = new BattlePropInfo();
			newInfo.Init(info.GetPropType(), info.GetValue());
			int cabinValue = 0;
			cabinValue = GlobalConfig.CalCabinProp(info.GetValue(), military) - info.GetValue();
			newInfo.AddAdditionalValue (cabinValue);
			props[i++] = newInfo;
		}
		return props;
	}
    public BattlePropInfo[] GetDreamMilitaryProps(CabinInfo cabinInfo, int level)
    {
		BJDebug.Log("get military info " + cabinInfo.GetCabinNameId() + "level is " + level); 
        CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo.GetCabinNameId(), level);
        BattlePropInfo[] props = new BattlePropInfo[config.GetBonus().Count];
        int military = 0;
        long sailorId = cabinInfo.GetSailorId();
        SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
        if (sailor != null)
        {
            military = SailorManager.GetInstance().GetSailorLevelInfo(sailor.GetLevel(), sailor.GetStar()).GetMilitary();
        }

		SailorInfo mSailor = SailorTokenManager.GetInstance().GetSailorByID(sailorId);
		if(mSailor != null)
			BJDebug.LogCG("GetDreamBattleRatio: " + mSailor.GetDreamBattleRatio());
        int i = 0;
        foreach (BattlePropInfo info in config.GetBonus())
        {
            BattlePropInfo newInfo = new BattlePropInfo();
            newInfo.Init(info.GetPropType(), info.GetValue());
            int cabinValue = 0; 
			int cabinDreamValue = 0; 
			// Only the part the dream adds beyond the normal bonus is recorded: the dream result
			// minus the base minus the normal extra. Outside dream state each entry keeps just its
			// base value, with no extra.
			if( cabinInfo.IsDreamAt() )
            {
				cabinValue = GlobalConfig.CalCabinProp(info.GetValue(), military) - info.GetValue();
				cabinDreamValue = GlobalConfig.CalCabinProp(info.GetValue(),1f*military*(1000+mSailor.GetDreamBattleRatio())/1000f)  - info.GetValue() - cabinValue;
				newInfo.AddAdditionalValue(cabinDreamValue); 
            }
		
			props[i++] = newInfo;
        }
        return props;
    }

    #endregion

	/// <summary>
	/// Opens the cabin in the next column of the same row. With a row limit of 4, a cabin in column
	/// 3 leads to column 4, which is past the limit, so nothing happens.
	/// </summary>
	public void ActiveNextCabin(CabinInfo curCabin)
	{
		int nextColumn = curCabin.GetColumn() + 1; 
		ShipInfo curShip = PlayerInfo.GetInstance().GetCurShip(); 
		if (nextColumn >= curShip.GetLimitCabinNumber(curCabin.GetRow()))
		{
			BJDebug.Log (nextColumn + " more columns outtttt " + curShip.GetLimitCabinNumber(curCabin.GetRow())); 
			return;
		}
		int index = GlobalConfig.GetNewCabinIndex(curCabin.GetRow(), nextColumn); 
		CabinInfo nextCabinInfo = curShip.GetCabin(index); 
		// Existing data for that slot is only shown again; no new record is made.
		if (curShip.GetCabin(index) != null)
		{
			BJDebug.Log ("has cabin now"); 
			// 有则显示出来 
			if (isLoadinFinished_)
			{
				RefreshCabin(nextCabinInfo);
				RefreshSailor(nextCabinInfo); 
			}
			return; 
		}
		// 没有则开启一个 
		nextCabinInfo = new CabinInfo();
		
		// A new closed cabin is added to the ship only when SetupData accepts the index; otherwise
		// the slot stays empty.
		if (!nextCabinInfo.SetupData(index, curShip))
		{
			return; 
		}
		BJDebug.Log ("build cabin now"); 
		curCabin.GetShip().AddClosedCabin(nextCabinInfo); 

		// Without the model loaded, only the data is added.
		if (isLoadinFinished_)
		{
			RefreshCabin(nextCabinInfo); 
		}
	}


	public void SetCabinsActive(bool isAtive)
	{
		if(shipInsideController_ == null )
		{
			return; 
		}
       shipInsideController_.SetCabinsVisible(isAtive);
	}

	public bool IsLoaded()
	{
		return isLoadinFinished_; 
	}

	/// <summary>
	/// Only the first sailor id is refreshed, and a cabin with no sailors is skipped.
	/// </summary>
	void RefreshSailor(CabinInfo cabinInfo)
	{
		long[] ids = cabinInfo.GetSailors();
		if (ids == null || ids.Length == 0) 
		{
			return; 
		}
		SailorManager.GetInstance().RefreshSailorView(PlayerInfo.GetInstance().GetCurShip().GetSailor(ids[0]));
	}

	//是否开启功能             是否等级满足                                                     是否建造
	public bool IsOpenFunction(int cabinId)
	{
		// True when the player's level meets the cabin's required level and any cabin with that
		// name id exists on the current ship, whether open or not.
		bool isOpen = false;
		CabinNamesConfig namesConfig= CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
		if(PlayerInfo.GetInstance().GetLevel()<namesConfig.level_)
		{
			return false;
		}
		List<CabinInfo> cabinList = PlayerInfo.GetInstance().GetCurShip().GetCabins();
		foreach(CabinInfo info in cabinList)
		{
			if(info.GetCabinNameId() == cabinId)
			{
				isOpen = true;
			}
		}
		return isOpen;
	}

	/// <summary>
	/// Also needs the matching cabin to be open; if several cabins share the name id, the last one
	/// in the list decides. On failure a weak tip naming the function is shown.
	/// </summary>
	public bool IsOpenCabin(int cabinId)
	{
		CabinInfo add = null;
		//判断 等级和是否建造过
		List<CabinInfo> cabinList = PlayerInfo.GetInstance().GetCurShip().GetCabins();
		foreach(CabinInfo info in cabinList)
		{
			if(info.GetCabinNameId() != cabinId)
			{
				continue;
			}
			add = info;
		}
		CabinNamesConfig namesConfig= CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
		int playerLevel = PlayerInfo.GetInstance().GetLevel();
		bool isOpen = (playerLevel >= namesConfig.level_ && add != null && add.IsOpen());

		if(!isOpen)
		{
			string pramStr = LanguageManager.GetInstance().GetText(namesConfig.functionLocalName_);
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"),pramStr));
		}
		return isOpen;
	}
	/// <summary>
	/// Checks only the first matching cabin's open state, with no level check and no tip.
	/// </summary>
	public bool IsOpenCabinNotWeakTip(int cabinId)
	{
		CabinInfo add = null;
		List<CabinInfo> cabinList = PlayerInfo.GetInstance().GetCurShip().GetCabins();
		foreach(CabinInfo info in cabinList)
		{
			if(info.GetCabinNameId() == cabinId)
			{
				add = info;
				break ;
			}
		}
		return add!= null && add.IsOpen()  ;
	}
	/// <summary>
	/// Both branches use the same not-built text, filled with either the business name or the
	/// military list title.
	/// </summary>
	public void BusinessOrMilitaryNotBuild(bool isBusiness)
	{
		//商船建筑未建造
		if(isBusiness)
		{
			string sBusiness = LanguageManager.GetInstance().GetText("dialog_cabin_business_name");
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"),sBusiness));
		}
		else // 军事建筑未建造
		{
			string sMilitary = LanguageManager.GetInstance().GetText("dialog_cabin_list_title");
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"),sMilitary));
		}
	}

	/// <summary>
	/// Each entry carries a cabin index and a new build end time. The data is always updated, but
	/// the view only while the ship-interior scene is shown. A null payload does nothing.
	/// </summary>
	public void HandleCabinsTime(MiniJson.JsonValue jsonData)
	{
		if (jsonData == null) 
		{
			return;
		}
		for (int i = 0; i < jsonData.GetLength(); ++i)
		{
			int index = jsonData.Get(i).Get("index").GetInt(); 
			long buildEndTime = jsonData.Get(i).Get("buildEndTime").GetLong(); 
			
			CabinInfo cabinInfo = PlayerInfo.GetInstance().GetCabinData(index);
			cabinInfo.SetBuildEndTime(buildEndTime); 
			if (HTSceneManager.GetInstance().IsShipInside())
			{
				RefreshCabin(cabinInfo); 
			}
		}
	}

	/// <summary>
	/// Set by CreateModel and cleared by ReleaseModel; methods that call through it need a created
	/// model.
	/// </summary>
	private ShipInsideController shipInsideController_;

	/// <summary>
	/// True from the end of CreateModel until the next ReleaseModel.
	/// </summary>
	private bool isLoadinFinished_;

	/// <summary>
	/// Reset to null in CreateModel; NonSerialized keeps Unity from saving it with the component.
	/// </summary>
	[System.NonSerialized]
	public GameObject activeCabin;
}
