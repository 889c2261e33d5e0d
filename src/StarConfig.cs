/*
 * Data for one row of the star table: Init reads scene, sign, id, name, description, level type,
 * cost, coin and exp gains, challenge limit and reward drops from JSON, and the node state starts
 * locked. DivineManager attaches enemies after loading, and the map code sets and reads the node
 * state to pick which node object to show.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;


public class StarConfig {

	private int scene_;
	private int index_;

	private DivineMapNodeType type_;

	private int signId_;

	private int starId_;
	private string starName_;
	private string starDesc_;
	RewardInfo reward_;

	private int addCoin_;
	private int addExp_;
	private int maxChallengeCount_;
	private int costPp_;

	private LevelType levelType_;

	private string ATTACT_ = "divine_attack";
	private string ARMOR_ = "divine_armor";
	private string HP_ = "divine_hp";
	private string MOTION_ = "divine_motion";
	private string CRITICAL_ = "divine_critical";
	private string TENACITY_ = "divine_tenacity";
	private string DODGE_ = "divine_dodge";
	private string HIT_ = "divine_hit";

	private List<StarEnemy> enemies_ = new List<StarEnemy>();

	public void Init(JsonValue jsonData) {
		scene_ = jsonData.Get("scene").GetInt();
		type_ = DivineMapNodeType.locked;

		signId_ = jsonData.Get("signId").GetInt();

		starId_ = jsonData.Get("id").GetInt();
		starName_ = jsonData.Get("name").GetString();
		starDesc_ = jsonData.Get("desc").GetString();

		// The numeric type field is cast straight to LevelType, so its values must match that
		// enum.
		levelType_ = (LevelType)jsonData.Get("type").GetInt();
		costPp_ = jsonData.Get("costPp").GetInt();
		addCoin_ = jsonData.Get("addCoin").GetInt();
		addExp_ = jsonData.Get("addExp").GetInt();
		maxChallengeCount_ = jsonData.Get("maxChallengeCount").GetInt();
		// RewardInfo.InitWithConfig gets a wrapper object whose "rewardInfo" field holds this
		// row's rewardDropInfo.
		JsonValue json = new JsonValue();
		JsonValue rewardJson = jsonData.Get("rewardDropInfo");
		json.Add("rewardInfo", rewardJson);
		reward_ = new RewardInfo();
		reward_.InitWithConfig(json);

	}

	public int GetScene() {
		return scene_;
	}

	public void SetIndex(int val) {
		index_ = val;
	}

	public int GetIndex() {
		return index_;
	}

	public int GetSignId() {
		return signId_;
	}

	public int GetStarId() {
		return starId_;
	}

	public string GetStarName() {
		return starName_;
	}

	public string GetStarDesc() {
		return starDesc_; 
	}

	public bool IsBoss() {
		// Only LevelType.boss counts as a boss.
		if (levelType_ == LevelType.boss) {
			return true;
		}
		return false;
	}

	public  LevelType GetLevelType() {
		return levelType_;
	}

	public List<StarEnemy> GetEnemies() {
		return enemies_;
	}

	public void AddEnemy(StarEnemy enemy) {
		enemies_.Add(enemy);
	}

	public StarEnemy GetLastEnemy() {
		// Returns the most recently added enemy, the last one for this star in enemy-table order,
		// or null when the star has none.
		StarEnemy enemy = null;
		if (enemies_.Count > 0) {
			enemy = enemies_[enemies_.Count - 1];
		}
		return enemy;
	}

	public DivineMapNodeType GetNodeType() {
		return type_;
	}

	public void SetFightType() {
		type_ = DivineMapNodeType.fight;
	}

	public void SetLockType() {
		type_ = DivineMapNodeType.locked;
	}

	public void SetClearedType() {
		type_ = DivineMapNodeType.cleared;
	}

	public bool IsFight() {
		return DivineMapNodeType.fight == type_;
	}

	public bool IsLock() {
		return DivineMapNodeType.locked == type_;
	}

	public bool IsCleared() {
		return DivineMapNodeType.cleared == type_;
	}

	public string GetGameObjectId() {
		// This name also keys DivineManager's node lookup and is given to the node's parent by
		// MapStarController, so all three must match.
		return "StarNode_" + starId_;
	}

	public int GetCostPp() {
		return costPp_;
	}

	public int GetAddCoin() {
		return addCoin_;
	}

	public int GetAddExp() {
		return addExp_;
	}

	public int GetMaxChallengeCount() {
		return maxChallengeCount_;
	}

	public RewardInfo GetRewardInfo() {
		return reward_;
	}
}
