/*
 * Holds one elite chapter's configuration and remaining attempt count. Init reads id, scene,
 * attempt limit and reward from one JSON entry; enemies are added separately and sorted, and the
 * count is lowered locally or replaced by server values.
 */
using UnityEngine;
using System.Collections.Generic;

public class EliteStory
{
    public const string MAX_COUNT_KEY = "availableCount";
    public const string ID_KEY = "chapterId";
    int chapterId_;
    RewardInfo reward_;
    int maxCount_;
    int availableCount_;
    int index_;
    int scene_;
	List<StoryEnemy> enemies_ = new List<StoryEnemy>();
	
	
	public void Init(MiniJson.JsonValue jsonData)
	{
        chapterId_ = jsonData.Get(ID_KEY).GetInt();
        scene_ = jsonData.Get("scene").GetInt();
        // The "availableCount" key holds the limit, and the remaining count starts at it, so a
        // fresh story is fully available.
        maxCount_ = jsonData.Get(MAX_COUNT_KEY).GetInt();
        reward_ = new RewardInfo();
        reward_.InitWithConfig(jsonData);
        availableCount_ = maxCount_;
	}
	
	public int GetChapterId()
	{
        return chapterId_;
	}
	
	public List<StoryEnemy> GetEnemies()
	{
		return enemies_;	
	}
	
	public RewardInfo GetRewardInfo()
	{
		return reward_;
	}
	
	public int GetRewardCoin()
	{
		return reward_.GetCoin();

	}
	
	public int GetRewardExp()
	{
		return reward_.GetExp();

	}
	
	public int GetCostPhysicalPower()
	{
		return reward_.GetCostPp();
	}
	
	public void AddEnemy(StoryEnemy enemy)
	{
		this.enemies_.Add(enemy);
	}
	
	public void SortEnemy()
	{
		// Uses the default comparer, so StoryEnemy must implement IComparable or Sort throws
		// InvalidOperationException.
		this.enemies_.Sort();
	}
	
	public void SetAvailaleCount(int availableCount)
	{
		availableCount_ = availableCount;
	}
	
	public int GetAvailableCount()
	{
		return availableCount_;
	}
	
	public bool CouldFight()
	{
		return availableCount_ > 0;
	}
	
	public void DecAvailableCount()
	{
		// There is no lower bound here; CouldFight treats zero and below as exhausted.
		availableCount_ -= 1;
	}
	
	public void SetIndex(int index)
	{
		index_ = index;
	}
	
	public int GetIndex()
	{
		return index_;
	}

    public int GetScene()
    {
        return scene_;
    }

}
