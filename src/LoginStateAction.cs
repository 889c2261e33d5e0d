/*
 * Runs the login flow as state actions; each one starts in OnEnter and moves LoginManager to the
 * next state. VersionCheck may start a quick login and then asks for the version, which leads to
 * LoadServer. LoadServer reuses or fetches the server list, then goes to Login, or to
 * ServerMaintain when no server is usable; the maintenance dialog leads back to VersionCheck.
 * Login waits for the platform login, LoginFinish moves on to Idle once logged in, and PlayerLogin
 * sends the game login and goes to LoadPlayerData or Idle.
 */
using UnityEngine;
using MiniJson;

public class LoadServerStateAction : StateAction
{
    public LoadServerStateAction(){
        
    } 
    /// <summary>
    /// The cached list is reused only when the should-load flag is off and servers exist. The flag
    /// is then turned on, so the next entry fetches a fresh list.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] LoadServer");
        if(!SessionManager.GetInstance().IsShouldLoadServer() && SessionManager.GetInstance().HasServers()){
            LoginManager.GetInstance().RefreshNotice();
            LoginManager.GetInstance().RefreshServerName();
            SessionManager.GetInstance().SetShouldLoadServer(true);
            LoginManager.GetInstance().UpdateState(LoginState.Login);
        }else{
            GetServerList();
        }
    }
    /// <summary>
    /// The login id is sent only when the session has one; otherwise the server list is requested
    /// without it.
    /// </summary>
    private void GetServerList(){
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_SERVERS, GetServerSuccess, GetServerFail);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UnAddGID();
        command.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        command.AddField("lang", LanguageManager.GetInstance().GetLanguage());
        command.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
        if(SessionManager.GetInstance().HasLoginId()){
            command.AddField("loginId",SessionManager.GetInstance().GetLoginId());
        }
        SocketManager.GetInstance().Send(command);
    }
    /// <summary>
    /// The notice is replaced only when the reply contains one, but the shown notice is refreshed
    /// either way. The server falls back from the last one logged into to the first in the list.
    /// When both are null, the flow goes to ServerMaintain.
    /// </summary>
    private void GetServerSuccess(JsonValue jsonData){
        if(!jsonData.Get("notice").IsNull()){
            SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
        }
        LoginManager.GetInstance().RefreshNotice();
        SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
        
        AreaServerInfo serverInfo = SessionManager.GetInstance().GetLastLoginServer();
        if(serverInfo == null){
            serverInfo = SessionManager.GetInstance().GetFirstServer();
        }
        
        if(serverInfo == null){
            LoginManager.GetInstance().UpdateState(LoginState.ServerMaintain);
        }else{
            SessionManager.GetInstance().SetCurrentServer(serverInfo);
            SessionManager.GetInstance().SetCutVersion(serverInfo.GetVersion());
            LoginManager.GetInstance().RefreshServerName();
            LoginManager.GetInstance().UpdateState(LoginState.Login);
        }
    }

    /// <summary>
    /// Any failure of the list request is handled the same way as maintenance.
    /// </summary>
    private void GetServerFail(JsonValue jsonData){
        LoginManager.GetInstance().UpdateState(LoginState.ServerMaintain);
    }
}

public class LoginFinishStateAction : StateAction
{
    public LoginFinishStateAction(){
        
    } 
    /// <summary>
    /// Also entered when the login panel closes, whether or not login succeeded. Without a platform
    /// login it loops back to Login.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] LoginFinish");
        if(!GamePlatform.GetInstance().IsLogined()){
            LoginManager.GetInstance().UpdateState(LoginState.Login);
        }else{
            NextState();
        }
    }
    private void NextState(){
        LoginManager.GetInstance().RefreshPlayerName();
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
}

public class LoginStateAction : StateAction
{
    public LoginStateAction(){
        
    } 
    /// <summary>
    /// Goes straight to LoginFinish when already logged in. Otherwise it starts the platform login
    /// and makes no state change here.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] Login");
        if(GamePlatform.GetInstance().IsLogined()){
            LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        }else{
            GamePlatform.GetInstance().Login();
        }
    }
}

public class PlayerLoginStateAction : StateAction
{
    public PlayerLoginStateAction(){
        
    }
    protected static string ANDROID_CHANNELS_FORMAT = "public_channel_{0},area_channel_{1}_{2},player_channel_{3}_{4}";

