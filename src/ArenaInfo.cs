/*
 * Holds one arena battle record, with "battle" fields for the attacker and "target" fields for the
 * defender. The record can be built three ways. Load reads a locally saved record with its log
 * reference, Init reads server data without a log, and InitFromLocal reads data and saves its log
 * at once. BaseInit sets isAttack_ by comparing the attacker id with the current user, and most
 * getters use that flag to answer from the player's side. Save writes the same keys back so that
 * Load can read them again.
 */
using System;
using MiniJson;
using UnityEngine;

public class ArenaInfo: LogInfo
{
    public const string INFO_ID_KEY = "id";
	public const string BATTLE_RANK_KEY = "battleRank";
	public const string BATTLE_GPID_KEY = "battleGpId";
	public const string BATTLE_NAME_KEY = "battleName";
	public const string TARGET_RANK_KEY = "targetRank";
	public const string TARGET_GPID_KEY = "targetGpId";
	public const string TARGET_NAME_KEY = "targetName";
	public const string IS_WIN_KEY = "isWin";
	public const string LOG_KEY = "log";
	public const string LOG_FILE_KEY = "battleLog";
	public const string HAS_LOG_KEY = "hasLog";
	public const string CREATED_AT_KEY = "createdAt";
	public const string IS_ROBOT_KEY = "isRobot";

	private int battleRank_;
	private string battleName_;
	private string battleId_;
	private string targetId_;
	private string targetName_;
	private int targetRank_;
	/// <summary>
	/// Holds the attacker's result: a value above 0 means the attacker won, whichever side the
	/// player was on.
	/// </summary>
	private int isWin_;
	private int isRobot_;

	public ArenaInfo()
	{
	    
	}

	/// <summary>
	/// Used for records read back from the local file. hasLog_ comes from the stored flag, and a
	/// null stored log becomes an empty string.
	/// </summary>
	public void Load(JsonValue infoJson)
	{
		BaseInit(infoJson);
		hasLog_ = infoJson.Get(HAS_LOG_KEY).GetInt() > 0 ? true: false;
		if (hasLog_)
		{
		    if (infoJson.Get(LOG_FILE_KEY).IsNull())
		    {
                battleLog_ = string.Empty;
		    }
		    else
		    {
		        battleLog_ = infoJson.Get(LOG_FILE_KEY).GetString();
		    }
		}
	}
	
	/// <summary>
	/// Used for records from the server. No log is kept, so hasLog_ is reset to false.
	/// </summary>
	public void Init(JsonValue infoJson)
	{
	    BaseInit(infoJson);
		hasLog_ = false;
	}

    /// <summary>
    /// SaveLogToLocal also calls ArenaManager.Save, so building a record this way writes the
    /// manager's whole list to disk.
    /// </summary>
    public void InitFromLocal(JsonValue infoJson)
    {
        BaseInit(infoJson);
        SaveLogToLocal(infoJson.Get(LOG_KEY));
    }

	private void BaseInit(JsonValue infoJson)
	{
	    battleRank_ = infoJson.Get(BATTLE_RANK_KEY).GetInt();
	    battleId_ = infoJson.Get(BATTLE_GPID_KEY).GetString();
	    battleName_ = infoJson.Get(BATTLE_NAME_KEY).GetString();
	    targetRank_ = infoJson.Get(TARGET_RANK_KEY).GetInt();
	    targetId_ = infoJson.Get(TARGET_GPID_KEY).GetString();
	    targetName_ = infoJson.Get(TARGET_NAME_KEY).GetString();
	    isWin_ = infoJson.Get(IS_WIN_KEY).GetInt();
		isRobot_ = infoJson.Get(IS_ROBOT_KEY).GetInt();
        // The id may arrive as a string or a number. A numeric id is read as a long and turned
        // into text, so id_ is a string either way.
        if (infoJson.Get(INFO_ID_KEY).GetValueType() == typeof(string))
        {
            id_ = infoJson.Get(INFO_ID_KEY).GetString();
        }
        else
        {
            id_ = infoJson.Get(INFO_ID_KEY).GetLong().ToString();
        }
	    createdAt_ = infoJson.Get(CREATED_AT_KEY).GetLong();
	    isAttack_ = false;
        // The player is the attacker only when the attacker id equals the current user id.
        // Otherwise the record is treated as a defence.
        if (battleId_.Equals(PlayerInfo.GetInstance().GetUserId()))
        {
            isAttack_ = true;
        }
	}

	/// <summary>
	/// LOG_KEY is not written, and the log reference is written only when hasLog_ is true. This
	/// mirrors what Load reads.
	/// </summary>
	public JsonValue Save()
	{
	    JsonValue json = new JsonValue();
	    json.Add(BATTLE_RANK_KEY, battleRank_);
	    json.Add(TARGET_RANK_KEY, targetRank_);
	    json.Add(BATTLE_GPID_KEY, battleId_);
	    json.Add(TARGET_GPID_KEY, targetId_);
	    json.Add(TARGET_NAME_KEY, targetName_);
	    json.Add(BATTLE_NAME_KEY, battleName_);
	    json.Add(IS_ROBOT_KEY, isRobot_);
	    
	    json.Add(HAS_LOG_KEY, hasLog_ ? 1 : 0);
	    if (hasLog_)
	    {
	        json.Add(LOG_FILE_KEY, battleLog_);
	    }
	    json.Add(IS_WIN_KEY, isWin_);
	    json.Add(INFO_ID_KEY, id_);
	    json.Add(CREATED_AT_KEY, createdAt_);
	    return json;
	}

