/*
 * Shows a store listing, the player's coin and money totals, a list of trade messages and a
 * countdown to the next store refresh. The store is a friend's store when the friend info gives a
 * non-null id, and the player's own store otherwise. Create instantiates the prefab and calls
 * Init, and NextFrame then sets the labels and sends the first load request. Each server reply
 * goes through LoadStoreDatas and StoreManager, and the rows are then rebuilt by RefreshData and
 * RefreshMsgData. state_ gates the per-frame countdown: only Timing counts down, and Refresh holds
 * it while a request is in flight.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class FriendStore : UIComponent
{
    /// <summary>
    /// Resources path of the prefab that Create instantiates.
    /// </summary>
    private const string GUI_PATH = "GUI/Friend/FriendStore";
    /// <summary>
    /// Key handed to the money confirmation dialog for a paid refresh.
    /// </summary>
    private const string MONEY_NOTIFY_KEY = "Store";

    public UnityEngine.Transform titleTrans;
    public UnityEngine.Transform timeLabelTrans;
    public UITable uiStoreTable;
    public UITable uiTradeTable;

    public UnityEngine.Transform totalCoinLabelTrans;
    public UnityEngine.Transform totalMoneyLabelTrans;
    public UnityEngine.Transform totalFriendshipPointLabelTrans;
    public UnityEngine.Transform refreshButtonTrans;

    public UnityEngine.GameObject refreshBtnObj;
    public UnityEngine.GameObject preStoreInfoItem;
    public UnityEngine.GameObject leftObj;
    public UnityEngine.GameObject rightObj;
    public UnityEngine.GameObject preObj;

    /// <summary>
    /// Refresh while a load or refresh request is pending, Timing while the countdown runs;
    /// UpdateTime acts only in Timing, so an expired countdown sends one load request rather than
    /// one per frame.
    /// </summary>
    private State state_;
    /// <summary>
    /// Absolute deadline in GameManager.GetCurrentTime units, set to refreshTime_ plus the current
    /// time after a successful load or refresh.
    /// </summary>
    private long nextRefreshTime_;
    /// <summary>
    /// Interval to the next refresh as last sent in "refreshTime"; when a reply has that field
    /// null, the previous value is kept.
    /// </summary>
    private long refreshTime_;

    private SocketNetCommand loadCommand_;

    /// <summary>
    /// A non-null value hides the refresh button, makes IsFriendStore true and is sent as fGpId
    /// with each load request.
    /// </summary>
    private string fGpid_;
    private FriendInfo friendInfo_;

    /// <summary>
    /// Parsed store entries; replaced only when a reply carries a non-empty "data" array.
    /// </summary>
    private List<StoreItem> itemsData_ = new List<StoreItem>();
    private List<StoreListItemController> items_ = new List<StoreListItemController>();
    private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();

    public static FriendStore Create(FriendInfo friendInfo)
    {
        UnityEngine.GameObject res = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        FriendStore controller = res.GetComponent<FriendStore>();
        controller.Init(friendInfo);

        return controller;
    }

    /// <summary>
    /// The time label stays hidden until the first successful load shows it.
    /// </summary>
    public void Init(FriendInfo friendInfo)
    {
        friendInfo_ = friendInfo;

        fGpid_ = friendInfo_.GetGpID();

        if (fGpid_ != null)
        {
            refreshBtnObj.SetActive(false);
        }

        timeLabelTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// RefreshUI runs before the request so the balances and trade list appear before the store
    /// data arrives.
    /// </summary>
    public override void NextFrame()
    {
        NGUIUtility.SetLabelText(String.Format(LanguageManager.GetInstance().GetText("dialog_the_store_of_friend"), friendInfo_.GetName()), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_bar_refresh"), refreshButtonTrans);

        RefreshUI(null);
        RequestStore();
    }

    /// <summary>
    /// A null or empty "data" leaves itemsData_ untouched, so the old rows are rebuilt again; a
    /// reply with three entries clears the list and adds three StoreItem objects in array order.
    /// </summary>
    private void LoadStoreDatas(JsonValue jsonData)
    {
        JsonValue storeData = jsonData.Get("data");

        if (!storeData.IsNull() && storeData.GetLength() > 0)
        {
            itemsData_.Clear();

            for (int i = 0; i < storeData.GetLength(); i++)
            {
                StoreItem item = new StoreItem();
                item.Init(storeData.Get(i));

                itemsData_.Add(item);
            }
        }

        if (!jsonData.Get("refreshTime").IsNull())
        {
            refreshTime_ = jsonData.Get("refreshTime").GetLong();
        }
    }

    public void OnRefresh()
    {
        // The price shown comes from GlobalConfigManager for the player's current refresh count.
        UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, OnConfirmRefresh, null, String.Format(LanguageManager.GetInstance().GetText("dialog_refresh_store_notify"), GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())));
    }

    public void OnConfirmRefresh(UnityEngine.GameObject go)
    {
        // The price is computed again and checked locally; if money is short, a tip is shown and
        // nothing is sent.
        if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        // Stops the countdown while the paid refresh is pending.
        UpdateState(State.Refresh);

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_STORE_REFRESH, OnRefreshSuccess, OnRefreshFail);
        SocketManager.GetInstance().Send(command);
    }

    private void OnRefreshSuccess(JsonValue jsonData)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(jsonData, true);
        // The stored refresh count sets the price of the next paid refresh.
        PlayerInfo.GetInstance().SetRefreshStoreCount(jsonData.Get("refreshStoreCount").GetInt());

        LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData);
        RefreshData();
        RefreshUI(null);

        // Example: refreshTime_ 3600 and current time 1000 give a deadline of 4600.
        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
        UpdateState(State.Timing);
    }

    /// <summary>
    /// Rows are rebuilt from the existing data, and the countdown resumes toward the unchanged
    /// deadline.
    /// </summary>
    private void OnRefreshFail(JsonValue jsonData)
    {
        RefreshData();
        RefreshUI(null);

        UpdateState(State.Timing);
    }

    public void Update()
    {
        UpdateTime();
    }

    /// <summary>
    /// Called every frame from Update; 3725 remaining seconds give a TimeSpan that prints as
    /// 01:02:05.
    /// </summary>
    private void UpdateTime()
    {
        if (state_ != State.Timing)
        {
            return;
        }

        long totalSeconds = nextRefreshTime_ - GameManager.GetInstance().GetCurrentTime();

        if (totalSeconds <= 0)
        {
            // RequestStore switches the state to Refresh, so this branch runs once until the reply
            // arrives.
            RequestStore();
        }
        else
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(totalSeconds);
            NGUIUtility.SetLabelText(String.Format(LanguageManager.GetInstance().GetText("dialog_store_refresh_time_notify"), timeSpan.ToString()), timeLabelTrans);
        }
    }

    private void UpdateState(State state)
    {
        state_ = state;
    }

    private void RequestStore()
    {
        UpdateState(State.Refresh);

        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_STORE_LOAD, RequestStoreSuccess, RequestStoreFail);
        // The load command is signed, and fGpId is added only for a friend's store.
        loadCommand_.UseSign();

        if (fGpid_ != null)
        {
            loadCommand_.AddField("fGpId", fGpid_);
        }

        SocketManager.GetInstance().Send(loadCommand_);
    }


    /// <summary>
    /// Unlike the refresh path, this rebuilds the trade list directly through RefreshMsgData
    /// instead of through RefreshUI.
    /// </summary>
    private void RequestStoreSuccess(JsonValue jsonData)
    {
        LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData);

        RefreshData();
        RefreshMsgData();

        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
        UpdateState(State.Timing);
        timeLabelTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// The state returns to Timing with the old deadline; if that deadline has already passed, the
    /// next UpdateTime sends another load request.
    /// </summary>
    private void RequestStoreFail(JsonValue jsonData)
    {
        RefreshData();
        RefreshMsgData();

        UpdateState(State.Timing);
    }

    /// <summary>
    /// Each existing row is ended before the list is cleared; then one row is made per entry, with
    /// RefreshUI as the callback so that a row's action redraws the balances.
    /// </summary>
    private void RefreshData()
    {
        foreach (StoreListItemController item in items_)
        {
            item.End();
        }

        items_.Clear();

        foreach (StoreItem itemData in itemsData_)
        {
            // The preObj template is activated only while a row is cloned from it and is hidden
            // again afterwards; without a template, Create loads its own prefab.
            if (preObj != null)
            {
                preObj.SetActive(true);

                items_.Add(StoreListItemController.CreateWithPrefab(itemData, RefreshUI, preObj, GetFriendId(), uiStoreTable.gameObject));
                preObj.SetActive(false);
            }
            else
            {
                items_.Add(StoreListItemController.Create(itemData, RefreshUI, GetFriendId(), uiStoreTable.gameObject));
            }
        }

        uiStoreTable.Reposition();
    }

    /// <summary>
    /// The preStoreInfoItem template is active only while the rows are created from StoreManager's
    /// messages.
    /// </summary>
    private void RefreshMsgData()
    {
        foreach (StoreTradeListItemController item in tradeItems_)
        {
            item.End();
        }

        tradeItems_.Clear();

        List<StoreTradeInfo> msgs = StoreManager.GetInstance().GetMsgs();

        preStoreInfoItem.gameObject.active = true;
        foreach (StoreTradeInfo msg in msgs)
        {
            tradeItems_.Add(StoreTradeListItemController.Create(preStoreInfoItem, msg, uiTradeTable.gameObject));
        }
        preStoreInfoItem.gameObject.active = false;

        uiTradeTable.Reposition();
    }

    /// <summary>
    /// The signature matches the row callback; the argument is ignored.
    /// </summary>
    public void RefreshUI(ListItemController itemController)
    {
        NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetCoin().ToString(), totalCoinLabelTrans);
        NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);

        RefreshMsgData();
    }

    public bool IsFriendStore()
    {
        return (fGpid_ != null);
    }

    public UnityEngine.GameObject GetStoreTableObj()
    {
        return uiStoreTable.gameObject;
    }

    public string GetFriendId()
    {
        return fGpid_;
    }

    public void OnClose()
    {
        End();
    }
}
