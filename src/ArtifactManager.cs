/*
 * Keeps the artifact tables and the player's owned artifacts in one lazily created shared
 * instance. InitConfig fills the artifact table and the level-row table from two JSON config
 * files. Load replaces the owned cache from a JSON array and broadcasts REFRESH_EVENT. An artifact
 * counts as owned only by having an entry in artifactInfoCache_; unowned ones appear as level-1
 * placeholders from GetAllArtifactInfo. Level rows feed ArtifactAttributeInfo objects in
 * SetArtifactAttributeInfo, and GetAddBattleInfo sums them into one BattleInfo.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class ArtifactManager
{
    private const string CONFIG_FILE = "GameConfigArtifact";
    private const string LEVEL_CONFIG_FILE = "GameConfigArtifactLevel";

    public const string REFRESH_EVENT = "ArtifactManager_Refresh_Event";

    /// <summary>
    /// IsUnLock reads each prerequisite artifact's ball experience at this level.
    /// </summary>
    private const int ARTIFACT_LEVEL_FULL = 10;
    private const int ATTACK_KEY = 1;
    private const int ARMOR_KEY = 2;
    private const int HP_KEY = 3;
    private const int CRIT_KEY = 4;
    private const int TENACITY_KEY = 5;
    private const int DODGE_KEY = 6;
    private const int HIT_KEY = 7;

    private static ArtifactManager instance_;

    /// <summary>
    /// These hold the first rows InitConfig reads. Level-row lookups that miss a key return
    /// defaultLevelConfig instead of null.
    /// </summary>
    private ArtifactConfig defaultConfig;
    private ArtifactLevelConfig defaultLevelConfig;

    /// <summary>
    /// Holds the level of the last row InitConfig reads, not a maximum taken over all rows.
    /// </summary>
    private int highestLevel_;

    private Dictionary<int, ArtifactConfig> artifact_ = new Dictionary<int, ArtifactConfig>();
    private Dictionary<int, ArtifactLevelConfig> artifactLevel_ = new Dictionary<int, ArtifactLevelConfig>();

    /// <summary>
    /// Holds only owned artifacts, keyed by id. Presence in this dictionary is what
    /// IsArtifactUnlock treats as unlocked.
    /// </summary>
    private Dictionary<int, ArtifactInfo> artifactInfoCache_ = new Dictionary<int, ArtifactInfo>();
    private Dictionary<int, ArtifactAttributeInfo> attributeInfoCache_ = new Dictionary<int, ArtifactAttributeInfo>();

    public ArtifactManager()
    {

    }

    public static ArtifactManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new ArtifactManager();
        }
        return instance_;
    }

    /// <summary>
    /// The tables are not cleared first. A second call overwrites rows with matching keys and keeps
    /// the existing defaults; Clear resets both.
    /// </summary>
    public void InitConfig()
    {
        JsonValue jsonValue = HTUtility.LoadJsonConfig(CONFIG_FILE).Get("root");
        int i = 0;
        for (i = 0; i < jsonValue.GetLength(); i++)
        {
            ArtifactConfig config = new ArtifactConfig();
            config.Init(jsonValue.Get(i));
            artifact_[config.GetId()] = config;
            if (defaultConfig == null)
            {
                defaultConfig = config;
            }
        }

        jsonValue = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get("root");
        for (i = 0; i < jsonValue.GetLength(); i++)
        {
            ArtifactLevelConfig levelConfig = new ArtifactLevelConfig();
            levelConfig.Init(jsonValue.Get(i));
            // Rows are keyed by GetHashId, so two rows with the same artifact, level and ball
            // leave only the later one.
            artifactLevel_[levelConfig.GetHashId()] = levelConfig;
            highestLevel_ = levelConfig.GetLevel();
            if (defaultLevelConfig == null)
            {
                defaultLevelConfig = levelConfig;
            }
        }
    }

    public void Load(JsonValue json)
    {
        // Emptying the cache first means artifacts missing from the array become locked. Duplicate
        // ids keep the last entry.
        artifactInfoCache_.Clear();
        JsonValue array = json.Get("artifacts");
		BJDebug.Log("[ArtifactManager Load] : " + JsonUtility.ToString(array));
        for (int i = 0; i < array.GetLength(); i++)
        {
            ArtifactInfo info = new ArtifactInfo();
            info.Load(array.Get(i));
            artifactInfoCache_[info.GetId()] = info;
        }
        // The broadcast comes after every entry is cached, so listeners see the complete set.
        EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
    }

    /// <summary>
    /// Replaces any cached entry with a fresh level-1 artifact whose seven balls have 0 experience,
    /// which also marks it as owned.
    /// </summary>
    public void ArtifactInfoUpdate(int a_id)
    {
        ArtifactInfo info = new ArtifactInfo();
        info.Load(a_id);
        artifactInfoCache_[a_id] = info;
    }

    /// <summary>
    /// highestLevel_ is left unchanged.
    /// </summary>
    public void Clear()
    {
        artifact_.Clear();
        artifactLevel_.Clear();
        artifactInfoCache_.Clear();
        attributeInfoCache_.Clear();

        defaultConfig = null;
        defaultLevelConfig = null;
    }

    public ArtifactInfo GetFirstArtifactInfo()
    {
        // Throws KeyNotFoundException when artifact 1 is not owned.
        return artifactInfoCache_[ArtifactUtility.ARTIFACT_BEGIN_ID];
    }

    /// <summary>
    /// Returns the cached instance for the same id when the artifact is owned, otherwise the
    /// argument itself.
    /// </summary>
    public ArtifactInfo GetArtifactInfo(ArtifactInfo info)
    {
        if (!artifactInfoCache_.ContainsKey(info.GetId()))
        {
            return info;
        }
        return artifactInfoCache_[info.GetId()];
    }

    public bool IsArtifact(int id)
    {
        if (!artifact_.ContainsKey(id))
        {
            return false;
        }

        return true;
    }

    public ArtifactConfig GetArtifactConfig(int id)
    {
        return artifact_[id];
    }

    /// <summary>
    /// Falls back to the given id when the neighbour is missing; with ids 1 to 5,
    /// GetNextArtifactConfig(5) returns 5. Throws if the given id itself is missing.
    /// </summary>
    public ArtifactConfig GetPreArtifactConfig(int id)
    {
        if (!artifact_.ContainsKey(id - 1))
        {
            return artifact_[id];
        }
        return artifact_[id - 1];
    }

    public ArtifactConfig GetNextArtifactConfig(int id)
    {
        if (!artifact_.ContainsKey(id + 1))
        {
            return artifact_[id];
        }
        return artifact_[id + 1];
    }

    /// <summary>
    /// Uses the artifact's current level, so artifact 2 at level 3 with ball 4 looks up 20304. A
    /// missing row yields the first row of the table.
    /// </summary>
    public ArtifactLevelConfig GetArtifactLevelConfig(ArtifactInfo artifactInfo, int ballId)
    {
        int hashId = ArtifactUtility.GetHashId(artifactInfo.GetId(), artifactInfo.GetLevel(), ballId);
        if (!artifactLevel_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }

        return artifactLevel_[hashId];
    }

    /// <summary>
    /// Looks up the row for level 1, ball 1 of the artifact, with the same fallback.
    /// </summary>
    public ArtifactLevelConfig GetFirstArtifactLevelConfig(int artId)
    {
        int hashId = ArtifactUtility.GetHashId(artId, ArtifactUtility.BEGIN_ARTIFACT_LEVEL, ArtifactUtility.BEGIN_ARTIFACT_BALLID);
        if (!artifactLevel_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }

        return artifactLevel_[hashId];
    }

    /// <summary>
    /// Performs the same lookup and fallback as GetArtifactLevelConfig.
    /// </summary>
    public ArtifactLevelConfig GetArtifactStepConfig(ArtifactInfo artifactInfo, int ballId)
    {
        int hashId = ArtifactUtility.GetHashId(artifactInfo.GetId(), artifactInfo.GetLevel(), ballId);
        if (!artifactLevel_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }

        return artifactLevel_[hashId];
    }

    public bool IsArtifactUnlock(int id)
    {
        if (artifactInfoCache_ == null)
        {
            return false;
        }
        if (!artifactInfoCache_.ContainsKey(id))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each prerequisite artifact in the config must be owned. Each of its seven balls must also
    /// hold at least the experience of the row for ballId at that artifact's level, read at level
    /// 10. An artifact with no prerequisites passes.
    /// </summary>
    public bool IsUnLock(int id, int ballId)
    {
        ArtifactConfig config = GetArtifactConfig(id);

        if (config.GetKnapsackAir() != null)
        {
            foreach (KnapsackArt kArt in config.GetKnapsackAir())
            {
                if (!artifactInfoCache_.ContainsKey(kArt.value))
                {
                    return false;
                }

                ArtifactInfo artInfo = artifactInfoCache_[kArt.value];
                ArtifactLevelConfig levelConfig = GetArtifactLevelConfig(artInfo, ballId);
                for (int i = ArtifactUtility.BEGIN_ARTIFACT_BALLID; i < 8; i++)
                {
                    if (artInfo.GetExpByBallId(i, ARTIFACT_LEVEL_FULL) < levelConfig.GetExp())
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public string GetCurPropertyName(int curPro)
    {
        // Index 0 is a placeholder, so curPro values 1 to 8 map straight onto keys. Any other
        // value throws IndexOutOfRangeException.
        string[] curProKeys = new string[]{
            ".",
            "user_attr_attack",
            "user_attr_armor",
            "user_attr_hp",
            "user_attr_motion",
            "user_attr_crit",
            "user_attr_tenacity",
            "user_attr_dodge",
            "user_attr_hit"
        };


        return LanguageManager.GetInstance().GetText(curProKeys[curPro]);
    }

    /// <summary>
    /// Owned artifacts come first, then each configured but unowned artifact is added as a new
    /// level-1 placeholder. The whole list is then sorted with ArtifactInfoComparer. Placeholders
    /// are not cached, so every call creates new ones.
    /// </summary>
    public List<ArtifactInfo> GetAllArtifactInfo()
    {
        List<ArtifactInfo> list_ = new List<ArtifactInfo>(artifactInfoCache_.Values);

        foreach (ArtifactConfig config in artifact_.Values)
        {
            if (artifactInfoCache_.ContainsKey(config.GetId()))
            {
                continue;
            }

            ArtifactInfo artifactInfo = new ArtifactInfo();
            artifactInfo.Load(config.GetId());
            list_.Add(artifactInfo);
        }
        list_.Sort(new ArtifactManager.ArtifactInfoComparer());
        return list_;
    }

    #region artifactAttr

    /// <summary>
    /// Rebuilds the attribute entry of every listed artifact from scratch. Each entry starts from
    /// its config's KnapsackArt entries, and locked artifacts stop there.
    /// </summary>
    public void SetArtifactAttributeInfo()
    {
        List<ArtifactInfo> info = GetAllArtifactInfo();
        foreach (ArtifactInfo artInfo in info)
        {
            ArtifactAttributeInfo attributeInfo = new ArtifactAttributeInfo();
            ArtifactConfig config = GetArtifactConfig(artInfo.GetId());
            foreach (KnapsackArt art in config.GetKnapsackAir())
            {
                attributeInfo.Init(art, config.GetId());
            }
            if (artifactInfoCache_.ContainsKey(artInfo.GetId()) && artifactInfoCache_ != null)
            {
                if (artInfo.GetLevel() > ArtifactUtility.BEGIN_ARTIFACT_LEVEL)
                {
                    // Levels below the current one contribute every ball row, while the current
                    // level contributes only balls with nonzero experience. At level 3 that means
                    // all seven rows of levels 1 and 2 plus the filled balls of level 3. A missing
                    // row throws KeyNotFoundException.
                    for (int i = ArtifactUtility.BEGIN_ARTIFACT_LEVEL; i < artInfo.GetLevel() + 1; i++)
                    {
                        for (int j = ArtifactUtility.BEGIN_ARTIFACT_BALLID; j < 8; j++)
                        {
                            ArtifactLevelConfig levelConfig = artifactLevel_[ArtifactUtility.GetHashId(artInfo.GetId(), i, j)];
                            if ((i == artInfo.GetLevel() && artInfo.GetExpByBallId(j, i) == 0))
                            {
                                continue;
                            }
                            attributeInfo.Load(levelConfig);
                        }
                    }
                }

                // At level 1 only filled balls add their rows; SetId is called for each empty ball
                // instead.
                if (artInfo.GetLevel() == ArtifactUtility.BEGIN_ARTIFACT_LEVEL)
                {
                    for (int i = ArtifactUtility.BEGIN_ARTIFACT_BALLID; i < 8; i++)
                    {
                        ArtifactLevelConfig levelConfig = artifactLevel_[ArtifactUtility.GetHashId(artInfo.GetId(), artInfo.GetLevel(), i)];
                        if (artInfo.GetExpByBallId(i, ArtifactUtility.BEGIN_ARTIFACT_LEVEL) == 0)
                        {
                            attributeInfo.SetId(artInfo.GetId());
                            continue;
                        }
                        attributeInfo.Load(levelConfig);
                    }
                }
            }
            // Stored for locked artifacts too, holding only the config part.
            attributeInfoCache_[artInfo.GetId()] = attributeInfo;
        }
    }

    /// <summary>
    /// On a cache miss this builds a config-only entry and returns it without storing it.
    /// </summary>
    public ArtifactAttributeInfo GetArtifactAttributeInfo(ArtifactInfo info)
    {
        if (!attributeInfoCache_.ContainsKey(info.GetId()))
        {
            ArtifactAttributeInfo attributeInfo = new ArtifactAttributeInfo();
            ArtifactConfig config = GetArtifactConfig(info.GetId());
            foreach (KnapsackArt art in config.GetKnapsackAir())
            {
                attributeInfo.Init(art, config.GetId());
            }
            return attributeInfo;
        }
        return attributeInfoCache_[info.GetId()];
    }

    /// <summary>
    /// Refreshes the attribute cache first, then sums the eight stats over owned artifacts only.
    /// Placeholders from GetAllArtifactInfo are skipped.
    /// </summary>
    public BattleInfo GetAddBattleInfo()
    {
        BattleInfo returnInfo = new BattleInfo();

        SetArtifactAttributeInfo();

        List<ArtifactInfo> artiactInfos = GetAllArtifactInfo();
        foreach (ArtifactInfo artifactInfo in artiactInfos)
        {
            if (artifactInfoCache_ == null)
            {
                return returnInfo;
            }
            if (!artifactInfoCache_.ContainsKey(artifactInfo.GetId()))
            {
                continue;
            }
            ArtifactAttributeInfo info = GetArtifactAttributeInfo(artifactInfo);
            if (info != null)
            {
                returnInfo.attack_ += info.GetAttack();
                returnInfo.armor_ += info.GetArmor();
                returnInfo.motion_ += info.GetMotion();
                returnInfo.hp_ += info.GetHp();
                returnInfo.critical_ += info.GetCritical();
                returnInfo.tenacity_ += info.GetTenacity();
                returnInfo.dodge_ += info.GetDodge();
                returnInfo.hit_ += info.GetHit();
            }
        }
        return returnInfo;
    }
    #endregion

    public int GetHighestLevel()
    {
        return highestLevel_;
    }

    /// <summary>
    /// Sorts ascending by a key. Artifact 1 uses its id, 1, and every other artifact uses 1 plus
    /// its config order. Artifact 1 therefore precedes any artifact with a positive order and ties
    /// with order 0. Ids above 1 need a config entry.
    /// </summary>
    public class ArtifactInfoComparer : IComparer<ArtifactInfo>
    {
        /// <summary>
        /// A negative result puts x first, so the constant named bigger means x sorts earlier.
        /// </summary>
        private const int bigger = -1;
        private const int smaller = 1;

        public ArtifactInfoComparer()
        {

        }

        public int Compare(ArtifactInfo xInfo, ArtifactInfo yInfo)
        {
            int xOrder = xInfo.GetId();
            int yOrder = yInfo.GetId();

            if (xInfo.GetId() > ArtifactUtility.ARTIFACT_BEGIN_ID)
            {
                ArtifactConfig xConfig = ArtifactManager.GetInstance().GetArtifactConfig(xInfo.GetId());

                xOrder = 1 + xConfig.GetOrder();
            }
            if (yInfo.GetId() > ArtifactUtility.ARTIFACT_BEGIN_ID)
            {
                ArtifactConfig yConfig = ArtifactManager.GetInstance().GetArtifactConfig(yInfo.GetId());

                yOrder = 1 + yConfig.GetOrder();
            }
            if (xOrder < yOrder)
                return bigger;
            else if (xOrder == yOrder)
                return 0;
            else
                return smaller;
        }
    }
}
