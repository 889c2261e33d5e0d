/*
 * Lazily created singleton that keeps the saved email credentials, stored as JSON under
 * CONFIG_PATH, together with the details of the current login or binding request.
 * LoginGalrotraAccount and BindingGalrotraAccount store the account and type on the manager before
 * sending, because their reply handlers read these values back through the getters. Success
 * handlers update SessionManager, save it, and for Facebook also send a non-blocking ON_BIND_FB
 * request. The binding flag is set by the binding panel and cleared by either binding reply or by
 * Clear.
 */
using UnityEngine;

using MiniJson;

public class GalrotraLoginManager {

	private const string CONFIG_PATH = "UserDataGalrotraAccount";

	private static GalrotraLoginManager instance_;

	private string userName_;
	private string password_;
	// 用户名
	private string loginName_;
	// 账号类型
	private int accountType_;
	
	private bool isBinding_;

	private string account_ = string.Empty;

	/// <summary>
	/// The first call constructs the instance and loads the saved credentials through Init.
	/// </summary>
	public static GalrotraLoginManager GetInstance() {
		if (instance_ == null) {
			instance_ = new GalrotraLoginManager();
			instance_.Init();
		}
		return instance_;
	}

	public void Init() {
		isBinding_ = false;

		// With no readable file, both credentials become empty, so HasGalrotraAccount returns
		// false.
		JsonValue json = HTUtility.ReadJsonFromFile(CONFIG_PATH);
		if (json == null) {
			userName_ = string.Empty;
			password_ = string.Empty;
			return ;
		}
		// These keys must match the ones written by Save.
		userName_ = json.Get("userName").GetString();
		password_ = json.Get("password").GetString();
	}

	public void Clear() {
		isBinding_ = false;
	}

	/// <summary>
	/// Saves right away, so the file then holds empty strings, and the next Init also reads them as
	/// empty.
	/// </summary>
	public void ClearGalrotraAccount() {
		userName_ = string.Empty;
		password_ = string.Empty;
		Save();
	}

	public void Save() {
		JsonValue json = new JsonValue();
		json.Add("userName", userName_);
		json.Add("password", password_);
		HTUtility.WriteJsonToFile(json, CONFIG_PATH);
	}

	/// <summary>
	/// True only when both the name and the password are non-empty.
	/// </summary>
	public bool HasGalrotraAccount() {
		return !string.IsNullOrEmpty(userName_) && !string.IsNullOrEmpty(password_);
	}

	public void Login() {
		GalroTraUnioLoginController.Create();
	}

	/// <summary>
	/// Sets the session's name and type before sending, so they stay set even if the request fails.
	/// </summary>
	public void LoginGalrotraAccount(string account, string name, int type) {
		BJDebug.Log("host:" + GamePlatform.GetInstance().GetSlbProp().host);
		
		SocketNetCommand command = new SocketNetCommand(
			NetProtocol.ON_GALROTRA_LOGIN,
			LoginGalrotraAccountSuccess,
			LoginGalrotraAccountFail
		);

		command.UnAddGID();
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("account", account);
		command.AddField("accountType", type);
		command.AddField("channelVersion", GamePlatform.GetInstance().GetStoreId() + " " + GamePlatform.GetInstance().GetChannelType().ToString());

		SessionManager.GetInstance().SetLoginName(name);
		SessionManager.GetInstance().SetAccountType(type);

		// Stored before Send, because LoginGalrotraAccountSuccess reads the type back to decide
		// whether to send the Facebook bind request.
		SetAccount(account);
		SetAccountType(type);

		SocketManager.GetInstance().Send(command);
	}

	private void LoginGalrotraAccountSuccess(JsonValue jsonData) {
		SessionManager.GetInstance().SetLoginId(jsonData.Get("uid").GetString());
		SessionManager.GetInstance().SetUserAccount(jsonData);
		
		SessionManager.GetInstance().Save();

		EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);

