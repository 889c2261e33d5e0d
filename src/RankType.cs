/// <summary>
/// Numbered 1 to 12 by hand; each value is a fixed key, not an order.
/// </summary>
public enum RankType
{
    arena = 1,//竞技场
    rob = 2,//掠夺
    sailor = 3,//船员
    fame = 4,//声望
    like = 5,//获赞
    devote = 6,//贡献
    rankArena = 7,//排行
    rankPirate = 8,//排行
    rankFame = 9,//排行
    rankGood = 10,//排行
    endSea = 11,//无尽海
    pay = 12,//充值
}
