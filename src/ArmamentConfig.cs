/*
 * Holds one armament config row read from JSON: id, step, a name key, an icon, the next id, the
 * items needed to upgrade, and a quality derived from the id. ArmamentItem keeps one of these and
 * reads its name, icon and next id.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// ArmamentConfig
/// 武装配置数据
/// 通过构建武装标识(ArmamentUtility.GetKey)，访问ArmamentManager的相应配置
/// </summary>
public class ArmamentConfig  {
	
	private int id_;
	private int step_;

	private string name_;
	private int icon_;

	private int nextId_;
	
	private List<KnapsackItem> upgradeItems_ = new List<KnapsackItem>();
	
	private ArmamentQuality quality_;

	private static string UPGRADEINFO_JSON_FORMAT = "{{\"root\":{0}}}";
	
	public void Init(JsonValue jsonData) {
		id_ = jsonData.Get("id").GetInt();
		step_ = jsonData.Get("step").GetInt();
		
		name_ = jsonData.Get("name").GetString();
		icon_ = jsonData.Get("icon").GetInt();
		nextId_ = jsonData.Get("nextId").GetInt();
		
		// upgradeInfo is JSON text nested in the row and is parsed separately. A null result
		// leaves the upgrade list empty; otherwise each array entry becomes a KnapsackItem.
		JsonValue itemData = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("upgradeInfo").GetString());
		if (itemData != null && !itemData.IsNull()) {
			for (int i = 0; i < itemData.GetLength(); i++) {
				KnapsackItem item = new KnapsackItem();
				item.Init(itemData.Get(i));
				upgradeItems_.Add(item);
			}
		}
		// The quality is the id without its last digit, so id 34 gives quality value 3.
		quality_ = (ArmamentQuality)(id_ / 10);
	}
	
	public int GetID() {
		return id_;
	}
	
	public int GetStep() {
		return step_;
	}

	public string GetName() {
		return name_;
	}

	public string GetLocalName()
	{
		// name_ is used as a text key for LanguageManager to produce the shown name.
		return LanguageManager.GetInstance().GetText(GetName());
	}
	public int GetIcon() {
		return icon_;
	}
	
	public int GetNextId() {
		return nextId_;
	}

	public string GetKey() {
		// Builds the three-part key with the level fixed at 0.
		return ArmamentUtility.GetKey(id_, step_, 0);
	}
	
	public List<KnapsackItem> GetUpgradeItems() {
		return upgradeItems_;
	}
	
	public ArmamentQuality GetQuality() {
		return quality_;
	}
}
