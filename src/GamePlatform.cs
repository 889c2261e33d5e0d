/*
 * Global platform facade on a Unity component. Awake stores the single instance and runs Init,
 * which loads PlatformMetaData, the SLB host, develop mode and channel type, starts MobileSDK and
 * creates a GalrotraPlatform as the ISDKPlatform. Most public methods either forward to that
 * ISDKPlatform or read and write fields of the current metadata, so they need Init to have run. In
 * debug mode a coroutine may later replace the metadata with a copy from an asset bundle in the
 * writable path; the verify server address arrives through the global_config_init_event listener.
 * Platform and channel predicates choose the reported store.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class GamePlatform : MonoBehaviour {
	private const string METADATA_CUSTOM_PATH = "globalSetting.unity3d";
	
	private static GamePlatform instance_;
	/// <summary>
	/// Created in Init; until then it is null, and among the forwarding methods only Pause checks
	/// for that.
	/// </summary>
	private ISDKPlatform sdkPlatform_;
	public HostProp curSlbHost_;
	public PlatformMetaData curMetaData_;
	public int channelType;
	/// <summary>
	/// Stays null until the global_config_init_event handler has run, so GetVerifyServer returns
	/// null before that.
	/// </summary>
	private string verifyServer_;
	
	public GamePlatform() {
	}

	public void Awake() {
		// A second Awake only logs an error; the newer component still replaces the stored
		// instance and runs Init again.
		if(instance_) {
			BJDebug.LogError("Constructor twice!!!");
		}
		// The instance is set before Init because GalrotraPlatform.Init, called from Init, reads
		// GamePlatform.GetInstance().IsGameViewPlatform().
		instance_ = this;
		instance_.Init();
	}
	
	public static GamePlatform GetInstance() {
		return instance_;
	}
	
	/// <summary>
	/// Runs only when the built-in metadata is in debug mode. The yield waits for the local file
	/// load; on any WWW error the current metadata and SLB host stay as they are. channelType is
	/// recomputed in both cases.
	/// </summary>
	private IEnumerator DelayInit() {
		var www = new WWW("file://" + HTUtility.GetWritablePath(METADATA_CUSTOM_PATH));
		yield return www;
		BJDebug.Log("error is " + www.error);
		if(string.IsNullOrEmpty(www.error)) {
			www.assetBundle.LoadAll();
			// Instantiate makes a separate copy, so from here on the setters below write to this
			// copy instead of PlatformMetaData.Instance.
			curMetaData_ = Object.Instantiate(www.assetBundle.mainAsset) as PlatformMetaData;
			curSlbHost_ = curMetaData_.GetSlbProp();
			curMetaData_.isDebugMode = true;
			SystemConstant.DEVELOP_MODE = curMetaData_.isDebugMode;
		}
		channelType = (int)GetChannelType();
	}
	
	public void Init() {
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("global_config_init_event", InitVerifyServer);
		// Holds a reference to the shared PlatformMetaData.Instance, not a copy, so SetLanguage
		// and the other setters change that shared object.
		curMetaData_ = PlatformMetaData.Instance;
		curSlbHost_ = curMetaData_.GetSlbProp();
		SystemConstant.DEVELOP_MODE = curMetaData_.isDebugMode;
		if(PlatformMetaData.Instance.isDebugMode){
			// The coroutine finishes on a later frame, so the rest of Init and any caller right
			// after Awake still see the built-in metadata.
			StartCoroutine(DelayInit());
		}
		channelType = (int)GetChannelType();
		MobileSDK.Init();
		BJDebug.Log("[GamePlatform] Android");
		// Android builds always use GalrotraPlatform; DummySDKPlatform is never chosen here.
		sdkPlatform_ = new GalrotraPlatform();
		sdkPlatform_.Init();
	}
	
	private void InitVerifyServer(JsonValue json) {
		// The key is built as "verify_server" + "_android" + "_tw", giving
		// "verify_server_android_tw"; its string value is unescaped before being stored.
		string platString = "_tw";
		platString = "_android" + platString;
		verifyServer_ = JsonUtility.UnEscapeJavascriptString(json.Get("verify_server" + platString).GetString());
	}
	
	void OnDestroy() {
		// Removes the listener added in Init so the event no longer reaches a destroyed component.
		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("global_config_init_event", InitVerifyServer);
	}

	/// <summary>
	/// The numeric values are what GetStoreValue returns, e.g. play gives 2 and npay gives 3.
	/// </summary>
	protected enum Store {
		third = 0,
		ios = 1,
		play = 2,
		npay = 3
	}

	/// <summary>
	/// Returns the same versionCode as GetVersionCode.
	/// </summary>
	public int GetVersion() {
		return curMetaData_.versionCode;
	}

	public int GetConfigVersion() {
		return curMetaData_.configVersion;
	}
	
	public int GetVersionCode() {
		return curMetaData_.versionCode;
	}
	
	public HostProp GetSlbProp() {
		return curSlbHost_;
	}

	public SystemLanguage GetLanguage() {
		return curMetaData_.GetLanguage ();
	}
	
	public SystemLanguage GetAppLanguage() {
		return curMetaData_.GetAppLanguage ();
	}
	
    public bool IsSimpleChinese() {
		return curMetaData_.isSimpleChinese;
	}
	
	public string GetVerifyServer() {
		return verifyServer_;
	}
	
	public void SetInitSDK(bool val) {
		sdkPlatform_.SetInitSDK(val);
	}
	
	public bool IsInitSDK() {
		return sdkPlatform_.IsInitSDK();
	}
	
    public void Login() {
		sdkPlatform_.Login();
	}
	
	public void DebugMode() {
		sdkPlatform_.DebugMode();
	}
	
	public void Pause() {
		if(sdkPlatform_ != null) {
			sdkPlatform_.Pause();
		}
	}
	public void AlipayPay(string tradeNo, float price, int diamondNum, string callUrl) {
		sdkPlatform_.AlipayPay(tradeNo, price, diamondNum, callUrl);
	}
	public void UniPay(string cooOrderSerial, 
	                   string productId,
	                   string productName,
	                   double productPrice,
	                   double productOriginalPrice,
	                   int productCount,
	                   string payDescription) {
		sdkPlatform_.UniPay(cooOrderSerial, productId, productName,
		                    productPrice, productOriginalPrice, productCount, payDescription);
	}
	public void Pay(string orderId, string itemId) {
		sdkPlatform_.Pay(orderId, itemId);
	}
	public void ThirdPay(string orderId, string itemId) {
		sdkPlatform_.ThirdPay(orderId, itemId);
	}
	public void GameViewPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
		sdkPlatform_.GameViewPay(itemId, loginId, areaId, gpId, goodId);
	}
	public void GameViewThirdPay(string itemId, string loginId, string areaId, string gpId, string goodId) {
		sdkPlatform_.GameViewThirdPay(itemId, loginId, areaId, gpId, goodId);
	}
	public void PayConfirm(string itemId, double price, string extra) {
		sdkPlatform_.PayConfirm(itemId, price, extra);
	}
	public void Logout() {
		sdkPlatform_.Logout();
	}
	public void Quit() {
		sdkPlatform_.Quit();
	}

	public ChannelType GetChannelType() {
		return curMetaData_.channelType;
	}
	
	public bool IsUseLocal() {
		return curMetaData_.IsUseLocal();
	}
	
	public HostProp GetLocalHost() {
		return curMetaData_.GetLocalHost();
	}
	
	public void SwitchAccount() {
		sdkPlatform_.SwitchAccount();
	}
	
	public bool IsLogined() {
		return sdkPlatform_.IsLogined();
	}

	public void EnterPlatform(string extra) {
		sdkPlatform_.EnterPlatform(extra);
	}
	
	public void EnterAppBBS() {
		sdkPlatform_.EnterAppBBS();
	}

	public void UserFeedBack() {
		sdkPlatform_.UserFeedBack();
	}

	public void CheckUpdate(int nFlag) {
		sdkPlatform_.CheckUpdate(nFlag);
	}
	
	public void LoginR2() {
		sdkPlatform_.LoginR2();
	}
	
	public void BindR2(string uid, string r2uid, string flag) {
		sdkPlatform_.BindR2(uid, r2uid, flag);
	}
	
	public string GetPlayerID() {
		return sdkPlatform_.GetPlayerID();
	}
	
	public string GetUserName() {
		return sdkPlatform_.GetUserName();
	}
	
	public int GetAccountType() {
		return sdkPlatform_.GetAccountType();
	}
	
	public void EnableLockScreen(bool val) {
		sdkPlatform_.EnableLockScreen(val);
	}
	
	public PlatformType GetPlatformType() {
		return curMetaData_.platformType;
	}
	
	public bool IsGalroTraPlatform() {
		return GetPlatformType() == PlatformType.Galrotra;
	}
	
	public bool IsSytaLiaPlatform() {
		return GetPlatformType() == PlatformType.SytaLia;
	}
	
	public bool IsQQChanel() {
		return GetChannelType() == ChannelType.galrotra_qq;
	}
	
	public bool IsSytaLiaChanel() {
		return GetChannelType() == ChannelType.sytalia;
	}
	
	/// <summary>
	/// Non-Google SytaLia channels are the four carrier builds; purchases on them are reported to
	/// the server as npay.
	/// </summary>
	public bool IsSytaLiaNoneGoogleChanel() {
		return GetChannelType() == ChannelType.sytaliaNaranya || GetChannelType() == ChannelType.sytaliaClaro ||
			  GetChannelType() == ChannelType.sytaliaTigo || GetChannelType() == ChannelType.sytaliaAlcatel;
	}
	
	public bool IsGameViewPlatform() {
		return GetPlatformType() == PlatformType.GameView;
	}
	
	public bool IsGameViewChannel() {
		return GetChannelType() == ChannelType.gameView;
	}
	
	public bool IsGameViewThirdChannel() {
		return GetChannelType() == ChannelType.gameView_third;
	}

	public bool IsIxsaVikPlatform() {
		return GetPlatformType() == PlatformType.Ixsavik;
	}
	
	public bool IsIxsaVikChanel() {
		return GetChannelType() == ChannelType.ixsavik;
	}

	public bool IsR2GamePlatform() {
		return GetPlatformType() == PlatformType.R2Game;
	}

	public bool IsR2GameChanel() {
		return GetChannelType() == ChannelType.r2game;
	}

	public bool IsXinDongPlatform() {
		return GetPlatformType() == PlatformType.XinDong;
	}
	
    /// <summary>
    /// Only SytaLia with a non-Google channel gives "npay"; everything else gives "play". The
    /// "third" start value is always replaced.
    /// </summary>
    public string GetStoreId() {
		var storeId = Store.third.ToString();
		if(GetInstance().IsSytaLiaPlatform() && GetInstance().IsSytaLiaNoneGoogleChanel()) {
			storeId = Store.npay.ToString();
		} else {
			storeId = Store.play.ToString();
		}
        return storeId;
    }
    
    /// <summary>
    /// Always returns "play"; the initial "third" is overwritten on the next line.
    /// </summary>
    public string GetDevice() {
		var storeId = Store.third.ToString();
		storeId = Store.play.ToString();
        return storeId;
    }
	
    /// <summary>
    /// Same choice as GetStoreId but as the enum's integer: 3 for a non-Google SytaLia channel,
    /// otherwise 2.
    /// </summary>
    public int GetStoreValue() {
        var storeId = Store.third;
		if(GetInstance().IsSytaLiaPlatform() && GetInstance().IsSytaLiaNoneGoogleChanel()) {
			storeId = Store.npay;
		} else {
			storeId = Store.play;
		}
		return (int)storeId;
    }
	
	public void SetLanguage(SystemLanguage lang) {
		curMetaData_.language = lang;
	}
	
	public void SetIsFixedLanguage(bool val) {
		curMetaData_.isFixedLanguage = val;
	}
	
	public void SetIsSimpleChinese(bool val) {
		curMetaData_.isSimpleChinese = val;
	}
	
	public bool IsFixedLanguage() {
		return curMetaData_.isFixedLanguage;
	}
	
	public string GetIapKey() {
		return string.Empty;
	}
}

/// <summary>
/// Host and port pair returned by GetSlbProp; MobileSDKPlatformMsgHandler sends pay reports and
/// logs to this address. Serializable lets Unity serialize its two fields.
/// </summary>
[System.Serializable]
public class HostProp {
	public string host;
	public int port;
}
