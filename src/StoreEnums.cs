/// <summary>
/// Item purchase states, with notBuy and unBought equal to buy, plus a three-step State.
/// </summary>
public enum StoreItemBuyState
{
    buy,//可购买
    bought,//已购买
    boughtByOthers,//被其他人抢先购买
    notBuy = buy,
    unBought = buy,
}

public enum State
{
    Start,
    Timing,
    Refresh,
}
