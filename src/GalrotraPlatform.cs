/// <summary>
/// ISDKPlatform implementation that routes each call to MobileSDK, except login, switch account and
/// login checks, which go through GalrotraLoginManager and SessionManager unless the platform is
/// GameView.
/// </summary>
public class GalrotraPlatform : ISDKPlatform {
    /**
     * 构造函数
     */
    public GalrotraPlatform() {
    }
    /// <summary>
    /// On GameView the Facebook SDK is not initialized; every other platform calls FB.Init with
    /// OnInitComplete, and both paths report success.
    /// </summary>
    public override bool Init() {
        if(GamePlatform.GetInstance().IsGameViewPlatform()) {
            return true;
        }
        FB.Init(OnInitComplete, null, null);
        return true;
    }
    /// <summary>
    /// Callback passed to FB.Init; it only logs whether the Facebook user is already logged in.
    /// </summary>
    private void OnInitComplete()
    {
        UnityEngine.Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }
    public override void LoginR2() {
        MobileSDK.LoginR2();
    }

    /// <summary>
    /// GameView re-initializes MobileSDK with the GameView account type before each SDK login;
    /// other platforms hand login to GalrotraLoginManager.
    /// </summary>
    public override void Login() {
        if(GamePlatform.GetInstance().IsGameViewPlatform()) {
            MobileSDK.InitSDK(AccountType.GameView);
            MobileSDK.Login();
        } else {
            GalrotraLoginManager.GetInstance().Login();
        }
    }

    public override void BindR2(string uid, string r2uid, string flag) {
        MobileSDK.BindR2(uid, r2uid, flag);
    }

    public override void DebugMode() {
        MobileSDK.SetDebugMode();
    }
    
    public override void Pause() {
        MobileSDK.Pause();
    }
    /// <summary>
    /// This and the following payment methods pass their arguments unchanged to the MobileSDK
    /// method of the same name.
    /// </summary>
    public override void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl) {
        MobileSDK.AlipayPay(tradeNo, price, diamondNum, callUrl);
    }
    public override void UniPay(string cooOrderSerial, 
                                string productId,
                                string productName,
                                double productPrice,
                                double productOriginalPrice,
                                int productCount,
                                string payDescription) {
        MobileSDK.UniPay(cooOrderSerial, productId, productName,
                         productPrice, productOriginalPrice, productCount, payDescription);
    }
    public override void Pay(string order, string itemId) {
        MobileSDK.Pay(order, itemId);
    }
    public override void ThirdPay(string order, string itemId) {
        MobileSDK.ThirdPay(order, itemId);
    }
    public override void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
        MobileSDK.GameViewPay(itemId, loginId, areaId, gpId, goodId);
    }
    public override void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
        MobileSDK.GameViewThirdPay(itemId, loginId, areaId, gpId, goodId);
    }
    /// <summary>
    /// Reached through GamePlatform.PayConfirm from MobileSDKPlatformMsgHandler after the pay
    /// server accepts a purchase report, with the item id, price and optional metadata.
    /// </summary>
    public override void PayConfirm(string itemId, double price, string extra) {
        MobileSDK.PayConfirm(itemId, price, extra);
    }
    public override void Logout() {
        MobileSDK.Logout();
    }
    public override void Quit() {
        MobileSDK.Quit();
    }
    public override void SwitchAccount() {
        // GameView logs out and in again through MobileSDK; other platforms log out of the SDK
        // first and then let GalrotraLoginManager run the switch.
        if(GamePlatform.GetInstance().IsGameViewPlatform()) {
            MobileSDK.InitSDK(AccountType.GameView);
            MobileSDK.Logout();
            MobileSDK.Login();
        } else {
            Logout();
            GalrotraLoginManager.GetInstance().SwitchAccount();
        }
    }
    /// <summary>
    /// GameView asks the SDK after re-initializing it with the GameView account type; elsewhere a
    /// login counts as present when SessionManager holds a login id.
    /// </summary>
    public override bool IsLogined() {
        if(GamePlatform.GetInstance().IsGameViewPlatform()) {
            MobileSDK.InitSDK(AccountType.GameView);
            return MobileSDK.IsLogined();
        }
        return SessionManager.GetInstance().HasLoginId();
    }
    public override void EnterPlatform(string extra) {
        MobileSDK.EnterPlatform(extra);
    }
    public override void EnterAppBBS() {
        MobileSDK.EnterAppBBS();
    }
    public override void UserFeedBack() {
        MobileSDK.UserFeedBack();
    }
    /// <summary>
    /// Unlike most methods here, the update check does not go through MobileSDK; it creates a
    /// GalroTraLoginOutController with the flag.
    /// </summary>
    public override void CheckUpdate(int nFlag) {
        GalroTraLoginOutController.CreateForUpdate(nFlag);
    }
    /// <summary>
    /// Player id and name come from MobileSDK on every platform, even though IsLogined on
    /// non-GameView platforms only checks SessionManager.
    /// </summary>
    public override string GetPlayerID() {
        return MobileSDK.GetUin();
    }
    public override string GetUserName() {
        return MobileSDK.GetNickname();
    }
    /// <summary>
    /// Account type is read from SessionManager, where the GameView login path of
    /// MobileSDKPlatformMsgHandler stores AccountType.GameView. EnableLockScreen is not overridden,
    /// so the base class sleep-timeout switch applies.
    /// </summary>
    public override int GetAccountType() {
        return SessionManager.GetInstance().GetAccountType();
    }
}
