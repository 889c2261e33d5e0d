/*
 * Represents one server request together with its response handling. A SocketNetCommand carries
 * its field map, its flags and a status handler that maps status codes to callbacks, and
 * SocketManager sends it. Response parses the reply and pushes shared data into the global
 * managers. Then, if the command still applies, it syncs the time, lets the global handler claim
 * the status, runs its own handlers and checks for a day change. A status that no handler takes
 * calls the default fail callback, and network errors (status -2000) either retry, ask the user to
 * retry or, during the guide, offer a rollback.
 */
using UnityEngine;
using MiniJson;

public class SocketNetCommand : NetCommand
{
	private int spanTime;
    protected CallbackFun defaultFailFunc_;
    protected JsonValue errorJson_;
    protected bool isAssignHost_;
    protected string host_;
    protected int port_;
    protected bool isDestroy_;
    protected bool isPageRequest_;
    protected MonoBehaviour mono_;
    protected bool isConfigRequest_;
    
    /// <summary>
    /// Commands start blocking, with global handling, GID, MAC, time sync and day sync all on;
    /// callers switch these off through the setters or Un methods before sending.
    /// </summary>
    protected bool isBlock_ = true;
    protected bool isDoGlobalHandle_ = true;
    protected bool isCloseConnection_ = true;
    private bool isAddGID_ = true;
    private bool isAddMac_ = true;
    private bool isSyncTime_ = true;
    private bool isSyncDayData_ = true;
    private bool isSign_;
    protected NetStatusHandler statusHandler_ = new NetStatusHandler();
    
    public SocketNetCommand(short code, SystemDelegate.NetDelegate successFun) {
        Init(null, code, new CSharpCallbackFun(successFun), new CSharpCallbackFun(null), false);
    }

    public SocketNetCommand(short code, SystemDelegate.NetDelegate successFun, SystemDelegate.NetDelegate errorFun) {
        Init(null, code, new CSharpCallbackFun(successFun), new CSharpCallbackFun(errorFun), false);
	}

    /// <summary>
    /// Taking an owner makes this a page request: its response is ignored once the owner is null,
    /// which under Unity's overloaded comparison includes a destroyed object.
    /// </summary>
    public SocketNetCommand(MonoBehaviour mono, short code, SystemDelegate.NetDelegate successFun) {
        Init(mono, code, new CSharpCallbackFun(successFun), new CSharpCallbackFun(null), true);
	}
    
    public SocketNetCommand(MonoBehaviour mono, short code, SystemDelegate.NetDelegate successFun, SystemDelegate.NetDelegate errorFun) {
        Init(mono, code, new CSharpCallbackFun(successFun), new CSharpCallbackFun(errorFun), true);
    }

    public SocketNetCommand(MonoBehaviour mono, short code, CallbackFun successFun) {
        Init(mono, code, successFun, new CSharpCallbackFun(null), true);
	}
    
    public SocketNetCommand(MonoBehaviour mono, short code, CallbackFun successFun, CallbackFun errorFun) {
        Init(mono, code, successFun, errorFun, true);
    }

    /// <summary>
    /// Status 0 is routed to the success callback. isBlock_ still holds its initial true here, so
    /// OnNetError is registered for -2000, and SetIsBlock adds the matching handler later.
    /// </summary>
    private void Init(MonoBehaviour mono, short code, CallbackFun successFun, CallbackFun defaultFailFunc, bool isPageRequest)
    {
        mono_ = mono;
        code_ = code;
        isPageRequest_ = isPageRequest;
        NetStatusItemHandler successHandler = new NetStatusItemHandler(0, false, null, successFun);
        statusHandler_.AddItemHandler(successHandler);
        defaultFailFunc_ = defaultFailFunc;
        if(isBlock_) {
            AddItemHandler(-2000, OnNetError);
        } else {
            AddItemHandler(-2000, OnNetErrorWithNoBlock);
        }
        isAddGID_ = true;
        isAddMac_ = true;
    }

	public int SpanTime {
		get {
			return this.spanTime;
		}
		set {
			this.spanTime = value;
		}
	}

    /// <summary>
    /// True for a page request whose owning behaviour is null or destroyed.
    /// </summary>
    private bool IsInvalid() {
        return isPageRequest_ && mono_ == null;
    }

	/// <summary>
	/// Adds the manager's configured sc value to the response while fake sc is on, before any
	/// status handling reads it.
	/// </summary>
	private void FakeSc(JsonValue jsonData) {
		if(SocketManager.GetInstance().IsUseFakeSc()) {
			jsonData.Add("sc", SocketManager.GetInstance().GetFakeSc());
		}		
	}

