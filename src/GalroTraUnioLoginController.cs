/*
 * Shows the login chooser, using the same platform-based button layout as the binding panel. The
 * Facebook and quick-login paths end in GalrotraLoginManager.LoginGalrotraAccount. The email
 * button opens the GalroTra login panel, and the GameCenter and QQ buttons hand off to MobileSDK.
 * Unlike the binding panel, no handler checks accounts that are already linked, and closing moves
 * the login state to LoginFinish.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJson;

public class GalroTraUnioLoginController : UIRootComponent {

	private const string GUI_PATH = "GUI/Login/GalroTraUnioLoginPanel";

	public GameObject gcObj;
	public GameObject gpObj;
	public GameObject fbObj;
	public GameObject bjObj;

	public UILabel bjLab;

	public Transform titleTrans;

	public Transform quickLabelTrans;

	public static GalroTraUnioLoginController Create() {
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		GalroTraUnioLoginController controller = obj.GetComponent<GalroTraUnioLoginController>();
		controller.Init();
		return controller;
	}

	public void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_login"), titleTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_quick_game"), quickLabelTrans);

		fbObj.SetActive(false);
		bjObj.SetActive(false);
		gcObj.SetActive(false);
		gpObj.SetActive(false);

		// Same layout as the binding panel: bj alone and centred on this platform; otherwise fb at
		// x -200, bj at x 200, and gp centred only on the SytaLia channel.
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
	/// Replaces this panel with the email login panel without changing the login state.
	/// </summary>
	public void OnGalroTraLogin() {
		GalroTraLoginController controller = GalroTraLoginController.Create();
		End();
	}

	public void OnFacebook() {
		if (FB.IsLoggedIn) {
			FB.Logout();
		}

		FB.Login(SocialManager.GetInstance().GetCurFBPermission(), FacebookLoginCallback);
	}

	public void FacebookLoginCallback(FBResult result) {

		if (FB.IsLoggedIn) {
			FB.API("/me", Facebook.HttpMethod.GET, FacebookGetUserDataCallback, new Dictionary<string,string>());
			FB.ActivateApp();
		} else if (result.Error != null) {
			Debug.Log("[VelneViaLoginController]" + result.Error);
		}
	}

	/// <summary>
	/// The Facebook id is sent as the account and the Facebook name becomes the session login name.
	/// The panel ends only when the /me text parses to a JSON value that is not null.
	/// </summary>
	public void FacebookGetUserDataCallback(FBResult result) {
		Debug.Log("[VelneViaLoginController] FB API /me : " + result.Text);
		MiniJson.JsonValue json = MiniJson.JsonUtility.ToObject(result.Text);
		if (json != null && !json.IsNull()) {
			GalrotraLoginManager.GetInstance().LoginGalrotraAccount(json.Get("id").GetString(), json.Get("name").GetString(), AccountType.Facebook);
			End();
		}
	}
	
	public void PublishComplete(FBResult result) {
		Debug.Log( "publish response: " + result.Text );
		
		if (result.Error != null) {
			Debug.Log( "publish error: " + result.Error);
		}
	}

	/// <summary>
	/// Neither SDK handler ends the panel, so it stays open while the SDK login runs.
	/// </summary>
	public void OnGameCenterLogin() {
		MobileSDK.InitSDK(AccountType.GameCenter);
		MobileSDK.Login();
	}

	public void OnQQLogin() {
		BJDebug.Log("QQLogin");
		MobileSDK.InitSDK(AccountType.QQ);
		if (MobileSDK.IsLogined()) {
			MobileSDK.Logout();
		}
		MobileSDK.Login();
	}

	/// <summary>
	/// The quick login uses an id built from the device's unique id and a temporary name. The panel
	/// ends right after the request is sent, before any reply.
	/// </summary>
	public void OnQuickLogin() {
		QuickPlayerBuilder quickPlayerBuilder = new QuickPlayerBuilder();
		GalrotraLoginManager.GetInstance().LoginGalrotraAccount(quickPlayerBuilder.GetID(), quickPlayerBuilder.GetTempName(), AccountType.QuickGame);

		End();
	}

	/// <summary>
	/// Sends the back action through OnClose, so both exits set LoginFinish.
	/// </summary>
	public override void BackEnd() {
		OnClose();
	}

	public void OnClose() {
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
		End();
	}
}
