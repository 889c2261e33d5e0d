/*
 * Builds the exchange tab. BudoExchangeConfig turns one JSON entry into a score price and a
 * KnapsackItem. When the tab's NextFrame event fires, the controller clones one BudoExchangeItem
 * for each config held by BudoManager, then asks the server for the trade list. Both the reply and
 * a failure rebuild that list from whatever BudoManager holds. Items call PostExchange after each
 * exchange reply, so the coin label, the trade list and every item's button state are refreshed
 * together.
 */
using System.Collections.Generic;
using UnityEngine;

public class BudoExchangeConfig
{
    public int score;
    public string data;
    public KnapsackItem item;

    public void Init(MiniJson.JsonValue json)
    {
        int num = json.Get("num").GetInt();
        KnapsackType type = (KnapsackType)json.Get("knapsackType").GetInt();
        score = json.Get("score").GetInt();
        data = json.Get("data").GetString();
        // A data value of "0" is stored as an empty string, so the item is created with no data
        // rather than the literal "0".
        if (data == "0")
            data = string.Empty;
        item = KnapsackItem.Create(type, num, data);
    }
}

public class BudoExchangeController : MonoBehaviour
{
    public GameObject preBudoExchangeItem;
    public GameObject preBudoExchangeInfoObj;
    public UILabel scoreLabel;

    public UIGrid uiExchangeGrid;
    public UIGrid uiTradeGrid;
    public GameObject noDataObj;
    public UILabel noDataLabel;
    public GameObject innerBg;

    private bool isReques;

    private TabItemController root_;
    private List<BudoExchangeItem> exchangeItems = new List<BudoExchangeItem>();
    private List<ExchangeTradeListItemController> tradeItems_ = new List<ExchangeTradeListItemController>();

    void Awake()
    {
        // Both handlers are registered on the TabItemController on the same GameObject, keyed by
        // this component's instance id.
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    public void NextFrame(GameObject go)
    {
        BudoExchangeConfig[] configs = BudoManager.GetInstance().GetBudoExchangeConfigs();

        foreach (BudoExchangeItem item in exchangeItems)
        {
            item.End();
        }
        exchangeItems.Clear();
        // The template is switched on only while cloning, so each clone starts active; it is then
        // switched off so the template itself stays hidden in the grid.
        preBudoExchangeItem.gameObject.active = true;
        foreach (BudoExchangeConfig config in configs)
        {
            BudoExchangeItem exchangeItem = BudoExchangeItem.Create(preBudoExchangeItem, config, this);
            exchangeItems.Add(exchangeItem);
        }
        preBudoExchangeItem.gameObject.active = false;

        uiExchangeGrid.Reposition();

        scoreLabel.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();

        RefreshInfo();
    }

    private void ActiveTab(GameObject go)
    {

    }

    private void RefreshInfo()
    {
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_BUDO_EXCHANGE_INFO, new CSharpCallbackFun(RequestInfoSuccess), new CSharpCallbackFun(RequestInfoFail));
        netCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(netCommand);
    }

    private void RequestInfoSuccess(MiniJson.JsonValue json)
    {
        BudoManager.GetInstance().Load(json);
        RefreshMsgData();
    }

    private void RequestInfoFail(MiniJson.JsonValue json)
    {
        // On failure the list is still rebuilt from the data BudoManager already holds, so the
        // earlier trade messages stay visible.
        RefreshMsgData();
    }

    //刷新交易信息
    private void RefreshMsgData()
    {
        foreach (ExchangeTradeListItemController item in tradeItems_)
        {
            item.End();
        }
        tradeItems_.Clear();
        List<StoreTradeInfo> datas  = BudoManager.GetInstance().GetMsgs();

        preBudoExchangeInfoObj.gameObject.active = true;
        foreach (StoreTradeInfo data in datas)
        {
            tradeItems_.Add(ExchangeTradeListItemController.Create(preBudoExchangeInfoObj, data, uiTradeGrid.gameObject));
        }
        preBudoExchangeInfoObj.gameObject.active = false;

        uiTradeGrid.Reposition();

        // An empty list hides the inner background and shows the no-data placeholder instead.
        if (datas.Count == 0)
        {
            innerBg.SetActive(false);
            noDataObj.SetActive(true);
            noDataLabel.text = LanguageManager.GetInstance().GetText("dialog_no_data_info");
        }
        else
        {
            innerBg.SetActive(true);
            noDataObj.SetActive(false);
        }

    }

    public GameObject GetExchangeTableObj()
    {
        return uiExchangeGrid.gameObject;
    }

    /// <summary>
    /// Called by an item after its exchange reply, whether it succeeded or failed. The coin label
    /// is updated first, so each item's ExchangeBtnActive compares against the new balance.
    /// </summary>
    public void PostExchange()
    {
        scoreLabel.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
        RefreshInfo();
        foreach (BudoExchangeItem item in exchangeItems)
        {
            item.ExchangeBtnActive();
        }

    }
}