    public void Response(string recvStr) {
        JsonValue jsonData = JsonUtility.ToObject(recvStr);
        FakeSc(jsonData);
        // Refresh msg
        MessageManager.GetInstance().AddMsgs(jsonData.Get("msgs"));
        // Refresh chat
        ChatManager.GetInstance().Load(jsonData.Get("chat"));
        // Gift
        GiftManager.GetInstance().SetGiftCount(jsonData.Get("giftCount").GetInt());
        // Physical power is updated only when the response carries pp.
        if(!jsonData.Get("pp").IsNull()) {
            PlayerInfo.GetInstance().SetPhysicalPower(jsonData.Get("pp").GetInt());
		}
		// main task
		MainTaskManager.GetInstance().UpdateCount(jsonData);
		// Player info
		PlayerInfo.GetInstance().UpdateCount(jsonData);
        // session
        SessionManager.GetInstance().UpdateGlobalParams(jsonData);
        // daily task
        DailyTaskManager.GetInstance().UpdateCount(jsonData);
		RedTipManager.GetInstance().UpdateRed(jsonData);
		
        // Everything above runs for every response, even for destroyed or orphaned commands; past
        // this point a dropped command gets no callbacks, not even the fail one.
        if (IsDestroy() || IsInvalid()) {
            BJDebug.Log("[SocketNetCommand] Invalid SocketNetCommand");
            return;
        }
        
        if (isSyncTime_ && !jsonData.Get("tc").IsNull()) {
            long currentTime = jsonData.Get("tc").GetLong();
            GameManager.GetInstance().SetCurrentTime(currentTime);
        }
        
        // When the global handler claims the status, the fail callback runs, and the command's own
        // handlers and the day check are skipped.
        if(isDoGlobalHandle_ && SocketManager.GetInstance().GlobalHandle(jsonData)) {
            defaultFailFunc_.Call(jsonData);
            return;
        }
        // False means no registered handler matched the status, so the fail callback runs; the day
        // check below runs in either case.
        bool success = statusHandler_.Response(jsonData);
        if(!success) {
            defaultFailFunc_.Call(jsonData);
        }
        
        // The day value d goes to SocketManager.SyncDayData, which sends ON_LOGIN only when d
        // differs from the stored day.
        if(isSyncDayData_ && !jsonData.Get("d").IsNull()) {
            SocketManager.GetInstance().SyncDayData(jsonData.Get("d").GetInt());
        }
    }
    
    public void UnAddGID() {
        isAddGID_ = false;
    }
    
    public bool IsAddGID() {
        return isAddGID_;
    }
    
    public void UnAddMac() {
        isAddMac_ = false;
    }

    public void UnSyncTime() {
        isSyncTime_ = false;
    }
    
    public bool IsAddMac() {
        return isAddMac_;
    }
    
    /// <summary>
    /// Must be called before sending: adds the stored sign for this code (empty if none) and routes
    /// status 1003 to OnDataNew.
    /// </summary>
    public void UseSign() {
        this.isSign_ = true;
        AddField("sign", SocketManager.GetInstance().GetSign(GetCommandCode()));
        AddItemHandler(1003, OnDataNew);
    }
    
    /// <summary>
    /// Stores the sign the server sends back, when one is present, so the next UseSign for this
    /// code picks it up, then reports failure to the caller.
    /// </summary>
    public void OnDataNew(JsonValue jsonData) {
        if(this.isSign_ && !jsonData.Get("sign").IsNull()) {
            SocketManager.GetInstance().AddSign(GetCommandCode(), jsonData.Get("sign").GetString());
        }
        defaultFailFunc_.Call(jsonData);
    }
    
    /// <summary>
    /// Replaces the whole handler, dropping the success and -2000 entries added in Init.
    /// </summary>
    public void SetHandler(NetStatusHandler statusHandler) {
        statusHandler_ = statusHandler;
    }
    
    public NetStatusHandler GetHandler() {
        return statusHandler_;
    }
    
    private void AddItemHandler(int statusCode, SystemDelegate.NetDelegate fun) {
        statusHandler_.AddItemHandler(new NetStatusItemHandler(statusCode, false, string.Empty, fun));
    }
    
    public string GetContent() {
        return JsonUtility.ToString(fieldMap_);
    }

	/// <summary>
	/// Wraps the fields under root and adds, under CRYPT_SIGN_NAME, the Md5Sum.Encode result of the
	/// serialized fields joined with "&amp;" and SystemConstant.CRYPT_SIGN; SocketManager uses this
	/// for codes of 20000 and above.
	/// </summary>
	public string GetSignContent() {
		JsonValue signContent = JsonValue.Object();
		signContent.Add(SystemConstant.CRYPT_SIGN_NAME, Md5Sum.Encode(JsonUtility.ToString(fieldMap_) + "&"+SystemConstant.CRYPT_SIGN));
		signContent.Add("root", fieldMap_);
		return JsonUtility.ToString(signContent);
	}

	public JsonValue GetContentJson() {
		return fieldMap_;
	}
	
    public bool IsBlock() {
        return isBlock_;
    }
    
