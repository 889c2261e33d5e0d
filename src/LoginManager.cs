/*
 * MonoBehaviour that drives the login flow as a state machine. Init maps each LoginState to a
 * StateAction, Update forwards each frame to the current action, and UpdateState runs the old
 * action's exit and then the new one's enter. The singleton is set in Awake and Init runs in
 * Start, so GetInstance returns null until the scene object has awoken. It also refreshes the
 * player and server name labels and loads the notice.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJson;

public class LoginManager : MonoBehaviour {

	private const int LOGIN_NAME_LENGTH = 17;

	public Transform playerNameTrans;
	public Transform serverNameTrans;
	
	public GameObject downObj;

	private LoginState currentState_;

	private StateAction currentStateAction_;

	private Dictionary<LoginState, StateAction> stateActions_ = new Dictionary<LoginState, StateAction>();
	
	private static bool showNotice = true;

	private static LoginManager instance_;

	public static LoginManager GetInstance() {
		return instance_;
	}

	public void Awake() {
		// A second Awake logs an error but still replaces the instance with the newer object.
		if (instance_) {
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	public void Start() {
		instance_.Init();
	}

	public void Init() {
		// Every state passed to UpdateState needs an entry here; otherwise the dictionary lookup
		// throws KeyNotFoundException.
		stateActions_[LoginState.Init] = new InitStateAction();
		stateActions_[LoginState.VersionCheck] = new VersionCheckStateAction();
		stateActions_[LoginState.ServerMaintain] = new ServerMaintainStateAction();
		stateActions_[LoginState.LoadServer] = new LoadServerStateAction();
		stateActions_[LoginState.Login] = new LoginStateAction();
		stateActions_[LoginState.LoginFinish] = new LoginFinishStateAction();
		stateActions_[LoginState.Idle] = new IdleStateAction();
		stateActions_[LoginState.SwitchAccount] = new SwitchAccountStateAction();
		stateActions_[LoginState.SyncConfig] = new SyncConfigStateAction();
		stateActions_[LoginState.PlayerLogin] = new PlayerLoginStateAction();
		stateActions_[LoginState.LoadPlayerData] = new LoadPlayerDataStateAction();
		stateActions_[LoginState.GoToPlot] = new GoToPlotStateAction();

		UpdateState(LoginState.Init);
	}

	public void Update() {
		if (currentStateAction_ != null) {
			currentStateAction_.Update();
		}
	}

	/// <summary>
	/// Runs OnExit on the old action, then OnEnter on the new one. Passing the current state again
	/// runs both again on the same action.
	/// </summary>
	public void UpdateState(LoginState state) {
		if (currentStateAction_ != null) {
			currentStateAction_.OnExit();
		}
		// The state is stored before OnEnter, so IsIdleState called during OnEnter already sees
		// the new state.
		currentState_ = state;
		currentStateAction_ = stateActions_[currentState_];
		currentStateAction_.OnEnter();
	}

	/// <summary>
	/// Because showNotice is static, the notice panel can show at most once per run. Later calls,
	/// or an empty notice, broadcast EnterGame instead.
	/// </summary>
	public void RefreshNotice() {
		string notice = SessionManager.GetInstance().GetNotice();
		if (showNotice && !notice.Equals(string.Empty)) {
			PublicListPanelController.Create();
		} else {
			EventNotificationCenter.GetInstance().Broadcast("EnterGame");
		}
		showNotice = false;
	}

	public void RefreshPlayerName() {
		string name = SessionManager.GetInstance().GetLoginName();
		// Names longer than 17 characters are cut. For example, a 20-character name shows only its
		// first 17 characters.
		if (name.Length > LOGIN_NAME_LENGTH) {
			name = name.Substring(0, LOGIN_NAME_LENGTH);
		}
		NGUIUtility.SetLabelText(name, playerNameTrans);
	}

	public void RefreshServerName() {
		BJDebug.Log("RefreshServerName " + SessionManager.GetInstance().GetCurrentServerName());
		NGUIUtility.SetLabelText(SessionManager.GetInstance().GetCurrentServerName(), serverNameTrans);
	}

	public bool IsIdleState() {
		return currentState_ == LoginState.Idle;
	}

	public void SendObjectMessage(string method) {
		this.gameObject.SendMessage(method);
	}

	/// <summary>
	/// The notice arrives through the ON_GET_SERVERS request, which carries the server id, language
	/// and version. The login id is added only when the session already has one.
	/// </summary>
	public void LoadNotice(int areaId) {
		SocketNetCommand command = new SocketNetCommand(
			NetProtocol.ON_GET_SERVERS,
			LoadPublishNoticeSuccess
		);
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.UnAddGID();
		command.AddField("areaId", areaId);
		command.AddField("lang", LanguageManager.GetInstance().GetLanguage()); //语言
		command.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
		
		if (SessionManager.GetInstance().HasLoginId()) {
			command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
		}

		SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// If the notice is missing or null, RefreshNotice is not called, so neither the notice panel
	/// nor EnterGame follows.
	/// </summary>
	private void LoadPublishNoticeSuccess(JsonValue jsonData) {
		if (!jsonData.Get("notice").IsNull()) {
			SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
			RefreshNotice();
		}
	}

	public void SetDownObjActive(bool active) {
		downObj.SetActive(active);
	}
}
