/*
 * Singleton that holds the divination config tables and runtime star state. InitConfig loads three
 * JSON tables in order, signs, stars and then enemies, indexing stars by id, by node object name
 * and by owning sign, and attaching each enemy to its star, so stars must be loaded before
 * enemies. Lookups and progression helpers read these maps together with the player's current star
 * id from PlayerInfo, and OpenNextStar and OpenNextSign advance that id. HandleStarInfo replaces
 * the server-sent per-star counters, and Clear empties the maps so InitConfig can run again.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class DivineManager : MonoBehaviour {
	private static string SIGN_CONFIG_FILE_NAME = "GameConfigStarSign";
	private static string STAR_CONFIG_FILE_NAME = "GameConfigStar";
	private static string ENEMY_CONFIG_NAME = "GameConfigStarEnemy";
	private static int SIGN_START_INDEX = 100;
	private static int STAR_START_INDEX = 101;
	/// <summary>
	/// Assigned in Awake; a second Awake logs an error and then replaces it with the newer
	/// component.
	/// </summary>
	private static DivineManager instance_;
	/// <summary>
	/// Largest sign and star ids read by InitConfig; endSignId_ is the wrap point for sign
	/// navigation and endStarId_ bounds progress displays.
	/// </summary>
	private int endSignId_;
	private int endStarId_;

	private Dictionary<int, SignConfig> signData_ = new Dictionary<int, SignConfig>();
	private Dictionary<int, List<StarConfig>> starGroupData_ = new Dictionary<int, List<StarConfig>>();
	/// <summary>
	/// Keyed by the "StarNode_" name from StarConfig.GetGameObjectId, so a clicked map node can be
	/// resolved from its GameObject name.
	/// </summary>
	private Dictionary<string, StarConfig> starData_ = new Dictionary<string, StarConfig>();
	private Dictionary<int, StarConfig> starIdMap_ = new Dictionary<int, StarConfig>();
	private Dictionary<int, StarEnemy> enemyConfigDic_ = new Dictionary<int,StarEnemy>();
	private List<StarConfig> starList = new List<StarConfig>();

	/// <summary>
	/// Server-sent per-star counters, keyed by star id and rebuilt wholesale by HandleStarInfo.
	/// </summary>
	private Dictionary<int, StarInfo> starInfoData_ = new Dictionary<int, StarInfo>();

	private SignConfig lastSign_;

	private bool isTouchStar_;
	public Texture[] signBg;
	public Texture[] signLight;

	public void Awake() {
		if (instance_ != null) {
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static DivineManager GetInstance() {
		return instance_;
	}

	/// <summary>
	/// endSignId_ and endStarId_ are kept; because InitConfig combines them with Mathf.Max, a
	/// reload can raise them but not lower them.
	/// </summary>
	public void Clear() {
		signData_.Clear();
		starGroupData_.Clear();
		starData_.Clear();
		starIdMap_.Clear();
		enemyConfigDic_.Clear();
		starList.Clear();
		lastSign_ = null;
		isTouchStar_ = false;
		starInfoData_.Clear();
	}

	public void InitConfig() {
		int i;
		
		JsonValue signConfigValue = HTUtility.LoadJsonConfig(SIGN_CONFIG_FILE_NAME);
		JsonValue signList = signConfigValue.Get("root");
		for (i = 0; i < signList.GetLength(); i++) {
			JsonValue value = signList.Get(i);
			SignConfig signconfig = new SignConfig();
			signconfig.SetIndex(i);
			signconfig.Init(value);

			// Dictionary.Add throws on a repeated key, so sign ids in the sign table must be
			// unique.
			signData_.Add(signconfig.GetSignId(), signconfig);

			// Ends as the last row in file order, which need not be the highest id.
			lastSign_ = signconfig;
		
			endSignId_ = Mathf.Max(endSignId_, signconfig.GetSignId());
		
		}
		
		JsonValue starConfigValue = HTUtility.LoadJsonConfig(STAR_CONFIG_FILE_NAME);
		JsonValue starList = starConfigValue.Get("root");
		int count = starList.GetLength();
		for (i = 0; i < count; i++) {
			JsonValue value = starList.Get(i);
			StarConfig starConfig = new StarConfig();
			starConfig.Init(value);
			// Star ids and their generated node names must both be unique, because the two Adds
			// below throw on duplicates.
			endStarId_ = Mathf.Max(endStarId_, starConfig.GetStarId());
			AddStarToGroup(starConfig);
			starData_.Add(starConfig.GetGameObjectId(), starConfig);
			starIdMap_.Add(starConfig.GetStarId(), starConfig);
			this.starList.Add(starConfig);

		}
		
		JsonValue enemyConfigValue = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);
		JsonValue enemyList = enemyConfigValue.Get("root");
		int enemyCount = enemyList.GetLength();
		for (i = 0; i < enemyCount; i++) {
			JsonValue value = enemyList.Get(i);
			StarEnemy enemy = new StarEnemy();
			enemy.Init(value);
			// GetStar returns null for an unknown id, so each enemy's starId must name a star
			// loaded above.
			StarConfig config = GetStar(enemy.GetStarId());
			config.AddEnemy(enemy);
			
			enemyConfigDic_.Add(enemy.GetEnemyId(), enemy);
		}
	}

	public int GetEndSignId() {
		return endSignId_;
	}

	public int GetEndStarId() {
		return endStarId_;
	}

	public Texture GetSignBgIcon(int signId) {
		// The index comes from GlobalConfig.CalSignIndex, so the inspector arrays need an entry
		// for every sign index it can produce.
		return signBg[GlobalConfig.CalSignIndex(signId)];
	}

	public Texture GetSignLightIcon(int signId) {
		return signLight[GlobalConfig.CalSignIndex(signId)];
	}

	public void CheckStarId() {
		int starId = PlayerInfo.GetInstance().GetStarId();
		// A star id of 0 means no progress, and the player is placed on the first star of sign
		// 100, that is 100 + 1 = 101.
		if (starId == 0) {
			SignConfig firstSignConfig = signData_[SIGN_START_INDEX];
			PlayerInfo.GetInstance().SetStarId(firstSignConfig.GetSignId() + 1);
		}
	}

	public bool OpenNextStar(StarConfig star) {
		// Advances only when the given star is at or beyond the player's current star; with
		// current 103, star 103 sets 104, while star 102 returns false and changes nothing.
		if (star.GetStarId() < PlayerInfo.GetInstance().GetStarId()) {
			return false;
		}
		PlayerInfo.GetInstance().SetStarId(star.GetStarId() + 1);
		BJDebug.Log("starId: " + PlayerInfo.GetInstance().GetStarId());
		return true;
	}

	public bool OpenNextSign(SignConfig sign) {
		// Sign ids step by 100. When no sign exists 100 above, the star id is set to 101 + 100 *
		// 12 = 1301 and false is returned.
		if (!signData_.ContainsKey(sign.GetSignId() + 100)) {
			PlayerInfo.GetInstance().SetStarId(STAR_START_INDEX + 100*12);
			return false;
		}
		SignConfig nextSignConfig = signData_[sign.GetSignId() + 100];
		if (nextSignConfig == null) {
			return false;
		}
		// The first star of the next sign is its id plus 1; sign 300 leads to star 401 unless the
		// player is already at or past it.
		int signId = nextSignConfig.GetSignId() + 1;
		if (signId <= PlayerInfo.GetInstance().GetStarId()) {
			return false;
		}
		BJDebug.Log("signid: " + signId);
		PlayerInfo.GetInstance().SetStarId(signId);
		return true;
	}

	public StarConfig GetStarWithGameObjectId(string key) {
		return starData_[key];
	}

	/// <summary>
	/// Wraps past endSignId_ back to 100; with endSignId_ 1200, an input of 1200 gives 100.
	/// </summary>
	public int GetNextSignConfig(int signId) {
		signId += 100;
		if (signId > endSignId_) {
			signId = 100;
		}
		return signId;
	}

	/// <summary>
	/// Wraps below 1 to endSignId_; an input of 100 becomes 0 and then the highest sign id.
	/// </summary>
	public int GetPreSignConfig(int signId) {
		signId -= 100;
		if (signId <= 0) {
			signId = endSignId_;
		}
		return signId;
	}

	/// <summary>
	/// Yields null for an unknown id instead of throwing, unlike GetSign and
	/// GetStarWithGameObjectId, which index the dictionary directly.
	/// </summary>
	public StarConfig GetStar(int starId) {
		StarConfig star;
		starIdMap_.TryGetValue(starId, out star);
		return star;
	}

	public int GetStarSceneById(int id) { 
		// Throws for an unknown id, since GetStar then returns null.
		return GetStar(id).GetScene();
	}

	/// <summary>
	/// Returns null for a sign that has no stars, so callers that iterate the result need at least
	/// one star per sign.
	/// </summary>
	public List<StarConfig> GetStars(int signId) {
		if (!starGroupData_.ContainsKey(signId)) {
			return null;
		}
		return starGroupData_[signId];
	}

	public SignConfig GetSign(int key) {
		return signData_[key];
	}

	public SignConfig GetSignByStarId(int starId) {
		SignConfig sign;
		// Resolves the sign through GlobalConfig.CalSignId and yields null when that sign is not
		// loaded.
		signData_.TryGetValue(GlobalConfig.CalSignId(starId), out sign);
		return sign;
	}

	/// <summary>
	/// Returns the manager's own dictionary, so changes made by a caller alter the loaded data.
	/// </summary>
	public Dictionary<int, SignConfig> GetSigns() {
		return signData_;
	}
	
	public void AddStarToGroup(StarConfig starConfig) {
		List<StarConfig> list = null;
		if (!starGroupData_.TryGetValue(starConfig.GetSignId(), out list)) {
			list = new List<StarConfig>();
			starGroupData_.Add(starConfig.GetSignId(), list);
		}
		list.Add(starConfig);
	}

	public SignConfig GetLastSign() {
		return lastSign_;
	}
	public bool GetIsTouchStar() {
		return isTouchStar_;
	}

	public void SetTouchStar(bool val) {
		isTouchStar_ = val;
	}

	public void HandleStarInfo(JsonValue jsonData) {
		// Clearing first drops stars missing from the latest response; a star id repeated in one
		// response keeps its last entry.
		starInfoData_.Clear();
		for (int i = 0; i < jsonData.GetLength(); i++) {
			JsonValue value = jsonData.Get(i);
			StarInfo starInfo = new StarInfo();
			starInfo.Init(value);
			starInfoData_[starInfo.GetStarId()] = starInfo;
		}
	}

	public StarInfo GetStarInfoById(int starId) {
		// An unknown id gets a fresh default StarInfo that is not stored, so changes made to it
		// are not kept.
		StarInfo starInfo = new StarInfo();
		if (starInfoData_.ContainsKey(starId)) {
			starInfo = starInfoData_[starId] as StarInfo;
		}
		return starInfo;
	}

	/// <summary>
	/// Ignores star ids that have no server data.
	/// </summary>
	public void SetAvailabelCountById(int starId, int availabelCount) {
		StarInfo starInfo = new StarInfo();
		if (starInfoData_.ContainsKey(starId)) {
			starInfo = starInfoData_[starId] as StarInfo;
			starInfo.SetAvailableCount(availabelCount);
		}
	}

	public void SetHasBuyCountById(int starId, int availabelCount, int hasBuyCount) {
		StarInfo starInfo = new StarInfo();
		if (starInfoData_.ContainsKey(starId)) {
			starInfo = starInfoData_[starId] as StarInfo;
			starInfo.SetHasBuyCount(hasBuyCount);
			starInfo.SetAvailableCount(availabelCount);
		}
	}

	/// <summary>
	/// Collects the rewards of every star in the sign, keeping only the first item seen for each
	/// item type; later items of the same type are skipped, not added together, and dictionary
	/// enumeration order decides which one comes first.
	/// </summary>
	public Dictionary<KnapsackType, KnapsackItem> GetCurStarTotalReward(int signId) {
		Dictionary<KnapsackType, KnapsackItem> rewardInfo = new Dictionary<KnapsackType, KnapsackItem>();
		foreach (StarConfig star in starIdMap_.Values) {
			if (star.GetSignId() == signId) {
				foreach (KnapsackItem item in star.GetRewardInfo().GetItems()) {
					if (!rewardInfo.ContainsKey(item.GetItemType())) {
						rewardInfo.Add(item.GetItemType(), item);
					}
				}
			}

		}
		return rewardInfo;
	}

}