    /// <summary>
    /// The game login command sets no host or port, unlike the other requests here, and sends
    /// isUpdateMac as 1. The push token request, and the shop price request when not on the
    /// GameView platform, are sent right after it without waiting for its reply.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] PlayerLogin");
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOGIN, LoginOver, LoginFail);
        command.UnAddGID();
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
        command.AddField("isUpdateMac", 1);
        SocketManager.GetInstance().Send(command);
        SubscribeNotify();

        if(!GamePlatform.GetInstance().IsGameViewPlatform()){
            LoadAppShopPrice();
        }
    }

    /// <summary>
    /// A non-blocking request with global handling turned off and no failure handler.
    /// </summary>
    private void LoadAppShopPrice(){
        SocketNetCommand command = new SocketNetCommand((short)301, LoadAppShopPriceSuccess);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        command.UnAddGID();
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Collects each goods entry's iapId string into a JSON array and passes the array's text to
    /// MobileSDK. For example, goods with the ids a and b give an array of those two strings. An
    /// empty serialized string stops before the SDK call.
    /// </summary>
    private void LoadAppShopPriceSuccess(JsonValue jsonData){
        JsonValue jsonArray = JsonValue.Array();
        JsonValue goods = jsonData.Get("goods");
        for(int i = 0; i < goods.GetLength(); i++){
            jsonArray.Add((object)goods.Get(i).Get("iapId").GetString());
        }
        string data = MiniJson.JsonUtility.ToString(jsonArray);
        if(string.IsNullOrEmpty(data)){
            return;
        }
        MobileSDK.LoadAppShop(data);
    }
    /// <summary>
    /// The push token is read from MobileSDK at each player login and sent, non-blocking, with the
    /// login id, the current server id and the device.
    /// </summary>
    private void SubscribeNotify(){
        string pushToken = MobileSDK.GetPushToken();
        BJDebug.Log("[PlayerLoginStateAction] Push Token:"+pushToken);

        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_UPDATE_PUSH_TOKEN, SendTokenSuccess);
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UnAddGID();
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
        command.AddField("deviceToken", pushToken);
        command.AddField("device", GamePlatform.GetInstance().GetDevice());
        SocketManager.GetInstance().Send(command);
    }
    /// <summary>
    /// Nothing is done with the reply.
    /// </summary>
    private void SendTokenSuccess(JsonValue jsonData){
        
    }
    /// <summary>
    /// A missing exist field counts as 1: the session is saved, the basic data is loaded and the
    /// flow moves to LoadPlayerData. Any other value, such as 0, opens the create panel, or, when
    /// the current server is full, a dialog whose confirm returns to Idle.
    /// </summary>
    private void LoginOver(JsonValue jsonData){
        EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 2);

        int exist = MiniJson.JsonUtility.GetInt(jsonData, "exist", 1);
        EventNotificationCenter.GetInstance().Broadcast<int>("CloseEnterGame", exist);

        if(exist == 1){
            SessionManager.GetInstance().Save();
            SignInInitManager.GetInstance().LoadBasicData(jsonData);
            LoginManager.GetInstance().UpdateState(LoginState.LoadPlayerData);
        }else{
            if(SessionManager.GetInstance().GetCurrentServer().IsFull()){
                UIConfirmController.CreateRootPanel(FullEnter, LanguageManager.GetInstance().GetText("dialog_server_full"));
            }else{
                GameObject.Instantiate(Resources.Load("Gui/GameCreate/GameCreatePanel"));
            }
        }
    }

    private void FullEnter(GameObject go){
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
    
    /// <summary>
    /// A banned account gets a tip, and every failure ends in Idle.
    /// </summary>
    private void LoginFail(JsonValue jsonData){
        int code = NetUtility.GetStatusCode(jsonData);

        if(code == NetStatusCode.ACCOUNT_IS_BAN){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("account_is_ban"));
        }
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
}

public class ServerMaintainStateAction : StateAction
{
    public ServerMaintainStateAction(){
        
    } 
    /// <summary>
    /// The message depends on whether the device has any network. Confirming either message
    /// restarts the flow from VersionCheck.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] ServerMaintain");
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            UIConfirmController.CreateRootPanel(NextState, LanguageManager.GetInstance().GetText("network_not_reachable"));
        }else{
            UIConfirmController.CreateRootPanel(NextState, LanguageManager.GetInstance().GetText("dialog_server_maintain"));
        }
    }

    private void NextState(GameObject go){
        LoginManager.GetInstance().UpdateState(LoginState.VersionCheck);
    }
}