		// This path sends type 1 with ON_BIND_FB. The binding path sends the same protocol with no
		// type field.
		if (GetAccountType() == AccountType.Facebook) {
			SocketNetCommand socketCommand = new SocketNetCommand(
				NetProtocol.ON_BIND_FB,
				BindFBSuccess
			);
			socketCommand.SetIsBlock(false);
			socketCommand.AddField("type", 1);
			SocketManager.GetInstance().Send(socketCommand);
		}

		// Closes every UI before the state moves on, which also removes the login panel that
		// started this request.
		UIManager.GetInstance().CloseAllUI();
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
	}

	/// <summary>
	/// Only two status codes have tips, but the state always moves to LoginFinish, whatever the
	/// code.
	/// </summary>
	private void LoginGalrotraAccountFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == NetStatusCode.VELNEVIA_SIGN_UP_FAIL_1) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_1_notify"));
		} else if (statusCode == NetStatusCode.VELNEVIA_SIGN_UP_FAIL_2) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_2_notify"));
		}

		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
	}

	/// <summary>
	/// Stores the name, type and account first, because BindingGalrotraAccountSuccess reads them
	/// back. Unlike the login request, this one keeps the GID and sends the current session's login
	/// id and server id.
	/// </summary>
	public void BindingGalrotraAccount(string account, string name, int type) {
		SetLoginName(name);
		SetAccountType(type);
		SetAccount(account);
		
		SocketNetCommand command = new SocketNetCommand(
			NetProtocol.ON_GALROTRA_ACCOUNT_BINDING,
			BindingGalrotraAccountSuccess,
			BindingGalrotraAccountFail
		);
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("uid", SessionManager.GetInstance().GetLoginId());
		command.AddField("account", account);
		command.AddField("accountType", GetAccountType());
		command.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());

		SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// Adds the new account to the session's list, makes its name and type the session's current
	/// ones, saves, and clears the binding flag.
	/// </summary>
	private void BindingGalrotraAccountSuccess(JsonValue jsonData) {
		SessionManager.GetInstance().AddLoginAccount(GetAccount(), GetAccountType());
		SessionManager.GetInstance().SetLoginName(GetLoginName());
		SessionManager.GetInstance().SetAccountType(GetAccountType());
		SessionManager.GetInstance().Save();
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_account_binding_success_notify"));
		isBinding_ = false;

		if (GetAccountType() == AccountType.Facebook) {
			SocketNetCommand command = new SocketNetCommand(
				NetProtocol.ON_BIND_FB,
				BindFBSuccess
			);
			command.SetIsBlock(false);
			SocketManager.GetInstance().Send(command);
		}
	}

	private void BindFBSuccess(JsonValue jsonData) {
		Debug.Log("BindFBSuccess------BindFBSuccess");
	}

	/// <summary>
	/// Only LOGIN_ID_HAD_EXISTED shows a tip. The binding flag is cleared whether the binding fails
	/// or succeeds.
	/// </summary>
	private void BindingGalrotraAccountFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == NetStatusCode.LOGIN_ID_HAD_EXISTED) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_login_id_had_existed_notify"));
		}

		isBinding_ = false;
	}

	public void SetUserName(string val) {
		userName_ = val;
	}

	public string GetUserName() {
		return userName_;
	}

	public void SetPassword(string val) {
		password_ = val;
	}

	public string GetPassword() {
		return password_;
	}

	public void SetAccount(string val) {
		account_ = val;
	}

	public string GetAccount() {
		return account_;
	}

	/// <summary>
	/// Switching accounts just opens the login chooser again.
	/// </summary>
	public void SwitchAccount() {
		Login();
	}

	public void SetLoginName(string val) {
		loginName_ = val;
	}

	public string GetLoginName() {
		return loginName_;
	}

	public void SetAccountType(int type) {
		accountType_ = type;
	}

	public int GetAccountType() {
		return accountType_;
	}

	public void SetBindingAccount(bool val) {
		isBinding_ = val;
	}

	public bool IsBindingAccount() {
		return isBinding_;
	}
}
