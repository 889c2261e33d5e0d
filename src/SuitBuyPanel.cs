/*
 * Confirmation popup for buying a ship suit with a chosen currency. Create instantiates a prefab
 * and calls InitWithTypeAndCost, which stores the ship, the callback and whether diamonds are
 * used, and fills the confirm text. OnBuy sends ON_BUY_SUIT to the server. The reply handler
 * updates currency, opens the share panel for the ship, runs the success callback and closes.
 * TakeScreenshot re-shows the panel, opens a social share panel for the suit, deducts money and
 * closes.
 */
using UnityEngine;
/// <summary>
/// 装饰台购买弹框
/// </summary>
public class SuitBuyPanel : RequireBuyPanel
{
    //货币数量
    private int money_;
    
    //货币类型
    private int moneyType_;
    
    public LanguageTitlesTextPair titleLabel;
    
    private bool isUseMoney_ = false ;
    
    /// <summary>
    /// Caller's hook, run after a successful purchase reply with that reply's JSON.
    /// </summary>
    private CallbackFun successCallback_;
    
    /// <summary>
    /// The suit id sent to the server, taken from the type config of the ship's id rather than from
    /// the ship id itself.
    /// </summary>
    private int shipId_;

    private WarShipInfo shipInfo_;

    /// <summary>
    /// 是否是通常购买模式
    /// True : 购买静态物品。
    /// False : 购买动态物品。
    /// </summary>
    private bool normalState = true;
    
    //设置购买面板状态
    public void InitWithTypeAndCost(MoneyType type, int cost, CallbackFun successCallback, WarShipInfo shipInfo)
    {
        // The panel reference is taken here, as this method is the path Create uses.
        panel_ = gameObject.GetComponent<UIPanel>();
        
        normalState = false;
        
        shipInfo_ = shipInfo;
        shipId_ = WarShipManager.GetInstance().GetTypeConfig(shipInfo_.GetId()).id_;
		// Diamonds set useMoney to 1 in the request; any other currency sends 0.
		isUseMoney_ = type == MoneyType.Diamond;
        successCallback_ = successCallback;

        string temp = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm_outline");

        // Design currency shows its localised name; other currencies use the string from
        // MoneyTypeHelper.GetCurrencyIconState.
        string currencyType = type == MoneyType.Design ? LanguageManager.GetInstance().GetText("dialog_design_name") : MoneyTypeHelper.GetCurrencyIconState(type);

        // The confirm template takes currency, cost and product name in that order.
        temp = string.Format(temp, currencyType, cost.ToString(), GetProductName());
        htmlObject.text = temp;
        titleLabel.Refresh();
        buyLabel_.text = LanguageManager.GetInstance().GetText("dialog_suit_button_buy");
    }
    
    #region 公开方法
    public static SuitBuyPanel Create(GameObject prePanel, MoneyType type, int cost, CallbackFun successCallback, WarShipInfo shipInfo)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(prePanel);
        
        SuitBuyPanel tmp = panel.GetComponent<SuitBuyPanel>();
        
        tmp.InitWithTypeAndCost(type, cost, successCallback, shipInfo);
        
        return tmp;
    }
    #endregion
    
    #region 界面动作
    // 购买
    public void OnBuy()
    {
        BuyDirect();
    }

    public void BuyDirect()
    {
        //发送购买物品
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_BUY_SUIT, new CSharpCallbackFun(AnthorBuySuccess));
        // The server reply is routed to AnthorBuySuccess.
        netCommand.AddField("suit", shipId_);
        netCommand.AddField("useMoney", isUseMoney_ ? 1 : 0);
        SocketManager.GetInstance().Send(netCommand);
    }
    
    //设计图购买成功后回调方法
    public void AnthorBuySuccess(MiniJson.JsonValue json)
    {
        // Currency is processed first so balances are current before the share panel and the
        // callback run.
        NetUtility.ProcessCurrency(json, true);
        //弹出购买物品框
        ShipShareController.Create(shipInfo_);
        
        if (successCallback_ != null)
        {
            successCallback_.Call(json);
        }
        // Closes after the callback, so the callback runs while this panel still exists.
        End();
    }
    #endregion
    
    
    #region 界面回调
    //截取游戏场景
    void TakeScreenshot(Texture2D tex)
    {
        //继续显示界面
        gameObject.SetActive(true);
        // The mask panel is re-shown together with the panel before the share dialog opens.
        GetMaskPanel().gameObject.SetActive(true);
        
        string curShipName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(shipId_));
        GUIHelpManager.GetInstance().CreateSocialSharePanel(tex, string.Format(LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_ship_fetch.ToString()), curShipName));
        //扣钱
        MoneyTypeHelper.CutDown((MoneyType)moneyType_, money_, true);
        End();
    }
    #endregion
    
    protected override string GetProductName()
    {
        return LanguageManager.GetInstance().GetText("dialog_ship_suit_name");
    }
}
