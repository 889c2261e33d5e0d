/*
 * Holds one VIP perk row read from JSON: its id, level, a numeric type code, an amount and extra
 * data. Init must run before any getter is used. The Is methods compare the raw type code with the
 * private VipType values, and ToKnapsackItem turns reward rows into inventory items. The amount in
 * value_ serves both as the item count and as the value filled into the localized name.
 */
using UnityEngine;
using MiniJson;

public class VipItemConfig
{
    /// <summary>
    /// Codes 0 to 10 describe limits and switches. The reward codes start at 100001 and pass the
    /// type check in ToKnapsackItem.
    /// </summary>
    private enum VipType
    {
        None,
        BuildingCount, //建筑解锁限制
        BarRefreshCount,            //酒馆刷新限制
        SkillResetCount,        //技能重置
        BuyEngCount,        //体力购买次数
        MoneyToCoinCount,       //钻石商店购买
        CollectAllCoinOnce,     //一键征收
        SkillSlot,              //技能槽           
        PrisonCapacity,         //监牢容量
        VipDailyMoney,          //VIP每日礼包
        VipSailorTokenSwitch,   //VIP船员徽章一键喂养开关
        RewardRepute = 100001,   //奖励声望
        RewardCoin = 100002,     //奖励金币
        RewardSmallBook = 100003,//奖励小粉笔
        RewardMediumBook = 100004,//奖励中粉笔
        RewardLargeBook = 100005,//奖励大粉笔
        RewardSailorToken = 100006,//奖励船员徽章
    }

    private int id_;
	private string name_;
	private int level_;
	private int type_;
	private int value_;
	private string ext_;
    private bool isDisplay_;
    private bool isDayGiftDisplay_;
    private VipType dayGiftType_;

    public VipItemConfig()
	{

	}

	public void Init(MiniJson.JsonValue jsonData)
	{
        id_ = jsonData.Get("itemId").GetInt();
		name_ = jsonData.Get("name").GetString();
		level_ = jsonData.Get("level").GetInt();
		type_ = jsonData.Get("type").GetInt();
        value_ = jsonData.Get("value").GetInt();
        ext_ = jsonData.Get("ext1").GetString();
        // Flags are stored as integers, so any positive value means true and zero or a negative
        // value means false.
        isDisplay_ = jsonData.Get("isDisplay").GetInt() > 0;
        isDayGiftDisplay_ = jsonData.Get("isDayGiftDisplay").GetInt() > 0;
        // The cast does not check the code, so a number outside VipType is kept as it is.
        dayGiftType_ = (VipType)jsonData.Get("dayGiftType").GetInt(); 
	}
    public int GetID()
    {
        return id_;
    }
	public string GetLocalName()
    {
        // The localized name is a format string with value_ in {0}, so "Refresh {0} times" with a
        // value of 5 reads "Refresh 5 times".
        return string.Format(LanguageManager.GetInstance().GetText(name_), value_);
	}
	public int GetLevel()
	{
		return level_;
	}
	public bool IsBuyEngCount()
	{
		return (int)VipType.BuyEngCount == type_;
	}
	public bool IsMoneyToCoinCount()
	{
		return (int)VipType.MoneyToCoinCount == type_;
	}
	public bool IsBarRefreshCount()
	{
		return (int)VipType.BarRefreshCount == type_;
	}
	public bool IsSkillResetCount()
	{
		return (int)VipType.SkillResetCount == type_;
	}
    public bool IsDisplay()
	{
        return isDisplay_;
	}
    public bool IsDayGiftDisplay()
    {
        return isDayGiftDisplay_ ;
    }
    public KnapsackItem ToKnapsackItem()
    {
        KnapsackItem item = null;
        // Type codes below 100 are limits rather than rewards, so null is returned and callers
        // must check for it. Larger codes are cast straight to KnapsackType, with value_ as the
        // count and ext_ passed to SetData.
        if (type_ < 100)
        {
            return item;
        }
        item = KnapsackItem.Create ((KnapsackType)type_, GetNum());
        item.SetData(ext_);
        return item;
    }
    //奖励声望
    public bool IsRewardRepute()
    {
        return (int)VipType.RewardRepute == type_;
    }
    //奖励金币
    public bool IsRewardCoin()
    {
        return (int)VipType.RewardCoin == type_;
    }

    public bool IsRewardSmallBook()
    {
        return (int)VipType.RewardSmallBook == type_;
    }

    public bool IsRewardLargeBook()
    {
        return (int)VipType.RewardLargeBook == type_;
    }

    public bool IsSailorToken()
    {
        return (int)VipType.RewardSailorToken == type_;
    }

    public int GetNum()
    {
        return value_;
    }
    public string GetExt()
    {
        return ext_;
    }
};
