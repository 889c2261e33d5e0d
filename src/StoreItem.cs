
/// <summary>
/// Holds one store slot parsed from a server JSON object. Init reads the id, price, currency type,
/// purchase state from "isBuy" and friendship-point cost, and hands the same object to a
/// KnapsackItem for the goods. GetCurrency(true) first applies FriendShopPricePromotion as a
/// percentage rounded up, then SessionManager's discount for key 1: with 80 and a price of 33,
/// 80*33/100 = 26.4 becomes 27. Buy only changes local state to bought or boughtByOthers, and IsBuy
/// counts either as bought. The list row uses that to swap its buttons and hide the discount
/// ribbon.
/// </summary>
public class StoreItem
{
    int id_;
    KnapsackItem item_;
    int currency_;
    MoneyType currencyType_;
    StoreItemBuyState buyState_;
    int friendshipPoint_;

    public StoreItem()
    {
    }

    public void Init(MiniJson.JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetInt();

        item_ = new KnapsackItem();
        item_.Init(jsonData);

        currency_ = jsonData.Get("currency").GetInt();
        currencyType_ = (MoneyType)jsonData.Get("currencyType").GetInt();
        buyState_ = (StoreItemBuyState)jsonData.Get("isBuy").GetInt();
        friendshipPoint_ = jsonData.Get("friendshipPointCost").GetInt();
    }

    public int GetID()
    {
        return id_;
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }

    public int GetNum()
    {
        return item_.GetNum();
    }

    public int GetCurrency(bool isFriend)
    {
        int price = currency_;
        if(isFriend)
            price = UnityEngine.Mathf.CeilToInt(1.0f * (GlobalConfigManager.FriendShopPricePromotion * price) /100);
        return SessionManager.GetInstance().GetDiscountResult(1, price);
    }

    public int GetCurrency() {
        return SessionManager.GetInstance().GetDiscountResult(1, currency_);
    }

    public int GetFriendshipPoint()
    {
        return friendshipPoint_;
    }

    public bool IsCoinType()
    {
        return MoneyType.Coin == currencyType_;
    }

    public bool IsDiamondType()
    {
        return MoneyType.Diamond == currencyType_;
    }

    public string GetCurrencyIcon()
    {
        return CurrencyUtility.GetIcon(currencyType_);
    }

    public MoneyType GetCurrencyType()
    {
        return currencyType_;
    }

    public StoreItemBuyState GetBuyState()
    {
        return buyState_;
    }

    public void Buy(bool isFriend = false)
    {
        if (isFriend)
        {
            buyState_ = StoreItemBuyState.boughtByOthers;
        }
        else
        {
            buyState_ = StoreItemBuyState.bought;
        }
    }

    public bool IsBuy()
    {
        return (buyState_ == StoreItemBuyState.bought || buyState_ == StoreItemBuyState.boughtByOthers);
    }
}
