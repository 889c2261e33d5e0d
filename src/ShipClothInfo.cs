/*
 * Cloth-ship config entry that adds a bought flag to RequireConfig and a sort order based on it.
 */
using UnityEngine;

/// <summary>
/// 船时装信息
/// </summary>
public class ShipClothInfo : RequireConfig
{
    private bool isBought_ = false;

    public void Bought()
    {
        isBought_ = true;
    }

    public bool IsBought()
    {
        return isBought_;
    }

    public override int GetId()
    {
        return id_;
    }

    public override MoneyType GetCurrencyType()
    {
        return moneyType_;
    }

    public override int GetCurrencyCount()
    {
        return moneyCount_;
    }

    public override int GetLimitLevel()
    {
        return limitLevel_;
    }

    public override int GetVipLevel()
    {
        return vipLevel_;
    }

    public override int GetOrder()
    {
        return order_;
    }

    public override int GetCostMoney()
    {
        return costMoney_;
    }

    /// <summary>
    /// Scores each side as order plus 100 when bought and sorts ascending by score, so with orders
    /// below 100 unbought cloths come first: this bought with order 3 scores 103 against an
    /// unbought order 5 scoring 5, giving 1.
    /// </summary>
    public override int CompareTo(object other)
    {
        ShipClothInfo rhs = (ShipClothInfo)other;
        int leftValue = rhs.IsBought() ? 100: 0;
        leftValue += rhs.GetOrder();
        int rightValue = isBought_ ? 100 : 0;
        rightValue += order_;

        if (rightValue < leftValue)
        {
            return -1;
        }
        else if (rightValue == leftValue)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
}
