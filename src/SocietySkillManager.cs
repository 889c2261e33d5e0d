/*
 * Singleton store for society skills, set up in Awake. InitConfig loads the buff configs from a
 * JSON config, keyed by ID. InitNetJson then keeps only the server buffs whose id matches a loaded
 * config, so the configs must be loaded first. After each server load the per-property bonus
 * totals are recomputed and Event_RequestSuccess fires on the shared GUIEvent. A failed request
 * records its status code and fires Event_RequestFail. GetInstance returns null until Awake has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// 协会技能数据类
/// </summary>
public class SocietySkillManager : MonoBehaviour {

	protected static SocietySkillManager instance_;
	protected GUIEvent event_;

	private int maxLv_;
	private int maxStep_;

	protected Dictionary<int, SocietySkillBuffConfig> buffData_ = new Dictionary<int, SocietySkillBuffConfig> ();
	protected List<SocietySkillInfo> infoList_ = new List<SocietySkillInfo> ();
	protected int reqFailedSc_;
	
	/// <summary>
	/// 每个属性的加成比
	/// 1 攻击 2 防御 3 血量 4 走速 5 暴击 6 韧性 7 闪避 8 命中
	/// </summary>
	private float[] addRoteArray = new float[10];

	public static string Event_RequestSuccess = "Event_RequestSuccess";
	public static string Event_RequestFail = "Event_RequestFail";

	private static string BUFF_CONFIG_PATH = "GameConfigBattleBuff";

	public static SocietySkillManager GetInstance()
	{
		return instance_;
	}
	
	void Awake()
	{
		instance_ = this;
		event_ = new GUIEvent ();
		event_.SetGameObject (gameObject);
	}

	public void Start() {
		
	}

	public void InitConfig ()
	{
		JsonValue jobject = HTUtility.LoadJsonConfig(BUFF_CONFIG_PATH);
		JsonValue theArray = jobject.Get("root");

		for (int i = 0; i < theArray.GetLength(); i++) 
		{
			JsonValue subObject = theArray.Get(i);
			SocietySkillBuffConfig info = new SocietySkillBuffConfig();
			info.InitJson(subObject);
			// A later entry with the same ID replaces an earlier one.
			buffData_[info.ID] = info;
		}
	}

	public void ClearInfo() {
		infoList_.Clear ();
	}

	/// <summary>
	/// 获取加成比
	/// </summary>
	/// <returns>The skill add rate.</returns>
	/// <param name="propertyName">Property name.</param>
	public float GetSkillAddRate(string propertyName) {
		// Each name's position is the property Type used as an index into addRoteArray; index 0 is
		// a placeholder. For example, "hp" returns addRoteArray[3], and an unknown name returns 0.
		string[] names = {".","attack", "armor", "hp", "motion", "crit", "tenacity", "dodge", "hit"};
		// The totals are recomputed on every call, so expiries since the last call are already
		// excluded.
		DisposeAddRate ();
		int index = 0;
		foreach (string name in names) {
			if(name == propertyName)
				return addRoteArray[index];
			
			index ++;
		}

		return 0.0f;
	}

	public string GetPropertyName(int type) {
		string[] names = {".", "user_attr_attack", "user_attr_armor", "user_attr_hp", "user_attr_motion", "user_attr_crit", 
			"user_attr_tenacity", "user_attr_dodge", "user_attr_hit"};

		// type indexes the array directly, so it must be 0 to 8 or the lookup throws.
		return LanguageManager.GetInstance ().GetText (names [type]);
	}

	/// <summary>
	/// 获取技能名称通过id
	/// </summary>
	/// <returns>The skill name by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public string GetSkillNameById(int id) {
		foreach (KeyValuePair<int, SocietySkillBuffConfig> info in buffData_) {
			if(info.Value.ID == id) {
				// This returns the localized property name of the buff, not its Name field.
				return LanguageManager.GetInstance ().GetText (info.Value.PropertyName);
			}
		}
		// A missing id still returns an empty string; the log only fires when no configs are
		// loaded at all.
		if (buffData_ == null || buffData_.Count == 0) {
			BJDebug.Log ("当前没有 SocietySkillInfo List");
		}

		return string.Empty;
	}
	
	public GUIEvent GetEvent() {
		return event_;
	}
	
	public List<SocietySkillInfo> GetInfoList()  {
		return infoList_;
	}

	public int GetReqFailedSc() {
		return reqFailedSc_;
	}

	public SocietySkillBuffConfig GetBuffConfig(int id) {
		if(buffData_.ContainsKey(id)){
			return buffData_[id];
		}
		return null;
	}
	public Dictionary<int, SocietySkillBuffConfig> GetBuffInfoList()  {
		return buffData_;
	}
	
	public void OnRequset(JsonValue json) {
		InitNetJson (json);
	}

	public void InitNetJson(JsonValue jsonValue) {
		infoList_.Clear ();
		JsonValue buffs = jsonValue.Get("buffs");
		// The kept entries follow the dictionary's order, not the reply's order, and a buff id
		// that appears twice in the reply is added twice.
		foreach (KeyValuePair<int, SocietySkillBuffConfig> info in buffData_) {
			for(int i = 0;i < buffs.GetLength();i ++) {
				if(info.Value.ID == buffs.Get(i).Get("id").GetInt()) {
					JsonValue json = buffs.Get(i);
					SocietySkillInfo item = new SocietySkillInfo();
					item.Init(json);
					infoList_.Add(item);
				}
			}
		}
		DisposeAddRate ();
		event_.TrigerEvent (Event_RequestSuccess);
	}

	public SocietySkillInfo GetInfoListById(int id) {
		SocietySkillInfo info = new SocietySkillInfo();
		foreach (SocietySkillInfo item in infoList_) {
			if(item.ID == id) {
				// There is no break, so the last match wins; a missing id yields a new object with
				// ID 0 and Duration 0, which callers treat as expired.
				info = item;
			}
		}
		return info;
	}

	public void SetInfoList(List<SocietySkillInfo> info) {
		// The old list is emptied before the passed list is adopted, so a list obtained earlier
		// from GetInfoList also becomes empty.
		infoList_.Clear ();
		infoList_ = info;
	}
	
	private void OnLoadFail(JsonValue json) {
		
		int sc = json.Get("sc").GetInt();
		if (sc != NetStatusCode.SUCCESS) {
			// A success code leaves the previous failure code in place, but the failure event
			// still fires.
			reqFailedSc_ = sc;
		}
		event_.TrigerEvent (Event_RequestFail);
	}

	/// <summary>
	/// 每次重新加载时 清除
	/// </summary>
	private void DisposeAddRate() {
		for(int i = 0;i < addRoteArray.Length;i ++) {
			addRoteArray[i] = 0;
		}
		foreach (SocietySkillInfo skillInfo in infoList_) {
			//检查在时间内
			if(skillInfo.Duration - GameManager.GetInstance().GetCurrentTime() > 0) {
				SocietySkillBuffConfig skill = GetBuffConfig(skillInfo.ID);
				// Bonuses of the same Type add up; two active attack buffs with Ratio 50 and 30
				// give addRoteArray[1] = 80. Type must stay below 10.
				addRoteArray[skill.Type] += skill.Ratio;
			}
		}
	}
}
