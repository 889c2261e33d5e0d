/*
 * Holds one society logo purchase row, read by Init: logo id, display order, currency type, price
 * and count limit. CompareTo sorts these rows ascending by order.
 */
using System;
using MiniJson;

public class SocietyLogoConfig : IComparable
{
   	private int id_;
	private MoneyType moneyType_;
	private int moneyCount_;
	private int countLimit_;
	private int order_;
	
	public SocietyLogoConfig ()
	{
	}
	
	public void Init (JsonValue requireJson)
	{
		// For JSON null, every field stays at its default of 0.
		if (requireJson.IsNull())
		{
			return;
		}
		
		id_ = requireJson.Get ("id").GetInt ();
		order_ = requireJson.Get ("order").GetInt ();
		moneyType_ = (MoneyType)requireJson.Get ("currencyType").GetInt();
		moneyCount_ = requireJson.Get ("currency").GetInt ();
		countLimit_ = requireJson.Get("countLimit").GetInt();
    }
	
	public int GetLogoId ()
	{
		return id_;
	}

	public MoneyType GetMoneyType ()
	{
		return moneyType_;
	}
	
	public int GetMoneyCount ()
	{
		return moneyCount_;
	}
	
	public int GetCountLimit ()
	{
		return countLimit_;
	}
	
	public int GetOrder ()
	{
		return order_;
	}
	
	public int CompareTo (object other)
	{
		// Other types compare as equal; order 1 against 3 gives -1 and 3 against 3 gives 0.
		if (! (other is SocietyLogoConfig)) {
			return 0;
		}
		
		SocietyLogoConfig target = (SocietyLogoConfig)other;
		
		if (order_ < target.order_) {
			return -1;
		}
		
		if(order_ == target.order_)
		{
			return 0;
		}

		return 1;
	}
}
