/*
 * Shows a timed promotion panel. Create loads the prefab, and Init fills the static texts and
 * computes the deadline. NextFrame asks the server for goods, and the reply picks the promotion
 * item and builds the reward grid. Update counts down to the deadline on a label. BuyItem sends a
 * purchase request whose reply hands the order to a platform payment call and closes the panel,
 * while isLock_ blocks a second request while one is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewPromotionController : UIRootComponent {

    private const string GUI_PATH = "GUI/Promotion/NewPromotionPanel";
    private const string TIME_FORMATE = "{0}: {1}";

    private static string CURRENCY_FORMATE = "{0} {1}";

    public Transform titleTrans;
    public UILabel timeTrans;
    public Transform costTrans;
    public Transform costBtnTrans;
    public Transform descTrans;
    public Transform desc2Trans;

    public UIGrid uiGuid;
    public GameObject preItem;

    /// <summary>
    /// Null until the goods reply arrives; BuyItem and the cost labels depend on it.
    /// </summary>
    private GoodsInfo goods_;
    private bool isLock_;
    /// <summary>
    /// Deadline compared against GameManager's current time; Update reads the difference as
    /// seconds.
    /// </summary>
    private long time_;

    /// <summary>
    /// Remaining time as last computed by Update; OnClose shows it in the close prompt.
    /// </summary>
    public System.TimeSpan timespan;

    private List<KnapsackItem> reward_ = new List<KnapsackItem>();

    public static NewPromotionController Create() {
        GameObject ui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NewPromotionController uiCtrl = ui.GetComponent<NewPromotionController>();
        uiCtrl.Init();

        return uiCtrl;
    }

    private void Init() {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("promotion_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("promotion_desc"), descTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_only_buy_one"), desc2Trans);
        time_ = PlayerInfo.GetInstance().GetPromotionTime();

        // promotionTime is in hours, e.g. 24 adds 86400 seconds to the promotion start time.
        time_ = time_ + GlobalConfigManager.promotionTime * 3600L;
    }

    private void RefresshUI() {
        if (reward_ != null) {
            reward_.Clear();
        }
        // The list is rebuilt from the configured rewards on each call, and the goods' money is
        // appended as one more entry.
        foreach (KnapsackItem item in GlobalConfigManager.PromotionReward) {
            reward_.Add(item);
        }
        if (goods_ != null) {
            NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GlobalConfig.GetCurrency(), goods_.GetDesc()), costTrans);
            NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GlobalConfig.GetCurrency(), goods_.GetPrice()), costBtnTrans);
            KnapsackItem item = new KnapsackItem();
            item.SetItemType(KnapsackType.Money);
            item.SetNum(goods_.GetMoney());
            reward_.Add(item);
        }
        // Each reward is cloned from preItem, activated and parented to the grid; Reposition then
        // lays the entries out.
        foreach (KnapsackItem item in reward_) {
            StoryRewardController reward = StoryRewardController.CreateByPrefab(preItem,
                                                                    item,
                                                                    false);
            GameObject gameObj = reward.gameObject;
            gameObj.SetActive(true);
            NGUIUtility.SetParent(gameObj, uiGuid.gameObject);
        }
        uiGuid.Reposition();
    }

    public override void NextFrame() {
        RequestGoods();
    }

    #region
    private void RequestGoods() {
        SocketNetCommand command = new SocketNetCommand(this, 301, RequestGoodsSuccess);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UseSign();
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());

        SocketManager.GetInstance().Send(command);
    }

    private void RequestGoodsSuccess(MiniJson.JsonValue jsonData) {
        MiniJson.JsonValue goodsList = jsonData.Get("goods");
        for (int index = 0; index < goodsList.GetLength(); index++) {
            MiniJson.JsonValue item = goodsList.Get(index);
            // Only goods of type 1001 are kept; if several match, the last one in the list wins.
            if (item.Get("type").GetInt() == 1001) {
                GoodsInfo goods = new GoodsInfo();
                goods.Init(item);
                goods_ = goods;
            }
        }
        RefresshUI();
    }

    public void BuyItem(GameObject go) {
        if (isLock_) {
            return;
        }
        if (goods_ == null) {
            return;
        }
        // Locked before sending; only the fail reply unlocks, since success closes the panel.
        isLock_ = true;

        // The promotion flag and the bought state change here, before the server answers;
        // BuyItemFail leaves them as set.
        PlayerInfo.GetInstance().SetPromotion(false);
        RoleManager.GetInstance().SetBought(true);

        SocketNetCommand command = new SocketNetCommand(this, 302, BuyItemSuccess, BuyItemFail);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("goodId", goods_.GetID());
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        command.AddField("roleName", PlayerInfo.GetInstance().GetUserName());

        SocketManager.GetInstance().Send(command);
    }

    private void BuyItemSuccess(MiniJson.JsonValue jsonData) {
        string orderId = jsonData.Get("orderNo").GetString();
        float price = jsonData.Get("price").GetFloat();

        string aliPayUrl = string.Empty;
        // The payment URL is unescaped from config only on the QQ channel; on other channels it
        // stays empty.
        if (GamePlatform.GetInstance().IsQQChanel()) {
            aliPayUrl = MiniJson.JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.AliPayUrlQQ);
        }

        // GalroTra platforms pay with the server's order number, price and the goods' money
        // amount; other platforms go through Pay with the goods' IAP id.
        if (GamePlatform.GetInstance().IsGalroTraPlatform()) {
            GamePlatform.GetInstance().AlipayPay(orderId, price, goods_.GetMoney(), aliPayUrl);
        } else {
            GamePlatform.GetInstance().Pay(orderId, goods_.GetIapId());
        }

        End();
    }

    private void BuyItemFail(MiniJson.JsonValue jsonData) {
        isLock_ = false;
    }
    #endregion

    public void OnClose(GameObject go) {
        // Because timespan holds the value from the last Update, the prompt shows the remaining
        // time as it was last displayed.
        string tips = string.Format(LanguageManager.GetInstance().GetText("promotion_close_panel"), timespan.ToString());
        UIConfirmController.CreateInfoPanel(EndPanel, tips);
    }
    /// <summary>
    /// Runs when the confirm dialog is accepted.
    /// </summary>
    private void EndPanel(GameObject go) {
        reward_.Clear();
        End();
    }

    public void Update() {
        // Counts down only while a deadline is set and still ahead; after that the label keeps its
        // last text.
        if (time_ > 0 && time_ > GameManager.GetInstance().GetCurrentTime()) {
            long time = time_ - GameManager.GetInstance().GetCurrentTime();
            if (time >= 0) {
                // TimeSpan formatting gives hh:mm:ss, e.g. 3725 seconds shows 01:02:05.
                timespan = TimeSpan.FromSeconds(time);
                string timeStr = string.Format(TIME_FORMATE, LanguageManager.GetInstance().GetText("dialog_remaining_time"), timespan.ToString());
                NGUIUtility.SetLabelText(timeStr, timeTrans.transform);
            } else {
                End();
            }
        }
    }
}
