/*
 * Holds one promotion offer read from a JSON object. It stores a type, money amounts, price
 * strings, a good type and a reward parsed from the same object. The linked GoodsInfo and the
 * original price are not read from JSON. They must be set later through SetGood and
 * SetOriginalValue, and until then they stay null and 0.
 */
using UnityEngine;

public class PromotionInfo  {

    private int         promotionType_;
    private int         promotionMoney_; 
    private string      promotionIap_; 
    private int         costMoney_; 
    private int         goodType_;
    private RewardInfo  reward_;
    private GoodsInfo   good_;
    private string      costPrice_;
    private float originalPrice_;
    public PromotionInfo ()
    {

    }

    public void Init(MiniJson.JsonValue json)
    {
        promotionType_   = json.Get ("promotionType").GetInt ();
        promotionMoney_ = json.Get ("promotionMoney").GetInt ();
        goodType_       = json.Get ("goodType").GetInt ();
        costMoney_      = json.Get ("costMoney").GetInt ();
        // The "promotionPrice" key is stored as the value that GetPromotionIap returns.
        promotionIap_   = json.Get ("promotionPrice").GetString ();
        costPrice_      = json.Get ("costPrice").GetString ();
        reward_         = new RewardInfo();
        // The reward reads its own fields from the same JSON object as the promotion.
        reward_.Init (json);
    }
    public int GetPromotionType()
    {
        return promotionType_;
    }
    public int GetPromotionMoney()
    {
        return promotionMoney_;
    }
    public string GetPromotionIap()
    {
        return promotionIap_;
    }
    public string GetCostPrice()
    {
        return costPrice_;
    }
    public int GetCostMoney()
    {
        return costMoney_;
    }
    public int GetGoodType()
    {
        return goodType_;
    }
    public RewardInfo GetReward()
    {
        return reward_;
    }
    public void SetGood( GoodsInfo good)
    {
        good_ = good;
    }
    public GoodsInfo GetGood()
    {
        return good_;
    }

    public float GetOriginalPrice()
    {
        return originalPrice_;
    }
    public void SetOriginalValue(float value)
    {
        originalPrice_ = value;
    }
}
