/**
 * SDK接口，所有SDK中应实现的接口
 */
public interface MobileSDKInterface
{
    /// <summary>
    /// Takes an integer SDK type; OpenGameCenter and Stat also take this kind of integer as their
    /// first argument.
    /// </summary>
    void Init(int sdkType);

    void LoginR2();

    void LoginGameCenter(int type);

    void OpenGameCenter(int sdkType ,string content);

    void Login();

    void BindR2(string uid, string r2uid, string flag);

    void GalroTraLogin(string userName, string passWord);

    void QuickLogin();
    
    void BindAccount();

    void SetDebugMode();

    void Pause();

    void GoToStore(string extra);

    /// <summary>
    /// Unlike Pay and ThirdPay, which take only an order id and item id, this takes the order
    /// serial with full product details: the current and original prices as doubles, a count, and a
    /// description.
    /// </summary>
    void UniPay(string cooOrderSerial, string productId, string productName,
        double productPrice, double productOriginalPrice, int productCount, string payDescription);

    void Pay(string orderId , string itemId);

    void ThirdPay(string orderId, string itemId);

    /// <summary>
    /// GameViewPay and GameViewThirdPay take the same five identifiers, all passed as strings.
    /// </summary>
    void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId);

    void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId);
    
    void PayConfirm(string itemId, double price, string extra);

    void SetScreenOrientation(int orientation);

    void Logout();

    /// <summary>
    /// IsLogined and IsInstallFB answer with a bool, and the Get methods return strings; every
    /// other member returns nothing.
    /// </summary>
    bool IsLogined();

    void EnterPlatform(string extra);

    void UserFeedBack();

    string GetUin();

    string GetNickname();

    void SwitchAccount();

    void EnterAppBBS();

    void CheckUpdate(int nFlag);

    void GoURL(string url);

    void RateApp();

    void Quit();

    void Stat(int sdkType, string content);

    void Share(string content, string imagePath);

    void InviteAll(string msg);

    //订阅消息接口
    void SubscribeNotify(string url, string channels);

    bool IsInstallFB(string url);

    /// <summary>
    /// The price here is a float, while UniPay and PayConfirm take prices as doubles.
    /// </summary>
    void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl);

    void LoadAppShop(string itemIds);

    string GetPushToken();
}
