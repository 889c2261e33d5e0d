/*
 * A lazily created singleton holding the gift list, a separate gift count from the server, and a
 * flag that controls the navigator's gift icon. SetGifts rebuilds the list from a JSON array.
 * HasGift is true when either the list or the count is non-zero, and the icon commands depend on
 * it. HandleBox turns a claim reply's flashInfo entries into queued reward dialogs shown one at a
 * time: each dialog's close callback opens the next. Once none remain, the stored reply goes to
 * NetUtility.ProcessCurrency. Pull refetches the list without a panel and refreshes a registered
 * GiftController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class GiftManager
{
	private static GiftManager instance_;

    private bool isDisplay_ = false;
	
    private List<GiftTaskInfo> allGifts_ = new List<GiftTaskInfo>();
	/// <summary>
	/// Set independently of allGifts_. Either one being positive makes HasGift true.
	/// </summary>
	private int giftCount_; // 禮包數量
    private GiftController giftController_;
	
	/// <summary>
	/// Holds the parsed drop for each "type-sequence" key. typeStrs_ keeps the same keys in arrival
	/// order.
	/// </summary>
	Dictionary<string, RewardInfo> dropMap_= new Dictionary<string, RewardInfo>();
    Queue<string> typeStrs_ = new Queue<string>();
    int dropSeq_ = 0;
    MiniJson.JsonValue rewardJson_;
	
	public static GiftManager GetInstance()
	{
		if(null == instance_)
		{
			instance_ = new GiftManager();
		}
		
		return instance_;
	}

    public void Clear()
    {
        allGifts_.Clear();
    }

    #region 顯示SPRITE設定
    /// <summary>
    /// 是否顯示
    /// </summary>
    /// <returns></returns>
    public bool IsDisplay()
    {
        return isDisplay_;
    }
	
	/// <summary>
	/// 致能顯示
	/// </summary>
    public void EnableDisplay()
    {        
        isDisplay_ = true;
		// Enabling re-evaluates the icon immediately. Disabling only blocks later evaluations.
		DetectDisplayGiftIcon();
    }

	/// <summary>
	/// 取能顯示
	/// </summary>
    public void DisableDisplay()
    {
        isDisplay_ = false;
    }
	
	/// <summary>
	/// 偵測是否顯示
	/// </summary>
    private void DetectDisplayGiftIcon()
    {
        // Does nothing while display is disabled.
        if(false == IsDisplay()) {
			 return;
		}
		
		NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_GIFT);
		
		if(HasGift())
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_GIFT);	
		}
		else
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_GIFT);	
		}
    }
    #endregion
	
    public void SetGifts(MiniJson.JsonValue jsonData)
    {
        // Clearing first means a null array leaves an empty list. Icon detection is skipped in
        // that case.
        Clear();
        if (jsonData.IsNull())
        {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            GiftTaskInfo gift = new GiftTaskInfo();
            gift.Init(jsonData.Get(i));
			
            // Add ignores null gifts.
            Add(gift);
        }
		
		DetectDisplayGiftIcon();
    }

	public void SetGiftCount(int count){
		giftCount_ = count;
		DetectDisplayGiftIcon();
	}
	
	public int GetGiftCount()
	{
		return giftCount_;
	}

    public void Add(GiftTaskInfo gift)
    {
        if (gift != null)
        {
            allGifts_.Add(gift);
        }
    }

    public void Remove(GiftTaskInfo gift)
    {
        allGifts_.Remove(gift);
		
		// The icon is hidden only when the list is empty and giftCount_ is zero. With an empty
		// list but a count of 2, the icon stays.
		if(false == HasGift()) {
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_GIFT);
			return;
		}
    }

    public bool HasGift()
    {	
        if (this.allGifts_.Count > 0 || this.giftCount_ > 0)
        {
            return true;
        }
        return false;
    }
	#region 获取所有物品
    public List<GiftTaskInfo> GetAllGifts()
    {
        BJDebug.Log("giftCount_---:" + allGifts_.Count);
        return allGifts_;
    }
	#endregion

	#region 通过索引获取物品
    public GiftTaskInfo GetGiftTaskInfoByIndex(int index)
    {
        GiftTaskInfo gift = null;
        // An index at or past the end returns null.
        if (index < allGifts_.Count)
        {
            gift = new GiftTaskInfo();
            gift = allGifts_[index];
        }
        return gift;
    }
	#endregion
	
	/// <summary>
	/// 明訊框 拉
	/// </summary>
	public void Pull(){
		// Unlike GiftController's query, no owner is passed. The reply updates data, then
		// refreshes the panel if one is registered.
		SocketNetCommand com =  new SocketNetCommand(NetProtocol.ON_QUERY_GIFT, PullSuccess);
		com.SetIsBlock(false);
        SocketManager.GetInstance().Send(com);
	}
	
	/// <summary>
	/// 拉成功
	/// </summary>
    /// <param name="jsonData">Json data.</param>
	private void PullSuccess(MiniJson.JsonValue jsonData) {
		SetGifts(jsonData.Get("gifts"));
		// Only a controller set through SetComponent is refreshed.
		if(null != giftController_){
			giftController_.RefreshUI();
		}
	}

    public void SetComponent(GiftController component)
    {
        giftController_ = component;
    }
	
	
	#region 解析Json数据 转换到dropMap_ TypeStr_ DropItem
	/// <summary>
    /// 解析Json数据 转换到dropMap_ TypeStr_ DropItem
    /// </summary>
    /// <param name="jsonData"></param>
    public void HandleBox(MiniJson.JsonValue jsonData)
    {
		bool hasReward = false;
        // Kept so HandleDropMap can process the reply's currencies after the last dialog closes.
        rewardJson_ = jsonData;
        // 开箱子动画1
        MiniJson.JsonValue flashInfo = jsonData.Get("flashInfo");
        if (!flashInfo.IsNull() && flashInfo.GetLength() > 0)
        {
            for (int i = 0; i < flashInfo.GetLength(); i++)
            {
				//dropType为1时为获得物品 0为获得道具
            	int dropType = flashInfo.Get(i).Get("dropType").GetInt();
                RewardInfo dropItem = new RewardInfo();
                dropItem.Init(flashInfo.Get(i));
            	
                // The key is "dropType-sequence", so it is unique across responses; the type is
                // parsed back from it later.
                string typeStr = dropType + "-" + dropSeq_++;
                // Keys from an earlier box that was never shown may still be in the map.
                dropMap_.Add(typeStr, dropItem);
                typeStrs_.Enqueue(typeStr);
            }
            // Opens only the first dialog. The rest follow through OnItemClose.
            HandleDropMap();
        }
        else
        {
            NetUtility.ProcessCurrency(jsonData, true);
        }
	}
    #endregion
	
	#region 处理dropMap_ 转换动态惊喜框 处理视框 RandomBoxController
	/// <summary>
    /// 处理dropMap_
    /// </summary>
    private void HandleDropMap()
    {
        if (dropMap_.Count > 0)
        {
            // 处理取钱动画
            string str = typeStrs_.Dequeue();
            string[] result = str.Split(new char[] { '-' });
            string rewardType = result[0];
            KnapsackType knap = (KnapsackType)(int.Parse(rewardType));
			// OnItemClose opens the next dialog only after this one closes.
			RandomBoxController.Create(knap, dropMap_[str], OnItemClose);
            dropMap_.Remove(str);
        }
        else
        {
            // Runs once, after every queued dialog has been shown and closed.
            NetUtility.ProcessCurrency(rewardJson_, true);
        }
    }
	#endregion
	
    private void OnItemClose()
    {
        HandleDropMap();
    }
}
