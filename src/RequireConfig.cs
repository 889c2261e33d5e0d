/*
 * Holds one unlock requirement row read from JSON: id, display order, currency type and amount,
 * level and VIP limits, story id, version code and a separate cost. CompareTo sorts these rows
 * ascending by order_. Init and every getter are virtual so subclasses can override them.
 */
using System;
using MiniJson;

public class RequireConfig : IComparable{
    public int id_;
    public MoneyType moneyType_;
    public int moneyCount_;
    public int limitLevel_;
    public int vipLevel_;
    public int storyId_;
    public int order_;
    public int versionCode_;
    public int costMoney_;

	public virtual void Init(JsonValue requireJson)
	{
        id_ = requireJson.Get("id").GetInt();
        order_ = requireJson.Get("order").GetInt();
        // The integer is cast straight to MoneyType, so an unknown number becomes an unnamed enum
        // value.
        moneyType_ = (MoneyType) requireJson.Get("currencyType").GetInt();
        moneyCount_ = requireJson.Get("currency").GetInt();
        limitLevel_ = requireJson.Get("level").GetInt();
        vipLevel_ = requireJson.Get("vipLevel").GetInt();
        storyId_ = requireJson.Get("storyId").GetInt();
        versionCode_ = requireJson.Get("versionCode").GetInt();
        costMoney_ = requireJson.Get("costMoney").GetInt();
    }

    public virtual int CompareTo(object other)
    {
        // Any object that is not a RequireConfig compares as equal; otherwise order 2 against 5
        // gives -1, 5 against 5 gives 0 and 5 against 2 gives 1.
        if (!(other is RequireConfig))
        {
            return 0;
        }

        RequireConfig target = (RequireConfig)other;

        if (order_ < target.order_)
        {
            return -1;
        }
        if(order_ == target.order_)
        {
            return 0;
        }
        return 1;
    }

    public virtual int GetCostMoney() {
        return costMoney_;
    }

    public virtual int GetId()
    {
        return id_;
    }

    public virtual MoneyType GetCurrencyType()
    {
        return moneyType_;
    }

    public virtual int GetCurrencyCount() {
        return moneyCount_;
    }

    public virtual int GetLimitLevel()
    {
        return limitLevel_;
    }
  
    public virtual int GetVipLevel() {
        return vipLevel_;
    }

    public virtual int GetOrder()
    {
        return order_;
    }

    public virtual int GetVersionCode()
    {
        return versionCode_;
    }
}
