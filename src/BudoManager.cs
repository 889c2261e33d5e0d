/*
 * Holds Budo data shared across the game behind a static instance. That instance is set in Awake,
 * so GetInstance returns null until this component has woken. InitConfig builds reward configs
 * keyed by id and then by type, plus an array of exchange configs, from two JSON config files;
 * Clear drops both. The class also keeps the exchange records from Load, the player's match-log
 * cache, an update timestamp, and the live bet list that BudoLiveController stores and reads back,
 * which the Change methods edit. Replay logs are loaded, saved and removed as files named per log
 * id under the writable path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BudoManager : MonoBehaviour 
{
	private static BudoManager instance_;
	/// <summary>
	/// The outer key is the config ID and the inner key is its Type. A later entry with the same
	/// pair replaces the earlier one.
	/// </summary>
	private Dictionary<int, Dictionary<int, BudoRewardConfig>> configData_ = new Dictionary<int, Dictionary<int, BudoRewardConfig>>();
	
	private BudoExchangeConfig[] budoExchangeConfigs_;
	private BudoMyGameLogs logCache_ = new BudoMyGameLogs();

	private long updateAt_ = 0;
	private MiniJson.JsonValue tempLiveJson;

	private static string CONFIG_PATH = "GameConfigBudo";
	private static string BUDO_EXCHANGE_CONFIG_PATH = "GameConfigBudoReward";
	
	public static BudoManager GetInstance(){
		return instance_;
	}
	
	private void Awake(){
		instance_ = this;
	}

	public void InitConfig()
	{
		// This also empties the match-log cache, so the next BudoMyGameLogs.Read reloads it from
		// its file.
		if (logCache_ != null) {
			logCache_.Clear();		
		}
		MiniJson.JsonValue json;
		
		json = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");
		
		for(int i = 0; i < json.GetLength();++i){
			MiniJson.JsonValue jsonVal = json.Get(i);
			
			BudoRewardConfig config = new BudoRewardConfig();
			config.Load(jsonVal);
			
			Dictionary<int, BudoRewardConfig> configs;
			// The inner dictionary is created the first time an ID is seen.
			if(!configData_.TryGetValue(config.ID, out configs)){
				configs = new Dictionary<int, BudoRewardConfig>();
				configData_[config.ID] = configs;
			}
			configData_[config.ID][config.Type] = config;
		}
		
		json = HTUtility.LoadJsonConfig(BUDO_EXCHANGE_CONFIG_PATH).Get("root");
		// The array is filled in file order, so index i holds the i-th JSON entry.
		budoExchangeConfigs_ = new BudoExchangeConfig[json.GetLength()];
		for(int i = 0; i < json.GetLength(); ++i) {
			BudoExchangeConfig budoExchangeConfig = new BudoExchangeConfig();
			budoExchangeConfig.Init(json.Get (i));
			budoExchangeConfigs_[i] = budoExchangeConfig;
		}
	}
	
	/// <summary>
	/// Gets the config.
	/// </summary>
	/// <returns>The config.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="type">Type.see BattleConstants.TYPE_WIN and BattleConstants.TYPE_LOSE pls</param>
	public BudoRewardConfig GetConfig(int id, int type)
	{
		Dictionary<int, BudoRewardConfig> configs;
		BudoRewardConfig ret;
		// Returns null when either the id or the type is absent.
		if(configData_.TryGetValue(id, out configs) && configs.TryGetValue(type, out ret)){
			return ret;
		}
		return null;
	}

	/// <summary>
	/// Gets the config. rewardConfig[type]
	/// </summary>
	/// <returns>The config.</returns>
	/// <param name="id">Identifier.</param>
	public Dictionary<int,BudoRewardConfig> GetConfig (int id)
	{
		Dictionary<int,BudoRewardConfig> ret;
		// Returns the stored inner dictionary itself, so changes made by a caller reach the
		// configs held here.
		if (configData_.TryGetValue (id, out ret)) {
			return ret;		
		}
		return null;
	}
	
	public BudoMyGameLogs GetBudoMyGameLogs(){
		return logCache_;
	}
	
	public void Clear(){
		budoExchangeConfigs_ = null;
		configData_.Clear();
	}
	
	List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();

	public void Load(MiniJson.JsonValue jsonData)
	{
		MiniJson.JsonValue root = jsonData.Get("exchangeRecordsInfo");
		// A missing or empty exchangeRecordsInfo leaves the previous list as it was; otherwise the
		// list is replaced.
		if (!root.IsNull () && root.GetLength() > 0) {
			msg_.Clear(); 	
			for(int i=0;i<root.GetLength();i++){
				StoreTradeInfo info = new StoreTradeInfo();
				info.Init(root.Get(i));
				msg_.Add(info);
			}
		}				
	}


	/// <summary>
	/// 所有兑换项
	/// </summary>
	public BudoExchangeConfig[] GetBudoExchangeConfigs()
	{
		return budoExchangeConfigs_;
	}
	
	/// <summary>
	/// 获得本期礼物交易记录
	/// </summary>
	/// <returns>The msgs.</returns>
	public List<StoreTradeInfo> GetMsgs()
	{
		return msg_;
	}
	
	/// <summary>
	/// Gets the identifier to index.
	/// </summary>
	/// <returns>The identifier to index.</returns>
	/// <param name="id">Identifier.</param>
	private int GetIdToIndex(int id)
	{
		// Maps a one-based id to a zero-based index: id 1 gives index 0. GetIndexToId does the
		// reverse.
		return id - 1;
	}
	
	/// <summary>
	/// Gets the index to identifier.
	/// </summary>
	/// <returns>The index to identifier.</returns>
	/// <param name="index">Index.</param>
	private int GetIndexToId(int index)
	{
		return index + 1;
	}

	public void SetUpdateAt(long time)
	{
		updateAt_ = time;
	}
	public long GetUpdateAt()
	{
		return updateAt_;
	}

	/// <summary>
	/// Returns null both when ReadFile gives null and when the content does not parse as JSON.
	/// </summary>
	public MiniJson.JsonValue LoadBudoLog(string logId)
	{
		string path = HTUtility.GetWritablePath(GlobalConfig.GetBudoLogFileName(logId));
		string content = HTUtility.ReadFile(path);
		if(content == null) return null;
		
		MiniJson.JsonValue json = HTUtility.ToJsonValue(content);
		if(json == null){
			BJDebug.Log("[HTUtility] LoadBudoLog: could not parse the json config " + logId);
			return null;
		}
		
		return json;
	}

	public void SaveBudoLog(string logId,MiniJson.JsonValue jsonData)
	{
		// if the folder does not exist, create it
		string folderPath = HTUtility.GetWritablePath ("BudoLog/");
		if (!Directory.Exists (folderPath)) {
			Directory.CreateDirectory (folderPath);		
		}
		// The log is written as JSON text to the same file name that LoadBudoLog and RemoveBudoLog
		// build from GlobalConfig.
		HTUtility.WriteFile (HTUtility.GetWritablePath (GlobalConfig.GetBudoLogFileName (logId)), MiniJson.JsonUtility.ToString (jsonData));
	}
	public void RemoveBudoLog(string logId)
	{
		string filePath = HTUtility.GetWritablePath (GlobalConfig.GetBudoLogFileName (logId));
		// A failed delete is logged and swallowed, so callers never see the exception.
		try {
			File.Delete (filePath);		
		} catch(Exception e) {
			BJDebug.Log("fail to remove the file " + filePath);
			BJDebug.Log("Exception" + e.ToString());
		}

	}
	public void SetTempJson(MiniJson.JsonValue json){
		tempLiveJson = json;
	}

	public MiniJson.JsonValue GetTempLiveJson(){
		return tempLiveJson;
	}

	/// <summary>
	/// hasBet is removed and then added again, so any earlier value is replaced. Type 1 sets the
	/// attack side's betWin to true and the defend side's to false; any other type does the
	/// reverse.
	/// </summary>
	public void ChangeBetLiveJson(int index, int type){

		tempLiveJson.Get(index).Remove("hasBet");
		tempLiveJson.Get(index).Add("hasBet", true);

		if(type == 1){
			tempLiveJson.Get(index).Get("attack").Add("betWin", true);
			tempLiveJson.Get(index).Get("defend").Add("betWin", false);
		}else{
			tempLiveJson.Get(index).Get("attack").Add("betWin", false);
			tempLiveJson.Get(index).Get("defend").Add("betWin", true);
		}
	}

	/// <summary>
	/// Type 1 marks the attack side's hasGetReward as true; any other type marks the defend side's.
	/// </summary>
	public void ChangeRewardLiveJson(int index, int type){

		if(type == 1){
			tempLiveJson.Get(index).Get("attack").Remove("hasGetReward");
			tempLiveJson.Get(index).Get("attack").Add("hasGetReward", true);
		}else{
			tempLiveJson.Get(index).Get("defend").Remove("hasGetReward");
			tempLiveJson.Get(index).Get("defend").Add("hasGetReward", true);
		}
	}
}
