/*
 * Holds one society member's data, parsed from a JSON object by Init, with a getter and setter per
 * field. ToChatter converts the member into a ChatterInfo for society chat, and bounded add and
 * cost methods change the donation count.
 */
using System.Text;
using MiniJson;
using UnityEngine;

public class SocietyUserInfo
{
	private string societyUserID_;
	private int societyUserRank_;
	private int societyUserLv_;
	private string societyUserName_;
	private int societyUserIcon_;
	private int societyUserNobility_;
	private int societyUserNobilityColor_;
	private int societyUserFame_;
	private int societyDonateType_;
	private int societyDonateCount_;
	private long societyUserLastTime_;

	/// <summary>
	/// JSON keys map as follows: "type" fills the nobility, "nobilityLevel" the nobility color, and
	/// "devote" the donation count. The donation type field is never set here.
	/// </summary>
	public void Init(MiniJson.JsonValue jsonData)
	{
		societyUserID_ = jsonData.Get("gpId").GetString();
		societyUserRank_ = jsonData.Get("rank").GetInt();
		societyUserLv_ = jsonData.Get("level").GetInt();
		societyUserName_ = jsonData.Get("name").GetString();
		societyUserIcon_ = jsonData.Get("icon").GetInt();
		societyUserNobility_ = jsonData.Get("type").GetInt();
		societyUserFame_ = jsonData.Get("fame").GetInt();
		societyUserLastTime_ = jsonData.Get("lastTime").GetLong();
		societyUserNobilityColor_ = jsonData.Get("nobilityLevel").GetInt();
		societyDonateCount_ = jsonData.Get("devote").GetInt();
	}

	/// <summary>
	/// Returns a new ChatterInfo carrying only the id, name, level and icon, with its chat type
	/// fixed to Society.
	/// </summary>
	public ChatterInfo ToChatter()
	{
		ChatterInfo info = new ChatterInfo();
		info.SetGpId(societyUserID_);
		info.SetName(societyUserName_);
		info.SetLevel(societyUserLv_);
		info.SetIcon(societyUserIcon_);
		info.SetChatType(ChatType.Society);
		return info;
	}
	
	public string GetSocietyUserID()
	{
		return societyUserID_;
	}
	
	public int GetSocietyUserRank()
	{
		return societyUserRank_;
	}
	
	public int GetSocietyUserLevel()
	{
		return societyUserLv_;
	}
	
	public string GetSocietyUserName()
	{
		return societyUserName_;
	}
	
	public int GetSocietyUserIconID()
	{
		return societyUserIcon_;
	}
	
	public int GetSocietyUserNobility()
	{
		return societyUserNobility_;
	}
	
	/// <summary>
	/// Only nobility values 0 and 1 count as manager; every other value returns false.
	/// </summary>
	public bool IsSocietyManager()
	{
		return societyUserNobility_ == 1 || societyUserNobility_ == 0;
	}
	
	public int GetSocietyUserNobilityColor()
	{
		return societyUserNobilityColor_;
	}
	
	public int GetSocietyUserFame()
	{
		return societyUserFame_;
	}
	
	public long GetSocietyUserLastTime()
	{
		return societyUserLastTime_;
	}

	private int GetSocietyUserDonateType()
	{
		return societyDonateType_;
	}

	public void SetSocietyUserID(string societyUserID)
	{
		societyUserID_ = societyUserID;
	}
	
	public void SetSocietyUserRank(int societyUserRank)
	{
		societyUserRank_ = societyUserRank;
	}
	
	public void SetSocietyUserLevel(int societyUserLv)
	{
		societyUserLv_ = societyUserLv;
	}
	
	public void SetSocietyUserName(string societyUserName)
	{
		societyUserName_ = societyUserName;
	}
	
	public void SetSocietyUserIconID(int societyUserIcon)
	{
		societyUserIcon_ = societyUserIcon;
	}
	
	public void SetSocietyUserNobility(int societyUserNobility)
	{
		societyUserNobility_ = societyUserNobility;
	}

	public void SetSocietyUserNobilityColor(int color)
	{
		societyUserNobilityColor_ = color;
	}

	public void SetSocietyUserFame(int societyUserFame)
	{
		societyUserFame_ = societyUserFame;
	}
	
	public void SetSocietyUserLastTime(long societyUserLastTime)
	{
		societyUserLastTime_ = societyUserLastTime;
	}

	private void SetSocietyUserDonateType(int societyDonateType)
	{
		societyDonateType_ = societyDonateType;
	}

	public int GetSocietyUserDonateCount()
	{
		return societyDonateCount_;
	}

	public void SetSocietyUserDonateCount(int societyDonateCount)
	{
		societyDonateCount_ = societyDonateCount;
	}

	/// <summary>
	/// Negative amounts are ignored; zero leaves the count unchanged.
	/// </summary>
	public void AddSocietyUserDonateCount(int addValue)
	{
		if (addValue < 0)
		{
			return;
		}
		societyDonateCount_ += addValue;
	}

	/// <summary>
	/// A negative cost, or one larger than the current count, is ignored. For example, with a count
	/// of 5, a cost of 7 leaves 5, while a cost of 5 leaves 0.
	/// </summary>
	public void CostSocietyUserDonateCount(int costValue)
	{
		if (costValue < 0 || (societyDonateCount_ - costValue) < 0)
		{
			return;
		}
		societyDonateCount_ -= costValue;
	}
}
