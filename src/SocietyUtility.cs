/*
 * Static helpers that derive occupation timings from the society's occupyOpenTime and the game
 * clock: the remaining freeze seconds, the cost to skip them, an mm:ss string, and the time spans
 * until the configured daily open and close hours.
 */
using System;
using UnityEngine;

public static class SocietyUtility
{
	public const string FREEZE_TIME_FORMAT = "{0:D2}:{1:D2}";
	public static long GetRemainFreezeTime()
	{
		SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
		long open = info.GetOccupyOpenTime();
		return open - GameManager.GetInstance().GetCurrentTime();
	}

	public static int GetSpeedupMoneyRequire()
	{
		long time = GetRemainFreezeTime();
		if (time <= 0)
		{
			return 0;
		}
		// The cost is rounded up per started block of seconds. For example, 125 seconds at 60
		// seconds per unit gives 2.08, which becomes 3.
		int cost = Mathf.CeilToInt(1f * time / 1f / GlobalConfigManager.OccupyOpenSecondsPerDiamond);
		return cost;
	}

	public static string GetRemainTimeStr()
	{
		long time = GetRemainFreezeTime();
		TimeSpan span = TimeSpan.FromSeconds(time);
		// Hours are dropped, so 3725 seconds is formatted as "02:05".
		return string.Format(FREEZE_TIME_FORMAT, span.Minutes, span.Seconds);
	}

	public static TimeSpan GetRemainOpenTime()
	{
		TimeSpan current = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());
		// An 8-hour offset is added before the time is split into days and hours.
		current = current.Add(new TimeSpan(8, 0, 0));
		
		int openHour = GlobalConfigManager.BeginHourOfDay4OccupyStory;
		
		int openDay = current.Days;
		
		// Once the current hour is past the configured hour, the target moves to the next day. For
		// example, with openHour 20 at 21:15, the target is 20:00 tomorrow, 22 hours 45 minutes
		// away.
		if (current.Hours > openHour)
		{
			openDay = current.Days + 1;
		}

		TimeSpan openTime = new TimeSpan(openDay, openHour, 0, 0);		
		TimeSpan leftTime = openTime.Subtract(current);
		
		return leftTime;
	}
	
	public static TimeSpan GetRemainCloseTime()
	{
		TimeSpan current = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());
		current = current.Add(new TimeSpan(8, 0, 0));
		
		int openHour = GlobalConfigManager.EndHourOfDay4OccupyStory;
		
		int openDay = current.Days;
		
		// Same day rollover as GetRemainOpenTime, but it targets the configured end hour.
		if (current.Hours > openHour)
		{
			openDay = current.Days + 1;
		}

		TimeSpan openTime = new TimeSpan(openDay, openHour, 0, 0);		
		TimeSpan leftTime = openTime.Subtract(current);
		
		return leftTime;
	}

}