    /// <summary>
    /// Registers the network-error handler that matches the new mode: OnNetError for blocking,
    /// OnNetErrorWithNoBlock otherwise.
    /// </summary>
    public void SetIsBlock(bool isBlock) {
        isBlock_ = isBlock;
        if(isBlock_) {
            AddItemHandler(-2000, OnNetError);
        } else {
            AddItemHandler(-2000, OnNetErrorWithNoBlock);
        }
    }
    
    public void SetDoGlobalHandle(bool doGlobalHandle) {
        isDoGlobalHandle_ = doGlobalHandle;
    }
    
    public void SetIsCloseConnection(bool isCloseConnection) {
        isCloseConnection_ = isCloseConnection;
    }
    
    public bool IsCloseConnection() {
        return isCloseConnection_;
    }
    
    public void SetHost(string host) {
        host_ = host;
        isAssignHost_ = true;
    }
    
    public void SetPort(int port) {
        port_ = port;
    }

    public string GetHost() {
        return host_;
    }
    
    public int GetPort() {
        return port_;
    }
    
    public bool IsAssignHost() {
        return isAssignHost_;
    }
    
    public void SetDestroy(bool val) {
        isDestroy_ = val;
    }
    
    public bool IsDestroy() {
        return isDestroy_;
    }
    
    public void SetIsSyncDayData(bool isSyncDayData) {
        isSyncDayData_ = isSyncDayData;
    }
    
    public void SetIsConfigRequest(bool val) {
        this.isConfigRequest_ = val;
    }
    
    public bool IsConfigRequest() {
        return isConfigRequest_;
    }
    
	/// <summary>
	/// Keeps the error JSON, then branches. During the guide, the guide handler decides. Config
	/// requests resend at once without asking. Other commands show a confirm panel with the
	/// localized errorMsg, and confirming it resends the command.
	/// </summary>
	private void OnNetError(JsonValue json) {
        errorJson_ = json;
		if (GuideManager.GetInstance().IsWorking()) {
			GuideTimeOutHandler(json);
		} else {
			if(this.IsConfigRequest()) {
				this.SendAgain(null);
			} else {
				
				GUIHelpManager.GetInstance().CreateRootConfirmPanel(
					this.SendAgain, LanguageManager.GetInstance().GetText(json.Get("errorMsg").GetString()), 
					1000);
			}
		}
    }
	
    /// <summary>
    /// Resends through SendWithoutFilter, so the fields from the first Send, opId included, stay as
    /// they were.
    /// </summary>
    private void SendAgain(GameObject go) {
        SocketManager.GetInstance().SendWithoutFilter(this);
    }

    public CallbackFun GetDefaultFailFun() {
        return defaultFailFunc_;
    }
    
    private void SendCancle() {
        defaultFailFunc_.Call(errorJson_);
    }
    
    /// <summary>
    /// Non-blocking commands hand the error straight to the fail callback, with no prompt and no
    /// retry.
    /// </summary>
    private void OnNetErrorWithNoBlock(JsonValue jsonData) {
        defaultFailFunc_.Call(jsonData);
    }
    #region Guide Action
    /// <summary>
    /// In a reward step, status REWARD_TASK_HAD_RECEIVED ends the step, since that reward is
    /// already taken, and any other status offers a retry. In other guide steps, the prompt's
    /// confirmation rolls the guide back.
    /// </summary>
    private void GuideTimeOutHandler(JsonValue json) {
		if (GuideManager.GetInstance().IsGetRewardAction()) {
			if(GetStatusCode(json) == NetStatusCode.REWARD_TASK_HAD_RECEIVED) {
				GuideManager.GetInstance().EndAction();
			} else {
				
				GUIHelpManager.GetInstance().CreateRootConfirmPanel(
					this.SendAgain, LanguageManager.GetInstance().GetText("dialog_guide_get_reward_notify"), 
					1000);
				
			}
		} else {
			GUIHelpManager.GetInstance().CreateRootConfirmPanel(
					this.GuideRollbackHandler, LanguageManager.GetInstance().GetText("dialog_guide_time_out_notify"), 
					1000);
			
		}
    }

    /// <summary>
    /// Checks again at confirm time, so nothing happens if the guide has stopped in the meantime;
    /// otherwise it rolls back the transaction, moves to the next action and logs out.
    /// </summary>
    private void GuideRollbackHandler(GameObject Go) {
        if (GuideManager.GetInstance().IsWorking()) {
            GuideManager.GetInstance().RollbackTransaction();
            GuideManager.GetInstance().NextAction();
            NavigatorManager.GetInstance().Logout();
        }
	}
	
    #endregion
    /// <summary>
    /// Reads sc, which may be the fake value added by FakeSc.
    /// </summary>
    private static int GetStatusCode (JsonValue jsonData) {
        return jsonData.Get("sc").GetInt();
    }
}
