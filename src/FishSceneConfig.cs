/*
 * Holds one fishing scene's tuning values, copied from JSON by Init; until Init runs, the getters
 * see zeros and an empty cost list. Most fields map to single keys, while the cost list and the
 * fish time go through shared helpers.
 */
using System.Collections.Generic;
using MiniJson;

public class FishSceneConfig
{
	public int bulletMaxCount_;
	public float generateTime_;
	public float sceneSpeedRate_;
	public int id_;
	public float sceneDampFactor_;
	public int addCoin_;
	public int addMoney_;
	public int costCoin_;
	public int maxCount_;
	public List<int> countCostMoneys_ = new List<int>();
	public int treasureCount_;

	public int maxFishTime_ = 30;
	public JsonValue material_;

	public FishSceneConfig()
	{

	}

	public void Init(JsonValue json)
	{
		bulletMaxCount_ = json.Get("bulletMaxCount").GetInt();
		// The id comes from the "sceneId" key, not "id".
		id_ = json.Get("sceneId").GetInt();
		generateTime_ = json.Get("generateTime").GetFloat();
		sceneSpeedRate_ = json.Get("sceneSpeedRate").GetFloat();
		sceneDampFactor_ = json.Get("sceneDampFactor").GetFloat();
		addCoin_ = json.Get("addCoin").GetInt();
		addMoney_ = json.Get("addMoney").GetInt();
		costCoin_ = json.Get("costCoin").GetInt();
		maxCount_ = json.Get("maxCount").GetInt();
		GlobalConfigManager.GetListValues(json, countCostMoneys_, "countCostMoney", null);
		treasureCount_ = json.Get("treasureCount").GetInt();

		// Passes the field's current value, 30 on a fresh instance, along with the key.
		maxFishTime_ = MiniJson.JsonUtility.GetInt (json, "maxFishTime", maxFishTime_);
		// Kept as a raw JsonValue for callers to interpret.
		material_ = json.Get ("material");
	}

	public int GetCountCostMoney(int costCount)
	{
		// Looks up the cost for the given count in countCostMoneys_ through
		// GlobalConfigManager.GetArrayValue.
		return GlobalConfigManager.GetArrayValue(countCostMoneys_, costCount);
	}

	public int GetSceneID()
	{
		return id_ ;
	}
}
