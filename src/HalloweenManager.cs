/*
 * Lazy singleton that holds event story configs loaded from GameConfigEventStory and keyed by
 * story id. It also offers checks for the event's time window and unlock level, plus a factory for
 * page-switching delegates. InitConfig must run before GetStoryConfig can return anything.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using System;

public class HalloweenManager
{
	private const string CONFIG_FILE = "GameConfigEventStory";

	public const int EVENT_STORY_TYPE = 1000;

	private static HalloweenManager instance_ = null;

	private Dictionary<int, EventStoryConfig> eventStoryMaps_ = new Dictionary<int, EventStoryConfig>();

	private TimeSpan timespan_;
	private string timeStr_;

	public static HalloweenManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new HalloweenManager();
		}
		
		return instance_;
	}

	public void InitConfig()
	{
		eventStoryMaps_.Clear();
		
		JsonValue root  = HTUtility.LoadJsonConfig(CONFIG_FILE).Get("root");
		
		for(int i=0; i<root.GetLength(); ++i)
		{
			EventStoryConfig config = new EventStoryConfig();
			config.Init(root.Get(i));
			// Entries with a duplicate story id overwrite earlier ones, so the last entry wins.
			eventStoryMaps_[config.GetStoryId()] = config;
		}
	}

	public void Clear()
	{
		eventStoryMaps_.Clear();
	}

	/// <summary>
	/// Returns null for an unknown id, and for every id before InitConfig has run.
	/// </summary>
	public EventStoryConfig GetStoryConfig(int id)
	{
		if(!eventStoryMaps_.ContainsKey(id))
		{
			return null;
		}
		
		return eventStoryMaps_[id];
	}

	/// <summary>
	/// Both bounds are inclusive: a current time equal to the begin or end time still counts as in
	/// time.
	/// </summary>
	public bool IsHalloweenInTime()
	{
		bool result = true;

		if(GameManager.GetInstance().GetCurrentTime() - PlayerInfo.GetInstance().GetHalloweenBeginTime() < 0)
		{
			result = false;
		}

		if(GameManager.GetInstance().GetCurrentTime() - PlayerInfo.GetInstance().GetHalloweenEndTime() > 0)
		{
			result = false;
		}

		return result;
	}

	/// <summary>
	/// The page is captured in the closure, so the delegate can be invoked later to switch to that
	/// page.
	/// </summary>
	public SystemDelegate.VoidDelegate GetOpenPageDelegate(SessionManager.Page page)
	{
		return () => {
			SessionManager.GetInstance().SetHalloweenPage(page);
		};
	}

	/// <summary>
	/// Returns true if any cost item of the Halloween pet config has the given type. Scanning goes
	/// on after a match, but the result does not change.
	/// </summary>
	public bool IsPumpkinLight(KnapsackType type)
	{
		PetConfig config = PetManager.GetInstance().GetHalloweenPetConfig();

		List<KnapsackItem> items = config.GetCostInfo().GetCostItems();

		bool isLight = false;

		foreach(KnapsackItem item in items)
		{
			if(item.GetItemType() == type)
			{
				isLight = true;
			}
		}

		return isLight;
	}

	public bool IsOpenLevel()
	{
		if(PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.halloweenOpenLevel)
		{
			return false;
		}

		return true;
	}
}
