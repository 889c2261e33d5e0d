/*
 * Shows the account login panel with localized labels, fills in saved credentials, and sends a
 * login request over the socket to the SLB host. OnLogin checks the input before GalroTraLogin
 * builds the command, and the reply comes back through GalroTraLoginSuccess or GalroTraLoginFail.
 * A success stores the credentials in GalrotraLoginManager, fills the session from the reply,
 * saves, and moves LoginManager to LoginFinish. Closing the panel also moves to LoginFinish, and
 * that state sends the flow back to Login if the platform is still not logged in.
 */
using UnityEngine;
using MiniJson;

public class GalroTraLoginController : UIRootComponent{
    private const string GUI_PATH = "GUI/Login/GalroTraLoginPanel";
    public Transform titleTrans;
    public Transform loginLabelTrans;
    public Transform signUpLabelTrans;
    public Transform accountLabelTrans;
    public UIInput accountUIInput;
    public Transform passwordLabelTrans;
    public UIInput passwordUIInput;

    /// <summary>
    /// Loads the panel prefab from Resources, takes its controller and runs Init before returning,
    /// so callers get a panel whose labels are already set.
    /// </summary>
    public static GalroTraLoginController Create(){
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        GalroTraLoginController controller = go.GetComponent<GalroTraLoginController>();
        controller.Init();
        return controller;
    }

    /// <summary>
    /// Each UIInput's label gets a hint text. The saved account and password then replace the input
    /// text only when GalrotraLoginManager reports a stored account.
    /// </summary>
    public void Init(){
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_login"), loginLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_sign_up"), signUpLabelTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
        accountUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_email_notify");

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
        passwordUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_password_notify");

        //predata.
        if(GalrotraLoginManager.GetInstance().HasGalrotraAccount()){
            accountUIInput.text = GalrotraLoginManager.GetInstance().GetUserName();
            passwordUIInput.text = GalrotraLoginManager.GetInstance().GetPassword();
        }
    }
    
    public void OnSignUp(){
        GalroTraSignUpController.Create();
        EndWithMask();
    }
    /// <summary>
    /// The checks run in order and stop at the first failure with a tip: empty account, empty
    /// password, then a password that HTUtility.IsOnlyChar rejects. Only input that passes all
    /// three reaches GalroTraLogin.
    /// </summary>
    public void OnLogin(){
        if(string.IsNullOrEmpty(accountUIInput.value)){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_email_need_notify"));
            return;   
        }
        
        if(string.IsNullOrEmpty(passwordUIInput.value)){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_password_need_notify"));
            return;   
        }

        if(!HTUtility.IsOnlyChar(passwordUIInput.value)){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_19_notify"));
            return;   
        }

        GalroTraLogin(accountUIInput.value, passwordUIInput.value);
    }
    /// <summary>
    /// Builds the login command without a GID and points it at the SLB host and port. It carries
    /// the account, the password and the GalroTra account type, and the two handlers receive the
    /// server reply.
    /// </summary>
    public void GalroTraLogin(string account, string password){
        BJDebug.Log("host: "+GamePlatform.GetInstance().GetSlbProp().host);
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NEW_GALROTRA_LOGIN, GalroTraLoginSuccess, GalroTraLoginFail);
        command.UnAddGID();
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.AddField("account", account);
        command.AddField("password", password);
        command.AddField("accountType", AccountType.GalroTra);
        SocketManager.GetInstance().Send(command);
    }
    /// <summary>
    /// The user name and password go to GalrotraLoginManager before the session is filled, because
    /// the session login name is read back from it. Save runs after all the setters so the stored
    /// data includes them.
    /// </summary>
    private void GalroTraLoginSuccess(JsonValue jsonData){
        GalrotraLoginManager.GetInstance().SetUserName(accountUIInput.label.text);
        GalrotraLoginManager.GetInstance().SetPassword(passwordUIInput.value);

        SessionManager.GetInstance().SetAccountType(AccountType.GalroTra);
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uid").GetString());
        SessionManager.GetInstance().SetLoginName(GalrotraLoginManager.GetInstance().GetUserName());
        SessionManager.GetInstance().SetUserAccount(jsonData);
        
        GalrotraLoginManager.GetInstance().Save();

        EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        End();
    }
    
    /// <summary>
    /// Maps the status code to one of six localized tips. Any other code shows nothing, and the
    /// panel stays open either way.
    /// </summary>
    private void GalroTraLoginFail(JsonValue jsonData){
        int code = NetUtility.GetStatusCode(jsonData);

        if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_1){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_1_notify"));
        }else if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_2){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_2_notify"));
        }else if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_3){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_3_notify"));
        }else if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_4){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_4_notify"));
        }else if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_5){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_5_notify"));
        }else if(code == NetStatusCode.GALROTRA_SIGN_UP_FAIL_6){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_galrotra_sign_up_fail_6_notify"));
        }
    }
    
    /// <summary>
    /// Back works the same as close.
    /// </summary>
    public override void BackEnd(){
        OnClose();
    }
    /// <summary>
    /// Moves to LoginFinish even when no login has succeeded. That state returns to Login when the
    /// platform is not logged in.
    /// </summary>
    public void OnClose(){
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        End();
    }
}
