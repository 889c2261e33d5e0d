/*
 * Wraps one server message as its JSON object and a type read from its type field. It answers
 * which channel the message belongs to and what text it shows. Init must run before any other
 * call, since every query reads type_ and data_. MessageManager uses the Is methods to sort
 * messages and GetContent for tip text. Init also passes any shieldTime value on to PlayerInfo.
 */
using MiniJson;
using System;

public class MsgInfo
{
    protected MsgInfo.MsgType type_;
    protected JsonValue data_;

	/// <summary>
	/// Values match the integer type field in the JSON. An unlisted number still casts to MsgType
	/// but matches none of the Is checks.
	/// </summary>
	public enum MsgType
	{
		System 		= 0,
		ArenaInfo 		= 1,
		WorldRob 		= 2,
		BuyMoney	= 3,
		Friend = 4,
		Society = 6,
		FriendRequest = 7,

		HornMsg			= 101,
		LevelUp			= 10000,
		AppRate 		= 10001,
		Recipe = 10002,
		GuideLevel   	= 20000,
		Promotion		= 30000,
	}

    public MsgInfo ()
    {
    }

    public void Init( JsonValue jsonData )
    {
        type_ = (MsgType)jsonData.Get( "type" ).GetInt();
        data_ = jsonData;

        if( !jsonData.Get("shieldTime").IsNull())
        {
        	PlayerInfo.GetInstance().SetShieldTime(jsonData.Get("shieldTime").GetLong());
        }
    }

    /// <summary>
    /// Hides object.GetType: a call through a MsgInfo reference returns the message type, which is
    /// what HandleDialogMsg logs.
    /// </summary>
    public MsgType GetType()
    {
        return type_;
    }

	public string GetContent()
	{
		string content = string.Empty;
		switch(type_)
		{
		case MsgType.ArenaInfo:
			string target = string.Empty;
			// Ranks above 1000 show as "1000+"; for example 1500 becomes "1000+" and 999 stays
			// "999".
			if(data_.Get("targetRank").GetInt() > 1000){target = "1000+";}
			else{target = data_.Get("targetRank").GetInt().ToString();}
			content = string.Format(LanguageManager.GetInstance().GetText("dialog_tip_message_arena_info_notify"), data_.Get("battleName").GetString(), target); 									
			break;
			
		case MsgType.WorldRob:
			// Seconds elapsed since lasterTime, measured against the game's current time.
			long interval = GameManager.GetInstance().GetCurrentTime() - data_.Get("lasterTime").GetLong();
			TimeSpan ts=TimeSpan.FromSeconds(interval);
			string areaName = data_.Get("oppositeAreaName").GetString();
			string oppositeName = data_.Get("oppositeName").GetString();
			int coin = data_.Get("oppositeLossCoin").GetInt();
			string transInfo = string.Empty;

			// Only the largest non-zero unit is used: 90061 seconds gives 1 day and 3700 seconds
			// gives 1 hour. Under a minute leaves transInfo empty.
			if(ts.Days > 0)
			{
				transInfo = string.Format(LanguageManager.GetInstance().GetText("arena_info_time_day"),ts.Days);
			}
			else if(ts.Hours > 0)
			{
				transInfo = string.Format(LanguageManager.GetInstance().GetText("arena_info_time_hour"),ts.Hours);				
			}
			else if(ts.Minutes > 0)
			{
				transInfo = string.Format(LanguageManager.GetInstance().GetText("arena_info_time_min"),ts.Minutes);				
			}

			content = string.Format(LanguageManager.GetInstance().GetText("dialog_tip_message_world_rob_info_notify"), transInfo, areaName, oppositeName, coin ); 								
			break;
		
		default:
			// Every other type uses the raw msg field.
			content = data_.Get("msg").GetString();
			break;
		}

		return content;
	}

    public bool IsDialog()
    {
		// LevelUp counts as a dialog here; MessageManager routes it to its own list.
		return type_ == MsgType.LevelUp || type_ == MsgType.BuyMoney || type_ == MsgType.AppRate || MsgType.Promotion == type_;
    }

    public bool IsTip()
    {
		// IsDialog and IsTip never overlap; GuideLevel, Friend, FriendRequest and Society are in
		// neither.
		return type_ == MsgType.ArenaInfo || type_ == MsgType.WorldRob || type_ == MsgType.System || type_ == MsgType.HornMsg || MsgType.Recipe == type_;
    }

	public bool IsArenaInfo()
	{
		return MsgType.ArenaInfo == type_;
	}

	public bool IsRecipe()
	{
		return MsgType.Recipe == type_;
	}

	public bool IsLevelUp()
	{
		return MsgType.LevelUp == type_;
	}

	public bool IsGuide()
	{
		// Tests the same type as IsGuideLevel.
		return MsgType.GuideLevel == type_;
	}

	public bool IsBuyMoney()
	{
		return MsgType.BuyMoney == type_;
	}

	public bool IsAppRate()
	{
		return MsgType.AppRate == type_;
	}

	public bool IsHornMsg()
	{
		return MsgType.HornMsg == type_;
	}

	public bool IsGuideLevel()
	{
		return MsgType.GuideLevel == type_;
	}

	public bool IsPromotion()
	{
		return MsgType.Promotion == type_;
	}

	public JsonValue GetData()
	{
		return data_;
	}
}
