/// <summary> 商城列表类型 </summary>
public enum ShopGoodsType
{
    /// <summary>
    /// Regular kinds sit below 1000 and sale kinds start at 1001, so the two ranges stay apart.
    /// </summary>
    Common = 0, // 普通道具
    FirstPay = 1, // 首冲奖励
    MonthCard = 2, // 月卡
    Promotion = 1001, // 促销
    Discount = 1002 // 折扣
}
