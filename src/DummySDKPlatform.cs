/// <summary>
/// Implements ISDKPlatform without MobileSDK. Login and account switching both run
/// GalrotraLoginManager's Login, while login state, player id, name and account type are read from
/// SessionManager.
/// </summary>
public class DummySDKPlatform : ISDKPlatform {
    public DummySDKPlatform() {
    }
    
    public override bool Init() {
        return true;
    }
    
    private void OnInitComplete()
    {
        BJDebug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    public override bool IsLogined() {
        return SessionManager.GetInstance().HasLoginId();
    }

    public override void LoginR2() {
    }

    public override void Login() {
        GalrotraLoginManager.GetInstance().Login();
    }

    public override string GetPlayerID() {
        return SessionManager.GetInstance().GetLoginId();
    }

    public override string GetUserName() {
        return SessionManager.GetInstance().GetLoginName();
    }

    public override int GetAccountType() {
        return SessionManager.GetInstance().GetAccountType();
    }

    public override void SwitchAccount() {
        Login();
    }

    /// <summary>
    /// Empty override, so unlike the base class this platform never changes Screen.sleepTimeout.
    /// </summary>
    public override void EnableLockScreen(bool val) {
    }

}