	/// <summary>
	/// hasLog_ becomes true even when the log is missing or empty; battleLog_ is then an empty
	/// string. Otherwise battleLog_ keeps the value that HTUtility.SaveBattleLogToLocal returns for
	/// the current game time. Both paths persist the manager's list.
	/// </summary>
	public override void SaveLogToLocal(JsonValue logJson)
	{
		hasLog_ = true;
		if (logJson == null || logJson.IsNull() || string.IsNullOrEmpty(logJson.GetString()))
        {
            battleLog_ = string.Empty;
			ArenaManager.GetInstance().Save();
            return;
        }
		
		battleLog_ = HTUtility.SaveBattleLogToLocal(logJson, GameManager.GetInstance().GetCurrentTime());
		
		ArenaManager.GetInstance().Save();
	}

	/// <summary>
	/// Format arguments are the opponent name, the result text, the player's rank and the
	/// opponent's rank. For a defence the ranks and name are swapped, and the defender loses when
	/// isWin_ &gt; 0. Example: attacking with battleRank_ 50, targetRank_ 20 and isWin_ 0 gives the
	/// target name, the fail text, 50 and 20.
	/// </summary>
	public override string ToString()
	{
	    string content;
	    string result = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("success"));
	    int showRank = battleRank_;
	    int showTargetRank = targetRank_;
	    string showTargetName = targetName_;

	    if (isAttack_)
	    {
	        content = LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("arenaAttack"));
	        if (isWin_ == 0)
	        {
	            result = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("fail"));
	        }
	    }
	    else
	    {
	        content = LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("arenaDefend"));
	        if (isWin_ > 0)
	        {
	            result = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("fail"));
	        }
	        showRank = targetRank_;
	        showTargetRank = battleRank_;
	        showTargetName = battleName_;
	    }
	    
	    return string.Format(content, showTargetName, result, showRank, showTargetRank);
	}

	/// <summary>
	/// Takes the player's own field: battleRank_ when attacking, targetRank_ when defending.
	/// GetFinalRankStr takes the other one. With battleRank_ 50 and targetRank_ 20 on an attack,
	/// this gives "50" and the final gives "20". Non-positive ranks show "10000+".
	/// </summary>
	public string GetLastRankStr()
	{
	    int rank = targetRank_;
	    if (isAttack_)
	    {
	        rank = battleRank_;
	    }

	    if (rank <= 0)
	    {
	        return "10000+";
	    }
	    return rank.ToString();
	}

	public string GetFinalRankStr()
	{
	    int rank = battleRank_;
	    if (isAttack_)
	    {
	        rank = targetRank_;
	    }

	    if (rank <= 0)
	    {
	        return "10000+";
	    }
	    return rank.ToString();
	}
	
	/// <summary>
	/// This is the numeric form of GetLastRankStr, with 10002 standing in for a non-positive rank.
	/// </summary>
	public int GetLastRank()
	{
	    int rank = targetRank_;
	    if (isAttack_)
	    {
	        rank = battleRank_;
	    }

	    if (rank <= 0)
	    {
	        return 10002;
	    }
	    return rank;
	}

	public int GetFinalRank()
	{
	    int rank = battleRank_;
	    if (isAttack_)
	    {
	        rank = targetRank_;
	    }

	    if (rank <= 0)
	    {
	        return 10002;
	    }
	    return rank;
	}

	public string GetTargetRank()
	{
	    return targetRank_.ToString();
	}
	
	public string GetAttackId()
	{
	    return battleId_;
	}

	public string GetDefendId()
	{
	    return targetId_;
	}

	public string GetAttackName()
	{
	    return battleName_;
	}

	public string GetDefendName()
	{
	    return targetName_;
	}
	
	public override bool IsAttack()
	{
	    return isAttack_;
	}

	public string GetEnemyName()
	{
	    if (isAttack_)
	    {
	        return targetName_;
	    }
	    return battleName_;
	}
	
	public string GetEnemyId()
	{
	    if (isAttack_)
	    {
	        return targetId_;
	    }
	    
	    return battleId_;
	}
	
	/// <summary>
	/// When defending, the player wins when the attacker did not, which means isWin_ &lt;= 0.
	/// </summary>
	public override bool IsWinForMe()
	{
	    if (isAttack_)
	    {
	        return isWin_ > 0;
	    }

	    return isWin_ <= 0;
	}

	/// <summary>
	/// Reports the attacker's outcome, not the player's. Use IsWinForMe for the player's view.
	/// </summary>
	public bool IsWin()
	{
	    return isWin_ > 0;
	}
	
	public bool IsRobot()
	{
	    return isRobot_ > 0;
	}
}
