/*
 * Turns string messages, each given to one public handler method, into game actions on a
 * GameObject that survives scene loads. Each kNd handler logs the text, turns
 * "key=value&key=value" text into a JsonValue with ToJsonValue and then updates SessionManager,
 * drives the login managers, shows a tip or talks to the server through SocketManager. A purchase
 * result starts two separate timed loops: a pay report to the SLB host that is retried after
 * failures, and ten polls of command 20001 that refresh the game clock from the tc field. Their
 * counters and the purchase data live in fields shared by the coroutines.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class MobileSDKPlatformMsgHandler : MonoBehaviour {
	// google 支付中，按照规则必填的参数列表。
	private const string ORDER_NO_FIELD = "orderNo";
	private const string ORDER_TOKEN_FIELD = "orderToken";
	private const string PACKAGE_NAME_FIELD = "packageName";
	private const string PRODUCT_ID_FIELD = "productId";
	private const string STORE_ORDER_NO_FIELD = "storeOrderNo";

	/// <summary>
	/// Ten polls 15 seconds apart: PullBuyInfo's first request goes out after 15 seconds and the
	/// tenth after about 150.
	/// </summary>
	private const int MAX_COUNT = 10;
	private const int TIME_STEP = 15;
	
	/// <summary>
	/// Send attempts per purchase report, 10 seconds apart; the immediate first send counts, so at
	/// most 9 retries follow.
	/// </summary>
	private const int MAX_GALROTRA_PAY_RETRY_COUNT = 10;
	private const int GALROTRA_PAY_RETRY_TIME_STEP = 10;
	
	private const int LOG_TYPE_PAY_TIMEOUT = 1;//支持过程中，环境商城超时
	private const int LOG_TYPE_PAY_LOG = 2;//特定日志一次性返回
	
	private const int RESULT_TYPE_SHARE = 1001;//分享和邀请好友
	private const int RESULT_TYPE_INVITE_ALL = 1002;//邀请所有好友
	
	/// <summary>
	/// Remaining polls, shared by every running GetBuyNotifyStep chain; PullBuyInfo resets it to
	/// MAX_COUNT.
	/// </summary>
	private int count_;
	private int galrotraPayRetryCount_;
	/// <summary>
	/// Purchase data that every retry resends; a new kNdCPBuyResultNotification overwrites it and
	/// resets galrotraPayRetryCount_.
	/// </summary>
	private JsonValue galrotraPayJsonData_;
	
	private static MobileSDKPlatformMsgHandler instance_;
	
	public MobileSDKPlatformMsgHandler() {
	}

	/// <summary>
	/// The last component to run Awake becomes the static instance.
	/// </summary>
	public void Awake() {
		GameObject.DontDestroyOnLoad(gameObject);
		instance_ = this;
	}
	
	public static MobileSDKPlatformMsgHandler GetInstance() {
		return instance_;
	}
	
	public void Start() {
		
	}
	
	public void Update() {
		
	}
	
	public void kNdCPLoginR2Notification(string val) {
		NDMsgLog("[kNdCPLoginR2Notification] : " + val);
		var jsonData = ToJsonValue(val);
	}
	
	public void kNdCPBindR2Notification(string val) {
		NDMsgLog("[kNdCPBindR2Notification] : " + val);
		var jsonData = ToJsonValue(val);
		// Any result above zero counts as a successful bind; zero or negative shows the failure
		// tip.
		int result = jsonData.Get("result").GetInt();
		if(result > 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_bind_success_notify"));
		} else {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_bind_failed_notify"));
		}
		BJDebug.LogCG("[kNdCPBindR2Notification] val : " + val);
	}
	
	public void kNdCPDidResultNotification(string val) {
		NDMsgLog("[kNdCPDidResultNotification] : " + val);
		var jsonData = ToJsonValue(val);
		// Empty or unparseable text gives JsonNull, which is ignored here.
		if(jsonData.IsNull()) return;
		HandleResultNotification(jsonData);
	}
	
	public void kNdCPInitDidFinishNotification(string val) {
		NDMsgLog("[kNdCPInitDidFinishNotification] : " + val);
		// Marks the SDK as initialized in GamePlatform's ISDKPlatform, where IsInitSDK reads it.
		GamePlatform.GetInstance().SetInitSDK(true);
	}

	public void kNdCPLoginNotification(string val) {
		NDMsgLog("[kNdCPLoginNotification] : " + val);
		var jsonData = ToJsonValue(val);
		var scene = HTSceneManager.GetInstance().GetCurrentScene ();
		// No usable login data: on LoadScene the login is marked finished, and any pending account
		// binding is cancelled.
		if(jsonData.IsNull()) {
			if(scene != null && scene.GetName().Equals("LoadScene")) {
				LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
			}
			if(GalrotraLoginManager.GetInstance().IsBindingAccount()) {
				GalrotraLoginManager.GetInstance().SetBindingAccount(false);
			}
			return;
		}
		//gamecenter登录失败,如果之前进入过游戏，只reload数据，否则游客登陆
		if(jsonData.Get("accountType").GetInt() == AccountType.GameCenter && jsonData.Get("userId").IsNull()) {
			BJDebug.Log("[kNdCPLoginNotification] GameCenter is login fail");
			//如果已经进入过游戏，只刷新数据
			if(GamePlatform.GetInstance().IsLogined() && scene != null && scene.GetName().Equals("LoadScene")) {
				LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
			} else {
				if(GalrotraLoginManager.GetInstance().IsBindingAccount()) {
					GalrotraLoginManager.GetInstance().SetBindingAccount(false);
				} else {
					// Guest fallback: a QuickPlayerBuilder supplies the id and temporary name,
					// logged in with AccountType.QuickGame.
					var quickUser = new QuickPlayerBuilder();
					GalrotraLoginManager.GetInstance().LoginGalrotraAccount(quickUser.GetID(), quickUser.GetTempName(), AccountType.QuickGame);
				}
			}
			return;
		}
		//游戏观察
		if(GamePlatform.GetInstance().IsGameViewPlatform()) {
			// A null scene skips this check and stores the session as on LoadScene. In another
			// scene, a userId different from the stored login id logs the player out through
			// kNdCPLeavePlatformNotification; the same id changes nothing.
			if(scene != null && !scene.GetName().Equals("LoadScene")) {
				if(SessionManager.GetInstance().GetLoginId() != jsonData.Get("userId").GetString()) {
					kNdCPLeavePlatformNotification(string.Empty);
				}
			} else {
				SessionManager.GetInstance().SetLoginId(jsonData.Get("userId").GetString());
				SessionManager.GetInstance().SetLoginName(jsonData.Get("userName").GetString());
				SessionManager.GetInstance().SetAccountType(AccountType.GameView);
				EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
				LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
			}
		} else {
			// Binding takes priority over login; a login message outside LoadScene, or with no
			// current scene, is ignored when no binding is pending.
			if(GalrotraLoginManager.GetInstance().IsBindingAccount()) {
				GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jsonData.Get("userId").GetString(),
				                                                      jsonData.Get("userName").GetString(),
				                                                      jsonData.Get("accountType").GetInt());
			} else if(scene != null && scene.GetName().Equals("LoadScene")) {
				GalrotraLoginManager.GetInstance().LoginGalrotraAccount(jsonData.Get("userId").GetString(),
				                                                    jsonData.Get("userName").GetString(),
				                                                    jsonData.Get("accountType").GetInt());
			}
		}
	}
	
	public void kNdGetIAPKey(string val) {
		MobileAndroidSDK.Call("SetIapKey", GamePlatform.GetInstance().GetIapKey());
	}
	
	public void kNdCPSwitchWaitLayerNotification(string val) {
		NDMsgLog("[kNdCPSwitchWaitLayerNotification] : " + val);
		var jsonData = ToJsonValue(val);
		// open above zero shows the socket wait layer, anything else hides it.
		if(jsonData.Get("open").GetInt() > 0) {
			SocketManager.GetInstance().OpenWaitLayer();
		} else {
			SocketManager.GetInstance().CloseWaitLayer();
		}
	}
	
	/// <summary>
	/// Order matters: the retry budget and stored data are set before the first report so a failure
	/// callback retries this purchase. The time poll starts at once and runs whatever the report's
	/// outcome.
	/// </summary>
	public void kNdCPBuyResultNotification(string val) {
		NDMsgLog("[kNdCPBuyResultNotification]");
		galrotraPayRetryCount_ = MAX_GALROTRA_PAY_RETRY_COUNT;
		galrotraPayJsonData_ = ToJsonValue(val);
		GalrotraRequestPayMarket(galrotraPayJsonData_);
		PullBuyInfo();
	}
	
	public void PullBuyInfo() {
		count_ = MAX_COUNT;
		GetBuyNotifyCallback();
	}
	
	public void GetBuyNotifyCallback() {
		StartCoroutine(GetBuyNotifyStep());
	}
	
	/// <summary>
	/// Trace with count_ 10: each step waits 15 seconds, sends 20001 and starts the next step while
	/// count_ is above zero, then decrements; the step that finds 0 sends nothing and ends the
	/// chain.
	/// </summary>
	public IEnumerator GetBuyNotifyStep() {
		yield return new WaitForSeconds(TIME_STEP);
		if(count_ > 0){
			GetBuyNotifyCommand();
			GetBuyNotifyCallback();
		}
		count_ --;
	}
	
	private void GetBuyNotifyCommand() {
		var command = new SocketNetCommand(20001, GetBuyNotifyCommandSuccess);
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(command);
	}
	
	private void GetBuyNotifyCommandSuccess(JsonValue jsonData) {
		// Only replies carrying tc update GameManager's current time; others change nothing.
		if(!jsonData.Get("tc").IsNull()) {
			long curTime = jsonData.Get("tc").GetLong();
            GameManager.GetInstance().SetCurrentTime(curTime);
		}
	}
	
	/// <summary>
	/// Clears the session and logs out the navigator; also reached from the GameView login path
	/// when the account changes.
	/// </summary>
	public void kNdCPLeavePlatformNotification(string val) {
		NDMsgLog("[kNdCPLeavePlatformNotification] : " + val);
		SessionManager.GetInstance().Logout();
		NavigatorManager.GetInstance().Logout();
	}
	
	public void kNdCPSessionInvalidNotification(string val) {
		NDMsgLog("[kNdCPSessionInvalidNotification] : " + val);
		// An invalid session triggers a fresh login through GamePlatform, which on GameView
		// re-initializes MobileSDK first.
		GamePlatform.GetInstance().Login();
	}
	
	public void appVersionUpdateDidFinish(string val) {
		NDMsgLog("[appVersionUpdateDidFinish] : " + val);
	}
	
	public void kNdLoadAppShopNotification(string val) {
		NDMsgLog("[kNdLoadAppShopNotification] : " + val);
		JsonValue jsonData = ToJsonValue(val);
		// Each key/value pair is stored as a localized price string under that key; an empty
		// object stores nothing.
		if(jsonData.GetLength() <= 0) return;
		string[] keys = jsonData.GetKeys();
		foreach(string key in keys) {
			string price = jsonData.Get(key).GetString();
			SessionManager.GetInstance().AddShopLocalizedPrice(key, price);
		}
	}
	
	public void kNdGameCenterNotification(string val) {
		NDMsgLog("[kNdGameCenterNotification] : " + val);
		JsonValue jsonData = ToJsonValue(val);
		if(jsonData.IsNull()) return;
		int type = jsonData.Get("type").GetInt();
		int state = jsonData.Get("state").GetInt();
		// state above zero means true in both cases; other types change nothing but still trigger
		// the game_center_login_fresh broadcast.
		if(type == MobileSDK.GAME_CENTER_LOGIN_STATE_TYPE) {
			MobileSDK.SetLoginedGameCenter(state>0);
		} else if(type == MobileSDK.GAME_CENTER_SIGN_OUT_STATE_TYPE) {
			SessionManager.GetInstance().SetExplicitSignOutGameCenter(state>0);
		}
		EventNotificationCenter.GetInstance().Broadcast("game_center_login_fresh");
	}
	
	///Galrotra pay-------------------------------
	
	private void GalrotraRequestPayMarket(JsonValue jsonData) {
		SocketNetCommand command;
		// Same condition as the npay case of GamePlatform.GetStoreId, so the report protocol
		// matches that store choice.
		if(GamePlatform.GetInstance().IsSytaLiaPlatform() && GamePlatform.GetInstance().IsSytaLiaNoneGoogleChanel()) {
			// Non-Google SytaLia purchases forward every field from the SDK; other stores send only
			// the five Google fields.
			command = new SocketNetCommand(NetProtocol.ON_PAY_NPAY, GalrotraRequestPayMarketSuccess,
			                               GalrotraRequestPayMarketFail);
			foreach(string key in jsonData.GetKeys()) {
				command.AddField(key, jsonData.Get(key).GetString());
			}
		} else {
			command = new SocketNetCommand(NetProtocol.ON_PAY_GOOGLE_PLAY, GalrotraRequestPayMarketSuccess,
			                               GalrotraRequestPayMarketFail);
			command.AddField(MobileSDKPlatformMsgHandler.ORDER_NO_FIELD, jsonData.Get(MobileSDKPlatformMsgHandler.ORDER_NO_FIELD).GetString());
			command.AddField(MobileSDKPlatformMsgHandler.ORDER_TOKEN_FIELD, jsonData.Get(MobileSDKPlatformMsgHandler.ORDER_TOKEN_FIELD).GetString());
			command.AddField(MobileSDKPlatformMsgHandler.PACKAGE_NAME_FIELD, jsonData.Get(MobileSDKPlatformMsgHandler.PACKAGE_NAME_FIELD).GetString());
			command.AddField(MobileSDKPlatformMsgHandler.PRODUCT_ID_FIELD, jsonData.Get(MobileSDKPlatformMsgHandler.PRODUCT_ID_FIELD).GetString());
			command.AddField(MobileSDKPlatformMsgHandler.STORE_ORDER_NO_FIELD, jsonData.Get(MobileSDKPlatformMsgHandler.STORE_ORDER_NO_FIELD).GetString());
		}
		command.SetIsBlock(false);
		// Both branches send non-blocking to the SLB host and port from GamePlatform's metadata.
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		SocketManager.GetInstance().Send(command);
	}
	
	/// <summary>
	/// The price is read as a float and widened to the double PayConfirm takes.
	/// </summary>
	private void GalrotraRequestPayMarketSuccess(JsonValue jsonData) {
		Debug.Log("GalrotraRequestPayMarketSuccess  " + MiniJson.JsonUtility.ToString(jsonData));
		if(GamePlatform.GetInstance().IsSytaLiaPlatform()) {
			// A successful report is confirmed back to the SDK; SytaLia also attaches the item's
			// R2SDK metadata.
			GamePlatform.GetInstance().PayConfirm(jsonData.Get("iapId").GetString(),
			                                      jsonData.Get("price").GetFloat(),
			                                      R2SDK.GetInstance().GetMetaData(jsonData.Get("iapId").GetString()));
		} else {
			GamePlatform.GetInstance().PayConfirm(jsonData.Get("iapId").GetString(),
			                                      jsonData.Get("price").GetFloat(),
			                                      string.Empty);
		}
	}
	
	private void GalrotraRequestPayMarketFail(JsonValue jsonData) {
		// Trace from a budget of 10: failures 1 to 9 leave 9 down to 1 and each schedules a retry;
		// the tenth failure reaches 0 and no further send is made.
		galrotraPayRetryCount_ --;
		if(galrotraPayRetryCount_ > 0) {
			GalrotraPayRetryCallback();
		}
	}
	
	public void GalrotraPayRetryCallback() {
		StartCoroutine(GalrotraPayRetryStep());
	}
	
	/// <summary>
	/// Waits 10 seconds, then resends galrotraPayJsonData_ as it is at that moment; a further
	/// failure returns to GalrotraRequestPayMarketFail.
	/// </summary>
	public IEnumerator GalrotraPayRetryStep() {
		Debug.Log("[GalrotraPayRetryStep] Galrotra Pay Retry Times: " + galrotraPayRetryCount_);
		yield return new WaitForSeconds(GALROTRA_PAY_RETRY_TIME_STEP);
		GalrotraRequestPayMarket(galrotraPayJsonData_);
	}

	public void NDMsgLog(string val) {
		BJDebug.Log("[NDMsgHandler] Rec : " + val);
	}
	
	public JsonValue ToJsonValue(string val) {
		// Example: "a=1&b=2" gives {a:"1", b:"2"} with string values. A pair without '=' throws on
		// values[1] and the catch returns JsonNull, because jsonData is only replaced after the
		// whole loop; null or empty input returns JsonNull directly.
		JsonValue jsonData = JsonNull.GetInstance();
		if(string.IsNullOrEmpty(val)) return jsonData;
		try {
			var temp = JsonValue.Object();
			string[] dataArray = val.Split("&"[0]);
			for(int i=0; i< dataArray.Length; i++) {
				string[] values = dataArray[i].Split("="[0]);
				// With more than one '=', only the text between the first and second one is kept,
				// e.g. "k=a=b" stores k as "a".
				temp.Add(values[0], values[1]);
			}
			jsonData = temp;
		} catch (System.Exception e) {
			BJDebug.Log("Exception"+e.ToString());
		}
		return jsonData;
	}
	///Galrotra pay-----------------------------------
	/// <summary>
	/// Sends the error log.通过socket协议上送，方便于及时发现问题，找到bug
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	/// <param name="logType">Log type.日志类型</param>
	private void SendErrorLog(JsonValue jsonData, int logType) {
		var command = new SocketNetCommand(NetProtocol.ON_LOG, SendErrorLogSuccess);
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.UnAddGID();
		command.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
		command.AddField("cusParam2", PlayerInfo.GetInstance().GetUserId().ToString());
		command.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
		command.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
		command.AddField("logType", logType);
		command.AddField("content", MiniJson.JsonUtility.ToStringForJS(jsonData));
		SocketManager.GetInstance().Send(command);
	}
	
	private void SendErrorLogSuccess(JsonValue jsonData) {
	}
	
	private void HandleResultNotification(JsonValue jsonData) {
		int type = jsonData.Get("type").GetInt();
		// Only share (1001) and invite-all (1002) results show a tip; other types are ignored.
		switch(type) {
		case RESULT_TYPE_SHARE:
			if(jsonData.Get("result").GetInt() > 0) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_success_notify"));
			} else {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_fail_notify"));
			}
			break;
		case RESULT_TYPE_INVITE_ALL:
			if(jsonData.Get("result").GetInt() > 0) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_success_notify"));
			} else {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_fail_notify"));
			}
			break;
		}
	}
}
