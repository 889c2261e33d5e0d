/// <summary>
/// Static bridge from the game to the phone SDK: every call goes to the MobileSDKInterface
/// implementation that Init creates. Answers come back by name to MobileSDKPlatformMsgHandler.
/// </summary>
public static class MobileSDK {
	// Request types of LoginGameCenter.
	public const int GAME_CENTER_LOGIN_CONNECT = 0;
	public const int GAME_CENTER_LOGIN_RECONNECT = 1;
	public const int GAME_CENTER_LOGIN_SIGN_OUT = 2;
	// "type" values of kNdGameCenterNotification.
	public const int GAME_CENTER_LOGIN_STATE_TYPE = 1;
	public const int GAME_CENTER_SIGN_OUT_STATE_TYPE = 2;

	/// <summary>
	/// Created at most once, on the first Init or GetSDK call; every wrapper below goes through
	/// GetSDK, so none needs Init to have run first.
	/// </summary>
	private static MobileSDKInterface sdk_;
	/// <summary>
	/// Set only through SetLoginedGameCenter; LoginGameCenter does not touch it, so
	/// IsLoginedGameCenter reports what was last stored there, not the SDK's own state.
	/// </summary>
	private static bool loginedGameCenter_;

	public static void Init() {
		// A later call keeps the existing instance, so the SDK object and any state it holds
		// survive repeated Init calls.
		if(sdk_ == null) {
			sdk_ = new PhoneSDK();
		}
	}

	/// <summary>
	/// True once any wrapper or Init has run, since GetSDK creates the instance too.
	/// </summary>
	public static bool IsInit() {
		return sdk_ != null;
	}

	public static MobileSDKInterface GetSDK() {
		Init();
		return sdk_;
	}

	/// <summary>
	/// Chooses which SDK (an AccountType value) the following calls go to.
	/// </summary>
	public static void InitSDK(int sdkType) { GetSDK().Init(sdkType); }

	/// <summary>
	/// Each wrapper forwards its arguments unchanged to the same method of the instance and returns
	/// its result; nothing here checks login or platform first.
	/// </summary>
	public static void Login() { GetSDK().Login(); }
	public static void Logout() { GetSDK().Logout(); }
	public static bool IsLogined() { return GetSDK().IsLogined(); }
	public static void LoginR2() { GetSDK().LoginR2(); }
	public static void BindR2(string uid, string r2uid, string flag) { GetSDK().BindR2(uid, r2uid, flag); }
	public static string GetUin() { return GetSDK().GetUin(); }
	public static string GetNickname() { return GetSDK().GetNickname(); }
	public static string GetPushToken() { return GetSDK().GetPushToken(); }

	public static void LoginGameCenter(int type) { GetSDK().LoginGameCenter(type); }
	public static void OpenGameCenter(int sdkType, string content) { GetSDK().OpenGameCenter(sdkType, content); }

	public static bool IsLoginedGameCenter() {
		return loginedGameCenter_;
	}

	/// <summary>
	/// The flag is plain static state kept apart from the SDK instance, so it persists across the
	/// Login and Logout calls made here.
	/// </summary>
	public static void SetLoginedGameCenter(bool val) {
		loginedGameCenter_ = val;
	}

	public static void Pay(string orderId, string itemId) { GetSDK().Pay(orderId, itemId); }
	public static void ThirdPay(string orderId, string itemId) { GetSDK().ThirdPay(orderId, itemId); }

	/// <summary>
	/// Prices pass through as doubles and the count as given; no rounding or validation is done
	/// here.
	/// </summary>
	public static void UniPay(string cooOrderSerial, string productId, string productName,
	                          double productPrice, double productOriginalPrice, int productCount, string payDescription) {
		GetSDK().UniPay(cooOrderSerial, productId, productName, productPrice, productOriginalPrice, productCount, payDescription);
	}

	/// <summary>
	/// Unlike UniPay, the price here is a float.
	/// </summary>
	public static void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl) {
		GetSDK().AlipayPay(tradeNo, price, diamondNum, callUrl);
	}

	public static void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
		GetSDK().GameViewPay(itemId, loginId, areaId, gpId, goodId);
	}

	public static void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
		GetSDK().GameViewThirdPay(itemId, loginId, areaId, gpId, goodId);
	}

	public static void PayConfirm(string itemId, double price, string extra) { GetSDK().PayConfirm(itemId, price, extra); }
	public static void LoadAppShop(string itemIds) { GetSDK().LoadAppShop(itemIds); }

	public static void SetDebugMode() { GetSDK().SetDebugMode(); }
	public static void Pause() { GetSDK().Pause(); }
	/// <summary>
	/// Quit and the calls after it are plain forwards; only IsInstallFB returns a value.
	/// </summary>
	public static void Quit() { GetSDK().Quit(); }
	public static void RateApp() { GetSDK().RateApp(); }
	public static void EnterPlatform(string extra) { GetSDK().EnterPlatform(extra); }
	public static void EnterAppBBS() { GetSDK().EnterAppBBS(); }
	public static void UserFeedBack() { GetSDK().UserFeedBack(); }
	public static void Share(string content, string imagePath) { GetSDK().Share(content, imagePath); }
	public static void Stat(int sdkType, string content) { GetSDK().Stat(sdkType, content); }
	public static bool IsInstallFB(string url) { return GetSDK().IsInstallFB(url); }
}
