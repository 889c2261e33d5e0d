/*
 * Shows an email and password sign-up panel, fills its labels with localized text, checks the
 * three inputs locally and then sends a sign-up request over the socket. Create loads the prefab
 * and runs Init before handing the controller back. OnSignUp stops at the first failed check; if
 * all pass, it calls GalroTraSignUp. On success, the reply handler copies the typed values into
 * GalrotraLoginManager and SessionManager, saves them, moves the login state machine to
 * LoginFinish and ends the panel. A failed request only shows a tip and leaves the panel open,
 * while closing by button or back also moves the state to LoginFinish.
 */
using UnityEngine;

using MiniJson;

public class GalroTraSignUpController : UIRootComponent {

	private const string GUI_PATH = "GUI/Login/GalroTraSignUpPanel";

	public Transform titleTrans;
	public Transform signUpLabelTrans;

	public Transform accountLabelTrans;
	public UIInput accountUIInput;
	public Transform accountLeftLabelTrans;
	public Transform accountRightLabelTrans;

	public Transform passwordLabelTrans;
	public UIInput passwordUIInput;
	public Transform passwordLeftLabelTrans;
	public Transform passwordRightLabelTrans;

	public Transform rePasswordLabelTrans;
	public UIInput rePasswordUIInput;
	public Transform rePasswordLeftLabelTrans;
	public Transform rePasswordRightLabelTrans;

	/// <summary>
	/// Init runs before the controller is returned, so callers always get a panel whose labels are
	/// already filled.
	/// </summary>
	public static GalroTraSignUpController Create() {
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		GalroTraSignUpController controller = obj.GetComponent<GalroTraSignUpController>();
		controller.Init();
		return controller;
	}

	/// <summary>
	/// Each of the three input rows gets the same shared "need" text on its left label and its own
	/// tip text on its right label.
	/// </summary>
	public void Init() {

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_sign_up"), signUpLabelTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
		// Writes the hint straight into the input's own label instead of going through
		// NGUIUtility, so it is shown inside the field itself.
		accountUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_email_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_need"), accountLeftLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_input_email_tip_notify"), accountRightLabelTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
		passwordUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_need"), passwordLeftLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_input_password_tip_notify"), passwordRightLabelTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_repassword"), rePasswordLabelTrans);
		rePasswordUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_repassword_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_need"), rePasswordLeftLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_input_repassword_tip_notify"), rePasswordRightLabelTrans);
	}

	/// <summary>
	/// Runs the checks in a fixed order: empty account, empty password, password mismatch, then the
	/// IsOnlyChar rule. Each failed check shows one tip and returns, so only the first failure is
	/// reported. For example, account "a@b", password "abc" and re-entry "abd" give only the
	/// mismatch tip, and no request is sent.
	/// </summary>
	public void OnSignUp() {
		if (string.IsNullOrEmpty(accountUIInput.value)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_email_need_notify"));
			return ;
		}

		if (string.IsNullOrEmpty(passwordUIInput.value)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_password_need_notify"));
			return ;
		}

		// An empty re-entry cannot equal a non-empty password, so this check also catches a
		// missing second entry.
		if (!passwordUIInput.value.Equals(rePasswordUIInput.value)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_repassword_fail_notify"));
			return ;
		}

		// Runs after the match check, so when both would fail the player sees the mismatch tip.
		if (!HTUtility.IsOnlyChar(passwordUIInput.value)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_19_notify"));
			return ;
		}
		
		GalroTraSignUp(accountUIInput.value, passwordUIInput.value, rePasswordUIInput.value);
	}

	/// <summary>
	/// Sends the account, both password entries, the GalroTra account type and a channel string.
	/// The channel string is the store id and the channel type joined by one space. UnAddGID and
	/// the SLB host and port are set the same way as in GalrotraLoginManager.LoginGalrotraAccount.
	/// </summary>
	public void GalroTraSignUp(string account, string password, string rePassword) {
		SocketNetCommand command = new SocketNetCommand(
			NetProtocol.ON_NEW_GALROTRA_SIGN_UP,
			GalroTraSignUpSuccess,
			GalroTraSignUpFail
		);

		command.UnAddGID();
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("account", account);
		command.AddField("password", password);
		command.AddField("password2", rePassword);
		command.AddField("accountType", AccountType.GalroTra);
		command.AddField("channelVersion", GamePlatform.GetInstance().GetStoreId() + " " + GamePlatform.GetInstance().GetChannelType().ToString());
		
		SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// Reads the name and password from the input fields as they are when the reply arrives, not
	/// from the arguments that were sent.
	/// </summary>
	private void GalroTraSignUpSuccess(JsonValue jsonData) {
		GalrotraLoginManager.GetInstance().SetUserName(accountUIInput.value);
		GalrotraLoginManager.GetInstance().SetPassword(passwordUIInput.value);
		SessionManager.GetInstance().SetAccountType(AccountType.GalroTra);
		SessionManager.GetInstance().SetLoginId(jsonData.Get("uid").GetString());
		// The login name is read back from GalrotraLoginManager, which two lines above was set to
		// the account text.
		SessionManager.GetInstance().SetLoginName(GalrotraLoginManager.GetInstance().GetUserName());
		SessionManager.GetInstance().SetUserAccount(jsonData);

		// Persists the user name and password through GalrotraLoginManager.Save, so that its Init
		// can reload them on a later run.
		GalrotraLoginManager.GetInstance().Save();
		EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
		
		// The state changes to LoginFinish before End, the same order OnClose uses.
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
		End();
	}

	/// <summary>
	/// Maps the six known status codes to their own tips. Any other code shows nothing, and in
	/// every case the panel stays open for another try.
	/// </summary>
	private void GalroTraSignUpFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_1) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_1_notify"));
		} else if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_2) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_2_notify"));
		} else if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_3) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_3_notify"));
		} else if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_4) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_4_notify"));
		} else if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_5) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_5_notify"));
		} else if (statusCode == NetStatusCode.GALROTRA_SIGN_UP_FAIL_6) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_6_notify"));
		}
	}

	/// <summary>
	/// Sends the back action through OnClose, so leaving by back also sets LoginFinish.
	/// </summary>
	public override void BackEnd() {
		OnClose();
	}

	public void OnClose() {
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
		End();
	}
}
