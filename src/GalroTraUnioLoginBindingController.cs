/*
 * Shows which account types are already linked to the current session and lets the player link
 * another one. Init sets a bound or not-bound text for each type and chooses the visible buttons
 * by platform. Each handler either refuses a type that is already bound or starts that provider's
 * login. For Facebook, login is followed by the /me request, which feeds the id and name into
 * GalrotraLoginManager.BindingGalrotraAccount. The GameCenter and QQ handlers set the manager's
 * binding flag and end the panel right after starting the SDK login, without waiting for its
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalroTraUnioLoginBindingController : UIRootComponent {

	private const string GUI_PATH = "GUI/Login/GalroTraUnioLoginBindingPanel";

	public Transform titleTrans;
	public Transform closeTrans;

	public UILabel gcBindLab;
	public UILabel gpBindLab;
	public UILabel bjBindLab;
	public UILabel fbBindLab;

	public UILabel bjLab;

	public GameObject gcObj;
	public GameObject gpObj;
	public GameObject fbObj;
	public GameObject bjObj;

	public static GalroTraUnioLoginBindingController Create() {
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		GalroTraUnioLoginBindingController controller = obj.GetComponent<GalroTraUnioLoginBindingController>();
		controller.Init();
		return controller;
	}

	public void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);

		if (SessionManager.GetInstance().HasLoginAccount(AccountType.GalroTra)) {
			bjBindLab.text = LanguageManager.GetInstance().GetText("dialog_binding_content");
		} else {
			bjBindLab.text = LanguageManager.GetInstance().GetText("dialog_not_binding_content");
		}
		
		if (SessionManager.GetInstance().HasLoginAccount(AccountType.Facebook)) {
			fbBindLab.text = LanguageManager.GetInstance().GetText("dialog_binding_content");
		} else {
			fbBindLab.text = LanguageManager.GetInstance().GetText("dialog_not_binding_content");
		}

		// The gc and gp labels both follow the GameCenter account, so they always show the same
		// text.
		if (SessionManager.GetInstance().HasLoginAccount(AccountType.GameCenter)) {
			gcBindLab.text = LanguageManager.GetInstance().GetText("dialog_binding_content");
			gpBindLab.text = LanguageManager.GetInstance().GetText("dialog_binding_content");
		} else {
			gcBindLab.text = LanguageManager.GetInstance().GetText("dialog_not_binding_content");
			gpBindLab.text = LanguageManager.GetInstance().GetText("dialog_not_binding_content");
		}

		// All four buttons are hidden first, so only the ones chosen below appear. The gc button
		// is never shown by this method.
		fbObj.SetActive(false);
		bjObj.SetActive(false);
		gcObj.SetActive(false);
		gpObj.SetActive(false);

		// On this platform only the bj button shows, centred at x 0, with the email text.
		// Otherwise fb sits at x -200 and bj at x 200, and on the SytaLia channel gp is added in
		// the centre.
		if (GamePlatform.GetInstance().IsIxsaVikPlatform()) {
			bjObj.SetActive(true);
			bjObj.transform.localPosition = new Vector3(0, 10, 0);
			bjLab.text = LanguageManager.GetInstance().GetText("dialog_button_email_game");
		} else {
			fbObj.SetActive(true);
			bjObj.SetActive(true);

			if (GamePlatform.GetInstance().IsSytaLiaChanel()) {
				gpObj.SetActive(true);
				gpObj.transform.localPosition = new Vector3(0, 10, 0);
			}
			fbObj.transform.localPosition = new Vector3(-200, 10, 0);
			bjObj.transform.localPosition = new Vector3(200, 10, 0);
		}
	}

	/// <summary>
	/// Refuses an already bound GalroTra account. Otherwise it opens the sign-up binding panel and
	/// ends this one with EndWithMask.
	/// </summary>
	public void OnGalroTraLogin() {
		if (SessionManager.GetInstance().HasLoginAccount(AccountType.GalroTra)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_binding_content_tip"));
			return ;
		}
		GalroTraSignUpBindingController controller = GalroTraSignUpBindingController.Create();
		EndWithMask();
	}

	public void OnFacebook() {
		if (SessionManager.GetInstance().HasLoginAccount(AccountType.Facebook)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_binding_content_tip"));
			return ;
		}

		// Any existing Facebook session is logged out first, so FacebookLoginCallback runs after a
		// new login.
		if (FB.IsLoggedIn) {
			FB.Logout();
		}

		FB.Login(SocialManager.GetInstance().GetCurFBPermission(), FacebookLoginCallback);
	}

	public void FacebookLoginCallback(FBResult result) {

		// Checks FB.IsLoggedIn instead of the result. When login is not complete, an error is only
		// logged, and a result without an error does nothing.
		if (FB.IsLoggedIn) {
			FB.API("/me", Facebook.HttpMethod.GET, FacebookGetUserDataCallback, new Dictionary<string,string>());
			FB.ActivateApp();
		} else if (result.Error != null) {
			Debug.Log("[GarvofenLoginBindingController]" + result.Error);
		}
	}

	public void FacebookGetUserDataCallback(FBResult result) {
		Debug.Log("[GarvofenLoginBindingController] FB API /me : " + result.Text);
		MiniJson.JsonValue json = MiniJson.JsonUtility.ToObject(result.Text);
		// If the /me text does not parse, or parses to null, nothing is bound and the panel stays
		// open.
		if (json != null && !json.IsNull()) {
			GalrotraLoginManager.GetInstance().BindingGalrotraAccount(json.Get("id").GetString(), json.Get("name").GetString(), AccountType.Facebook);
			OnClose();
		}
	}
	
	/// <summary>
	/// Only logs the publish response and any error.
	/// </summary>
	public void PublishComplete(FBResult result) {
		Debug.Log( "publish response: " + result.Text );
		
		if (result.Error != null) {
			Debug.Log( "publish error: " + result.Error);
		}
	}

	/// <summary>
	/// Sets the binding flag before starting the SDK login. The flag is cleared by
	/// GalrotraLoginManager's binding reply handlers or by its Clear.
	/// </summary>
	public void OnGameCenterLogin() {
		GalrotraLoginManager.GetInstance().SetBindingAccount(true);
		MobileSDK.InitSDK(AccountType.GameCenter);
		MobileSDK.Login();
		OnClose();
	}

	/// <summary>
	/// Unlike the GameCenter handler, this logs out an existing SDK session before logging in
	/// again.
	/// </summary>
	public void OnQQLogin() {
		BJDebug.Log("QQLogin");
		GalrotraLoginManager.GetInstance().SetBindingAccount(true);
		MobileSDK.InitSDK(AccountType.QQ);
		if (MobileSDK.IsLogined()) {
			MobileSDK.Logout();
		}
		MobileSDK.Login();
		OnClose();
	}

	public void OnClose() {
		End();
	}
}
