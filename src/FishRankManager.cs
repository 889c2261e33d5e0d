/*
 * A singleton that keeps per-scene fishing data in two slots, with scene id 1 in index 0 and scene
 * id 2 in index 1. Init loads the scene configs from local JSON. Refresh replaces the rank and
 * last-week arrays from a server response and stamps the time. IsRequireRefresh compares elapsed
 * time with FishRefreshMaxTime, and RequireRefreshTime zeroes the stamp. GetFishInfoById and
 * GetContinueJson read the saved session log for the current user and scene, returning null when
 * it is absent or belongs to another scene.
 */
using UnityEngine;
using MiniJson;
using SystemDelegate;

public class FishRankManager : RootManager {
	private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
	private static FishRankManager instance_;
	private static string INFO_KEY = "infos";
	private static string REWARDS_KEY = "rewards";
	
	private long lastRefreshTime_;
	/// <summary>
	/// Slot 0 holds scene 1 and slot 1 holds scene 2, as mapped by GetSceneIndexById.
	/// </summary>
	private FishRankData[] rankInfos_ = new FishRankData[2];
	private FishLastWeekRank[] lastRankInfos_ = new FishLastWeekRank[2];

	private bool[] fishSceneRunnings_ = new bool[2];
	private FishSceneConfig[] fishSceneConfigs_ = new FishSceneConfig[2];
	public static FishRankManager GetInstance() {
		if (instance_ == null) {
			instance_ = new FishRankManager();
		}
		return instance_;
	}

	public override void Clear() {
		rankInfos_ = new FishRankData[2];
		lastRankInfos_ = new FishLastWeekRank[2];
		lastRefreshTime_ = 0;

		fishSceneConfigs_ = new FishSceneConfig[2];
	}

	public void RequireRefreshTime() {
		// Zeroing the stamp makes the next IsRequireRefresh return true once the current time
		// exceeds FishRefreshMaxTime.
		this.lastRefreshTime_ = 0;
	}
	                                          
	public override void Init () {
		Clear();

		JsonValue json = HTUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH)["root"];
		// Exactly two entries are read, and each one's id picks its slot, not its position; an
		// entry with id 2 listed first lands in index 1. An id outside 1..2 throws on the array
		// index.
		for(int i = 0; i < 2; ++i) {
			JsonValue value = json.Get(i);                                   
			FishSceneConfig fishSceneConfig = new FishSceneConfig();
			fishSceneConfig.Init(value);                              
			int sceneId = fishSceneConfig.id_;
			fishSceneConfigs_[GetSceneIndexById(sceneId)] = fishSceneConfig;                   
		}
	}

	public FishInfo GetFishInfoById(int sceneId) {
		string filePath = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId);
		// The log is parsed only when the IsEqualMd5 check passes; otherwise no saved session is
		// returned.
		if (ConfigFileManager.GetInstance().IsEqualMd5(filePath)) {
			JsonValue json = HTUtility.ReadJsonFromFile(filePath);
			if (json == null || json.IsNull() || json["root"] == null || json["root"].IsNull()) {
				return null;
			}
			FishInfo info = new FishInfo();
			info.Load(json["root"]);
			
			// A log saved for a different scene is treated as no session.
			if(info.GetSceneId() != sceneId) {
                return null;
			}
            return info;            
		}
		return null;
	}
		
	public void Refresh(JsonValue json) {
		// Fresh arrays mean that any scene missing from the response reads back as null.
		this.rankInfos_ = new FishRankData[2];
		this.lastRankInfos_ = new FishLastWeekRank[2];

		JsonValue infoValue = json.Get(INFO_KEY);
		for(int i = 0; i < infoValue.GetLength(); ++i) {
			JsonValue value = infoValue.Get(i);
			FishRankData info = new FishRankData();
			info.Init(value);
			this.rankInfos_[GetSceneIndexById(info.sceneId_)] = info;                
		}

		JsonValue lastWeekValue = json.Get(REWARDS_KEY);
		for(int i = 0; i < lastWeekValue.GetLength(); ++i) {
			JsonValue value = lastWeekValue.Get(i);
			FishLastWeekRank info = new FishLastWeekRank();
			info.Init(value);
			this.lastRankInfos_[GetSceneIndexById(info.sceneId_)] = info;                
		}                                            

		// Stamped only after both lists are parsed, so an exception thrown while parsing leaves
		// the old stamp.
		this.lastRefreshTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	public JsonValue GetContinueJson(int sceneId) {
		string filePath = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId);
		JsonValue json = HTUtility.ReadJsonFromFile(filePath);
		if (json == null || json.IsNull() || json["root"] == null || json["root"].IsNull()) {
			return null;		
		}
	    // Only the raw root node is returned, and only when its sceneId matches the request.
	    if(json["root"].Get("sceneId").GetInt() != sceneId) {
	        return null;		  
	    }
		return json["root"];
	}
	
	public bool GetIsRunning(int sceneId) {
		return this.fishSceneRunnings_[GetSceneIndexById(sceneId)];
	}
	
	public bool IsRequireRefresh() {
		// E.g. with FishRefreshMaxTime 300, a last refresh at 1000 and a current time of 1301, a
		// refresh is required.
		return GameManager.GetInstance().GetCurrentTime() - this.lastRefreshTime_ > GlobalConfigManager.FishRefreshMaxTime;
	}

	public FishLastWeekRank[] GetLastWeekRanks() {
		return this.lastRankInfos_;
	}
	
	public FishRankData[] GetRankInfos() {
		return this.rankInfos_;
	}

	public FishRankData GetRankInfo(int sceneId) {
		return rankInfos_[GetSceneIndexById(sceneId)];
	}

	public FishLastWeekRank GetLastWeekRank(int sceneId) {
		return lastRankInfos_[GetSceneIndexById(sceneId)];
	}
	                                                       

	public FishSceneConfig[] GetFishSceneConfigs() {
		return fishSceneConfigs_;
	}


	/// <summary>
	/// Scene id 1 maps to index 0.
	/// </summary>
	private int GetSceneIndexById (int id) {                                            
		return id - 1;
	}

	private int GetSceneIdByIndex (int index) {
		return index + 1;
	}
}
