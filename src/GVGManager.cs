/*
 * Scene singleton shared by the GVG screens. It keeps the reward configs keyed by stage and the
 * society log cache. It also holds a temporary copy of the live match list that bet results are
 * written back into. Battle logs for single matches are stored as files in writable storage, and
 * the class keeps plain counters and flags for the current session.
 */
using UnityEngine;
using MiniJson;
using System.IO;
using System.Collections.Generic;

public class GVGManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; GetInstance returns null until a GVGManager has awoken.
	/// </summary>
	private static GVGManager instance_;

	//配置文件路径
	private static string CONFIG_PATH = "GameConfigWorldGvg";

	private Dictionary<int, GVGRewardConfig> configData_ = new Dictionary<int, GVGRewardConfig>();

	private MiniJson.JsonValue tempLiveJson;

	private int session_;

	private bool joinStatus_;

	private GVGSocietyLogs logCache_ = new GVGSocietyLogs ();

	/// <summary>
	/// Both counters start at 1, and their Clear methods reset them to 1, not 0.
	/// </summary>
	private int winNum_ = 1;

	private int loseNum_ = 1;
	
	public static GVGManager GetInstance()
	{
		return instance_;
	}
	
	private void Awake ()
	{
		instance_ = this;
	}

	/// <summary>
	/// Each entry under "root" becomes a config keyed by its GVG type. A later entry with the same
	/// type replaces the earlier one.
	/// </summary>
	public void InitConfig () {
		JsonValue json = HTUtility.LoadJsonConfig (CONFIG_PATH);
		json = json.Get ("root");
		for (int i = 0, size = json.GetLength(); i < size; i++) {
			JsonValue value = json.Get(i);
			GVGRewardConfig rewardConfig = new GVGRewardConfig();
			rewardConfig.Load(value);
			configData_[rewardConfig.GetGVGType()] = rewardConfig;
		}
	}

	/// <summary>
	/// Returns null for a stage with no config, which makes the live rows' bet handlers return
	/// without betting.
	/// </summary>
	public GVGRewardConfig GetConfig (int type) {
		GVGRewardConfig config;
		if (configData_.TryGetValue(type, out config)) {
			return config;
		} else {
			return null;
		}
	}

	public GVGSocietyLogs GetGVGSocietyLogs()
	{
		return logCache_;
	}

	public void Clear () {
		configData_.Clear ();
		logCache_.Clear ();
	}

	public void ClearMySocietyGameLogs ()
	{
		logCache_.Clear ();
	}

	/// <summary>
	/// Returns null when the file cannot be read or its text does not parse; callers treat null as
	/// no cached log.
	/// </summary>
	public JsonValue LoadGVGLog (string logId)
	{
		string file = HTUtility.ReadFile (HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId)));
		if (file == null) {
			return null;
		}
		JsonValue json = HTUtility.ToJsonValue (file);
		if (json == null) {
			BJDebug.Log ("[HTUtility] LoadBudoLog: could not parse the json config " + logId);
			return null;
		}
		return json;
	}


	/// <summary>
	/// Creates the GVGLog folder under writable storage first if it does not exist.
	/// </summary>
	public void SaveGVGLog (string logId, JsonValue jsonData)
	{
		string path = HTUtility.GetWritablePath ("GVGLog/");
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		HTUtility.WriteFile (HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId)), JsonUtility.ToString(jsonData));
	}
	
	/// <summary>
	/// Delete errors are logged and swallowed, so the caller gets no failure signal.
	/// </summary>
	public void RemoveBudoLog (string logId)
	{
		string filePath = HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId));
		try {
			System.IO.File.Delete(filePath);
		} catch (System.Exception) {
			BJDebug.Log ("fail to remove the file " + filePath);
		}
	}
	
	
	public void SetTempJson (JsonValue json) 
	{
		tempLiveJson = json;
	}

	public MiniJson.JsonValue GetTempLiveJson ()
	{
		return tempLiveJson;
	}

	/// <summary>
	/// index must point into the array set by SetTempJson. hasBet is removed and then added again
	/// as true. Type 1 marks attack as the backed side and defend as not; any other value does the
	/// reverse.
	/// </summary>
	public void ChangeBetLiveJson (int index ,int type) 
	{
		tempLiveJson.Get (index).Remove ("hasBet");
		tempLiveJson.Get (index).Add ("hasBet", true);
		if (type == 1) {
			tempLiveJson.Get(index).Get("attack").Add("betWin",true);
			tempLiveJson.Get(index).Get("defend").Add("betWin",false);
		} else {
		    tempLiveJson.Get(index).Get("attack").Add("betWin",false);
			tempLiveJson.Get(index).Get("defend").Add("betWin",true);
		}
	}

	/// <summary>
	/// Follows the same index rule. Type 1 flags the attack side's reward as taken; any other value
	/// flags the defend side's.
	/// </summary>
	public void ChangeRewardLiveJson (int index,int type) 
	{

		if (type == 1) {
			tempLiveJson.Get(index).Get("attack").Remove("hasGetReward");
			tempLiveJson.Get(index).Get("attack").Add("hasGetReward",true);
		} else {
			tempLiveJson.Get(index).Get("defend").Remove("hasGetReward");
			tempLiveJson.Get(index).Get("defend").Add("hasGetReward",true);
		}
	}

	public void AddWinNum()
	{
		 winNum_++;
	}

	public int GetWinNum ()
	{
		return winNum_;
	}
	
	public void ClearWinNum ()
	{
		winNum_ = 1;
	}

	public void AddLoseNum()
	{
		loseNum_++;
	}
	
	public int GetLoseNum ()
	{
		return loseNum_;
	}
	
	public void ClearLoseNum ()
	{
		loseNum_ = 1;
	}

	public void SetCurrentSession (int session)
	{
		session_ = session;
	}
	
	public int GetCurrentSession ()
	{
		return session_;
	}

	public void SetJoinStatus(bool val)
	{
		joinStatus_ = val;
	}
	
	public bool GetJoinStatus()
	{
		return joinStatus_;
	}
		
}
