/*
 * Purchase panel for a sail logo. Init shows the logo sprite and stores the caller's callback.
 * OnBuy checks the player's funds locally and only then sends the request. OnBuySuccess applies
 * the server's reply to the owned logos and the currency before calling back and closing.
 */
using UnityEngine;

public class SailLogoItemBuyPanel : RequireBuyPanel {

    public UISprite logoSprite;

    private SailPartType sailPartType_;

    private CallbackFun successCallback_;

    public static SailLogoItemBuyPanel Create(GameObject prePanel, RequireConfig sailLogoRequireConfig, SailPartType sailPartType, CallbackFun successCallback)
    {
        GameObject go = (GameObject)Instantiate((Object)prePanel);
        SailLogoItemBuyPanel panel = go.GetComponent<SailLogoItemBuyPanel>();
        panel.Init(sailLogoRequireConfig, sailPartType, successCallback);
        return panel;
    }

    public void Init(RequireConfig sailLogoRequireConfig, SailPartType sailPartType, CallbackFun successCallback)
    {
        Init(sailLogoRequireConfig, 1);
        NGUIUtility.SetSprite(sailPartType.id_.ToString(), logoSprite.transform, false);
        sailPartType_ = sailPartType;
        successCallback_ = successCallback;
    }

    public void OnBuy()
    {
        // When funds are short, a brief tip names the missing currency and no request is sent.
        if (!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_, requireConfig_.moneyCount_))
        {
            WeakTipController weakTipController = WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
            return;
        }
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUY_SUIT_SAIL, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnBuySuccess)));
        command.AddField("sailLogo", requireConfig_.id_);
        SocketManager.GetInstance().Send(command);
    }

    public void OnBuySuccess(MiniJson.JsonValue json)
    {
        // The reply's sailLogos list is handed to WarShipManager, and the currency type and amount
        // to deduct are both read from the reply, not from requireConfig_.
        WarShipManager.GetInstance().SetSailLogos(json.Get("sailLogos"));
        MoneyTypeHelper.CutDown((MoneyType)json.Get("currencyType").GetInt(), json.Get("costCurrency").GetInt(), true);
        if (successCallback_ != null)
        {
            successCallback_.Call(json);
        }
        // End comes after the callback, which still receives the full reply.
        End();
    }

    protected override string GetProductName()
    {
        return LanguageManager.GetInstance().GetText("dialog_sail_logo_name");
    }



}
