/*
 * Keeps the elite story configuration in a lazily created singleton and answers lookups, unlock
 * checks and fetch timing for it. Init reads the story config, files each story under a group
 * index and an occupy index whose boundaries come from GlobalConfigManager, then attaches enemies
 * from a second config to their stories by story id. RefreshInfo copies server fight counts onto
 * the stories and records the fetch time that IsRequireFetchInfo compares against. Unlock and
 * progress checks compare chapter ids, 100 apart, with the player's story and elite chapter ids.
 */
using System.Collections.Generic;
using MiniJson;

public class EliteStoryManager: RootManager
{	
	#region static
	private const string ELITE_CONFIG_FILE_NAME = "ClientConfigEliteStory";
	private const string ENEMY_CONFIG_NAME = "GameConfigEliteStoryEnemy";
	
	private static EliteStoryManager instance_ = null;
	
	public static EliteStoryManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new EliteStoryManager();
		}
		return instance_;
	}
	#endregion
	
	#region member variable
	/// <summary>
	/// Group index to chapter id to story; a chapter id is found by scanning all groups.
	/// </summary>
	private Dictionary<int, Dictionary<int, EliteStory>> eliteStoryMap_ = new Dictionary<int, Dictionary<int, EliteStory>>();
	/// <summary>
	/// Occupy index to the chapter ids filed under it, in config order.
	/// </summary>
	private Dictionary<int, List<int>> occupyStoryMap_ = new Dictionary<int, List<int>>();
	
	/// <summary>
	/// Time of the last RefreshInfo that had data; 0 until the first one.
	/// </summary>
	private long lastFetchTime_ = 0;
	
	/// <summary>
	/// Group counter advanced while Init walks the config.
	/// </summary>
	private int curItemIndex_ = 0;
	
	private int selectIndex_ = 0;

	/// <summary>
	/// Buttons supplied through SetEliteBtnMap; SetSelectIndex highlights one of them by index.
	/// </summary>
	private List<EliteBtncontroller> eliteBtnMap_ = new List<EliteBtncontroller>();
 	#endregion
	
	#region public method
	/// <summary>
	/// Resets the maps, indices and button list but keeps lastFetchTime_.
	/// </summary>
	public override void Clear ()
	{
		eliteStoryMap_.Clear();
		occupyStoryMap_.Clear();
		selectIndex_ = 0;
		curItemIndex_ = 0;
		
		eliteBtnMap_.Clear();
	}
	
	public override void Init()
	{
		JsonValue eliteStoryJson = HTUtility.LoadJsonConfig(ELITE_CONFIG_FILE_NAME);
		
		JsonValue iterator = eliteStoryJson.Get("root");
		
		int checkIndex = 0;
		int checkOccupyStoryIndex = 0;
		
		for(int i = 0;i < iterator.GetLength();i++)
		{
			JsonValue item = iterator.Get(i);
			
			EliteStory story = new EliteStory();
			story.Init(item);
			story.SetIndex(curItemIndex_);
			
			// When the row counter reaches the boundary for the current group, the group index
			// advances, so that row and the rows after it are filed under the next group; the
			// occupy index advances the same way against its own boundaries.
			if(checkIndex == GlobalConfigManager.GetEliteStorys(curItemIndex_))
			{
				curItemIndex_++;
			}
			
			if(checkIndex == GlobalConfigManager.GetOccupyStorys(checkOccupyStoryIndex))
			{
				checkOccupyStoryIndex++;
			}
			
			AddEliteStory(story, curItemIndex_);
			AddOccupyStory(story.GetChapterId(), checkOccupyStoryIndex);
			
			checkIndex++;
		}
		
		JsonValue enemyJson = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);
		
		iterator = enemyJson.Get("root");
		for (int j = 0; j < iterator.GetLength(); j++)
		{
			StoryEnemy enemy = new StoryEnemy();
			enemy.Init(iterator.Get(j));
			
			// Enemies whose story id matches no loaded story are logged and skipped.
			EliteStory eliteStory = GetEliteStory(enemy.GetStoryId());
			if (eliteStory == null)
			{
				BJDebug.Log("[error] elite story has the same id " + enemy.GetStoryId());
				continue;
			}
			eliteStory.AddEnemy(enemy);
		}
		
	}
	
	//add chapter(e.g. 101) to order(1)
	private void AddEliteStory(EliteStory eliteStory, int index)
	{
		Dictionary<int, EliteStory> orderStoryMap;
		if (!eliteStoryMap_.TryGetValue(index, out orderStoryMap))
		{
			orderStoryMap = new Dictionary<int, EliteStory>();
			eliteStoryMap_[index] = orderStoryMap;
		}
		
		// Dictionary.Add throws if the same chapter id appears twice within one group.
		orderStoryMap.Add(eliteStory.GetChapterId(), eliteStory);
	}
	
	private void AddOccupyStory(int chapterId, int index)
	{
		List<int> occupyStoryList;
		
		if(!occupyStoryMap_.TryGetValue(index, out occupyStoryList))
		{
			occupyStoryList = new List<int>();
			occupyStoryMap_[index] = occupyStoryList;
		}
		
		occupyStoryList.Add(chapterId);
	}
	
	public void RefreshInfo(JsonValue json)
	{
		// A null or JSON-null payload returns without touching lastFetchTime_.
		if (json == null || json.IsNull())
		{
			return;
		}
		
		for (int i = 0; i < json.GetLength(); i++)
		{
			JsonValue item = json.Get(i);
			
			EliteStory info = GetEliteStory(item.Get("chapterId").GetInt());
			if (info != null)
			{
				info.SetAvailaleCount(item.Get("availableCount").GetInt());
			}
			else
			{
				BJDebug.Log("[error] elite story " + item.Get("chapterId").GetInt() + " could not find in config!");
			}
		}
		
		lastFetchTime_ = GameManager.GetInstance().GetCurrentTime();
	}
	
	public void DecAvailableCount(int eliteStoryId)
	{
		EliteStory info = GetEliteStory(eliteStoryId);
		if (info == null)
		{
			BJDebug.Log("[error] could not find this eliteStory " + eliteStoryId);
			return;
		}
		
		info.DecAvailableCount();
	}
	
	public bool IsRequireFetchInfo()
	{
		// Times are bucketed by the interval: with 3600, times 7200 and 10000 both fall in slot 2
		// so no fetch is needed, while 10800 falls in slot 3 and needs one.
		int currentSlot = (int)(GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.EliteStoryFetchInterval);
		int lastSlot = (int)(lastFetchTime_ / GlobalConfigManager.EliteStoryFetchInterval);
		if (currentSlot == lastSlot)
		{
			return false;
		}
		return true;
	}
	
	//遍历所有字典
	public EliteStory GetEliteStory(int storyId)
	{
		EliteStory story = null;
		
		foreach(var item in eliteStoryMap_)
		{
			Dictionary<int, EliteStory> eliteStoryMap = item.Value;
			if(eliteStoryMap.ContainsKey(storyId))
			{
				story = eliteStoryMap[storyId];
				break;
			}
		}
		return story;
	}
	
	//按索引取字典
	public Dictionary<int,EliteStory> GetEliteStorysByIndex(int index)
	{
		// Returns the stored map for a group, so changes to it reach the manager, or a new empty
		// map when the group is absent.
		Dictionary<int, EliteStory> eliteStoryMap = new Dictionary<int, EliteStory>();
		
		if(eliteStoryMap_.ContainsKey(index))
		{
			eliteStoryMap = eliteStoryMap_[index];
		}
		
		return eliteStoryMap;
	}
	
	public Dictionary<int, Dictionary<int, EliteStory>> GetEliteStorys ()
	{
		return this.eliteStoryMap_;
	}
	
    public bool IsEliteStoryUnlock(int chapterId)
    {
		//虽然chapter 1-1可以开始精英副本，但是并不能挑战，解锁是在1-2
        int unlockChapterId = PlayerInfo.GetInstance().GetChapterId();
		// A chapter counts as unlocked only if it exists in config, lies below the player's story
		// chapter id, and is at most 100 above the elite chapter id; with elite chapter 300,
		// chapter 400 passes and 500 does not.
		if (GetEliteStory(chapterId) == null)
		{
			return false;
		}
        if (unlockChapterId <= chapterId)
        {
            return false;
        }

		int curChapterId = PlayerInfo.GetInstance().GetEliteChapterId();
		
		//Unlock 表示其前后2页已经解锁
		if (curChapterId + 100 < chapterId)
		{
			return false;
		}
		
        return true;
    }
	
	public bool IsFighting(int chapterId)
	{
		// True only for the chapter directly after the elite chapter, such as 400 when the elite
		// chapter is 300.
		int curChapterId = PlayerInfo.GetInstance().GetEliteChapterId();
		if (curChapterId + 100 == chapterId)
		{
			return true;
		}
		return false;
	}
	
	public bool IsNoEliteStory(int chapterId)
	{
		// Returns true for any id at or below the configured start id.
		if(chapterId > GlobalConfigManager.EliteStoryStartId)
		{
			return false;
		}
		
		return true;
	}
	
    public bool OpenNextEliteStory (int eliteStoryId)
    {
        // Moves the elite chapter forward only; a lower id leaves it unchanged and returns false,
        // an equal one sets it again and returns true.
        int curChapterId = PlayerInfo.GetInstance().GetEliteChapterId();
        if (curChapterId <= eliteStoryId)
        {
            PlayerInfo.GetInstance().SetEliteChapterId(eliteStoryId);
            return true;
        }
        return false;
    }
	
	public void SetSelectIndex(int selectIndex)
	{
		// Needs a button list from SetEliteBtnMap with more than selectIndex entries, or the
		// indexing below throws; every button is reset before the chosen one is highlighted.
		selectIndex_ = selectIndex;
		
		foreach(EliteBtncontroller btnController in eliteBtnMap_)
		{
			btnController.SetNormal();
		}
		
		eliteBtnMap_[selectIndex_].SetSelect();
	}
	
	public int GetSelectIndex()
	{
		return selectIndex_;
	}
	
	public void SetEliteBtnMap(List<EliteBtncontroller> eliteBtnMap)
	{
		eliteBtnMap_ = eliteBtnMap;
	}
	
	public List<int> GetOccupyStorysByIndex(int index)
	{
		// Same as GetEliteStorysByIndex: the stored list or a new empty one.
		List<int> occupyStoryList = new List<int>();
		if(occupyStoryMap_.ContainsKey(index))
		{
			occupyStoryList = occupyStoryMap_[index];
		}
		
		return occupyStoryList;
	}
	
	public Dictionary<int, List<int>> GetOccupyStorys()
	{
		return occupyStoryMap_;
	}
	#endregion
}
