/*
 * Confirmation panel for buying a ship suit, built on RequireBuyPanel. Create instantiates the
 * prefab and Init fills in the confirmation text. OnBuy sends the purchase request, and the server
 * reply lands in OnBuySuccess, which applies currency changes, opens the share screen, runs the
 * caller's callback and closes the panel. A small serializable text pair that keys localized text
 * by a warship enum also lives here.
 */
using UnityEngine;

public class ClothBuyPanel : RequireBuyPanel {

    private int costCoin_;
    private int costMoney_;

    public LanguageTitlesTextPair titleLabel;

    private bool isUseMoney_;
    
    private CallbackFun successCallback_;

    public static ClothBuyPanel Create(GameObject prePanel, RequireConfig suitConfig,  int cost, CallbackFun successCallback, MoneyType type)
    {
        GameObject go = (GameObject)Instantiate((Object)prePanel);
        ClothBuyPanel panel = go.GetComponent<ClothBuyPanel>();
        panel.Init(suitConfig, cost, successCallback, type);
        return panel;
    }

    public void Init(RequireConfig suitConfig, int cost, CallbackFun successCallback, MoneyType type)
    {
        base.Init(suitConfig, 0);
        successCallback_ = successCallback;
        MoneyType moneyType = type;
        // Only Diamond counts as paying with money. This flag becomes the useMoney field in OnBuy,
        // sent as 1 or 0.
        isUseMoney_ = (moneyType == MoneyType.Diamond);
        string content = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm_outline");
        // Design currency gets a localized name. Every other type uses the string MoneyTypeHelper
        // returns.
        string currencyName = moneyType == MoneyType.Design ? LanguageManager.GetInstance().GetText("dialog_design_name") : MoneyTypeHelper.GetCurrencyIconState(type);
        // The template receives the currency name, the cost and the product name as format
        // arguments 0, 1 and 2.
        content = string.Format(content, currencyName, cost.ToString(), GetProductName());
        htmlObject.text = content;
        titleLabel.Refresh();
    }

	public void OnBuy()
	{
        // The reply is routed to OnBuySuccess, so the panel stays open until that callback closes
        // it.
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUY_CLOTH, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnBuySuccess)));
        command.AddField("cloth", requireConfig_.id_);
        command.AddField("useMoney", isUseMoney_ ? 1 : 0);

        SocketManager.GetInstance().Send(command);
	}

    protected override int GetCurrencyCount()
    {
        // The configured amount is cast to int, so it is reported as a whole number.
        return (int)requireConfig_.moneyCount_;
    }

    public void OnBuySuccess(MiniJson.JsonValue json)
    {
        // Currency totals from the reply are applied before the share screen and the callback run.
        NetUtility.ProcessCurrency(json, true);
        ShipShareController.Create(requireConfig_);
        if (successCallback_ != null)
        {
            successCallback_.Call(json);
        }
        // End runs last, after the callback has seen the reply.
        End();
    }

    /// <summary>
    /// Shows the panel and its mask again and opens a social share panel with the localized suit
    /// name. It then charges costCoin_ and costMoney_ to the player and ends the panel.
    /// </summary>
    private void TakeScreenshot(Texture2D tex)
    {
        this.gameObject.SetActive(true);
        GetMaskPanel().gameObject.SetActive(true);

        string str = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(requireConfig_.id_));
        GUIHelpManager.GetInstance().CreateSocialSharePanel(tex, string.Format(LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_cloth_fetch.ToString()), str));

        PlayerInfo.GetInstance().CostCoin(costCoin_);
        PlayerInfo.GetInstance().CostMoney(costMoney_);

        End();
    }

    protected override string GetProductName()
    {
        return LanguageManager.GetInstance().GetText("dialog_ship_suit_name");
    }

}

[System.Serializable]
public class LanguageWarshipTextPair : LanguageTextPair
{
    public LanguageWarshipKey warshipKey;

    protected override bool CheckNull()
    {
        // A key counts as missing when it is the null_key enum value.
        return warshipKey == LanguageWarshipKey.null_key;
    }

    public override string GetKeyStr()
    {
        // The enum member's name is used as the lookup key.
        return warshipKey.ToString();
    }
}
