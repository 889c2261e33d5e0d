using System.Collections.Generic;
using MiniJson;

/// <summary>
/// One row of GameConfigCarbin: a cabin's values at one level (prices, build time, business profit,
/// coin capacity and up to two military bonuses). type_ groups the rows of one military cabin kind.
/// Rows of GameConfigCarbinBuilding use the same class for a cabin type's default build price.
/// </summary>
public class CabinValueConfig
{
	public int id_;
	public int type_;
	public int level_;
	public int buildTime_;
	public int costCoin_;
	public int costMoney_;
	public int rebuildCostMoney_;
	public int coinCapacity_;
	public int bussinessProfitsAmount_;

	private int[] militaryTypes_ = new int[2];
	private int[] militaryValues_ = new int[2];
	private List<BattlePropInfo> bonus_;

	public void Init(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		type_ = json.Get("type").GetInt();
		level_ = json.Get("level").GetInt();
		buildTime_ = json.Get("buildTime").GetInt();
		costCoin_ = json.Get("costCoin").GetInt();
		costMoney_ = json.Get("costMoney").GetInt();
		rebuildCostMoney_ = json.Get("rebuildCostMoney").GetInt();
		coinCapacity_ = json.Get("coinCapacity").GetInt();
		bussinessProfitsAmount_ = json.Get("bussinessProfitsAmount").GetInt();
		for (int i = 0; i < 2; i++)
		{
			militaryTypes_[i] = json.Get("militaryType" + (i + 1)).GetInt();
			militaryValues_[i] = json.Get("militaryValue" + (i + 1)).GetInt();
		}
	}

	/// <summary>
	/// Military types index GlobalConfig.BattleProps, where 0 is empty, so a type of 0 adds no
	/// bonus. The list is built on first use, once the language table is up.
	/// </summary>
	public List<BattlePropInfo> GetBonus()
	{
		if (bonus_ == null)
		{
			bonus_ = new List<BattlePropInfo>();
			for (int i = 0; i < 2; i++)
			{
				if (militaryTypes_[i] <= 0)
				{
					continue;
				}
				BattlePropInfo info = new BattlePropInfo();
				info.Init(GlobalConfig.BattleProps[militaryTypes_[i]], militaryValues_[i]);
				bonus_.Add(info);
			}
		}
		return bonus_;
	}
}
