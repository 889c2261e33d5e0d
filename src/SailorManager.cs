/*
 * Singleton Unity component that loads sailor configuration from JSON and builds the 3D sailor
 * objects shown on the ship. Init fills per-star level lists, a level-and-star lookup and a train
 * lookup. CalSailorExp and IsSailorUpgrade walk the per-star lists to turn experience into a level
 * and stats. Model creation runs in coroutines that create one sailor per frame and stop when the
 * scene changes; each created model is wrapped in the sailor prefab and its SailorController is
 * registered in sailorObjectMap_, which the refresh, remove and release methods read later. The
 * component also keeps bar, prison, ranking and new-skill lists received as JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SailorManager : MonoBehaviour
{
	private static string SAILOR_PREFAB_PATH = "Character/Sailor";
	private static string SAILOR_LEVEL_CONFIG_FILE = "GameConfigSailorAbility";
	private static string SAILOR_TRAIN_CONFIG_FILE = "GameConfigSailorTrain";
	
	private static string CONFIG_MODEL_FILE = "GameConfigSailorClient";
	private static string CONFIG_JSON_ROOT = "root";

	///////////////// 海员的等级配置 /////////////////
	// [0, 0, [150, 1.1, 0.5, 0.3, 3]];
	private Dictionary<int, List<SailorLevelInfo>> sailorLevelConfig_ = new Dictionary<int, List<SailorLevelInfo>>();

	// Use this for initialization
	private static SailorManager instance_;
	void Awake()
	{
		// A second component logs an error and still replaces the first, so GetInstance returns
		// whichever Awake ran last.
		if (instance_) BJDebug.LogError("Constructor twice!!!"); //Avoid doing anything else
		instance_ =  this;
	}
    
    public static SailorManager GetInstance()
    {
        return instance_;
    }

	/// <summary>
	/// Drops config tables, controller references, bar and prison lists and the rank cache, but
	/// destroys no GameObjects and leaves sailorNewSkill_ as it is.
	/// </summary>
	public void Clear()
	{
		sailorLevelConfig_.Clear();
		sailorObjectMap_.Clear();
		sailorTrainMap_.Clear();
		
		sailorLevelMap_.Clear();

		barSailors_ = null;
		prisonSailors_.Clear();

		// With the fetch time at zero, IsRequireRefreshRank reports true as soon as the current
		// time exceeds the refresh interval.
		lastFetchRankTime_ = 0;
		sailorRanks_ = null;
		sailorCount_ = 0;
		sailorRank_ = 0;
	}

	public SailorController GetSailorObject(SailorInfo sailor)
	{
		// The indexer throws KeyNotFoundException when no model has been spawned for this sailor.
		return sailorObjectMap_[sailor];
	}

	/// <summary>
	/// Keyed by the SailorInfo instance; BuildSailorController writes entries, and the spawn
	/// coroutines check it so that no sailor gets a second model.
	/// </summary>
	private Dictionary<SailorInfo, SailorController> sailorObjectMap_ = new Dictionary<SailorInfo, SailorController>();

	///////////////// 海员监狱 /////////////////
	private List<SailorInfo> prisonSailors_ = new List<SailorInfo>();

	///海员训练配置/////
	private Dictionary<long, Dictionary<int, SailorTrainInfo>> sailorTrainMap_ = new Dictionary<long, Dictionary<int, SailorTrainInfo>>();
	
	///海员充能配置/////
	private Dictionary<int, Dictionary<int, SailorLevelInfo>> sailorLevelMap_ = new Dictionary<int, Dictionary<int, SailorLevelInfo>>();

	/// <summary>
	/// Null when the server sent an empty bar list, otherwise the array built by ParseSailors.
	/// </summary>
	private SailorInfo[] barSailors_;

	/// <summary>
	/// Set by CreateShipInsideModel or CreateModel(UserEntity) before the spawn coroutines read it,
	/// so it decides whose ship gets sailor models.
	/// </summary>
	private UserEntity playerEntity_;

	//海员排名列表
	protected int sailorRank_;
	/// <summary>
	/// Filled from the rank JSON by LoadSailorRank and zeroed by Clear.
	/// </summary>
	protected int sailorCount_;
	protected MiniJson.JsonValue sailorRanks_;
	protected long lastFetchRankTime_;

	//新获得技能的海员
	private List<SailorInfo> sailorNewSkill_ = new List<SailorInfo>();

	public void InitConfig()
	{
		// Wall-clock timing of Init; Duration keeps the span non-negative, and for example
		// 15,000,000 ticks logs "1.5" seconds.
		System.TimeSpan begin = new System.TimeSpan(System.DateTime.Now.Ticks);
		Init();
		System.TimeSpan end = new System.TimeSpan(System.DateTime.Now.Ticks);
		System.TimeSpan interval = end.Subtract(begin).Duration();
		string timeStr = interval.TotalSeconds.ToString();
		BJDebug.Log(this.GetType().Name + " : " + timeStr);
	}
	
	/// <summary>
	/// Reads the "root" array of each file. Running it twice without Clear makes Dictionary.Add
	/// throw on the repeated star keys.
	/// </summary>
	public void Init()
	{
		//////////////// 海员等级/营养配置 /////////////////
		MiniJson.JsonValue levelConfigList = HTUtility.LoadJsonConfig(SAILOR_LEVEL_CONFIG_FILE);
		MiniJson.JsonValue list = levelConfigList.Get(CONFIG_JSON_ROOT);
		for (int i=0;i<list.GetLength();++i)
		{
			SailorLevelInfo level = new SailorLevelInfo();
			level.Init(list.Get(i));
			// Each level row goes into both tables: the per-star list keeps file order for the
			// experience walk, and the level-to-star map serves GetSailorLevelInfo.
			this.AddSailorLevelConfig(level);
			this.AddSailorLevelInfo(level);
		}
		
		///////////////// 海员训练配置 /////////////////
		MiniJson.JsonValue trainConfigList = HTUtility.LoadJsonConfig(SAILOR_TRAIN_CONFIG_FILE);
		list = trainConfigList.Get(CONFIG_JSON_ROOT);
		for (int i=0;i<list.GetLength();++i)
		{
			SailorTrainInfo trainInfo = new SailorTrainInfo();
			trainInfo.Init(list.Get(i));
			AddSailorTrainInfo(trainInfo);
		}
		
	}
	
	/// <summary>
	/// Nests by level, then star; a duplicate level and star pair throws ArgumentException.
	/// </summary>
	public void AddSailorLevelInfo(SailorLevelInfo sailorLevel)
	{
		Dictionary<int, SailorLevelInfo> subMap;
		if(!sailorLevelMap_.TryGetValue(sailorLevel.GetLevel(),out subMap))
		{
			subMap = new Dictionary<int, SailorLevelInfo>();
			sailorLevelMap_[sailorLevel.GetLevel()] = subMap;
		}
		subMap.Add(sailorLevel.GetStar(), sailorLevel);	
	}
	
	/// <summary>
	/// Nests train rows by id, then star; a duplicate pair throws ArgumentException.
	/// </summary>
	private void AddSailorTrainInfo(SailorTrainInfo trainInfo)
	{
		Dictionary<int, SailorTrainInfo> subMap;
		if(!sailorTrainMap_.TryGetValue(trainInfo.GetID(),out subMap))
		{
			subMap = new Dictionary<int, SailorTrainInfo>();
			sailorTrainMap_[trainInfo.GetID()] = subMap;
		}
		subMap.Add(trainInfo.GetStar(), trainInfo);
	}

	public void LoadSailorRank(MiniJson.JsonValue json)
	{
		sailorRank_ = json.Get("rank").GetInt();
		sailorCount_ = json.Get("bossSailorCount").GetInt();
		sailorRanks_ = json.Get("players");
		// The fetch time is stamped here, which is what IsRequireRefreshRank compares against.
		lastFetchRankTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	public bool IsRequireRefreshRank()
	{
		// Example: fetched at 1000 with a refresh interval of 300, this is false at 1300 and true
		// at 1301, in whatever units GetCurrentTime uses.
		return GameManager.GetInstance().GetCurrentTime() - lastFetchRankTime_ > GlobalConfigManager.RefreshTimeOfSailorRank;
	}

	public void CreateModel()
	{
		// Only the ship interior gets models; CreateDeckModel has an empty body.
		if (HTSceneManager.GetInstance().IsShipInside())
		{
			CreateShipInsideModel();
		}
		else
		{
			CreateDeckModel();
		}
	}

	public void CreateDeckModel()
	{
	}

	public void CreateShipInsideModel()
	{
		// Captured before the coroutine starts, because the coroutine reads the ship from this
		// field.
		playerEntity_ = PlayerInfo.GetInstance();
		StartCoroutine(DelayCreateModelStep());
	}
     
    /// <summary>
    /// Creates one sailor per frame so that the models load after the UI. It stops as soon as the
    /// scene leaves the ship interior or a sub-scene is loading, and it skips sailors that already
    /// have an object.
    /// </summary>
    public IEnumerator DelayCreateModelStep()
    {
       //延迟到界面加载好后，在慢慢的加载海员的模型，用来缓冲海员模型比较费资源，界面加载会变慢
        ShipInfo ship = playerEntity_.GetCurShip();
        List<SailorInfo> sailorList = ship.GetSailorList();
        foreach (SailorInfo sailor in sailorList)
        {
            // Yielding a plain value just waits one frame before the next sailor is created.
            yield return 1;
            //切换场景加载海员模型中断
            if (HTSceneManager.GetInstance().GetCurrentScene().GetName() != "ShipInside" || !HTSceneManager.GetInstance().IsShipInside() ||
                HTSceneManager.GetInstance().IsLoadingSubScene()) 
                break;
            if (sailorObjectMap_.ContainsKey(sailor))
                continue;
            // Waits for the nested coroutine to finish, so only one async model load runs at a
            // time and sailorObjAsync_ is not overwritten mid-use.
            yield return StartCoroutine(CreateSailorAsync(sailor));
        }
    }

	public void CreateModel(UserEntity playerEntity)
    {
		playerEntity_ = playerEntity;
								
		StartCoroutine(DelayCreateSailorStep());
	}

	/// <summary>
	/// Same per-frame spawning for another player's ship; it only runs in the "FriendPeep" scene
	/// while its sub-scene is the ship interior.
	/// </summary>
	public IEnumerator DelayCreateSailorStep()
	{
		ShipInfo ship = playerEntity_.GetCurShip();
		foreach (SailorInfo sailor in ship.GetSailorList())
		{
			yield return 1;
			//切换场景加载海员模型中断
			if (HTSceneManager.GetInstance().GetCurrentScene().GetName() != "FriendPeep" ||
			    HTSceneManager.GetInstance().IsLoadingSubScene()) break;
			// After the check above, the scene is already "FriendPeep" and not loading, so this
			// only breaks when the friend sub-scene is not ShipInside.
			if (HTSceneManager.GetInstance().GetCurrentScene().GetName() == "FriendPeep" 
			    && HTSceneManager.GetInstance().GetFriendSubScene()!=SubScene.ShipInside
			    ||HTSceneManager.GetInstance().IsLoadingSubScene())break;
			if (sailorObjectMap_.ContainsKey(sailor))
				continue;
			yield return StartCoroutine(CreateSailorAsync(sailor));
		}
	}

	public void ReleaseModel()
	{
		// Forgets the controllers without destroying their GameObjects.
		sailorObjectMap_.Clear();
	}

	public void AddSailorLevelConfig(SailorLevelInfo sailorLevel)
	{
		List<SailorLevelInfo> levelList;
		// Levels are appended in file order, and CalSailorExp depends on that order having
		// ascending experience thresholds.
		if (!sailorLevelConfig_.TryGetValue(sailorLevel.GetStar(), out levelList))
		{
			levelList = new List<SailorLevelInfo>();
			sailorLevelConfig_.Add(sailorLevel.GetStar(), levelList);
		}
		levelList.Add(sailorLevel);
	}

	/// <summary>
	/// Example for one star with thresholds 0, 100 and 250 for levels 1 to 3: at exp 120 the walk
	/// stops at 250, giving level 2 with prev 100 and next 250. At exp 300 no threshold is higher,
	/// so the sailor gets level 3, next exp 0 and the max-level flag. A star missing from the
	/// config changes nothing.
	/// </summary>
	public void CalSailorExp(SailorInfo sailor)
	{
		List<SailorLevelInfo> levelList;
		if (sailorLevelConfig_.TryGetValue(sailor.GetStar(), out levelList))
		{
			SailorLevelInfo pre = null;
			SailorLevelInfo next = null;
			foreach (SailorLevelInfo level in levelList)
			{
				if (sailor.GetExp() < level.GetExp())
				{
					next = level;
					break;
				}
				pre = level;
			}

            if (next != null)
            {
                sailor.SetLevel(pre.GetLevel());
                sailor.SetPrevExp(pre.GetExp());
                sailor.SetNextExp(next.GetExp());
                sailor.SetMilitary(pre.GetMilitary());
                sailor.SetBusiness(pre.GetBusiness());
                sailor.SetTrainMaxCount(pre.GetTrainMaxCount());
            }
            else
            {
                sailor.SetLevel(pre.GetLevel());
                sailor.SetNextExp(0);
                sailor.SetIsMaxLevel(true);
                sailor.SetMilitary(pre.GetMilitary());
                sailor.SetBusiness(pre.GetBusiness());
                sailor.SetTrainMaxCount(pre.GetTrainMaxCount());

            }
		}
	}

	///// <summary>
	///// Determines whether a sailor's target level can be reached by.
	///// </summary>
	///// <returns><c>true</c> if this instance is sailor upgrade the specified sailor exp; otherwise, <c>false</c>.</returns>
	///// <param name="sailor">Sailor.</param>
	///// <param name="exp">Exp.</param>
	public bool IsSailorUpgrade(SailorInfo sailor, int exp)
	{
		// Adds exp to the current experience and walks the same thresholds. The result is true
		// only when the reached level is above both the sailor's level and the player's level. A
		// star missing from the config gives false.
		bool result = false;
                
		List<SailorLevelInfo> levelList;
		SailorLevelInfo pre = null;
		SailorLevelInfo next = null;
		if (sailorLevelConfig_.TryGetValue(sailor.GetStar(), out levelList))
		{
			foreach (SailorLevelInfo level in levelList)
			{
                if (sailor.GetExp() + exp < level.GetExp())
                {
                    next = level;
                    break;
                }
                pre = level;
			}
            BJDebug.Log("Next Level:" + pre.GetLevel());
            if (pre != null
                && pre.GetLevel() > sailor.GetLevel() && pre.GetLevel() > PlayerInfo.GetInstance().GetLevel())
                result = true;
		}

		return result;
	}

	/// <summary>
	/// Returns null while the cabin scene is not loaded; otherwise any existing model is destroyed
	/// and a new one is built synchronously.
	/// </summary>
	public SailorController RefreshSailorView(SailorInfo sailor)
	{
		if (!CabinManager.GetInstance().IsLoaded()) {
			return null;
		}
		BJDebug.Log("refresh the sailor view");

        //如果存在了就删除掉
        if (sailorObjectMap_.ContainsKey(sailor))
        {
            SailorController con = sailorObjectMap_[sailor];
            GameObject go = null;
            // Unity's overloaded null check also catches a controller whose GameObject was already
            // destroyed, so only the stale entry is removed.
            if (con == null)
            {
                sailorObjectMap_.Remove(sailor);
                return CreateSailor(sailor);
            }
            else
                go = con.gameObject;

            sailorObjectMap_.Remove(sailor);
            Destroy(go);
            
            BJDebug.Log("try to destry the sailor controller");
            return CreateSailor(sailor);
        }
        else
            return CreateSailor(sailor);
	}
    
    public void RemoveSailorObject(SailorInfo sailor)
    {
        if (!sailorObjectMap_.ContainsKey(sailor))
        {
            return;
        }
        BJDebug.Log("remove sailor " + sailor.GetIcon());
        SailorController con = sailorObjectMap_[sailor];
        // A destroyed controller compares equal to null here, so its entry stays in the map.
        if (con != null)
        {
            sailorObjectMap_.Remove(sailor);
            Destroy(con.gameObject);
        }
    }

	/// <summary>
	/// Always returns true. The sailor joins the current ship before the cabin lookup, so the
	/// employ-count task receives a total that includes it.
	/// </summary>
	public bool RecruitSailor(SailorInfo sailor)
	{
		PlayerInfo playerInfo = PlayerInfo.GetInstance();	
		playerInfo.GetCurShip().AddSailor(sailor);
        BJDebug.Log("recruit the sailors id:" + sailor.GetID());
        ShipInfo ship = PlayerInfo.GetInstance().GetCurShip();
        CabinInfo cabin = ship.GetCabin(100);
        BJDebug.Log("shipInfo:" + ship);
        BJDebug.Log("cabin:" + cabin);
		FoundHome(sailor, cabin);
		//on FoundHome you create sailors object on specifical cabin
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Employ);
        //添加海员数量更新任务
        RecipeTaskManager.GetInstance().UpdateTask(RecipeTaskType.TASK_SAILOR_EMPLOY_COUNT, ship.GetSailorList().Count);
		return true;
	}

    /// <summary>
    /// Only working sailors are added to the cabin, but a model is created either way.
    /// </summary>
    public void FoundHome(SailorInfo sailor, CabinInfo cabin)
    {
        if (sailor.IsWorking())
            cabin.AddSailor(sailor);
        CreateSailor(sailor);
    }

    public bool EmploySailor(SailorInfo sailor, CabinInfo cabin)
    {
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Employ);
        PlayerInfo playerInfo = PlayerInfo.GetInstance();
        // Links the sailor to the cabin and the cabin to the sailor before rebuilding the view;
        // the method always returns true.
        sailor.SetWorkCabin(cabin);
        cabin.AddSailor(sailor);
        RefreshSailorView(sailor);
		return true;
    }

    public void FireSailor(SailorInfo sailor)
    {
        // A sailor without a work cabin only logs an error; otherwise both links are cleared and
        // the model is rebuilt.
        if (sailor.IsWorking())
        {
            CabinInfo cabin = sailor.GetWorkCabin();
            sailor.GetWorkCabin().RemoveSailor(sailor);
            sailor.SetWorkCabin(null);
            RefreshSailorView(sailor);
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Fire);
        }
        else
        {
            BJDebug.LogError("this sailor are capable to find a sailor" + sailor);
        }
    }

	public void FireAllSailors(CabinInfo cabin)
	{
		// Each id is resolved against the player's current ship, not the cabin's owner.
		long[] sailors = cabin.GetSailors();
		PlayerInfo playerInfo = PlayerInfo.GetInstance();
		foreach (long id in sailors)
		{
			SailorInfo sailor = playerInfo.GetCurShip().GetSailor(id);
			FireSailor(sailor);
		}
	}
    
    /// <summary>
    /// Asynchronous version of CreateSailor. The model arrives through SetSailorObjCallback, and
    /// the prefab is only built if the ship interior still exists after the load.
    /// </summary>
    IEnumerator CreateSailorAsync(SailorInfo sailor)
    {
        SailorInfo config = SailorTokenManager.GetInstance().GetSailorByID(sailor.GetID());
        
        // A sailor id unknown to SailorTokenManager ends the coroutine with nothing created.
        if (config == null)
            yield break;
        
        yield return StartCoroutine(SailorModelFactory.GetInstance().GetSailorModelAsync(config.GetIcon(), SetSailorObjCallback));
        
        // 回调之后可能场景已经发生改变了，不应该再创建
        if (CabinManager.GetInstance().GetShipInsideController() == null)
            yield break;
        
        GameObject characterObject = GameObject.Instantiate(Resources.Load(SAILOR_PREFAB_PATH) as GameObject) as GameObject;
        characterObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Read right after the load because the field holds only the latest callback result.
        GameObject preSailorObj = sailorObjAsync_;
        WrapSailorObj(preSailorObj, characterObject);
                    
        SailorController sailorController = BuildSailorController(sailor, characterObject);
        if (sailorController == null)
        {
            Destroy(characterObject);
        }
    }

    protected GameObject sailorObjAsync_;
    /// <summary>
    /// Stores the loaded prefab for CreateSailorAsync, which reads it once the load coroutine has
    /// returned.
    /// </summary>
    private void SetSailorObjCallback(GameObject sailorObj)
    {
        sailorObjAsync_ = sailorObj;
    }
    
    /// <summary>
    /// Clones the model under the prefab root as "sailor", at the root's origin and three times its
    /// own scale; for example 0.5 becomes 1.5.
    /// </summary>
    private void WrapSailorObj(GameObject preSailorObj, GameObject characterObject)
    {
        GameObject sailorObject = (GameObject)GameObject.Instantiate(preSailorObj);
        sailorObject.transform.parent = characterObject.transform;
        sailorObject.name = "sailor";
        Vector3 v = sailorObject.transform.localScale;
        sailorObject.transform.localScale = new Vector3(v.x * 3, v.y * 3, v.z * 3);
        sailorObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Synchronous path used by refresh and hiring; returns null when the sailor id has no config.
    /// </summary>
    private SailorController CreateSailor(SailorInfo sailor)
    {
		SailorInfo config = SailorTokenManager.GetInstance().GetSailorByID(sailor.GetID());
		if (config == null)
			return null;

		GameObject characterObject = GameObject.Instantiate(Resources.Load(SAILOR_PREFAB_PATH) as GameObject) as GameObject;
		characterObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		GameObject preSailorObj = SailorModelFactory.GetInstance().GetSailorModel(config.GetIcon());
		WrapSailorObj(preSailorObj, characterObject);

        SailorController sailorController = BuildSailorController(sailor, characterObject);
        if (sailorController == null)
		{
			Destroy(characterObject);
		}

        return sailorController;
    }

    private SailorController BuildSailorController(SailorInfo sailor, GameObject characterObject)
    {
        SailorController controller = null;
		controller = characterObject.AddComponent<SailorController>();
		controller.Init(sailor);
		// An index assignment, so a repeat build replaces the map entry rather than throwing.
		sailorObjectMap_[sailor] = controller;

        return controller;
    }

	public void SetBarSailors(MiniJson.JsonValue jsonData)
	{
		// An empty list stores null, not an empty array, so GetBarSailors callers must handle
		// null.
		if (jsonData.GetLength() > 0)
		{
			barSailors_ = ParseSailors(jsonData);
		}
		else
		{
			barSailors_ = null;
		}
	}

	public SailorInfo[] GetBarSailors()
	{
		return barSailors_;
	}
	
	//是不是有高星海员
	public bool DoBarHasHightStarSailor()
	{
		bool result = false;
		if (barSailors_ != null)
		{
			for (int i = 0; i < barSailors_.Length; ++i)
			{
				if (barSailors_[i] != null)
				{
					// Four stars or more counts as high; null slots are skipped.
					if (barSailors_[i].GetStar() >= 4)
					{
						result = true;
						break;
					}
				}
			}
		}
		
		return result;
	}
    

	public void SetPrisonSailors(MiniJson.JsonValue jsonData)
	{
		// A JSON null leaves the current prison list untouched; any other value replaces it.
		if (jsonData.IsNull()) return;

		prisonSailors_.Clear();
		for (int i = 0; i < jsonData.GetLength(); ++i)
		{
			SailorInfo sailor = ParseSailor(jsonData.Get(i));
			prisonSailors_.Add(sailor);
		}
		// Sorts using SailorInfo's default comparison.
		prisonSailors_.Sort();
	}

	/// <summary>
	/// Parses a fresh list each call and stores nothing in the manager.
	/// </summary>
	public List<SailorInfo> GetRewardSailors(MiniJson.JsonValue jsonData)
	{
		List<SailorInfo> sailors = new List<SailorInfo>();
		for (int i = 0; i < jsonData.GetLength(); ++i)
		{
			SailorInfo sailor = ParseSailor(jsonData.Get(i));
			sailors.Add(sailor);
		}

		return sailors;
	}

	private SailorInfo ParseSailor(MiniJson.JsonValue jsonData)
	{
		SailorInfo info = new SailorInfo();
		info.Init(jsonData);

		return info;
	}
	
	private SailorInfo[] ParseSailors(MiniJson.JsonValue jsonData)
	{
		SailorInfo[] sailors = new SailorInfo[jsonData.GetLength()];
		for (int i = 0; i < jsonData.GetLength(); ++i)
		{
			SailorInfo sailor = new SailorInfo();
			sailor.Init(jsonData.Get(i));
			sailors[i] =  sailor;
		}

		return sailors;
	}

	public List<SailorInfo> GetPrisonSailors()
	{
		// Returns the live list, so callers' changes alter the manager's state.
		return prisonSailors_;
	}

	//删除海员监狱的海员
	public void RemovePrisonSailor(SailorInfo sailor)
	{
		prisonSailors_.Remove(sailor);		
	}

	/// <summary>
	/// Removes the low star sailors.
	/// </summary>
	public void RemoveLowStarSailors()
	{
		prisonSailors_.RemoveAll(
			delegate(SailorInfo sailor) {
            // Keeps only sailors with four or more stars.
            return sailor.GetStar() <= 3;
        });
	}

	public int GetSailorRank()
	{
		return sailorRank_;
	}

	public string GetSailorRankStr()
	{
		// A rank of zero or below means unranked and uses its own text instead of the format.
		if(sailorRank_<=0)
			return LanguageManager.GetInstance().GetText("dialog_sailor_no_rank");
		string kformat = LanguageManager.GetInstance().GetText("dialog_my_sailor_rank");
		return string.Format(kformat, sailorRank_.ToString());
	}

	public int GetSailorCount()
	{
		return sailorCount_;
	}

	public MiniJson.JsonValue GetSailorRanksJson()
	{
		return sailorRanks_;
	}
    
	public Dictionary<int, SailorTrainInfo> GetSailorTrainInfo(long id)
	{
		// Throws KeyNotFoundException for an id with no train rows; the two-key overload also
		// throws for a missing star.
		return sailorTrainMap_[id];
	}
	
	public SailorTrainInfo GetSailorTrainInfo(long id, int star)
	{
		return sailorTrainMap_[id][star];
	}
	
	public SailorLevelInfo GetSailorLevelInfo(int level, int star)
	{
		// Indexed by level first, then star, matching AddSailorLevelInfo.
		return sailorLevelMap_[level][star];
	}
    
    /// <summary>
    /// 获得海员技能使用后的画面
    /// </summary>
    /// <param name="sailorInfo">Sailor.</param>
    public void AddSailorSkill(SailorInfo sailorInfo)
    {
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo.GetID());
        // Deduplicates on the instance SailorTokenManager returns for this id, not on the
        // argument, and resets the red tips only when something was added.
        if( !sailorNewSkill_.Contains(sailor)) 
        {
            sailorNewSkill_.Add(sailor);
            RedTipManager.GetInstance().ResetSkillRed();
            RedTipManager.GetInstance().ResetNavigationRed();
        }
    }

    /// <summary>
    /// 获得海员新技能列表的数量
    /// </summary>
    /// <returns>The sailor new skill count.</returns>
    public int GetSailorNewSkillCount()
    {
        return sailorNewSkill_.Count;
    }

    public bool isNewSkill(int skillId)
    {
        foreach (SailorInfo sailor  in sailorNewSkill_) 
        {
            // True when any recorded sailor's skill id matches.
            if (sailor.GetSkillId() == skillId) 
                return true;
           
        }
        return false;
    }

    /// <summary>
    /// 清除海员技能新使用
    /// </summary>
    public void ClearSailorNewSkill()
    {
        sailorNewSkill_.Clear();
        RedTipManager.GetInstance().ResetSkillRed();
        RedTipManager.GetInstance().ResetNavigationRed();
    }
}
