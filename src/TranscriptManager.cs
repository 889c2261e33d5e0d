/*
 * Loads the story-mode configuration (chapters, stories, enemies, treasure chests) from JSON into
 * lookup tables. It also tracks the player's per-chapter and per-story star progress and
 * chest-claim state sent by the server. Init must run first: it fills the chapter table, then
 * stories grouped by chapter and indexed by numeric and game-object id, then attaches each enemy
 * to its already-loaded story, then lists chests per chapter. Server replies arrive through
 * RequestChapterStar and BegStarInfo, whose handlers replace treasureStartMap_ and storyStar_
 * wholesale; chest replies also re-evaluate the story navigator badge. Progression methods advance
 * PlayerInfo's story id using chapter ids spaced CHAPTER_START_INDEX apart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class TranscriptManager : RootManager
{
    private const string CHAPTER_CONFIG_FILE_NAME = "GameConfigStoryBigMap";
    private const string STORY_CONFIG_FILE_NAME = "GameConfigStorySmallMap";
    private const string GAME_CONFIG_STORY_TREASURE = "GameConfigStoryTreasure";
    private const string ENEMY_CONFIG_NAME = "GameConfigStoryEnemy";
    private const string CONFIG_JSON_ROOT = "root";
    /// <summary>
    /// Chapter ids step by this amount, and a chapter's first story is its id + 1: chapter 100
    /// opens story 101, and the chapter after 100 is 200, whose first story is 201.
    /// </summary>
    private const int CHAPTER_START_INDEX = 100;

    private static TranscriptManager instance_ = null;
    /// <summary>
    /// Creates the shared instance on the first call and returns that same object afterwards.
    /// </summary>
    public static TranscriptManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new TranscriptManager();
        }
        return instance_;
    }

    /// <summary>
    /// Returns 0 when the story id is not loaded, so 0 doubles as "no scene".
    /// </summary>
    public int GetSceneByStoryId(int storyId)
    {
        int sceneId = 0;
        if (storyIdMap_.ContainsKey(storyId))
        {
            sceneId = storyIdMap_[storyId].GetScene();
        }
        return sceneId;
    }

    /// <summary>
    /// Empties the config tables and progress caches so Init can load again; Init uses Add, so a
    /// second Init without Clear throws on the first repeated id.
    /// </summary>
    public override void Clear()
    {
        storiesStar_.Clear();
        chapterData_.Clear();
        storyGroupData_.Clear();
        storyIdMap_.Clear();
        storyData_.Clear();
        enemyConfigDic_.Clear();
        lastChapter_ = null;
        storyStar_.Clear();
        treasureData_.Clear();
    }

    /// <summary>
    /// Star total per chapter id, filled by SetStoriesStar.
    /// </summary>
    private Dictionary<int, int> storiesStar_ = new Dictionary<int, int>();
    private Dictionary<int, Chapter> chapterData_ = new Dictionary<int, Chapter>();
    /// <summary>
    /// Stories per chapter id, in config-file order.
    /// </summary>
    private Dictionary<int, List<Story>> storyGroupData_ = new Dictionary<int, List<Story>>();
    private Dictionary<int, Story> storyIdMap_ = new Dictionary<int, Story>();
    /// <summary>
    /// The same stories keyed by their game-object id string.
    /// </summary>
    private Dictionary<string, Story> storyData_ = new Dictionary<string, Story>();
    /// <summary>
    /// Chest definitions per chapter from config, in file order; GetTreasureRewardInfo and
    /// IsReceiveStoryTreasure rely on this order and on each chest's rank.
    /// </summary>
    private Dictionary<int, List<StoryTreasure>> treasureData_ = new Dictionary<int, List<StoryTreasure>>();
    /// <summary>
    /// Server-side chest progress per chapter (stars earned, ranks received), rebuilt by
    /// RequestStoryTreasuresInfoSuccess.
    /// </summary>
    private Dictionary<int, StoryTreasure> treasureStartMap_ = new Dictionary<int, StoryTreasure> ();
    private Dictionary<int, StoryEnemy> enemyConfigDic_ = new Dictionary<int, StoryEnemy>();
    /// <summary>
    /// Stars per story for the chapter last queried through BegStarInfo; an absent id means no star
    /// record.
    /// </summary>
    private Dictionary<int, int> storyStar_ = new Dictionary<int, int>();
    private Chapter lastChapter_ = null;

    /// <summary>
    /// Time of the last FetchTreasureCount in GameManager's current-time units;
    /// IsRequireFetchTreasureInfo compares it by interval bucket.
    /// </summary>
    private long lastFetchTreasure_ = 0L;

    protected int availableTreasureCount_;
    protected int treasureCount_;
    private int endStroyId_;
    private int endChapterId_;
    private string curMapSociteyName_;
    private int curMapSociteyIconId_;

    public override void Init()
    {
        // Each chapter receives its position in the file as index, and the last one read becomes
        // lastChapter_; a duplicate chapter id makes Add throw.
        JsonValue jsonObject = HTUtility.LoadJsonConfig(CHAPTER_CONFIG_FILE_NAME);
        JsonValue chapterConfig_ = jsonObject.Get(CONFIG_JSON_ROOT);
        int i;
        for (i = 0; i < chapterConfig_.GetLength(); i++)
        {
            Chapter chapter = new Chapter();
            chapter.SetIndex(i);
            chapter.Init(chapterConfig_.Get(i));
            chapterData_.Add(chapter.GetChapterId(), chapter);
            lastChapter_ = chapter;
            endChapterId_ = Mathf.Max(endChapterId_, chapter.GetChapterId());
        }

        jsonObject = HTUtility.LoadJsonConfig(STORY_CONFIG_FILE_NAME);
        chapterConfig_ = jsonObject.Get(CONFIG_JSON_ROOT);

        // Remembers the previous story so that when the chapter id changes between consecutive
        // entries, the previous one (the final story of its chapter) is flagged as boss; this
        // relies on the file listing stories grouped by chapter.
        int lastChapterId = 0;
        Story lastStory = null;
        for (i = 0; i < chapterConfig_.GetLength(); i++)
        {
            Story story = new Story();
            story.Init(chapterConfig_.Get(i));

            //判断最后一关是否要显示boss
            if (lastChapterId != 0 && lastChapterId != story.GetChapterId())
            {
                if (lastStory != null)
                {
                    lastStory.SetBoss(true);
                }
            }

            endStroyId_ = Mathf.Max(endStroyId_, story.GetStoryId());
            AddStoryToGroup(story);

            // Both indices use Add, so a repeated game-object id or story id throws and stops
            // loading.
            storyData_.Add(story.GetGameObjectId(), story);

            storyIdMap_.Add(story.GetStoryId(), story);

            lastChapterId = story.GetChapterId();
            lastStory = story;
        }

        // Enemies load after stories because each one is attached through GetStory to a story
        // already in storyIdMap_.
        jsonObject = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);
        chapterConfig_ = jsonObject.Get(CONFIG_JSON_ROOT);
        for (i = 0; i < chapterConfig_.GetLength(); i++)
        {
            StoryEnemy enemy = new StoryEnemy();
            enemy.Init(chapterConfig_.Get(i));
            Story story = GetStory(enemy.GetStoryId());
            story.AddEnemy(enemy);
            enemyConfigDic_.Add(enemy.GetEnemyId(), enemy);
        }

        // Chests are grouped by chapter, and their order in the file becomes the list order later
        // methods depend on.
        jsonObject = HTUtility.LoadJsonConfig(GAME_CONFIG_STORY_TREASURE);
        BJDebug.Log("[TranscriptManager]:" + MiniJson.JsonUtility.ToString(jsonObject));
        chapterConfig_ = jsonObject.Get(CONFIG_JSON_ROOT);
        for (i = 0; i < chapterConfig_.GetLength(); i++)
        {
            StoryTreasure story = new StoryTreasure();
            story.Init(chapterConfig_.Get(i));
            AddStoryTreasure(story);
        }
    }

    /// <summary>
    /// Asks the server for per-chapter chest progress without blocking the UI;
    /// RequestStoryTreasuresInfoSuccess handles the reply.
    /// </summary>
    public void RequestChapterStar()
    {
        SocketNetCommand starInfo = new SocketNetCommand(NetProtocol.STORY_TREASURES_REWARD_INFO, RequestStoryTreasuresInfoSuccess);
        starInfo.SetIsBlock(false);
        SocketManager.GetInstance().Send(starInfo);
    }

    /// <summary>
    /// Replaces treasureStartMap_ with the server's starInfo entries keyed by chapter id, where a
    /// repeated chapter keeps its last entry. A null starInfo leaves the map empty, so the
    /// following check hides the badge.
    /// </summary>
    void RequestStoryTreasuresInfoSuccess(MiniJson.JsonValue data)
    {
        treasureStartMap_.Clear ();
        MiniJson.JsonValue starInfo = data.Get("starInfo");
        if (!starInfo.IsNull ()) 
        {
            for(int i = 0;i < starInfo.GetLength();++i)
            {
                StoryTreasure treasure = new StoryTreasure();
                treasure.InitStarInfo(starInfo.Get(i));
                treasureStartMap_[treasure.GetChapterId()] = treasure;
            }
        }
        IsStoryTreasureCanReceive ();
    }

    /// <summary>
    /// Shows the story navigator badge if any chapter up to the player's current chapter has a
    /// chest it can still receive, stopping at the first hit; otherwise hides it. Every checked
    /// chapter needs config chests, because IsReceiveStoryTreasure indexes treasureData_ directly.
    /// </summary>
    public void IsStoryTreasureCanReceive()
    {
        bool isSign = false;
        foreach (StoryTreasure storyTreasure in treasureStartMap_.Values) 
        {
            if(storyTreasure.GetChapterId () <= PlayerInfo.GetInstance ().GetChapterId ())
            {
                if(IsReceiveStoryTreasure(storyTreasure.GetChapterId()))
                {
                    NavigatorManager.GetInstance ().RunCommand (NavigatorManager.BASE_COMMAND_DIAPLAY_STORY);
                    isSign = true;
                    break;
                }
                
            }
        }
        if(!isSign)
        {
            NavigatorManager.GetInstance ().RunCommand (NavigatorManager.BASE_COMMAND_HIDE_STORY);
        }
    }

	//章节星数
	public void SetStoriesStar(MiniJson.JsonValue json)
	{
		// Rebuilds the table from an array of {chapter, star} objects; a repeated chapter makes
		// Add throw.
		storiesStar_.Clear ();
		for(int i=0;i<json.GetLength();i++){
			storiesStar_.Add(json.Get(i).Get("chapter").GetInt(),json.Get(i).Get("star").GetInt());
		}
	}

	public Dictionary<int,int> GetStoriesStar()
	{
		return storiesStar_;
	}

    public int GetCurSocietyIconId()
    {
        return curMapSociteyIconId_;
    }

    public void SetCurSocietyIconId(int value)
    {
        curMapSociteyIconId_ = value;
    }

    public string GetCurMapSocietyName()
    {
        return curMapSociteyName_;
    }

    public void SetCurMapSocietyName(string name)
    {
        curMapSociteyName_ = name;
    }
    public int GetEndStoryId()
    {
        return endStroyId_;
    }

    public int GetEndChapterId()
    {
        return endChapterId_;
    }

    /// <summary>
    /// Caches the server's available and total chest counts and stamps the fetch time used by
    /// IsRequireFetchTreasureInfo.
    /// </summary>
    public void FetchTreasureCount(MiniJson.JsonValue json)
    {
        availableTreasureCount_ = json.Get("availTreasureCount").GetInt();
        treasureCount_ = json.Get("treasureCount").GetInt();
        lastFetchTreasure_ = GameManager.GetInstance().GetCurrentTime();
    }

    /// <summary>
    /// A story id of 0 means no progress yet, so the player is placed on the first story of chapter
    /// CHAPTER_START_INDEX (story 101 for chapter 100); that chapter must exist in the config or
    /// the indexer throws.
    /// </summary>
    public void CheckStoryId()
    {
        int storyId = PlayerInfo.GetInstance().GetStoryId();
        if (storyId == 0)
        {
            Chapter chapter = chapterData_[CHAPTER_START_INDEX];
            PlayerInfo.GetInstance().SetStoryId(chapter.GetChapterId() + 1);
        }
    }

    //完成一个故事，并开启下一个故事
    public bool OpenNextStory(Story story)
    {
        // Replaying an earlier story returns false and keeps progress. Finishing the current or a
        // later story sets progress to the next id: finishing 103 while at 103 moves the player to
        // 104.
        if (story.GetStoryId() < PlayerInfo.GetInstance().GetStoryId())
        {
            return false;
        }

        PlayerInfo.GetInstance().SetStoryId(story.GetStoryId() + 1);
        return true;
    }

    //完成一个章节，并开启下一个章节
    public bool OpenNextChapter(Chapter chapter)
    {
        Chapter nextChapter;
        // The next chapter is this id + CHAPTER_START_INDEX; a missing entry means this was the
        // final chapter.
        chapterData_.TryGetValue(chapter.GetChapterId() + CHAPTER_START_INDEX, out nextChapter);
        if (nextChapter == null)
        {
            return false;
        }
        // Returns false when the player already reached the next chapter's first story, so
        // completion applies once: finishing chapter 100 opens story 201 only if progress is below
        // 201.
        int storyId = nextChapter.GetChapterId() + 1;
        if (storyId <= PlayerInfo.GetInstance().GetStoryId())
        {
            return false;
        }

        SessionManager.GetInstance().SetOpenNode(true);
        PlayerInfo.GetInstance().SetStoryId(storyId);

        if (GamePlatform.GetInstance().IsR2GamePlatform())
        {
            // On this platform, a non-empty metadata value keyed by the finished chapter id is
            // sent as a Game Center achievement-unlock stat, carried in the achievementId field.
            if (R2SDK.GetInstance().GetMetaData(chapter.GetChapterId().ToString()) != string.Empty)
            {
                MiniJson.JsonValue node = MiniJson.JsonValue.Object();
                node.Add("achievementId", R2SDK.GetInstance().GetMetaData(chapter.GetChapterId().ToString()));
                string content = MiniJson.JsonUtility.ToString(node);
                MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, content);
            }
        }

        return true;
    }

    public Story GetStoryWithGameObjectId(string key)
    {
        // Indexer lookup that throws KeyNotFoundException for an unknown game-object id, unlike
        // GetStory, which returns null.
        return storyData_[key];
    }

    public Story GetStory(int storyId)
    {
        Story story;
        storyIdMap_.TryGetValue(storyId, out story);
        return story;
    }

    public List<Story> GetStories(int chapterId)
    {
        // Throws for a chapter with no loaded stories.
        return storyGroupData_[chapterId];
    }
    public Chapter GetChapter(int key)
    {
        return chapterData_[key];
    }

    public Chapter GetChapterByStoryId(int storyId)
    {
        Chapter chapter;
        // Returns null when the computed chapter id is not loaded.
        chapterData_.TryGetValue(GlobalConfig.CalChapterId(storyId), out chapter);
        return chapter;
    }

    public Dictionary<int, Chapter> GetChapters()
    {
        return chapterData_;
    }

    /// <summary>
    /// Creates the chapter's list on first use, so each list holds its stories in load order.
    /// </summary>
    void AddStoryToGroup(Story story)
    {
        List<Story> list;
        if (!storyGroupData_.TryGetValue(story.GetChapterId(), out list))
        {
            list = new List<Story>();
            storyGroupData_.Add(story.GetChapterId(), list);
        }
        list.Add(story);
    }

    public Chapter GetLastChapter()
    {
        return lastChapter_;
    }

    public int GetAvailableTreasureCount()
    {
        return availableTreasureCount_;
    }

    public int GetTreasureCount()
    {
        return treasureCount_;
    }

    public void SetTreasureCount(int treasureCount)
    {
        treasureCount_ = treasureCount;
    }

    public void SetAvailableTreasureCount(int availableTreasureCount)
    {
        availableTreasureCount_ = availableTreasureCount;
    }

    public bool IsRequireFetchTreasureInfo()
    {
        // Splits time into TreasureFetchInterval-sized buckets and asks for a refetch whenever now
        // and the last fetch fall in different buckets. With interval 100, a fetch at 250 (bucket
        // 2) and now at 310 (bucket 3) gives true, while now at 290 gives false.
        int currentCount = (int)(GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.TreasureFetchInterval);
        int lastCount = (int)(lastFetchTreasure_ / GlobalConfigManager.TreasureFetchInterval);

        return currentCount != lastCount;
    }

    public void SetCurStorysInfo(JsonValue jsonData)
    {
        // Rebuilds per-story stars from an array of {storyId, star}; a repeated storyId throws.
        storyStar_.Clear();
        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            JsonValue starInfo = jsonData.Get(i);
            storyStar_.Add(starInfo.Get("storyId").GetInt(), starInfo.Get("star").GetInt());
        }
    }

    public bool GetIsHasStar(int storyId)
    {
        if (storyStar_.ContainsKey(storyId))
        {
            return true;
        }
        return false;
    }

    public int GetCurStar(int storyId)
    {
        // -1 marks a story with no star record, distinct from a recorded 0.
        int star = -1;
        if (storyStar_.ContainsKey(storyId))
        {
            star = storyStar_[storyId];
        }
        return star;
    }

    /// <summary>
    /// Appends the chest to its chapter's list, creating the list on first use, so call order sets
    /// list order.
    /// </summary>
    public void AddStoryTreasure(StoryTreasure storyTreasure)
    {
        List<StoryTreasure> stl;
        if (!treasureData_.TryGetValue(storyTreasure.GetChapterId(), out stl))
        {
            stl = new List<StoryTreasure>();
            treasureData_.Add(storyTreasure.GetChapterId(), stl);
        }
        stl.Add(storyTreasure);

    }

    public List<StoryTreasure> GetStoryTreasureData(int chapterId)
    {
        return treasureData_[chapterId];
    }

    /// <summary>
    /// Picks the chest to show next from the server's receiveTarget list of received ranks. With
    /// none received it returns the first chest; with all received it flags the last chest as
    /// receive-all and returns it. Otherwise it advances a position while each received rank
    /// matches the rank there. For ranks 1,2,3, received [1,2] returns the third chest, while
    /// received [2] stays at position 0 and returns the first.
    /// </summary>
    public StoryTreasure GetTreasureRewardInfo(MiniJson.JsonValue json, int chapterId)
    {
        List<StoryTreasure> myStoryTreasure = treasureData_[chapterId];
        List<int> receiveRanks = new List<int>();

        MiniJson.JsonUtility.CopyJsonToIntList(json.Get("receiveTarget"), receiveRanks);
        if (receiveRanks.Count == 0)
        {
            return myStoryTreasure[receiveRanks.Count];
        }
        if (receiveRanks.Count == myStoryTreasure.Count)
        {
            myStoryTreasure[receiveRanks.Count -1].SetReceiveAll(true);
            return myStoryTreasure[receiveRanks.Count -1];
        }
        int index = 0;
        foreach (int rank in receiveRanks)
        {
            if (rank == myStoryTreasure[index].GetRank())
            {
                index++;
            }
        }
        return myStoryTreasure[index];
    }


    /// <summary>
    /// True when the chapter has server progress and some config chest whose star requirement the
    /// earned stars meet has a rank above the received count. With 20 stars, received count 1 and
    /// chests (10 stars, rank 1), (20, 2), (30, 3), the second qualifies, giving true.
    /// </summary>
    public bool IsReceiveStoryTreasure(int chapterId)
    {
        bool sign = false;
        List<StoryTreasure> myStoryTreasure = treasureData_[chapterId];

        if (treasureStartMap_.ContainsKey(chapterId))
        {
            foreach(StoryTreasure story in myStoryTreasure)
            {
                if(treasureStartMap_[chapterId].GetStar() < story.GetStar ())
                {
                    continue;
                }
                if(treasureStartMap_[chapterId].GetReceiveCount() < story.GetRank())
                {
                    sign = true;
                    break;
                }
            }
        }
        return sign;
    }

    /// <summary>
    /// Builds a callback that opens the given library page for the story when invoked later.
    /// </summary>
    public SystemDelegate.VoidDelegate GetOpenPageDelegate(SessionManager.Page page, Story story)
    {
        return delegate()
        {
            SessionManager.GetInstance().SetLibraryPage(page, story);
        };
    }

    /// <summary>
    /// Single callback slot shared by BegStarInfo and MainTaskForBegStarInfo, so a second request
    /// sent before the first reply replaces the first caller's callback.
    /// </summary>
    protected SystemDelegate.VoidDelegate callBack_;
    /// <summary>
    /// Requests star records for one chapter's stories, bound to the given MonoBehaviour; the
    /// chapter must exist, because GetChapter uses the indexer.
    /// </summary>
    public void BegStarInfo(MonoBehaviour mono, int chapterId, SystemDelegate.VoidDelegate callBack)
    {
        callBack_ = callBack;
        Chapter nextChapter = GetChapter(chapterId);
        SocketNetCommand nextStory = new SocketNetCommand(mono, NetProtocol.ON_LOAD_STORY_CUR_STAR, BegStarInfoSuccessCall, BegStarInfoFailCall);
        nextStory.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        nextStory.AddField("chapterId", chapterId);

        SocketManager.GetInstance().Send(nextStory);
    }

    /// <summary>
    /// Sends the same request as BegStarInfo without a MonoBehaviour owner.
    /// </summary>
    public void MainTaskForBegStarInfo(int chapterId, SystemDelegate.VoidDelegate callBack)
    {
        callBack_ = callBack;
        Chapter nextChapter = GetChapter(chapterId);
        SocketNetCommand nextStory = new SocketNetCommand(NetProtocol.ON_LOAD_STORY_CUR_STAR, BegStarInfoSuccessCall, BegStarInfoFailCall);
        nextStory.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        nextStory.AddField("chapterId", chapterId);

        SocketManager.GetInstance().Send(nextStory);
    }

    /// <summary>
    /// Stores the reply's starInfo before running the pending callback, so the callback reads fresh
    /// data.
    /// </summary>
    public void BegStarInfoSuccessCall(MiniJson.JsonValue json)
    {
        GetInstance().SetCurStorysInfo(json.Get("starInfo"));

        if (callBack_ != null)
        {
            callBack_();
        }
    }

    /// <summary>
    /// Only logs on failure; callBack_ is not run.
    /// </summary>
    public void BegStarInfoFailCall(MiniJson.JsonValue json)
    {
        Debug.Log("BegStarInfoFailCall");
    }

    /// <summary>
    /// The argument is used as a treasureStartMap_ key, and that map is keyed by chapter id, so the
    /// entry must already exist. Updates the received ranks, then refreshes the navigator badge.
    /// </summary>
    public void SetReceiveCount(int storyId, List<int> receiveTarget)
    {
        treasureStartMap_[storyId].SetReceiveCount(receiveTarget);
        IsStoryTreasureCanReceive();
    }

    /// <summary>
    /// Both queries delegate to the chapter's server progress entry and throw if RequestChapterStar
    /// has not yet delivered that chapter.
    /// </summary>
    public bool IsReveive(int chapterId,int rank,int star)
    {
        return treasureStartMap_[chapterId].IsReceive(rank,star);
    }

    public bool IsCanReveive(int chapterId,int rank,int star)
    {
        return treasureStartMap_[chapterId].IsCanReceive(rank,star);
    }
}
