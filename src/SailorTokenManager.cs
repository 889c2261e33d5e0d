/*
 * Holds sailor configuration and the player's sailor-token counts, and derives sailor bonus values
 * from them. Awake registers the instance, and Init (usually through InitConfig, which also times
 * it) loads the sailor and partner JSON into lookup tables. Load, Add and Cost change token counts
 * from knapsack items. Each change reruns InitTokenInfo, which joins the token with its sailor
 * config and the current ship to set its description and start or finish state. The bonus getters
 * rebuild their arrays from the current ship on every call, so results reflect the ship at call
 * time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SailorTokenManager : MonoBehaviour {
    private static string CONFIG_FILE = "GameConfigSailor";
    private static string PARTNER_CONFIG_FILE = "GameConfigPartner";
    private static string CONFIG_JSON_ROOT = "root";
    private static SailorTokenManager instance_ = null;
    /// <summary>
    /// The three tables share the same SailorInfo objects; Dictionary.Add in Init throws
    /// ArgumentException if the config repeats an id, icon or skill id.
    /// </summary>
    private Dictionary<long, SailorInfo> sailorData_ = new Dictionary<long, SailorInfo>();
    private Dictionary<int, SailorInfo> iconSailorData_ = new Dictionary<int, SailorInfo>();
    private Dictionary<int, SailorInfo> skillSailorData_ = new Dictionary<int, SailorInfo>();
    private Dictionary<long, SailorTokenInfo> tokenData_ = new Dictionary<long, SailorTokenInfo>();

    /// <summary>
    /// Slots are indexed by military type. The getters' name tables map only "." to slot 0 and
    /// "attack" to "hit" onto slots 1 to 8, so slot 9 is never returned by name.
    /// </summary>
    private float[] addRoteArray = new float[10];
    private int[] addPropArray = new int[10];
    /// <summary>
    /// Maps a member sailor id to its partner group; a sailor listed in several groups keeps the
    /// last group loaded.
    /// </summary>
    private Dictionary<long, SailorPatnerConfig> sailorIdToPartnerMap_ = new Dictionary<long, SailorPatnerConfig>();
    private List<SailorPatnerConfig> sailorPartnerList_ = new List<SailorPatnerConfig>();

    public void Awake() {
        // A second instance only logs; it still replaces instance_.
        if (instance_) {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static SailorTokenManager GetInstance() {
        return instance_;
    }

    public void InitConfig() {
        // Elapsed time is measured in ticks around Init and logged only in DEVELOP_MODE.
        DateTime t1 = new DateTime(DateTime.Now.Ticks);
        Init();
        DateTime t2 = new DateTime(DateTime.Now.Ticks);
        TimeSpan tSpan = t2.Subtract(t1).Duration();
        string times = tSpan.TotalSeconds.ToString();
        if (SystemConstant.DEVELOP_MODE) {
            BJDebug.Log(GetType().Name + " : " + times);
        }
    }

    /// <summary>
    /// Token counts and bonus arrays are left as they are; only the config tables are emptied, so a
    /// later Init can refill them without duplicate-key errors.
    /// </summary>
    public void Clear() {
        sailorData_.Clear();
        iconSailorData_.Clear();
        skillSailorData_.Clear();
        sailorIdToPartnerMap_.Clear();
        sailorPartnerList_.Clear();
    }

    public void Init() {
        MiniJson.JsonValue config = HTUtility.LoadJsonConfig(CONFIG_FILE);
        MiniJson.JsonValue data = config.Get(CONFIG_JSON_ROOT);
        for (int i = 0; i < data.GetLength(); ++i) {
            SailorInfo info = new SailorInfo();
            info.InitWithReward(data.Get(i));
            sailorData_.Add(info.GetID(),info);
            iconSailorData_.Add(info.GetIcon(),info);
            skillSailorData_.Add(info.GetSkillId(),info);
        }

        config = HTUtility.LoadJsonConfig(PARTNER_CONFIG_FILE);
        data = config.Get(CONFIG_JSON_ROOT);
        for (int i = 0; i < data.GetLength(); ++i) {
            SailorPatnerConfig patterConfig = new SailorPatnerConfig();
            patterConfig.Init(data.Get(i));
            sailorPartnerList_.Add(patterConfig);

            foreach (int patnerId in patterConfig.members_) {
                // The indexer overwrites rather than throws, unlike the Add calls in the sailor
                // loop above.
                sailorIdToPartnerMap_[patnerId] = patterConfig;
            }

        }
     }

    /// <summary>
    /// A linear scan over the values; it gives the same count as GetToken would but returns 0 when
    /// the id is absent.
    /// </summary>
    public int GetTokenNumById(long id) {
        foreach (SailorTokenInfo info in tokenData_.Values) {
            if (info.GetID() == id) {
                return info.GetNum();
            }
        }
        return 0;
    }

    public void Load(MiniJson.JsonValue jsonData) {
        // A null or empty payload returns early, so existing counts are kept rather than zeroed.
        if (jsonData.IsNull() || jsonData.GetLength() <= 0) {
            return;
        }

        // 先清空一下
        foreach (SailorTokenInfo info in tokenData_.Values) {
            // Entries are zeroed, not removed, so tokens missing from the payload stay in
            // tokenData_ with count 0 and are skipped by the count-filtered getters.
            if (info != null) {
                info.SetNum(0);
            }
        }

        // Each entry goes through Add, which ignores items that are not sailor tokens.
        for (int i = 0; i < jsonData.GetLength(); ++i) {
            KnapsackItem item = new KnapsackItem();
            item.Init(jsonData.Get(i));
            Add(item);
        }
    }

    /// <summary>
    /// Recomputes the derived fields of every token without touching counts, so descriptions and
    /// states follow the current ship.
    /// </summary>
    public void ReLoad() {
        foreach (SailorTokenInfo info in tokenData_.Values) {
            if (info != null) {
                InitTokenInfo(info);
            }
        }
    }

    /// <summary>
    /// An existing token gets the item's count added and is re-derived; a new one is created
    /// holding exactly that count.
    /// </summary>
    public void Add(KnapsackItem k){
        KnapsackItemHelper item = KnapsackItemHelper.Create(k);
        if (!item.IsSailorToken()) {
            return;
        }
        SailorInfo sailor = item.GetSailor();
        SailorTokenInfo tokenInfo = GetToken(sailor.GetID());
        int num = k.GetNum();
        if (tokenInfo != null) {
            tokenInfo.AddNum(num);
            InitTokenInfo(tokenInfo);
        } else {
            tokenData_[sailor.GetID()] = CreateTokenInfo(sailor.GetID(), num);
        }
    }

    /// <summary>
    /// Mirrors Add with a decrement; when no token exists yet, one is created holding the item's
    /// count as given.
    /// </summary>
    public void Cost(KnapsackItem k) {
        KnapsackItemHelper item = KnapsackItemHelper.Create(k);
        if (!item.IsSailorToken()) {
            return;
        }
        SailorInfo sailor = item.GetSailor();
        SailorTokenInfo tokenInfo = GetToken(sailor.GetID());
        int num = k.GetNum();
        if (tokenInfo != null) {
            tokenInfo.DecNum(num);
            InitTokenInfo(tokenInfo);
        } else {
            tokenData_[sailor.GetID()] = CreateTokenInfo(sailor.GetID(), num);
        }
    }

    /// <summary>
    /// Keeps tokens of the given star with a positive count, largest count first, e.g. counts 2, 5,
    /// 3 come out as 5, 3, 2. List.Sort is unstable, so equal counts have no fixed order.
    /// </summary>
    public List<SailorTokenInfo> GetTokensByStar(int star) {
        List<SailorTokenInfo> invitateList = new List<SailorTokenInfo>();
        foreach (SailorTokenInfo item in tokenData_.Values) {
            if (item.GetStar() == star && item.GetNum() > 0) {
                invitateList.Add(item);
            }
        }
        invitateList.Sort(delegate(SailorTokenInfo a, SailorTokenInfo b) {
            if (a.GetNum() < b.GetNum()) {
                return 1;
            } else if (a.GetNum() == b.GetNum()) {
                return 0;
            } else {
                return -1;
            }
        });

        return invitateList;
    }

    /// <summary>
    /// Returns null when the id has no token.
    /// </summary>
    public SailorTokenInfo GetToken(long id)
    {
        SailorTokenInfo obj;
        tokenData_.TryGetValue(id, out obj);
        return obj;
    }

    /// <summary>
    /// Sorts by configured star, highest first. GetSailor never returns null, so a token without a
    /// config sorts as star 1.
    /// </summary>
    public List<SailorTokenInfo> GetTokens()
    {
        List<SailorTokenInfo> invitateList = new List<SailorTokenInfo>();
        foreach (SailorTokenInfo item in tokenData_.Values) {
            if (item.GetNum() > 0) {
                invitateList.Add(item);
            }
        }

        invitateList.Sort(delegate(SailorTokenInfo a, SailorTokenInfo b) {
            SailorInfo info1 = GetSailor(a.GetID());
            SailorInfo info2 = GetSailor(b.GetID());
            if (info1.GetStar() < info2.GetStar()) {
                return 1;
            } else if (info1.GetStar() == info2.GetStar()) {
                return 0;
            } else {
                return -1;
            }
        });

        return invitateList;
       }

    /// <summary>
    /// On a miss it returns a fresh placeholder that keeps the id and has star 1 and icon 1;
    /// nothing is stored, so each miss builds a new object.
    /// </summary>
    public SailorInfo GetSailor(long key) {
        SailorInfo obj;
        sailorData_.TryGetValue(key, out obj);
        if (obj == null) {
            obj = new SailorInfo();
            obj.SetID(key);
            obj.SetName("Undefind");
            obj.SetStar(1);
            obj.SetIcon(1);
        }
        return obj;
    }

    /// <summary>
    /// Unlike GetSailor and GetSailorByIcon, a miss logs and returns null.
    /// </summary>
    public SailorInfo GetSailorBySkill(int skillId) {

        SailorInfo obj = null;
        skillSailorData_.TryGetValue(skillId, out obj);
        if (obj == null) {
            BJDebug.Log("null");
            return null;
        }
        return obj;
    }

    /// <summary>
    /// The miss placeholder here has id 0, since the icon gives no id.
    /// </summary>
    public SailorInfo GetSailorByIcon(int icon) {
        SailorInfo obj = null;
        iconSailorData_.TryGetValue(icon,out obj);
        if (obj == null) {
            obj = new SailorInfo();
            obj.SetID(0);
            obj.SetName("Undefind");
            obj.SetStar(1);
            obj.SetIcon(1);
        }
        return obj;
    }

    /// <summary>
    /// Returns the live table, so callers' changes affect every lookup here.
    /// </summary>
    public Dictionary<long,SailorInfo> GetRewardSailors() {
        return sailorData_;
    }

    public SailorInfo GetSailorByID(long key) {
        SailorInfo obj = null;
        sailorData_.TryGetValue(key, out obj);
        return obj;
    }

    /// <summary>
    /// Falls back to a localised notice when no chapter contains the story.
    /// </summary>
    public string GetChapterName(int storyId) {
        string str;
        Chapter c = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
        if (c != null) {
            str = c.GetLocalName();
        } else {
            str = LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
        }
        return str;
    }

    public SailorTokenInfo CreateTokenInfo(long id, int num) {
        SailorTokenInfo tokenInfo = new SailorTokenInfo();
        tokenInfo.SetID(id);
        tokenInfo.SetNum(num);
        InitTokenInfo(tokenInfo);
        return tokenInfo;
    }

    /// <summary>
    /// Needs PlayerInfo and a current ship. An owned sailor always gives the finish state.
    /// Otherwise the state is finish once the count reaches the train count, e.g. train count 10
    /// with 7 tokens gives start, and 10 tokens gives finish.
    /// </summary>
    public void InitTokenInfo(SailorTokenInfo tokenInfo)
    {
        SailorInfo sailor = GetSailor(tokenInfo.GetID());
        tokenInfo.SetSailor(sailor);
        tokenInfo.SetExtraInfo(GetChapterName(sailor.GetStoryId()));

        bool hasSailor = PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(sailor.GetID());
        tokenInfo.SetHasSailor(hasSailor);
        if(hasSailor) {
            tokenInfo.SetDesc(LanguageManager.GetInstance().GetText("dialog_token_repute_notify"));
            tokenInfo.SetFinishState();
        } else {
            tokenInfo.SetDesc(string.Format(LanguageManager.GetInstance().GetText("dialog_token_sailor_notify"),sailor.GetTrainCount()));
            if (tokenInfo.GetNum() >= sailor.GetTrainCount()) {
                tokenInfo.SetFinishState();
            } else {
                tokenInfo.SetStartState();
            }
        }
    }
	
	/// <summary>
	/// Counts configured sailors present on the current ship; ship sailors without a config entry
	/// are not counted.
	/// </summary>
	public int GetCollectSailorCount(){
		int count = 0;
		foreach ( KeyValuePair<long,SailorInfo> kvp in sailorData_ ){
			if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(kvp.Value.GetID())) {
				count ++;
			}
		}
		
		return count;	
	}
	
	public int GetSailorCount(){
		return sailorData_.Count; 
	}
	
	//通过技能Id查询船员信息
	public SailorInfo GetSailorInfoBySkillId(int skillID){
		SailorInfo info = null;
		foreach ( KeyValuePair<long,SailorInfo> kvp in sailorData_ ){
			if(kvp.Value.GetSkillId() == skillID){
				info = kvp.Value;
				break;
			}
		}
		return info;	
	}
	

	//计算 船员特技加成 百分比
	public string GetSailorIllAddRatePer(string propertyName){
		//将加球转化为 0-100的形式
		float finalAddRatio  = GetSailorIllAddRate(propertyName);
		// Turns the rate into percent text, e.g. 150 becomes 150 * 100 / 1000 = 15 and then "15%".
		return  (finalAddRatio*100 / 1000f) * 1f +"%";
	}
	
	//计算 船员特技加成
	public float GetSailorIllAddRate(string propertyName){
		// A name's position is its slot: "attack" is 1 and "hit" is 8, while "." takes slot 0. An
		// unknown name returns 0.
		string[] propertyArray = {".", 
                                  "attack",
                                  "armor",
                                  "hp",
                                  "motion",
                                  "crit",
                                  "tenacity",
                                  "dodge",
                                  "hit"};
		//清空所有加成
		DisposeAddRate ();
		int index = 0;
		foreach (string proper in propertyArray){
			if (proper == propertyName){
				return addRoteArray [index];
			}
			++index;
		}
		return 0;
	}

    /// <summary>
    /// Rebuilds from zero. Each configured sailor on the ship at five stars (the ship's copy is
    /// checked) adds its all-rate to its military-type slot. Each partner group fully on the ship
    /// adds its rate. A type of 10 or more would throw IndexOutOfRangeException.
    /// </summary>
    public void DisposeAddRate(){
        for(int i =0 ;i<addRoteArray.Length;i++){
             addRoteArray[i] = 0 ;
        }
        
        foreach ( KeyValuePair<long,SailorInfo> kvp in sailorData_ ){
             SailorInfo sailor = GetSailorByID(kvp.Value.GetID());
             if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(kvp.Value.GetID()) && PlayerInfo.GetInstance().GetCurShip().GetSailor(kvp.Value.GetID()).GetStar() == 5 ) { 
                 addRoteArray[sailor.GetMilitaryType()] += kvp.Value.GetAddAllRate();
             }
        }

        foreach (SailorPatnerConfig patnerConfig in sailorPartnerList_) {
            if (CheckPatnerMatch(patnerConfig)) {
                addRoteArray[patnerConfig.GetMilitaryType()] += patnerConfig.addRate_;
            }
        }
    }
	
	//计算 船员 培育 加成
	public int GetSailorTrainAddProp(string propertyName){
		// Same name-to-slot table as GetSailorIllAddRate, so both arrays share slot meanings.
		string[] propertyArray = {".", 
                                  "attack",
                                  "armor",
                                  "hp",
                                  "motion",
                                  "crit",
                                  "tenacity",
                                  "dodge",
                                  "hit"} ;
		 TrainAddProp();
		int index = 0;
		foreach (string proper in propertyArray){
			if (proper == propertyName){
				return addPropArray [index];
			}
			++index;
		}
		
		return 0;
	}

    /// <summary>
    /// Only sailors on the ship with a nonzero work cabin count. Each adds base plus extra times
    /// train count to two slots, e.g. base 20, extra 5 and train count 3 give 35.
    /// </summary>
    private void TrainAddProp(){
        for(int i =0 ;i<addPropArray.Length;i++){
             addPropArray[i] = 0 ;
        }
        
        foreach ( KeyValuePair<long,SailorInfo> kvp in sailorData_ ){
             SailorInfo sailorPro = GetSailorByID(kvp.Value.GetID());
             // Fetched before the ownership check but read only after it passes.
             SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(kvp.Value.GetID());
             if ((PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(kvp.Value.GetID())) && (sailor.GetWorkCabinId() != 0)) {
                SailorTrainInfo t = SailorManager.GetInstance().GetSailorTrainInfo(sailor.GetID(),sailor.GetStar());
                int milityIdValue1 = t.GetMilitaryValue1() + t.GetMilitaryExtra1() * sailor.GetTrainCount();
                int milityIdValue2 = t.GetMilitaryValue2() + t.GetMilitaryExtra2() * sailor.GetTrainCount();
                addPropArray[sailorPro.GetMilitaryType1()] += milityIdValue1;
                addPropArray[sailorPro.GetMilitaryType2()] += milityIdValue2;
             }
        }
    }
	
	//船员属性除了百分比剩下的属性
	public BattleInfo GetAddBattleInfo() {
		BattleInfo battleAddPro = new BattleInfo();		
		battleAddPro.attack_ += GetSailorTrainAddProp("attack");
        battleAddPro.armor_ += GetSailorTrainAddProp("armor");
        battleAddPro.hp_ += GetSailorTrainAddProp("hp");
        battleAddPro.motion_ += GetSailorTrainAddProp("motion");
        battleAddPro.critical_ += GetSailorTrainAddProp("crit");
        battleAddPro.tenacity_ +=  GetSailorTrainAddProp("tenacity");
        battleAddPro.dodge_ +=  GetSailorTrainAddProp("dodge");
        battleAddPro.hit_ +=  GetSailorTrainAddProp("hit");
		return battleAddPro;
	}

    /// <summary>
    /// Always returns 1000, whatever the state.
    /// </summary>
    public int CalSailorAddRate() {
        int p = 1000;
        return p;
    }

    public SailorPatnerConfig GetPartnerConfig(long Id) {
        // The indexer throws KeyNotFoundException for an id in no partner group; unlike the other
        // getters there is no fallback.
        return sailorIdToPartnerMap_[Id];
    }

    /// <summary>
    /// Matches only if every member is on the current ship; a group with no members counts as
    /// matched.
    /// </summary>
    public bool CheckPatnerMatch(SailorPatnerConfig partnerConfig) {
        for (int i = 0; i < partnerConfig.members_.Count; i++) {
            if (!PlayerInfo.GetInstance().GetCurShip().IsSailorIdIn(GetSailorByID(partnerConfig.members_[i]).GetID())) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums all token counts; zeroed entries add nothing.
    /// </summary>
    public int GetNum() {
        int num = 0;
        foreach (SailorTokenInfo item in tokenData_.Values) {
            if (item != null) {
                num += item.GetNum();
            }
        }
        return num;
    }
}
