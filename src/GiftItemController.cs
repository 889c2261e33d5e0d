/*
 * Runs one row of the gift list. Init stores the gift and the two callbacks from GiftController,
 * sets the background width and fills the labels. CreatetheItems rebuilds the reward icons: one
 * each for non-zero coin, money and physical power, then one per reward item. Once RefreshTime
 * enables it, Update recomputes the countdown every frame. When the end time passes, the row
 * removes its gift from GiftManager, destroys itself and asks the controller to rebuild the list.
 * The button handler passes the row to the claim callback.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;


public class GiftItemController : MonoBehaviour
{
    /// <summary>
    /// Receives the clicked row so the controller can read its gift via GetGiftInfo.
    /// </summary>
    public delegate void ItemDelegate(GiftItemController item);
    public delegate void RefreshDelegate();
    private const string GUI_PATH = "GUI/Gift/GiftItem";
    /// <summary>
    /// Hours are not capped at 24, because RefreshTime folds days into them. For example, 90061
    /// seconds is 1 day 1:01:01 and shows as "25:01:01".
    /// </summary>
    private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
    /// <summary>
    /// Gifts whose end time equals this value show no countdown. isRefreshLeftTime_ is set only in
    /// the countdown branch, so for these rows Update does nothing.
    /// </summary>
    private const long ONE_HUNDRED_YEAR = 4070880000;
    private const string DIFF_TIME_FORMAT = "{0}: [8dbe4b]{1}[-]";
    public Transform titleLabel;
    public Transform descLabel;
    public Transform timeLabel;
    public LanguageGiftTextPair getgiftLabel;
    public GameObject giftItemsuiGrid;
    public GameObject preGiftItemObj;
    public UISprite bgFrameSpaite;

    public GameObject storyItem;

    private List<KnapsackItem> giftItems_ = new List<KnapsackItem>();
    private GiftTaskInfo currentGift_;
    private TaskInfo currentTask_;

    private ItemDelegate callback_;
    private RefreshDelegate refreshcallback_;

    private bool isRefreshLeftTime_;
    private bool isShowTime =true;
    private void Update()
    {
        if (isRefreshLeftTime_)
        {
            RefreshTime();
        }
    }

    public void Init(GiftTaskInfo gift, float dragPanelWidth, ItemDelegate callback, RefreshDelegate refreshcallback)
    {
        // The float width is truncated to whole pixels.
        bgFrameSpaite.width = (int)dragPanelWidth;

        //获取礼包随 setlang 
        getgiftLabel.Refresh();

        currentGift_ = gift;
        callback_ = callback;
        refreshcallback_ = refreshcallback;

        RefreshUI();
    }

    public void RefreshUI()
    {
        NGUIUtility.SetLabelText(currentGift_.GetTitle(), titleLabel);
        NGUIUtility.SetLabelText(currentGift_.GetDesc(), descLabel);
        CreatetheItems(preGiftItemObj, giftItemsuiGrid);
        RefreshTime();
    }

    private void OnReset() {
  
         // DestroyImmediate removes the child at once, so childCount drops each pass. Unity's
         // deferred Destroy would leave it in place and the loop would never end.
         while (giftItemsuiGrid.transform.childCount > 0) {
             DestroyImmediate(giftItemsuiGrid.transform.GetChild(0).gameObject);
         }
    }

    #region 创建阁物品
    public void CreatetheItems(GameObject preInfoObj, GameObject parent)
    {
        OnReset();
        // Clearing both the grid children and giftItems_ stops repeated RefreshUI calls from
        // piling up icons.
        giftItems_.Clear();
        if (currentGift_.GetCoin() > 0)
        {
            giftItems_.Add(KnapsackItem.Create(KnapsackType.Coin, currentGift_.GetCoin()));
        }
        if (currentGift_.GetMoney() > 0)
        {
            giftItems_.Add(KnapsackItem.Create(KnapsackType.Money, currentGift_.GetMoney()));
        }
        if (currentGift_.GetPhysicalPower() > 0)
        {
            giftItems_.Add(KnapsackItem.Create(KnapsackType.PhysicalPower, currentGift_.GetPhysicalPower()));
        }
        foreach (KnapsackItem i in currentGift_.GetReward().GetItems())
        {
            giftItems_.Add(i);
        }

        // The template is active only while icons are created from it, then hidden again, so it
        // stays hidden afterwards.
        storyItem.gameObject.active = true;
        foreach (KnapsackItem i in giftItems_)
        {
            StoryRewardController src = StoryRewardController.CreateByPrefab(storyItem, i, false);
            NGUIUtility.SetParent(src.gameObject, parent);
        }
        storyItem.gameObject.active = false;
  
        // Asks UIGrid to lay out the newly parented icons.
        giftItemsuiGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    #endregion 

    public void RefreshTime()
    {
        string content = string.Empty;
        long currentTime = GameManager.GetInstance().GetCurrentTime();
        long endTime = 0;
        long diffSecond = 0;
        long day = 0;
        if (currentGift_ != null)
        {            
            endTime = currentGift_.GetEndTime();
            // diffSecond is later fed to TimeSpan.FromSeconds, so both times are read as seconds.
            diffSecond = endTime - currentTime;
            // Expiry is checked for zero or below, so a gift that is already past its end time,
            // or a frame that skips past zero, still removes the row.
            if(diffSecond <= 0)
            {
                GiftManager.GetInstance().Remove(currentGift_);
                // OnRefresh then rebuilds the list from GiftManager, which no longer contains this
                // gift.
                End();
                OnRefresh();
            }
        }


        if (endTime == ONE_HUNDRED_YEAR)
        {
            isShowTime = false;
        }
        else
        {
            isShowTime = true;
            System.TimeSpan ts = System.TimeSpan.FromSeconds(diffSecond);
            string timeStr = string.Empty;
            timeStr = string.Format(SHIELD_TIME_FORMAT, (ts.Days * 24) + ts.Hours, ts.Minutes, ts.Seconds);
            content = string.Format(DIFF_TIME_FORMAT, LanguageManager.GetInstance().GetText("gift_remaining_time"), timeStr);
            
            isRefreshLeftTime_ = true;
        }

        if (isShowTime)
        {
            NGUITools.SetActive(timeLabel.gameObject, true);
            NGUIUtility.SetLabelText(content, timeLabel);
        }
        else
        {
            NGUITools.SetActive(timeLabel.gameObject, false);
        }
    }
    public void OnButtonDown(GameObject sender)
    {
        // Without a callback, clicks are ignored.
        if (callback_ == null)
        {
            return;
        }
        callback_(this);
    }

    public void OnRefresh()
    {
        refreshcallback_();
    }

    public GiftTaskInfo GetGiftInfo()
    {
        return currentGift_;
    }

    public void End()
    {
        // Detaching first takes the row out of its parent immediately, because Destroy only takes
        // effect at the end of the frame.
        transform.parent = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// 转换日期
    /// </summary>
    /// <param name="unixtime">时间戳</param>
    /// <returns></returns>
    private DateTime ConvertIntDateTime(long unixtime)
    {
        DateTime time = DateTime.MinValue;
        // Local-time epoch plus the given seconds. ConvertDateTimeInt is its inverse.
        time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(unixtime);
        return time;
    }

    /// <summary>
    /// 明天凌晨的时间戳
    /// </summary>
    /// <returns></returns>
    private long TomorrowTime()
    {
        // Takes today's local midnight by formatting the date and parsing it back, then moves one
        // day ahead.
        DateTime a = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");
        DateTime time = a.AddDays(1);
        long unixtime = (long)ConvertDateTimeInt(time);
        return unixtime;
    }

    /// <summary>
    /// convert dateTime to int（转换成int类型）
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public double ConvertDateTimeInt(System.DateTime time)
    {
        double intResult = 0;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Seconds between time and the local-time epoch. The epoch itself gives 0, and one day
        // later gives 86400.
        intResult = (time - startTime).TotalSeconds;
        return intResult;
    }
}
