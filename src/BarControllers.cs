/*
 * Drives a two-column bar shop panel: the left column is a coin purchase with a cooldown, and the
 * right is a money purchase that is free once its timer runs out, plus a bulk buy. Every frame,
 * Update reads both next-free times from PlayerInfo and rewrites the timer labels and the buy,
 * cooldown and red-tip objects. Static labels are filled by Init once the sibling
 * TabItemController raises "NextFrame". Each buy button checks isBuying_ and currency, then starts
 * a coroutine that broadcasts "OnBarAnime" (slides the columns via OnAnime), waits one second and
 * sends an ON_BAR_BUY socket command. The success handlers record the buy in BarManager, update
 * currency and timers, and open BarBuyController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using MiniJson;

public class BarControllers : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned references for the coin column; RefreshLeftTime shows either buyObj or
    /// coolObj depending on the cooldown.
    /// </summary>
    [Serializable]
    public class LeftSide
    {
        public Transform titleTrans;
        public Transform iconTrans;
        public Transform describeTrans;
        public UILabel timeTxtTrans;
        public Transform spendTrans;
        public Transform buyTrans;
        public GameObject buyObj;
        public Transform coolTrans;
        public GameObject coolObj;
        public GameObject coinRedTip;
    }

    /// <summary>
    /// Inspector-assigned references for the money column; the paid single-buy button and timer
    /// show only while the free timer is running, and freeTrans shows otherwise.
    /// </summary>
    [Serializable]
    public class RightSide
    {
        public Transform titleTrans;
        public Transform iconTrans;
        public Transform describeTrans;
        public UILabel timeTxtTrans;
        public UILabel freeTrans;
        public Transform tenBuyGetSailorTrans;
        public Transform spendTrans;
        public Transform buyTrans;
        public Transform spendTenTrans;
        public Transform buyTenTrans;
        public GameObject buyOneObj;
        public GameObject moneyRedTip;
    }

    private TabItemController root_;

    /// <summary>
    /// Each field is padded to at least two digits; hours are not capped, so 100 hours prints as
    /// "100:00:00".
    /// </summary>
    private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";

    public GameObject leftObj;
    public GameObject rightObj;
    public LeftSide leftSide;
    public RightSide rightSide;
    /// <summary>
    /// Direction of the next OnAnime slide; it flips on every call, so successive broadcasts
    /// alternate between moving the columns apart and moving them back.
    /// </summary>
    private bool isExtended_ = false;
    private float fTime_ = 6;
    private float fZRotation_ = 720;

    /// <summary>
    /// Local-space distance each column travels per OnAnime call.
    /// </summary>
    private float OffsetX = 355;
    private static string GUI_PATH = "GUI/Sailor/BarPanels";
    private bool isShowCoinTime_ = false;
    private bool isShowDiamonTime_ = false;
    /// <summary>
    /// Set when a buy coroutine starts and cleared right after Send returns, not when the reply
    /// arrives; it blocks repeat taps during the one-second animation wait.
    /// </summary>
    private bool isBuying_ = false;

    public BarControllers()
    {

    }

    #region Init
    void Awake()
    {
        // The TabItemController must sit on the same GameObject; the labels are only filled when
        // it raises "NextFrame".
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());

        // Global listener, removed again in OnDestroy; every live panel reacts to any "OnBarAnime"
        // broadcast.
        EventNotificationCenter.GetInstance().AddListener("OnBarAnime", OnAnime);
    }

    void Update()
    {
        // Differences are treated as seconds by ConvertDayToHour; a positive value means still
        // cooling, e.g. next free 1000, now 940 gives 60, shown as "00:01:00".
        long nowTime =  GameManager.GetInstance().GetCurrentTime();
        long moneyTime = PlayerInfo.GetInstance().GetBarNextMoneyFreeTime();
        long coinTime = PlayerInfo.GetInstance().GetBarNextCoinFreeTime();
        long coinCoolTime = coinTime - nowTime;
        long moneyCoolTime = moneyTime - nowTime;

        RefreshLeftTime(coinCoolTime);
        RefreshRightTime(moneyCoolTime);
    }

    void RefreshLeftTime(long coinLeftTime)
    {
        // The flag mirrors the sign of the remaining time; OnFirstBuyButton reads it to refuse
        // coin buys while cooling down.
        if (coinLeftTime > 0)
        {
            isShowCoinTime_ = true;
        }
        else
        {
            isShowCoinTime_ = false;
        }
        // At zero or below, the cooldown is over, so the buy button replaces the cooldown display.
        if (coinLeftTime <= 0)
        {
            leftSide.timeTxtTrans.text = LanguageManager.GetInstance().GetText("bar_can_buy_name");
            NGUITools.SetActive(leftSide.buyObj.gameObject, true);
            NGUITools.SetActive(leftSide.coolObj.gameObject, false);
        }
        else
        {
            if (isShowCoinTime_)
            {
                // Example: 3725 seconds left formats as "01:02:05" and is inserted into the
                // localized "bar_time_end_can_buy" text.
                string tempCoinLeftTimeStr = ConvertDayToHour(coinLeftTime);
                string coinContent = String.Format(LanguageManager.GetInstance().GetText("bar_time_end_can_buy"), tempCoinLeftTimeStr);
                leftSide.timeTxtTrans.text = coinContent;
                NGUITools.SetActive(leftSide.buyObj.gameObject, false);
                NGUITools.SetActive(leftSide.coolObj.gameObject, true);
                NGUITools.SetActive(leftSide.coinRedTip.gameObject, false);
            }
            else
            {
                leftSide.timeTxtTrans.text = LanguageManager.GetInstance().GetText("bar_can_buy_name");
                NGUITools.SetActive(leftSide.buyObj.gameObject, true);
                NGUITools.SetActive(leftSide.coolObj.gameObject, false);
                NGUITools.SetActive(leftSide.coinRedTip.gameObject, true);
            }
        }
    }

    void RefreshRightTime(long MoneyLeftTime)
    {
        if (MoneyLeftTime > 0)
        {
            isShowDiamonTime_ = true;
        }
        else
        {
            isShowDiamonTime_ = false;
        }


        // At zero or below, the single money buy is free: the paid button and timer are hidden and
        // the free label is shown. OnSecondBuyButton then skips its money check.
        if (MoneyLeftTime <= 0)
        {
            NGUITools.SetActive(rightSide.timeTxtTrans.gameObject, false);
            NGUITools.SetActive(rightSide.buyOneObj, false);
            NGUITools.SetActive(rightSide.freeTrans.gameObject, true);
            rightSide.freeTrans.text = LanguageManager.GetInstance().GetText("dialog_button_free");
        }
        else
        {
            if (isShowDiamonTime_)
            {
                NGUITools.SetActive(rightSide.timeTxtTrans.gameObject, true);
                NGUITools.SetActive(rightSide.buyOneObj, true);
                NGUITools.SetActive(rightSide.freeTrans.gameObject, false);
                NGUITools.SetActive(rightSide.moneyRedTip.gameObject, false);
                // While the timer runs, the remaining time goes into "bar_time_end_is_free" and
                // the paid button is shown.
                string tempCoinLeftTimeStr = ConvertDayToHour(MoneyLeftTime);
                string coinContent = String.Format(LanguageManager.GetInstance().GetText("bar_time_end_is_free"), tempCoinLeftTimeStr);
                rightSide.timeTxtTrans.text = coinContent;
            }
            else
            {
                NGUITools.SetActive(rightSide.timeTxtTrans.gameObject, false);
                NGUITools.SetActive(rightSide.buyOneObj, false);
                NGUITools.SetActive(rightSide.freeTrans.gameObject, true);
                NGUITools.SetActive(rightSide.moneyRedTip.gameObject, true);
                rightSide.freeTrans.text = LanguageManager.GetInstance().GetText("dialog_button_free");
            }
        }
       
    }

    private string ConvertDayToHour(long time)
    {
        // Days are folded into hours: 90061 seconds is 1 day 1 h 1 min 1 s, giving 24 + 1 =
        // "25:01:01".
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        string pStr = string.Empty;
        pStr = string.Format(SHIELD_TIME_FORMAT, timeSpan.Days * 24 + timeSpan.Hours,
                                                timeSpan.Minutes,
                                                timeSpan.Seconds);

        return pStr;
    }

    /// <summary>
    /// Handler for the TabItemController "NextFrame" event; the GameObject argument is ignored.
    /// </summary>
    void NextFrame(GameObject go)
    {
        Init();
    }

    void Init()
    {
        // Cost labels go through TransMoney, so large prices are shortened.
        NGUIUtility.SetLabelText(TransMoney(GlobalConfigManager.BarCoinCostValue), leftSide.spendTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_normal_exp_book"), leftSide.titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_send_sailor_name"), leftSide.describeTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_name"), leftSide.buyTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dailog_bar_cool_buy"), leftSide.coolTrans);
       

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_senior_exp_book"), rightSide.titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_send_sailor_or_token_name"), rightSide.describeTrans);
        NGUIUtility.SetLabelText(TransMoney(GlobalConfigManager.BarMoneyCostValue), rightSide.spendTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_name"), rightSide.buyTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_ten_buy_send_sailor"), rightSide.tenBuyGetSailorTrans);
        NGUIUtility.SetLabelText(TransMoney(GlobalConfigManager.BarMoneyCostValue4Ten), rightSide.spendTenTrans);
        // The bulk-buy label takes NumOfBarBuyCount as its format argument, so the displayed count
        // follows the configured value.
        NGUIUtility.SetLabelText( String.Format(LanguageManager.GetInstance().GetText("bar_buy_ten_name"), GlobalConfigManager.NumOfBarBuyCount), rightSide.buyTenTrans);

        // Initial state before the first Update: the left column reads as buyable and the right as
        // free. Update overwrites both on its next pass.
        leftSide.timeTxtTrans.text = LanguageManager.GetInstance().GetText("bar_can_buy_name");
        NGUITools.SetActive(rightSide.timeTxtTrans.gameObject, false);
        NGUITools.SetActive(rightSide.buyOneObj, false);
        NGUITools.SetActive(rightSide.freeTrans.gameObject, true); 
        rightSide.freeTrans.text = LanguageManager.GetInstance().GetText("dialog_button_free");
    }

    /// <summary>
    /// Values below 10000 print as plain digits (9999 gives "9999"); at 10000 or above, the text
    /// comes from CurrencyUtility.CutDownNum.
    /// </summary>
    string TransMoney(int money)
    {
        string str = money.ToString();
        if (money >= 10000)
        {
            str = CurrencyUtility.CutDownNum(money).ToString();
        }

        return str;
    }
    #endregion

    #region Buy


    /// <summary>
    /// The checks run in a fixed order: busy flag, coin balance (shows a tip and opens the coin
    /// exchange dialog), then cooldown. A player short of coins therefore gets the coin prompt even
    /// during a cooldown.
    /// </summary>
    public void OnFirstBuyButton()
    {
        if (isBuying_)
        {
            return;
        }

        if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.BarCoinCostValue))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            MoneyToCoinController.Create();
            return;
        }


        if (isShowCoinTime_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("bar_cool_not_done"));
            return;
        }
        isBuying_ = true;
        StartCoroutine(OnFirstBuy());
    }

    /// <summary>
    /// Coin single buy, sent as type 100 with num 1. The one-second wait lets the slide animation
    /// play before the request; isBuying_ is cleared once Send returns, so another tap is possible
    /// while the reply is pending.
    /// </summary>
    IEnumerator OnFirstBuy()
    {
        //开始表演动画
        EventNotificationCenter.GetInstance().Broadcast("OnBarAnime");
        yield return new WaitForSeconds(1);
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BAR_BUY, ReqBuyCoinOneSuccess, ReqBuyCoinOneFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("type", 100);
        command.AddField("num", 1);
        SocketManager.GetInstance().Send(command);
        isBuying_ = false;

    }

    

    /// <summary>
    /// BarManager receives the buy type, book type and count before BarBuyController.Create is
    /// called. Both next-free times are taken from the reply, so the next Update shows the new
    /// cooldowns.
    /// </summary>
    void ReqBuyCoinOneSuccess(JsonValue jsonData)
    {
        BarManager.GetInstance().SetCurBuyType(BarBuyType.CoinSingle);
        BarManager.GetInstance().SetBuyBookType(KnapsackType.ExpBook1);
        BarManager.GetInstance().SetBuyCount(1);
        NetUtility.ProcessCurrency(jsonData, false);
        PlayerInfo.GetInstance().SetBarNextMoneyFreeTime(jsonData.Get("barNextMoneyFreeTime").GetLong());
        PlayerInfo.GetInstance().SetBarNextCoinFreeTime(jsonData.Get("barNextCoinFreeTime").GetLong());
        BarManager.GetInstance().HandleTokenInfo(jsonData);
        BarManager.GetInstance().SetTenRewardInfo(jsonData);
        BarBuyController.Create(false);
        BarManager.GetInstance().BuyIsSailor(jsonData);
        RedTipManager.GetInstance().ResetBarRed();
    }


    /// <summary>
    /// Only the cooldown status code produces a tip; any other failure gives no feedback here.
    /// </summary>
    void ReqBuyCoinOneFail(JsonValue jsonData)
    {
        int statueCode = NetUtility.GetStatusCode(jsonData);

        if (statueCode == (int)StatusCode.BarCdTime)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("bar_cool_not_done"));
        }
    }
    public void OnSecondBuyButton()
    {
        if (isBuying_)
        {
            return;
        }

        // Money is checked only while the free timer is still running. When the remaining time is
        // 0 or less, the request goes out without a balance check.
        if (PlayerInfo.GetInstance().GetBarNextMoneyFreeTime() - GameManager.GetInstance().GetCurrentTime() > 0 && !PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.BarMoneyCostValue))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
        isBuying_ = true;
        StartCoroutine(OnSecondBuy());

    }

    /// <summary>
    /// Money single buy, sent as type 101 with num 1.
    /// </summary>
    IEnumerator OnSecondBuy()
    {
        //开始表演动画
        EventNotificationCenter.GetInstance().Broadcast("OnBarAnime");
        yield return new WaitForSeconds(1);
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BAR_BUY, ReqBuyDiamonOneSuccess, ReqBuyDiamonOneFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("type", 101);
        command.AddField("num", 1);
        SocketManager.GetInstance().Send(command);
        isBuying_ = false;

    }

    /// <summary>
    /// Same sequence as the coin success handler, but it records DiamonSingle and ExpBook3.
    /// </summary>
    void ReqBuyDiamonOneSuccess(JsonValue jsonData)
    {
        BarManager.GetInstance().SetCurBuyType(BarBuyType.DiamonSingle);
        BarManager.GetInstance().SetBuyBookType(KnapsackType.ExpBook3);
        BarManager.GetInstance().SetBuyCount(1);
        NetUtility.ProcessCurrency(jsonData, false);
        PlayerInfo.GetInstance().SetBarNextMoneyFreeTime(jsonData.Get("barNextMoneyFreeTime").GetLong());
        PlayerInfo.GetInstance().SetBarNextCoinFreeTime(jsonData.Get("barNextCoinFreeTime").GetLong());
        BarManager.GetInstance().HandleTokenInfo(jsonData);
        BarManager.GetInstance().SetTenRewardInfo(jsonData);
        BarBuyController.Create(false);
        BarManager.GetInstance().BuyIsSailor(jsonData);

        RedTipManager.GetInstance().ResetBarRed();
    }


    void ReqBuyDiamonOneFail(JsonValue jsonData)
    {
        int statueCode = NetUtility.GetStatusCode(jsonData);

        if (statueCode == (int)StatusCode.BarCdTime)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("bar_cool_not_done"));
        }
    }


    public void OnThreeBuyButton()
    {
        if (isBuying_)
        {
            return;
        }

        // The bulk buy always needs BarMoneyCostValue4Ten; the free timer does not apply to it.
        if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.BarMoneyCostValue4Ten))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
        isBuying_ = true;
        StartCoroutine(OnThreeBuy());
        
    }

    /// <summary>
    /// Uses the same type 101 as the single money buy and differs only in num, which is
    /// NumOfBarBuyCount.
    /// </summary>
    IEnumerator OnThreeBuy()
    {
        //开始表演动画
        EventNotificationCenter.GetInstance().Broadcast("OnBarAnime");
        yield return new WaitForSeconds(1);
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BAR_BUY, ReqBuyTenSuccess, ReqBuyTenFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("type", 101);
        command.AddField("num", GlobalConfigManager.NumOfBarBuyCount);
        SocketManager.GetInstance().Send(command);
        isBuying_ = false;
    }

    void BuyOneCallNet(KnapsackType type)
    {
    }
    /// <summary>
    /// Unlike the single-buy handlers, this one does not update the free times, token info or red
    /// tips; it opens BarBuyController with true.
    /// </summary>
    void ReqBuyTenSuccess(JsonValue jsonData)
    {
        BarManager.GetInstance().SetCurBuyType(BarBuyType.DiamonTen);
        BarManager.GetInstance().SetBuyBookType(KnapsackType.ExpBook3);
        BarManager.GetInstance().SetBuyCount(GlobalConfigManager.NumOfBarBuyCount);
        NetUtility.ProcessCurrency(jsonData, false);
        BarManager.GetInstance().SetTenRewardInfo(jsonData);
        BarBuyController.Create(true);
        BarManager.GetInstance().BuyIsSailor(jsonData);


    }
    void ReqBuyTenFail(JsonValue jsonData)
    {
    }
    #endregion

    public void OnClose()
    {
        root_.OnClose();
    }

    /// <summary>
    /// Deactivating the GameObject stops a running coroutine before it can clear isBuying_.
    /// Resetting the flag here keeps the buttons usable when the panel reopens.
    /// </summary>
    void OnDisable()
    {
        isBuying_ = false;
    }

    void OnDestroy()
    {
        //清空表演动画消息
        EventNotificationCenter.GetInstance().RemoveListener("OnBarAnime", OnAnime);
    }


    /// <summary>
    /// The first call moves the left column by -355 and the right by +355 over 0.8 s; the next call
    /// reverses this. Targets are built from the current x, with y and z set to 0.
    /// </summary>
    public void OnAnime()
    {
        float moveX = isExtended_ == true ? -OffsetX : OffsetX;
        HOTween.To(leftObj.transform, 0.8f, new TweenParms().Prop("localPosition", new Vector3(leftObj.transform.localPosition.x - moveX, 0, 0))).Play();
        HOTween.To(rightObj.transform, 0.8f, new TweenParms().Prop("localPosition", new Vector3(rightObj.transform.localPosition.x + moveX, 0, 0))).Play();
        isExtended_ = !isExtended_;

    }
}
