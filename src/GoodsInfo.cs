/*
 * Holds one shop goods entry read from JSON, with read-only accessors and a sort order. Init fills
 * the catalogue fields from a JsonValue. The remaining days and the bought ids are not read from
 * JSON and change only through their setters. CompareTo puts month cards first and orders the rest
 * by diamond amount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiniJson;

/// <summary>
/// 商品信息
/// </summary>
public class GoodsInfo : IComparable
{
    private int id_;
    private string name_;
    private string desc_;
    private float price_;
    private int money_;
    private int moneyGift_;
    private int type_;
    private int icon_;
    private string iapId_;
    private int remainDay_;

    /// <summary>
    /// Starts as an empty list, so GetBoughtGoodIds returns a list even before SetBoughtGoodIds
    /// replaces it.
    /// </summary>
    private List<int> boughtGoodIds_ = new List<int>();

    /// <summary>
    /// Reads each key with Get and a typed getter. remainDay_ and boughtGoodIds_ are not touched,
    /// so calling Init again on the same object keeps them.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetInt(); 
        name_ = jsonData.Get("name").GetString(); 
        desc_ = jsonData.Get("desc").GetString(); 
        price_ = jsonData.Get("price").GetFloat(); 
        money_ = jsonData.Get("money").GetInt(); 
        moneyGift_ = jsonData.Get("moneyGift").GetInt(); 
        type_ = jsonData.Get("type").GetInt(); 
        icon_ = jsonData.Get("icon").GetInt(); 
        iapId_ = jsonData.Get("iapId").GetString(); 
    }

    /// <summary>
    /// 获取ID
    /// </summary>
    public int GetID()
    {
        return id_;
    }

    /// <summary>
    /// 获取物品名称
    /// </summary>
    /// <returns></returns>
    public string GetName()
    {
        return name_;
    }

    /// <summary>
    /// 获取描述
    /// </summary>
    /// <returns></returns>
    public string GetDesc()
    {
        return desc_;
    }

    /// <summary>
    /// 获取物品现金价格
    /// </summary>
    /// <returns></returns>
    public float GetPrice()
    {
        return price_;
    }

    /// <summary>
    /// 购买的钻石数量
    /// </summary>
    /// <returns></returns>
    public int GetMoney()
    {
        return money_;
    }

    /// <summary>
    /// 赠送的钻石数量
    /// </summary>
    /// <returns></returns>
    public int GetMoneyGift()
    {
        return moneyGift_;
    }

    /// <summary>
    /// 获取商品类型
    /// </summary>
    /// <returns></returns>
    public int GetType()
    {
        return type_;
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    public int GetIcon()
    {
        return icon_;
    }

    public string GetIapId()
    {
        return iapId_;
    }

    public void SetRemainDay(int day)
    {
        remainDay_ = day;
    }

    public int GetRemainDay()
    {
        return remainDay_;
    }

    /// <summary>
    /// 设置已购物品
    /// </summary>
    public void SetBoughtGoodIds(List<int> bought)
    {
        // Keeps the caller's list object itself, so later changes the caller makes to that list
        // show through GetBoughtGoodIds.
        boughtGoodIds_ = bought;
    }

    /// <summary>
    /// 获取已购物品
    /// </summary>
    public List<int> GetBoughtGoodIds()
    {
        return boughtGoodIds_;
    }

    /// <summary>
    /// Implementation for IComparable
    /// </summary>
    public int CompareTo(object other)
    {
        // Anything that is not a GoodsInfo compares as equal, including null.
        if (!(other is GoodsInfo))
            return 0;

        GoodsInfo otherItem = (GoodsInfo)other;
        // A month card sorts before every other goods item.
        if (this.GetType() == (int)ShopGoodsType.MonthCard)
        {
            return otherItem.GetType() == (int)ShopGoodsType.MonthCard ? 0 : -1;
        }
        if (otherItem.GetType() == (int)ShopGoodsType.MonthCard)
        {
            return 1;
        }

        // Orders ascending by diamond amount. An item with money 60 against one with 300 gives -1,
        // so the 60 item sorts first. Equal amounts give 0, with no further tie-break.
        if (this.GetMoney() > otherItem.GetMoney())
            return 1;
        else if (this.GetMoney() == otherItem.GetMoney())
            return 0;
        else
            return -1;
    }

}
