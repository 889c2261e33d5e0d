/*
 * Purchase dialog for a player icon, built on the require-buy panel. OnBuy checks the price
 * locally and then sends a buy request with the icon id. OnBuySuccess applies the server's reply:
 * it replaces the player's icon set, deducts the spent currency and closes the dialog.
 */
using UnityEngine;

public class IconBuyPanel : RequireBuyPanel {
    public LanguageTitlesTextPair titleLabel;

    public static IconBuyPanel Create(GameObject prePanel, RequireConfig iconConfig) {
        GameObject panel = (GameObject)GameObject.Instantiate(prePanel);
        IconBuyPanel iconPanel = panel.GetComponent<IconBuyPanel>();
        iconPanel.Init(iconConfig);

        return iconPanel;
    }

    public void Init(RequireConfig iconConfig) {
        base.Init(iconConfig, 0);
        titleLabel.Refresh();
    }
    public void OnBuy() {
        // A shortfall shows a tip naming the missing currency and sends no request.
        if (!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_, requireConfig_.moneyCount_)) {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
            return;
        }

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUY_ICON, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnBuySuccess)));
        command.AddField("icon", requireConfig_.id_);
        SocketManager.GetInstance().Send(command);
    }

    public void OnBuySuccess(MiniJson.JsonValue json) {
        PlayerInfo.GetInstance().SetIcons(json.Get("icons"));
        // The deduction uses the currency type and amount the server reports, not the local
        // config's price.
        MoneyTypeHelper.CutDown((MoneyType)json.Get("currencyType").GetInt(), json.Get("costCurrency").GetInt(), true);
        End();
    }

    protected override string GetProductName() {
        return LanguageManager.GetInstance().GetText("dialog_icon_name");
    }

}
