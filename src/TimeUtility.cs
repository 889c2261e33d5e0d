/*
 * Turns the seconds between two timestamps into localized elapsed-time text that shows only the
 * largest nonzero unit.
 */
using UnityEngine;
using System;

public class TimeUtility
{
	public TimeUtility ()
	{
	}

    /// <summary>
    /// 获得时间信息的Text
    /// </summary>
    public static string GetTimeInfoText(long createTime, long curTime)
    {
        int distanceTime = (int)(curTime - createTime);
        // A difference of zero or less returns the seconds text without a number formatted in.
        if (distanceTime <= 0)
        {
            return LanguageManager.GetInstance().GetText("arena_info_time_second");
        }

        String timeInfoText = null;
        TimeSpan tempSpan = TimeSpan.FromSeconds(distanceTime);
        // Past 99 days a separate key is used: 100 days gives that text, while 99 days still
        // prints 99.
        if (tempSpan.Days > 99)
        {
            return LanguageManager.GetInstance().GetText("arena_info_time_uncount");
        }
        // Only the largest unit shows: 3700 s is 1 h 1 min 40 s and yields the hour text with 1.
        if (tempSpan.Days > 0)
        {
            timeInfoText = LanguageManager.GetInstance().GetText("arena_info_time_day");
            return string.Format(timeInfoText, tempSpan.Days);
        }

        if (tempSpan.Hours > 0)
        {
            timeInfoText = LanguageManager.GetInstance().GetText("arena_info_time_hour");
            return string.Format(timeInfoText, tempSpan.Hours);
        }

        if (tempSpan.Minutes > 0)
        {
            timeInfoText = LanguageManager.GetInstance().GetText("arena_info_time_min");
            return string.Format(timeInfoText, tempSpan.Minutes);
        }

        if (tempSpan.Seconds > 0)
        {
            timeInfoText = LanguageManager.GetInstance().GetText("arena_info_time_second");
            return string.Format(timeInfoText, tempSpan.Seconds);
        }
        // A positive difference always has a nonzero unit, so this is reached only if every unit
        // is zero.
        return string.Empty;
    }
}
