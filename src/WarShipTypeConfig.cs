/*
 * Holds one warship type's requirement row read from JSON: id, display order, currency type and
 * amount, level limit and VIP level. Instances can be sorted by their order field through
 * IComparable.
 */
using UnityEngine;

public class WarShipTypeConfig : System.IComparable{
	
	private int id_;
	private int currencyType_;
	private int currencyCount_;
	private int limitLevel_;
	private int vipLevel_;
	private int order_;

	public WarShipTypeConfig() {
	}
	
	/// <summary>
	/// Reads each field from its JSON key. The "currency" key fills the currency count and "level"
	/// fills the level limit.
	/// </summary>
	public void Init(MiniJson.JsonValue requireJson)
	{
		id_ = requireJson.Get("id").GetInt();
		order_ = requireJson.Get("order").GetInt();
		currencyType_ = requireJson.Get("currencyType").GetInt();
		currencyCount_ = requireJson.Get("currency").GetInt();
		limitLevel_ = requireJson.Get("level").GetInt();
		vipLevel_ = requireJson.Get("vipLevel").GetInt();
	}

	public int GetId()
	{
		return id_;
	}

	public int GetCurrencyType()
	{
		return currencyType_;
	}

	public int GetCurrencyCount()
	{
		return currencyCount_;
	}

	public int GetLimitLevel()
	{
		return limitLevel_;
	}

	public int GetVipLevel()
	{
		return vipLevel_;
	}

	public int GetOrder()
	{
		return order_;
	}

	/// <summary>
	/// Sorts ascending by order. Orders 3 and 5 give -1, and equal orders give 0. Anything that is
	/// not a WarShipTypeConfig also compares as 0.
	/// </summary>
	public int CompareTo(object other)
	{
		if(!(other is WarShipTypeConfig))
		{
			return 0;
		}

		WarShipTypeConfig otherConfig = (WarShipTypeConfig)other;
		if(order_ < otherConfig.GetOrder())
		{
			return -1;
		}
		else if(order_ == otherConfig.GetOrder())
		{
			return 0;
		}
		return 1;
	}
}
