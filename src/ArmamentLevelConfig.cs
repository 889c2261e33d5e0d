/*
 * Holds one armament level row read from JSON: upgrade multiplier, coin cost, and one or two
 * battle stat bonuses, identified by id, step and level. ArmamentItem sums these bonuses by type.
 */
using System.Collections.Generic;
using MiniJson;

public class ArmamentLevelConfig {
	
	private int id_;
	private int step_;
	private int level_;
	private int upgradeMul_;
	private int costCoin_;
	
	private List<BattlePropInfo> bonus_ = new List<BattlePropInfo>();
	
	public void Init(JsonValue jsonData) {
		id_ = jsonData.Get("id").GetInt();
		step_ = jsonData.Get("step").GetInt();
		level_ = jsonData.Get("level").GetInt();
		
		upgradeMul_ = jsonData.Get("upgradeMul").GetInt();
		costCoin_ = jsonData.Get("costCoin").GetInt();
		
		BattlePropInfo bpi = new BattlePropInfo();
		// The type number indexes GlobalConfig.BattleProps to get the attribute name for the
		// bonus.
		string att = GlobalConfig.BattleProps[jsonData.Get("militaryType1").GetInt()];
		bpi.Init(att, jsonData.Get("militaryValue1").GetInt());
		bonus_.Add(bpi);
		
		// A second type of 0 means the row has only one bonus, so bonus_ holds one or two entries.
		if(jsonData.Get("militaryType2").GetInt() == 0) {
			return;
		}
		
		bpi = new BattlePropInfo();
		att = GlobalConfig.BattleProps[jsonData.Get("militaryType2").GetInt()];
		bpi.Init(att, jsonData.Get("militaryValue2").GetInt());
		bonus_.Add(bpi);
	}
	
	public int GetID() {
		return id_;
	}
	
	public int GetStep() {
		return step_;
	}
	
	public int GetLevel() {
		return level_;
	}

	public int GetUpgradeMul() {
		return upgradeMul_;
	}
	
	public int GetCostCoin() {
		return costCoin_;
	}
	
	public List<BattlePropInfo> GetBonus() {
		return bonus_;
	}
	
	public string GetKey() {
		return ArmamentUtility.GetKey(id_, step_, level_);
	}
}
