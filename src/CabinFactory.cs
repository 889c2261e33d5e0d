/*
 * Chooses and instantiates the scene prefab for a cabin from its type, state and level. Awake
 * stores one shared instance and loads a JSON model config into lists grouped by cabin id. Working
 * cabins take the highest configured model at or below their level. Other states use the per-type
 * prefabs in cabinStateModels. When no id-specific model exists, the type's default_ prefab is
 * used instead.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

[Serializable]
public class CabinStateObject
{
	public CabinModelPair closed_;
	public CabinModelPair open_; // 新建完成的，但还没有开始建造
	public CabinModelPair building_;
	public CabinModelPair @default_; // 建造完毕之后的 生产状态
	public GameObject brand_;
	public GameObject prop_; // 道具
}

[Serializable]
public class CabinStateObjectPair
{
	public CabinType type_;
	public CabinStateObject stateObject_;
}

public class CabinFactory : MonoBehaviour
{
	private static CabinFactory instance_;
	public GameObject cabinProp;
	public GameObject makeMoneyEffect;
	public CabinModelPair[] cabinModels;
	/// <summary>
	/// Sized to the number of CabinType names; GetStateModels scans it by type_, so entry order
	/// does not matter and a missing type yields null.
	/// </summary>
	public CabinStateObjectPair[] cabinStateModels = new CabinStateObjectPair[Enum.GetNames(typeof(CabinType)).Length];
	/// <summary>
	/// Cabin id to its config entries in file order; the first entry is what GetModelObject(int)
	/// and GetModelObjectName use.
	/// </summary>
	private Dictionary<int, List<CabinModelPair>> cabinModelLevelMap_ = new Dictionary<int, List<CabinModelPair>>();

	public Color hitPropColor;
	public Color tenacityPropColor;
	public Color criPropColor;
	public Color dodgePropColor;
	public Color hpPropColor;
	public Color armorPropColor;
	public Color attackPropColor;
	public Color motionPropColor;

	private bool isInit = false;

	private static string CONFIG_MODEL_FILE = "GameConfigCarbinClient";

	/// <summary>
	/// A second instance logs an error but still replaces the stored instance.
	/// </summary>
	public void Awake()
	{
		if (instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
		if (!isInit)
		{
			Init();
		}

	}

	public static CabinFactory GetInstance()
	{
		return instance_;
	}

	/// <summary>
	/// Appends each root entry to the list for its id, creating the list on first sight of that id.
	/// </summary>
	public void Init() 
	{
		JsonValue root = HTUtility.LoadJsonConfig(CONFIG_MODEL_FILE).Get("root");
		for (int i = 0; i < root.GetLength(); i++)
		{
			CabinModelPair one = new CabinModelPair();
			one.Init(root.Get(i));
			List<CabinModelPair> levelList;
			if (!cabinModelLevelMap_.ContainsKey(one.id))
			{
				levelList = new List<CabinModelPair>();
				cabinModelLevelMap_.Add(one.id, levelList);
			}
			else
			{
				levelList = cabinModelLevelMap_[one.id];
			}
			levelList.Add(one);
		}
		isInit = true;
	}

	/// <summary>
	/// A closed cabin marked as turning to bought shows the open_ model, the same as reset.
	/// Building and upgrading share building_. Any other state leaves mapObj null and returns null.
	/// The chosen prefab must carry a CabinBehavior component.
	/// </summary>
	public CabinBehavior GetCabinBehavior(CabinInfo cabinInfo)
	{
		GameObject mapObj = null;
		if (cabinInfo == null) { return null; }
		
		CabinStateObject cabinStateModel = GetStateModels(cabinInfo.GetCabinType());
		CabinState cabinState = (CabinState)(cabinInfo.GetState());
		switch (cabinState)
		{
			case CabinState.closed:
				if (cabinInfo.IsTurnToBought())
				{
					mapObj = (GameObject)GameObject.Instantiate(Resources.Load(cabinStateModel.open_.modelPath));
				}
				else
				{
					mapObj = (GameObject)GameObject.Instantiate(Resources.Load(cabinStateModel.closed_.modelPath));
				}
				break;
			case CabinState.reset:
				mapObj = (GameObject)GameObject.Instantiate(Resources.Load(cabinStateModel.open_.modelPath));
				break;
			case CabinState.building:
			case CabinState.upgrading:
				mapObj = (GameObject)GameObject.Instantiate(Resources.Load(cabinStateModel.building_.modelPath));
				break;
			case CabinState.working:
				mapObj = CreateWorkingCabinObject(cabinInfo);
				break;
		}

		if (mapObj == null) { return null; }

		CabinBehavior cabinBehavior = mapObj.GetComponent<CabinBehavior>();
		cabinBehavior.Init(cabinInfo);
		
		return cabinBehavior;
	}

	// 大商务组的处理
	public CabinBehavior GetBigBusinessCabinBehavior(CabinInfo cabinInfo, int groupIndex)
	{
		CabinStateObject cabinStateModel = GetStateModels(CabinType.bigBusiness);

		GameObject mapObj = null;
		// Only the group whose index plus one equals the current cabin group shows the building
		// model.
		if (cabinInfo.GetState() == (int)CabinState.building || cabinInfo.GetState() == (int)CabinState.upgrading)
		{
			if (groupIndex + 1 == CabinManager.GetInstance().GetCabinGroup())
			{
				mapObj = (GameObject)GameObject.Instantiate(Resources.Load(cabinStateModel.building_.modelPath));
			}
		}

		if (mapObj == null)
		{
			// Other groups alternate seat models by parity: group 0 uses id 1, group 1 uses id 2,
			// group 2 uses id 1. The default_ prefab is used when that id has no config entry.
			int seatIndex = groupIndex % 2 + 1;
			GameObject seat = GetModelObject(seatIndex);
			if (seat == null)
			{
				seat = (GameObject)Resources.Load(cabinStateModel.default_.modelPath);
			}
			mapObj = (GameObject)GameObject.Instantiate(seat);
		}

		CabinBehavior cabinBehavior = mapObj.GetComponent<CabinBehavior>();
		cabinBehavior.Init(cabinInfo);

		return cabinBehavior;
	}

	/// <summary>
	/// Any unmatched name, including null, falls back to the crit color.
	/// </summary>
	public Color GetPorpColor(string propName)
	{
		if (propName == "crit")
		{
			return criPropColor;
		}
		else if (propName == "tenacity")
		{
			return tenacityPropColor;
		}
		else if (propName == "dodge")
		{
			return dodgePropColor;
		}
		else if (propName == "hit")
		{
			return hitPropColor;
		}
		else if (propName == "hp")
		{
			return hpPropColor;
		}
		else if (propName == "armor")
		{
			return armorPropColor;
		}
		else if (propName == "motion")
		{
			return motionPropColor;
		}
		else if (propName == "attack")
		{
			return attackPropColor;
		}
		return criPropColor;
	}

	public GameObject GetPreCabinProp(CabinInfo cabinInfo)
	{
		return cabinProp;
	}

	/// <summary>
	/// Returns the first military entry's prop, or cabinProp when none is configured.
	/// </summary>
	public GameObject GetMilitaryCabinProp()
	{
		foreach (CabinStateObjectPair one in cabinStateModels)
		{
			if (one.type_ == CabinType.military)
			{
				return one.stateObject_.prop_;
			}
		}
		return cabinProp;
	}

	/// <summary>
	/// Creates a new brand instance on every call.
	/// </summary>
	public GameObject GetBrand(CabinInfo cabinInfo)
	{
		CabinStateObject cabinStateModel = GetStateModels(cabinInfo.GetCabinType());
		return (GameObject)GameObject.Instantiate(cabinStateModel.brand_);
	}

	public GameObject GetMakeMoney()
	{
		return makeMoneyEffect;
	}

	private GameObject CreateWorkingCabinObject(CabinInfo cabinInfo)
	{
		int cabinNameId = cabinInfo.GetCabinNameId();
		GameObject original = GetModelObject(cabinNameId, cabinInfo.GetLevel());
		if (original == null)
		{
			CabinStateObject cabinStateModel = GetStateModels(cabinInfo.GetCabinType());
			original = (GameObject)Resources.Load(cabinStateModel.default_.modelPath);
		}
		return (GameObject)GameObject.Instantiate(original);
	}

	public CabinStateObject GetStateModels(CabinType cabinType)
	{
		foreach (CabinStateObjectPair one in cabinStateModels)
		{
			if (one.type_ == cabinType)
			{
				return one.stateObject_;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans every entry of every id and returns 0 when no model name matches.
	/// </summary>
	public int GetCabinId(string cabinModelName)
	{
		foreach (List<CabinModelPair> levelList in cabinModelLevelMap_.Values)
		{
			foreach (CabinModelPair model in levelList)
			{
				if (model.modelName == cabinModelName)
				{
					return model.id;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Loads but does not instantiate the first configured entry for the id.
	/// </summary>
	public GameObject GetModelObject(int id)
	{
		if (!cabinModelLevelMap_.ContainsKey(id))
		{
			return null;
		}
		List<CabinModelPair> cabinLevelModels = cabinModelLevelMap_[id];
		BJDebug.Log("cabinLevelModels[0].modelPath" + cabinLevelModels[0].modelPath);
		return (GameObject)Resources.Load(cabinLevelModels[0].modelPath);
	}

	/// <summary>
	/// Picks the entry with the highest level not above the given one. For configured levels 1, 5
	/// and 10, level 7 picks 5. Level 0 matches nothing and falls back to the first entry.
	/// </summary>
	private GameObject GetModelObject(int id, int level)
	{
		if (!cabinModelLevelMap_.ContainsKey(id))
		{
			return null;
		}
		List<CabinModelPair> cabinLevelModels = cabinModelLevelMap_[id];
		CabinModelPair use = null;
		foreach (CabinModelPair model in cabinLevelModels)
		{
			if (model.level <= level)
			{
				if (use == null || use.level < model.level)
				{
					use = model;
				}
			}
		}
		if (use == null)
		{
			use = cabinLevelModels[0];
		}
		return (GameObject)Resources.Load(use.modelPath);
	}

	/// <summary>
	/// Returns the empty string when the id has no config entries.
	/// </summary>
	public string GetModelObjectName(int id)
	{
		if (cabinModelLevelMap_.ContainsKey(id))
		{
			List<CabinModelPair> cabinLevelModels = cabinModelLevelMap_[id];
			return cabinLevelModels[0].modelName;
		}
		return string.Empty;
	}
}
