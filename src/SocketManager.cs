/*
 * Central network dispatcher kept as a scene singleton. It turns each SocketNetCommand into a
 * NetRequest and picks its compression, host and port. Blocking commands go to ExecutionManager
 * behind a touch-blocking wait layer; the rest go to AsyncExecutionManager. Send first stamps
 * shared fields onto the command, while SendWithoutFilter, also used for retries, sends the
 * command as it stands. The manager owns a global status handler that maps server status codes to
 * localized messages and recovery actions such as resyncing data or logging out, and each command
 * consults it through GlobalHandle. It also keeps per-command signs and the last server day for
 * day-change resyncs.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;
using System;

public class SocketManager : MonoBehaviour
{
    private NetStatusHandler globalHandler_ = new NetStatusHandler();
    
    /// <summary>
    /// Holds only ZIP_SIGN_COMMAND; codes at or above that value take the signed path in
    /// SendWithoutFilter and never consult this set.
    /// </summary>
    public static HashSet<short> ZIP_REQUEST_COMMAND = new HashSet<short>(new short[] { ZIP_SIGN_COMMAND });
    /// <summary>
    /// Command codes whose responses are compressed when sent on the unsigned path.
    /// </summary>
    public static HashSet<short> ZIP_RESPONSE_COMMAND = new HashSet<short>(new short[] { ZIP_SIGN_COMMAND,
																						NetProtocol.ON_FINISH_STORY,
																						NetProtocol.ON_BATTLE,
                                                                                        NetProtocol.ON_ROB,
                                                                                        NetProtocol.ON_FRIEND_FIGHT,
																						NetProtocol.ON_FETCH_ROB_LOG,
                                                                                        NetProtocol.ON_ARENA_INFO,
                                                                                        NetProtocol.ON_LOGIN,
																						NetProtocol.ON_FRIEND_SOCIAL_PEEP});
	/// <summary>
	/// Threshold code: any command code at or above it is sent signed, with both request and
	/// response compression on.
	/// </summary>
	public const short ZIP_SIGN_COMMAND = 20000;
	public const int ASSIST_COLLECT_COIN = 100;
	
    /// <summary>
    /// Last sign received per command code; UseSign reads it, OnDataNew replaces it, and Clear
    /// empties it.
    /// </summary>
    private Dictionary<short, string> signBucket_ = new Dictionary<short, string>();

    private static SocketManager instance_;
    private string ipAddress_;
    private int port_;
    private LoadingMaskLayerController waitLayer_;
    /// <summary>
    /// Last server day set through SetDay; -1 means no day is known yet, which turns off day-change
    /// resyncs.
    /// </summary>
    private int day_ = -1;
    /// <summary>
    /// Status code that SocketNetCommand.FakeSc adds to every response while isFakeSc is set.
    /// </summary>
    public int sc;
	public bool isFakeSc;
    /// <summary>
    /// Config flag of the command most recently passed to SendWithoutFilter; OpenWaitLayer reads it
    /// right after, within the same send.
    /// </summary>
    private bool isConfigRequest_;
    
    public SocketManager()
    {
    }
    
    /// <summary>
    /// A second instance logs an error but still replaces the stored one, so GetInstance returns
    /// the most recently awakened manager.
    /// </summary>
    private void Awake() {
        if(instance_) {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    
    public static SocketManager GetInstance() {
        return instance_;
    }
    
    /// <summary>
    /// Runs Init and, in develop mode, logs how many seconds it took, measured from DateTime.Now
    /// ticks.
    /// </summary>
    public void InitConfig() {
		
		System.TimeSpan startTime = new System.TimeSpan(DateTime.Now.Ticks);
		
		Init();

		System.TimeSpan endTime = new System.TimeSpan(DateTime.Now.Ticks);
		System.TimeSpan span = endTime.Subtract(startTime).Duration();
		string resultStr = span.TotalSeconds.ToString();
		if(SystemConstant.DEVELOP_MODE) {
			BJDebug.Log(GetType().Name + " : " + resultStr);
		}
    }
    
    public void SetIPAddress(string ipAddress, int port) {
        ipAddress_ = ipAddress;
        port_ = port;
    }
    
    /// <summary>
    /// Sends the command without adding the fields that FilterCommand stamps;
    /// SocketNetCommand.SendAgain uses this for retries, so a retried request keeps its original
    /// opId.
    /// </summary>
    public void SendWithoutFilter(SocketNetCommand command) {
        NetRequest request = new NetRequest();
        request.Code = command.GetCommandCode();
        this.isConfigRequest_ = command.IsConfigRequest();
        // Example: code 20001 goes out as GetSignContent with both compression flags on, while
        // code 100 sends plain content and is compressed only as listed in the two sets.
        if (request.Code >= ZIP_SIGN_COMMAND) {
            request.Body = command.GetSignContent();
            request.SetRequestZip(true);
            request.SetResponseZip(true);
        } else {
            request.Body = command.GetContent();
            request.SetRequestZip(ZIP_REQUEST_COMMAND.Contains(command.GetCommandCode()));
            request.SetResponseZip(ZIP_RESPONSE_COMMAND.Contains(command.GetCommandCode()));
        }
        request.SetDevelop(SystemConstant.DEVELOP_MODE);
        // A host set on the command through SetHost overrides the manager's address, and the
        // command's own port is used with it; that port stays 0 unless SetPort was called.
        if(command.IsAssignHost()) {
            request.IP = command.GetHost();
            request.Port = command.GetPort();
        } else {
            request.IP = ipAddress_;
            request.Port = port_;
        }
        // Blocking commands go to the sync execution manager and raise the wait layer.
        // Non-blocking ones go to the async manager with global status handling switched off on
        // the command, so GlobalHandle is skipped for their responses.
        if(command.IsBlock()) {
            ExecutionManager.GetInstance().SubmitAndManage(new NetCallable(request), new BlockCallableHandler(command));
            OpenWaitLayer();
        } else {
            BJDebug.LogCG("+++++++++++++++++++++++++++++++++++++++++ No block CMD:" + command.GetCommandCode());
            command.SetDoGlobalHandle(false);
            AsyncExecutionManager.GetInstance().SubmitAndManage(new NetCallable(request), new SimpleCallableHandler(command));
        }
    }

    public void Send(SocketNetCommand command) {
        FilterCommand(command);
        SendWithoutFilter(command);
    }
    
    /// <summary>
    /// Adds gpId (the user id) and the MAC address unless the command opted out, then adds a fresh
    /// GUID as opId plus the store value, the language and the store id.
    /// </summary>
    public void FilterCommand(SocketNetCommand command) {
        if(command.IsAddGID()) {
            command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        }
        if(command.IsAddMac()) {
            NetUtility.AddMacAddress(command);
        }
        string opId = PlatformUtility.GenerateGUID();
        command.AddField("opId", opId);
        command.AddField("p", GamePlatform.GetInstance().GetStoreValue());
		command.AddField("lang", LanguageManager.GetInstance().GetLanguage());
        command.AddField("pf", GamePlatform.GetInstance().GetStoreId());
    }
    
    /// <summary>
    /// Returns true when the global handler claimed the response's status; SocketNetCommand then
    /// calls the command's fail callback and skips its own handlers.
    /// </summary>
    public bool GlobalHandle(JsonValue jsonData) {
        return globalHandler_.Response(jsonData);
    }
    
    /// <summary>
    /// The global handlers are registered only here; OnRecoveryFromBackground re-initializes only
    /// the execution managers, and Clear leaves the global handlers in place.
    /// </summary>
    public void Init() {
        ExecutionManager.GetInstance().Init();
        AsyncExecutionManager.GetInstance().Init();
        InitGlobalStatusHandler();
    }
    
    /// <summary>
    /// Drops stored signs, clears both execution managers and closes the wait layer; entering the
    /// background runs this.
    /// </summary>
    public void Clear() {
        signBucket_.Clear();
        ExecutionManager.GetInstance().Clear();
        CloseWaitLayer();
        AsyncExecutionManager.GetInstance().Clear();
    }
    
    public void OnEnterBackground() {
        Clear();
    }
    public void OnRecoveryFromBackground() {
        ExecutionManager.GetInstance().Init();
        AsyncExecutionManager.GetInstance().Init();
    }

    /// <summary>
    /// Returns the stored sign, or an empty string when none is stored for the code, e.g. before
    /// any 1003 response.
    /// </summary>
    public string GetSign(short command) {
        string sign;
        signBucket_.TryGetValue(command, out sign);
        if(sign == null) {
            sign = string.Empty;
        }
        return sign;
    }
    
    public void AddSign(short command, string sign) {
        signBucket_[command] = sign;
    }
    
    /// <summary>
    /// Only one wait layer exists at a time, and config requests never show one. The layer is
    /// placed on top, and first touch stays disabled until CloseWaitLayer runs.
    /// </summary>
    public void OpenWaitLayer() {
        if(waitLayer_ != null) {
            return;
        }
		if (this.isConfigRequest_) {
			return;
		}
        
        waitLayer_ = LoadingMaskLayerController.Create();
        UIManager.GetInstance().CreateTopLayer(waitLayer_.transform);
        UIManager.GetInstance().EnableFirstTouch(false);
    }
    
    /// <summary>
    /// Does nothing when no layer is open; otherwise it ends the layer, re-enables first touch and
    /// forgets the layer so the next blocking send can open a new one.
    /// </summary>
    public void CloseWaitLayer() {
        if(waitLayer_ == null) {
            return;
        }
        waitLayer_.End();
        UIManager.GetInstance().EnableFirstTouch(true);
        waitLayer_ = null;
    }
    
    public void SetDay(int day) {
        day_ = day;
    }
    
    /// <summary>
    /// Example: with day_ at 5, day 6 needs a sync and day 5 does not; with day_ at -1, no day
    /// needs one.
    /// </summary>
    public bool IsRequireSyncDayData(int day) {
        if(day_ == -1) {
            return false;
        }
        return day_ != day;
    }
    
    /// <summary>
    /// The resync sends ON_LOGIN non-blocking, with global handling and day sync turned off so its
    /// own response cannot start another resync; its result goes to SyncBasicOver. Nothing is sent
    /// while the user id is null or empty.
    /// </summary>
    public void SyncDayData(int day) {
        if(IsRequireSyncDayData(day)) {
            if(PlayerInfo.GetInstance().GetUserId() == null || PlayerInfo.GetInstance().GetUserId() == string.Empty) {
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncBasicOver);
            command.SetIsBlock(false);
            command.SetDoGlobalHandle(false);
            command.SetIsSyncDayData(false);
            Send(command);
        }
    }
    
    #region Inner method
    
    /// <summary>
    /// Maps server status codes to a localized message and a reaction: resync basic data, resync
    /// all data, resync basic and cabin data, log out, a develop-only dialog for -1, or no action
    /// for the null callbacks. Message texts are fetched once here, so they stay in the language
    /// active when Init ran.
    /// </summary>
    private void InitGlobalStatusHandler() {
        globalHandler_.AddItemHandler(new NetStatusItemHandler(-1, GetLocalText("net_unknow_error"), ServerBreak));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(-2, GetLocalText("net_param_error"), new CSharpCallbackFun(null)));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(-8, GetLocalText("command_sign_error"), new CSharpCallbackFun(null)));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1000, GetLocalText("basic_no_enough_money"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1026, GetLocalText("basic_no_enough_vip_level"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1001, GetLocalText("basic_no_coin"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1002, GetLocalText("basic_no_enough_exp"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1004, GetLocalText("basic_no_enough_phsical_power"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1047, GetLocalText("player_basic_data_isnt_sync"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1005, GetLocalText(LanguageBudoKey.player_not_enough_level.ToString()), SyncAllData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1006, GetLocalText("dialog_full_of_builder"), SyncBasicAndCabinData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1007, GetLocalText("basic_no_enough_exp_book"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1008, GetLocalText("dialog_no_living_room"), SyncBasicAndCabinData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1009, GetLocalText("basic_no_enough_repute"), SyncBasicData));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(-3, GetLocalText("login_in_other_place"), Logout));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(-4, GetLocalText("force_relogin"), Logout));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1015, GetLocalText("dialog_error_cabin_state"), Logout));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(1041, GetLocalText("ship_sailor_existed"), new CSharpCallbackFun(null)));
        globalHandler_.AddItemHandler(new NetStatusItemHandler(2900, GetLocalText(LanguageSlotKey.slot_exchange_no_enough_score.ToString()), SyncBasicData));
		globalHandler_.AddItemHandler(new NetStatusItemHandler(3026, GetLocalText("society_info_isnt_sync"), SyncAllData));
		globalHandler_.AddItemHandler(new NetStatusItemHandler(8100, GetLocalText("dialog_battle_time_out"), Logout));
    }

	
	private string GetLocalText(string key) {
		return LanguageManager.GetInstance().GetText(key);
	}
	
    /// <summary>
    /// Shows the unusual-server dialog only in develop mode; outside it, status -1 has no visible
    /// reaction here.
    /// </summary>
    private void ServerBreak(JsonValue json) {
        if(SystemConstant.DEVELOP_MODE) {
			BJDebug.Log(" is server break!");
            UIConfirmController.CreateRootPanel(null, LanguageManager.GetInstance().GetText("dialog_server_unusual"));
        }
    }
    
    /// <summary>
    /// Sends ON_LOGIN through Send, so the request gets fresh filter fields, and loads the result
    /// in SyncBasicOver.
    /// </summary>
    private void SyncBasicData(JsonValue json) {
		BJDebug.Log(" is server break!");
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncBasicOver);
        GetInstance().Send(command);
    }
    
    private void SyncBasicOver(JsonValue json) {
		BJDebug.Log(" is server break!");
        SignInInitManager.GetInstance().LoadBasicData(json);
    }
    
    private void SyncBasicAndCabinData(JsonValue json) {
		BJDebug.Log(" is server break!");
        SignInInitManager.GetInstance().SyncBasicAndCabinData(this, PostLoadSuccess, null);
    }
    
    private void SyncAllData(JsonValue json) {
		BJDebug.Log(" is server break!");
        SignInInitManager.GetInstance().SyncAllData(this, PostLoadSuccess, null);
    }
    
	/// <summary>
	/// Rebuilds the cabin and sailor models only in the ShipInside scene, releasing both before
	/// creating them again.
	/// </summary>
	private void PostLoadSuccess(JsonValue json) {
        string sceneName = HTSceneManager.GetInstance().GetCurrentScene().GetName();
        // Update ship if in self cabin
		if(!sceneName.Equals(EnumSceneNameTable.ShipInside.ToString())) {
			return;
        }
		CabinManager.GetInstance().ReleaseModel();
		SailorManager.GetInstance().ReleaseModel();
		CabinManager.GetInstance().CreateModel();
		SailorManager.GetInstance().CreateModel();
    }
    
    /// <summary>
    /// Logs out through the navigator, then drops all pending tasks and the wait layer.
    /// </summary>
    private void Logout(JsonValue json) {
		BJDebug.Log(" is server break!");
        NavigatorManager.GetInstance().Logout();
		GetInstance().ClearAllTasks();
    }
    #endregion

    public string GetIPAddress() {
        return ipAddress_;
    }
    
    public int GetPort() {
        return port_;
    }
    
    /// <summary>
    /// Clears the pending tasks of both execution managers, closing the wait layer between the two.
    /// </summary>
    public void ClearAllTasks() {

       ExecutionManager.GetInstance().ClearAllTasks();
       CloseWaitLayer();

	   AsyncExecutionManager.GetInstance().ClearAllTasks();
    }

    public int GetFakeSc() {
        return this.sc;
    }

    public bool IsUseFakeSc() {
        return this.isFakeSc;
    }
    
}
