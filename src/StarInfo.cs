/*
 * Holds one star stage's per-player counters, filled from server JSON or the setters;
 * StarPublicController uses availableCount for challenges and hasBuyCount to cap and price resets.
 */
using UnityEngine;
using MiniJson;

public class StarInfo
{
	private int starId_;
	private int availableCount_;
	private int hasBuyCount_;

	public void Init(JsonValue json)
	{
		starId_ = json.Get("starId").GetInt();
		availableCount_ = json.Get("availableCount").GetInt();
		hasBuyCount_ = json.Get("hasBuyCount").GetInt();
	}

	public void SetStarId(int starId)
	{
		starId_ = starId;
	}

	public int GetStarId()
	{
		return starId_;
	}

	public void SetAvailableCount(int availableCount)
	{
		availableCount_ = availableCount;
	}

	public int GetAvailableCount()
	{
		return availableCount_;
	}

	public void SetHasBuyCount(int hasBuyCount)
	{
		hasBuyCount_ = hasBuyCount;
	}

	public int GetHasBuyCount()
	{
		return hasBuyCount_;
	}
}
