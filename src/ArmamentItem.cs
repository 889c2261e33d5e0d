/*
 * Holds a player's own armament state read from JSON (id, step, level) and derives part and
 * quality from the id. The matching ArmamentConfig and ArmamentLevelConfig are attached later
 * through the setters. The name, icon, next-quality key and bonus methods read those configs, so
 * the setters must run first. The key methods build lookup keys for the current and next step,
 * level and quality through ArmamentUtility.GetKey.
 */
using MiniJson;

/// <summary>
/// 用户自己的武装数据，通过武装标识来访问设定的数据
/// </summary>
public class ArmamentItem {

	private int partId_;
	private int id_;
	private int step_;
	private int level_;
	
	private ArmamentQuality quality_;

	private ArmamentConfig config_;
	private ArmamentLevelConfig levelConfig_;
	
	public void Init(JsonValue jsonData) {
		id_ = jsonData.Get("id").GetInt();
		step_ = jsonData.Get("step").GetInt();
		level_ = jsonData.Get("level").GetInt();
		
		// For example, id 23 gives part 3 and quality value 2.
		partId_ = id_ % 10;
		quality_ = (ArmamentQuality)(id_ / 10);
	}
	
	public string GetConfigKey() {
		return ArmamentUtility.GetKey(id_,step_);
	}
	
	public string GetLevelConfigKey() {
		return ArmamentUtility.GetKey(id_, step_, level_);
	}

	public string GetNextStepKey() {
		return ArmamentUtility.GetKey(id_, step_ + 1);
	}
	
	public string GetNextQualityKey() {
		// Jumps to the config's next id and restarts at step 0.
		return ArmamentUtility.GetKey(config_.GetNextId(), 0);
	}
	
	public string GetNextLevelConfigKey() {
		return ArmamentUtility.GetKey(id_, step_, level_ + 1);
	}
	
	/// <summary>
	/// 局部编号，最后一位
	/// </summary>
	public int GetPartId() {
		return partId_;
	}
	
	/// <summary>
	/// ID
	/// </summary>
	/// <returns></returns>
	public int GetID() {
		return id_;
	}
	
	/// <summary>
	/// 进阶
	/// </summary>
	/// <returns></returns>
	public int GetStep() {
		return step_;
	}
	
	/// <summary>
	/// 等级
	/// </summary>
	/// <returns></returns>
	public int GetLevel() {
		return level_;
	}
	
	/// <summary>
	/// 名字
	/// </summary>
	/// <returns></returns>
	public string GetName() {
		return config_.GetLocalName();
	}

	/// <summary>
	/// 图片id
	/// </summary>
	/// <returns></returns>
	public string GetIcon() {
		return config_.GetIcon().ToString();
	}
	
	public ArmamentQuality GetQuality() {
		return quality_;
	}

	public void SetConfig(ArmamentConfig c) {
		config_ = c;
	}

	public ArmamentConfig GetConfig() {
		return config_;
	}

	public void SetLevelConfig(ArmamentLevelConfig c) {
		levelConfig_ = c;
	}
	
	public ArmamentLevelConfig GetLevelConfig() {
		return levelConfig_;
	}

	// 获得对应的加成
	public int GetBonusValue(int type) {
		// Adds the base and additional value of every bonus entry whose type index matches, and
		// returns 0 when nothing matches. For example, entries of 10+2 and 5+0 of that type give
		// 17.
		int value = 0;
		foreach(BattlePropInfo bpi in levelConfig_.GetBonus()) {
			if(bpi.GetTypeIndex() == type) {
				value += bpi.GetValue() + bpi.GetAdditionalValue();
			}
		}
		return value;
	}
}