public class SwitchAccountStateAction : StateAction
{
    public SwitchAccountStateAction(){
        
    } 
    public override void OnEnter(){
        BJDebug.Log("[State] SwitchAccount");
        GamePlatform.GetInstance().SwitchAccount();
    }
}

public class SyncConfigStateAction : StateAction
{
    private SocketNetCommand loadCommand_;

    public SyncConfigStateAction(){
        
    } 
    public override void OnEnter(){
        BJDebug.Log("[State] SyncConfig");
        // The socket address comes from the local host prop when the platform uses local mode.
        // Otherwise it comes from the current server chosen in LoadServer, and it is set before
        // the module loader is created.
        AreaServerInfo serverInfo = SessionManager.GetInstance().GetCurrentServer();
        if(GamePlatform.GetInstance().IsUseLocal()){
            HostProp propTemp = GamePlatform.GetInstance().GetLocalHost();
            SocketManager.GetInstance().SetIPAddress(propTemp.host, propTemp.port);  
        } else {
            SocketManager.GetInstance().SetIPAddress(serverInfo.GetHost(), serverInfo.GetPort());   
        }
        
        GameModuleLoadController.Create();

        LanguagePngManager.GetInstance().ChangeLanguageMaterial();
    }
}

public class VersionCheckStateAction : StateAction
{
    public VersionCheckStateAction(){
        
    } 
    /// <summary>
    /// Quick login starts only when not on the GameView platform and not logged in. The version
    /// request is sent in every case and does not wait for the quick login.
    /// </summary>
    public override void OnEnter(){
        BJDebug.Log("[State] VersionCheck");
        if(!GamePlatform.GetInstance().IsGameViewPlatform() && !GamePlatform.GetInstance().IsLogined()){
            OnQuickLogin();
        }
        GetVersion();
    }
    private void GetVersion(){
        BJDebug.Log("host: "+GamePlatform.GetInstance().GetSlbProp().host);
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_VERSION, GetVersionSuccess, GetVersionFail);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UnAddGID();
        command.AddField("versionCode", GamePlatform.GetInstance().GetVersionCode());
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(command);
    }
    /// <summary>
    /// Outside develop mode and off GameView, the session is saved and the language config is
    /// reloaded. NextState runs before the update check, so the move to LoadServer happens first.
    /// CheckUpdate gets the force flag only when the server's code is positive and above the local
    /// one: 12 against 10 checks, while 0 or 10 does not.
    /// </summary>
    private void GetVersionSuccess(JsonValue jsonData){
        int code = jsonData.Get("versionCode").GetInt();
        bool isOpenSocial = jsonData.Get("openSocial").GetInt() > 0;

        SessionManager.GetInstance().SetOpenSocial(isOpenSocial);
        
        if(!SystemConstant.DEVELOP_MODE && !GamePlatform.GetInstance().IsGameViewPlatform()){
            SessionManager.GetInstance().Save();
            LanguageManager.GetInstance().Clear();
            LanguageManager.GetInstance().InitConfig();
        }
        NextState();

        if(code > 0 && code > GamePlatform.GetInstance().GetVersionCode()){
            GamePlatform.GetInstance().CheckUpdate(jsonData.Get("force").GetInt());
        }
    }
    /// <summary>
    /// The IsSytaLiaChanel platform logs in through the SDK with GameCenter. Every other platform
    /// logs in a generated quick-game account using the builder's id and temporary name.
    /// </summary>
    public void OnQuickLogin(){
        if(GamePlatform.GetInstance().IsSytaLiaChanel()){
            MobileSDK.InitSDK(AccountType.GameCenter);
            MobileSDK.Login();
        }else{
            QuickPlayerBuilder builder = new QuickPlayerBuilder();
            GalrotraLoginManager.GetInstance().LoginGalrotraAccount(builder.GetID(), builder.GetTempName(), AccountType.QuickGame);
        }
    }
    /// <summary>
    /// A failed version request does not stop the flow; it still moves to LoadServer.
    /// </summary>
    private void GetVersionFail(JsonValue jsonData){
        NextState();
    }
    private void NextState(){
        LoginManager.GetInstance().UpdateState(LoginState.LoadServer);
    }
}
