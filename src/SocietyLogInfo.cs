/*
 * Keeps the society log as a queue of raw JSON entries capped at 100 and turns each entry into a
 * localized line of text. Load appends the server's log array to the queue in reverse, dropping
 * the oldest entries once the cap is reached. SaveLogs writes the queue back in the opposite
 * order, so loading the saved object into an empty queue rebuilds the same order. GetDesc picks a
 * text template by the entry's "type" field and fills it from fields that depend on that type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// 日志信息
/// </summary>
public class SocietyLogInfo
{
    /// <summary>
    /// Values of the "type" field that GetDesc recognises. Any other value yields an empty
    /// description.
    /// </summary>
    public const int JOINLOGTYPE    = 1; //入队
    public const int QUITLOGTYPE    = 2; // 出队
    public const int CAPTURELOGTYPE = 3; // 攻占
    public const int PLUNDERLOGTYPE = 4; // 占领
    public const int KICKLOGTYPE    = 5; // 踢出
    public const int UPGRADELOGTYPE = 6;// 升级
    public const int DEMOTIONLOGTYPE = 7; // 贬谪
    public const int SOCIETYSKILL = 8; // 公会技能
    public const int SOCIETYOWERTRANFER = 9; // 会长转让

    /// <summary>
    /// Upper bound on the number of entries kept in logQueue_.
    /// </summary>
    private const int maxCount = 100;
    private Queue<JsonValue> logQueue_ = new Queue<JsonValue>();

    public SocietyLogInfo()
    {

    }

    /// <summary>
    /// The array is read from its last index down to 0, so the last array element is queued first.
    /// Once the queue holds 100 entries, each new entry first drops the oldest one at the front.
    /// For example, loading 3 entries into a full queue removes 3 old ones and leaves the count at
    /// 100.
    /// </summary>
    public void Load(JsonValue jsonData)
    {
        JsonValue logs = jsonData.Get("logs");
        for (int i = logs.GetLength() - 1; i >= 0; --i)
        {          
            if (maxCount - logQueue_.Count <= 0)
            { 
                logQueue_.Dequeue();
            }

            logQueue_.Enqueue(logs.Get(i));           
        }
    }

    /// <summary>
    /// Returns the live queue rather than a copy, so any change the caller makes changes this log.
    /// </summary>
    public Queue<JsonValue> GetLogs()
    {
        return logQueue_;
    }

    public JsonValue SaveLogs()
    {
        JsonValue jsonValue = JsonValue.Object();
        JsonValue logs = JsonValue.Array();

        JsonValue[] msgs = new JsonValue[logQueue_.Count];
        logQueue_.CopyTo(msgs, 0);
        // Writes the entries from back to front. For a queue [a,b,c] the output is [c,b,a], which
        // Load reads back as a, b, c.
        for (int i = msgs.Length - 1; i >= 0; i--)
        {
            JsonValue obj = msgs[i];
            logs.Add(obj);
        }

        jsonValue.Add("logs", logs);

        return jsonValue;
    }

    /// <summary>
    /// Every case formats a localized template whose first argument is the time of "createdAt"
    /// shown relative to the game's current time. The other arguments come from fields that differ
    /// per type. An unknown type returns an empty string, which the log view skips.
    /// </summary>
    public string GetDesc(JsonValue jsonData)
    {
		int type = (int)jsonData.Get("type").GetInt();
		string desc = string.Empty;
		string timeInfo = string.Empty;
		string canEnterName = string.Empty;
		int fame = 0;
		string societyName = string.Empty;
		switch (type)
		{
		    case JOINLOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
				fame = jsonData.Get("fame").GetInt();
				desc = string.Format(LanguageManager.GetInstance().GetText("society_log_join_type_desc"), timeInfo, canEnterName, fame);

			}
			break;
		    case QUITLOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
				fame = jsonData.Get("fame").GetInt();
				desc = string.Format(LanguageManager.GetInstance().GetText("society_log_quit_type_desc"), timeInfo, canEnterName, fame);
			}
			break;
		    case CAPTURELOGTYPE:
			{
				JsonValue enterNames = jsonData.Get("names");
				string names = string.Empty;

				// Joins the names with commas but leaves none after the last one, so ["A","B","C"]
				// becomes "A,B,C" and an empty array gives "".
				for (int i = 0; i < enterNames.GetLength(); i++)
				{
					if (i == enterNames.GetLength() - 1)
					{
						names += enterNames.Get(i).GetString();
					}
					else
					{
						names = names +  enterNames.Get(i).GetString() + ",";
					}
				}
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				int chapterId = jsonData.Get("chapterId").GetInt();
				// The chapter id maps to a language key, which is then translated.
				string chapterName = GlobalConfig.GetChapterName(chapterId);
                chapterName=LanguageManager.GetInstance().GetText(chapterName);
				societyName = jsonData.Get("tSocietyName").GetString();
                desc = string.Format(LanguageManager.GetInstance().GetText("society_log_capture_type_desc"), timeInfo, names, societyName, chapterName);

			}
			break;
		    case PLUNDERLOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
				string name = jsonData.Get("pName").GetString();
				societyName = jsonData.Get("pSocietyName").GetString();
				desc = string.Format(LanguageManager.GetInstance().GetText("society_log_plunder_type_desc"), timeInfo, canEnterName, societyName, name);
			}
			break;
		    case KICKLOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
				string opName = jsonData.Get("oName").GetString();
				fame = jsonData.Get("fame").GetInt();
				desc = string.Format(LanguageManager.GetInstance().GetText("society_log_kick_type_desc"), timeInfo, opName, canEnterName, fame);
			}
			break;
		    case UPGRADELOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
                // Upgrade and demotion entries put the localized owner title in the second slot
                // and the member's name in the third.
                desc = string.Format(LanguageManager.GetInstance().GetText("society_log_upgrade_type_desc"), timeInfo, LanguageManager.GetInstance().GetText("society_my_owner_name"), canEnterName);
			}
			break;
		    case DEMOTIONLOGTYPE:
			{
				timeInfo = TimeUtility.GetTimeInfoText( jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
				canEnterName = jsonData.Get("name").GetString();
                desc = string.Format(LanguageManager.GetInstance().GetText("society_log_demotion_type_desc"), timeInfo, LanguageManager.GetInstance().GetText("society_my_owner_name"), canEnterName);
			}
			break;
            case SOCIETYSKILL:
            {
                timeInfo = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                canEnterName = jsonData.Get("name").GetString();
                int skillLevle = jsonData.Get("level").GetInt();
                string skillName = SocietySkillManager.GetInstance().GetSkillNameById(jsonData.Get("buffId").GetInt());
                string contributionNum = jsonData.Get("devote").GetInt().ToString();
                desc = string.Format(LanguageManager.GetInstance().GetText("society_log_society_skill"), timeInfo, canEnterName, skillName, contributionNum);
            }
            break;
            case SOCIETYOWERTRANFER:
            {
                timeInfo = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                canEnterName = jsonData.Get("oldName").GetString();
                string newName = jsonData.Get("newName").GetString();
                desc = string.Format(LanguageManager.GetInstance().GetText("society_log_society_owner_transfer"), timeInfo, canEnterName, newName);
            }
            break;
		    default:
				desc = string.Empty;
				break;
		}

		return desc;
    }
}
