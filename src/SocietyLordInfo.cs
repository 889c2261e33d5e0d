/*
 * Holds one society lord's data read from JSON on top of AbilityInfo, reporting nobility as its
 * star value and sorting by the order field.
 */
using System;
using MiniJson;
public class SocietyLordInfo : AbilityInfo,IComparable
{
	protected int societyFame_;
	protected int order_;
	protected string userId_;
    protected int nobility_;

	public SocietyLordInfo()
	{
	}
	
	public override void Init(JsonValue json)
	{
		base.Init(json);
		userId_ = json.Get ("gpId").GetString ();
        // The nobility value comes from the nobilityLevel key when the nobility key is null.
        if(json.Get("nobility").IsNull())
        {
            nobility_ = json.Get("nobilityLevel").GetInt();
        }
        else
        {
            nobility_ = json.Get ("nobility").GetInt ();
        }
		level_ = json.Get ("level").GetInt ();
		order_ = json.Get ("order").GetInt ();
		societyFame_ = json.Get ("fame").GetInt ();
        vip_ = json.Get ("vipLevel").GetInt ();
	}

	public override string GetUserId()
	{
		return userId_;
	}

	public void SetUserId(string id)
	{
		userId_ = id;
	}

	public void SetName(string name)
	{
		name_ = name;
	}

	public int GetSocietyFame()
	{
		return societyFame_;
	}

	public int GetOrder ()
	{
		return order_;
	}

	public void SetOrder(int order)
	{
		order_ = order;
	}

    public int GetNobility ()
    {
        return nobility_;
    }

    override public int GetStar ()
    {
        return nobility_;
    }

	/// <summary>
	/// Ascending by order. Equal orders return 0.
	/// Non-lord objects compare as equal.
	/// </summary>
	public int CompareTo(object other)
	{
		if (other is SocietyLordInfo == false)
		{
			return 0;
		}

		SocietyLordInfo otherLord = (SocietyLordInfo)other;
		
		if (otherLord.GetOrder ()> order_)
		{
			return -1;
		}
		
		// Reached when the other order is not greater, e.g. other 2 against own 3 gives 1, and
		// equal orders give 0.
		return otherLord.GetOrder () < order_ ? 1 : 0;
	}
}
