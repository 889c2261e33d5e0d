/*
 * Drives the store tab: it shows the player's own store or a friend's, lists the goods for sale
 * and the recent trade messages, and counts down to the next automatic reload. A Create method
 * instantiates the panel and Init stacks its side panels. Once the base sets isInit_, NextFrame
 * sends ON_STORE_LOAD. Each reply fills itemsData_ and StoreManager's message list, then rebuilds
 * the item and trade rows. state_ gates the countdown in Update, so a request that is still
 * pending stops further reloads. The refresh button asks for confirmation and sends
 * ON_STORE_REFRESH, which is priced by how many refreshes the player has already done.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class StoreController : TabItemController
{
    const string GUI_PATH = "GUI/Store/StorePanel";
    const string MONEY_NOTIFY_KEY = "Store";

    public Transform timeLabelTrans;
    public UITable uiStoreTable;
    public UITable uiTradeTable;
    public Transform totalCoinLabelTrans;
    public Transform totalMoneyLabelTrans;
    public Transform totalFriendshipPointLabelTrans;
    public Transform refreshButtonTrans;
    public GameObject refreshBtnObj;
    public GameObject preStoreInfoItem;
    public GameObject leftObj;
    public GameObject rightObj;
    public GameObject preObj;
    
    private List<StoreItem> itemsData_ = new List<StoreItem>();
    private List<StoreListItemController> items_ = new List<StoreListItemController>();
    private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();
    /// <summary>
    /// Timing lets Update count down and reload, and Refresh pauses the countdown while a load or
    /// refresh request is pending.
    /// </summary>
    private State state_;
    /// <summary>
    /// Friend's id, or null for the player's own store; when set, it hides the refresh button, goes
    /// out as fGpId on load requests and is passed to every list item.
    /// </summary>
    private string fGpid_ = null;
    /// <summary>
    /// Absolute deadline, set to refreshTime_ plus the current time whenever a reply succeeds.
    /// </summary>
    private long nextRefreshTime_;
    /// <summary>
    /// Remaining time from the last reply that carried refreshTime; a reply without it keeps the
    /// old value.
    /// </summary>
    private long refreshTime_;
    /// <summary>
    /// Held so that Unactive can mark a pending load as destroyed.
    /// </summary>
    private SocketNetCommand loadCommand_;
    private int curDepth_;

    public static new StoreController Create(string fgpId)
    {
        GameObject obj = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        StoreController controller = obj.GetComponent<StoreController>();
        controller.Init(fgpId);
        return controller;
    }

    /// <summary>
    /// The depth is set before Init because Init reads it back: passing depth 10 gives this panel
    /// 11 and the left and right panels 12.
    /// </summary>
    public static new StoreController CreateWithPrefab(string fgpId,GameObject obj,int depth)
    {
        GameObject gameObj = (GameObject)Instantiate(obj);
        gameObj.GetComponent<UIPanel>().depth = depth + 1;
        StoreController controller = gameObj.GetComponent<StoreController>();
        controller.Init(fgpId);
        return controller;
    }

    public void Init(string fgpId)
    {
        curDepth_ = gameObject.GetComponent<UIPanel>().depth;
        leftObj.GetComponent<UIPanel>().depth = curDepth_ + 1;
        rightObj.GetComponent<UIPanel>().depth = curDepth_ + 1;
        fGpid_ = fgpId;
        if (fGpid_ != null)
        {
            refreshBtnObj.SetActive(false);
        }
        timeLabelTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits for the base class to set isInit_. It then shows the current totals and trade messages
    /// and requests fresh store data.
    /// </summary>
    public override void NextFrame()
    {
        if (!isInit_)
            return;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_bar_refresh"), refreshButtonTrans);
        base.NextFrame();

        RefreshUI(null);
        RequestStore();
    }

    public override void InActiveTab()
    {
        base.InActiveTab();
        this.gameObject.SetActive(false);
    }

    public override void ActiveTab()
    {
        this.gameObject.SetActive(true);
        base.ActiveTab();
    }

    /// <summary>
    /// The item list is replaced only when "data" is present and non-empty, so an empty reply
    /// leaves the previous goods on display.
    /// </summary>
    void LoadStoreDatas(MiniJson.JsonValue jsonData)
    {
        MiniJson.JsonValue items = jsonData.Get("data");
        if (!items.IsNull() && items.GetLength() > 0)
        {
            itemsData_.Clear();
            for (int i = 0; i < items.GetLength(); i++)
            {
                StoreItem item = new StoreItem();
                item.Init(items.Get(i));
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
		// The displayed price depends on the current refresh count, so it matches the amount that
		// OnConfirmRefresh checks.
		UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, OnConfirmRefresh, null, string.Format(LanguageManager.GetInstance().GetText("dialog_refresh_store_notify"), GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())));

    }

    public void OnConfirmRefresh(GameObject go)
    {
        if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
        // Refresh state stops UpdateTime from firing a reload while this request is pending.
        UpdateState(State.Refresh);
        SocketNetCommand cmd = new SocketNetCommand(this,NetProtocol.ON_STORE_REFRESH,OnRefreshSuccess,OnRefreshFail);
        SocketManager.GetInstance().Send(cmd);
    }

    void OnRefreshSuccess(MiniJson.JsonValue jsonData)
    {
        RewardInfo rewardInfo = NetUtility.ProcessCurrency(jsonData);
        PlayerInfo.GetInstance().SetRefreshStoreCount(jsonData.Get("refreshStoreCount").GetInt());
        LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData);
        RefreshData();
        RefreshUI(null);
        // Uses the refreshTime_ that LoadStoreDatas just updated.
        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
        UpdateState(State.Timing);
    }

    /// <summary>
    /// The deadline is left unchanged; if it has already passed, the next Update sends a load
    /// request.
    /// </summary>
    void OnRefreshFail(MiniJson.JsonValue jsonData)
    {
        RefreshData();
        RefreshUI(null);
        UpdateState(State.Timing);
    }

    public void Update()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        if (state_ != State.Timing)
            return;

        // The remainder is treated as seconds, so 3725 is shown as "01:02:05".
        long time = nextRefreshTime_ - GameManager.GetInstance().GetCurrentTime();

        if (time <= 0)
        {
            // RequestStore switches the state to Refresh, so only one request goes out per expiry.
            RequestStore();
        }
        else
        {
            TimeSpan ts = TimeSpan.FromSeconds(time);
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_store_refresh_time_notify"), ts.ToString()), timeLabelTrans);
        }
    }

    void UpdateState(State state)
    {
        state_ = state;
    }

    void RequestStore()
    {
        UpdateState(State.Refresh);
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_STORE_LOAD, RequestStoreSuccess,RequestStoreFail);
        loadCommand_.UseSign();
        if (fGpid_ != null)
        {
            loadCommand_.AddField("fGpId", fGpid_);
        }
        SocketManager.GetInstance().Send(loadCommand_);
    }

    void RequestStoreSuccess(MiniJson.JsonValue jsonData)
    {
        LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData);
        RefreshData();
        RefreshMsgData();
        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
        UpdateState(State.Timing);
        timeLabelTrans.gameObject.SetActive(true);
    }

    void RequestStoreFail(MiniJson.JsonValue jsonData)
    {
        RefreshData();
        RefreshMsgData();
        UpdateState(State.Timing);
    }

    /// <summary>
    /// Ends every old row and builds new ones from itemsData_. The template preObj is switched on
    /// only while it is cloned, so the clones start active and the template stays hidden.
    /// </summary>
    void RefreshData()
    {
        foreach (var item in items_)
        {
            item.End();
        }
        items_.Clear();
        foreach (var itemData in itemsData_)
        {
            if (preObj != null)
            {
                preObj.gameObject.SetActive(true);
                items_.Add(StoreListItemController.CreateWithPrefab(itemData, RefreshUI,preObj, GetFriendId(), uiStoreTable.gameObject));
                preObj.gameObject.SetActive(false);
            }
            else
            {
                items_.Add(StoreListItemController.Create(itemData, RefreshUI, GetFriendId(), uiStoreTable.gameObject));
            }
        }
        uiStoreTable.Reposition();
    }

    void RefreshMsgData()
    {
        foreach (var item in tradeItems_)
        {
            item.End();
        }

        tradeItems_.Clear();

        List<StoreTradeInfo> msgList = StoreManager.GetInstance().GetMsgs();

        // As in RefreshData, the template is active only while rows are cloned.
        preStoreInfoItem.gameObject.active = true; 
        foreach (StoreTradeInfo item in msgList)
        {
            tradeItems_.Add(StoreTradeListItemController.Create(preStoreInfoItem, item, uiTradeTable.gameObject));
        }
        preStoreInfoItem.gameObject.active = false;
        uiTradeTable.Reposition();
    }

    /// <summary>
    /// Each store row gets this as its callback, so a buy, even a failed one, updates the coin and
    /// money totals and the trade list.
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

    public GameObject GetStoreTableObj()
    {
        return uiStoreTable.gameObject;
    }

    public string GetFriendId()
    {
        return fGpid_;
    }

    /// <summary>
    /// Only the stored load command is marked destroyed; refresh commands are not kept.
    /// </summary>
    public override void Unactive()
    {
        if (loadCommand_ != null)
        {
            loadCommand_.SetDestroy(true);
        }
    }
}
