/*
 * Shows the server picker: Create instantiates the panel, and Init labels it and requests the
 * server list over the socket. GetServerSuccess stores the list, settles on a current server and
 * calls RefreshData, which rebuilds one row per server and highlights the current one. A tap on a
 * row, Save or the last-login shortcut selects a server. Committing a selection writes it to
 * SessionManager, refreshes the login screen's server name and notice, then closes the panel.
 */
using Holoville.HOTween;
using MiniJson;
using UnityEngine;
using System.Collections.Generic;

public class SelectServerController : UIRootComponent{
    
    private const string LIST_PATH = "GUI/Init/SelectServerPanel";
    /// <summary>
    /// Row spacing used to compute the scroll offset for a row index.
    /// </summary>
    private const int LIST_ITEM_HEIGHT = 90;
    private const float TIME_MOVE = 0.5f; //移动时间
	
    public Transform titleTrans;
    public UITable uiTab;
    public Transform enterTrans;
    public GameObject restoreData;
    public Transform restoreTrans;
    public Transform restoreLabelTrans;

    protected List<SelectServerListItemController> items_ = new List<SelectServerListItemController>();   
	
	private SelectServerListItemController currentItem_;
	/// <summary>
	/// Stays false until OnSelectItem has run once, so the highlight set while building the list
	/// does not commit and close the panel.
	/// </summary>
	private bool isSelect_ = false;

	public static SelectServerController Create(){
        GameObject go = Instantiate(Resources.Load(LIST_PATH)) as GameObject;
        SelectServerController con = go.GetComponent<SelectServerController>();
        con.Init();
        return con;	
	}
	
    public void Init(){
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_select_server"), titleTrans);   
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);   
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_select_server_last_login_label"), restoreLabelTrans);        
		GetServerList();
    }
	
    private void RefreshData(){
		// Existing rows get End before the list is emptied and rebuilt from SessionManager's
		// servers.
		foreach(SelectServerListItemController it in items_) {
            it.End();
        }
        currentItem_ = null;
        items_.Clear();
		
		foreach(AreaServerInfo server in SessionManager.GetInstance().GetServers()) {
            SelectServerListItemController item = SelectServerListItemController.Create(server, OnSelectItem, uiTab.gameObject);
			// Highlighting the current server here is the first OnSelectItem call, and it only
			// highlights because isSelect_ is still false.
			if(SessionManager.GetInstance().GetCurrentServer() == server) {
                OnSelectItem(item);
            }
            items_.Add(item);
        }
         
        //最近登陆
        AreaServerInfo restoreServer = SessionManager.GetInstance().GetLastLoginServer();
        if(restoreServer != null) {
            NGUIUtility.SetLabelText(restoreServer.GetName(), restoreTrans);  
        } else {
            NGUIUtility.SetLabelText(string.Empty, restoreTrans);  
        }
        uiTab.Reposition();
    }
	
    public void OnRestoreLastServer(GameObject target){
        AreaServerInfo restoreServer = SessionManager.GetInstance().GetLastLoginServer();
        if(restoreServer == null) {
            return;
        }
        for(int i = 0; i < items_.Count; i++) {
            if(items_[i].GetServer() == restoreServer) {
                OnSelectItem(items_[i]);
                
                // The scroll offset is the row index times the row height. For example, the fourth
                // row (i = 3) gives 270, which is tweened over half a second.
                int ty = LIST_ITEM_HEIGHT * i;
                HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(0, ty, 0))).Play();				
                break;
            }
        }
    }
	
    public void OnSave(GameObject target){
        // With nothing selected, Save just closes without changing the session.
        if(currentItem_ != null) {
            AreaServerInfo server = currentItem_.GetServer();
            SessionManager.GetInstance().SetCurrentServer(server);
			SessionManager.GetInstance().SetCutVersion(server.GetVersion());
            LoginManager.GetInstance().RefreshServerName();
            LoginManager.GetInstance().LoadNotice(server.GetID());
        }
        End();
    }
	
    public void OnClose(GameObject target){
        End();
    }
	
    public void OnSelectItem(ListItemController item){
        if(null != currentItem_) {
            currentItem_.SetSelect(false);
        }
		
        currentItem_ = item as SelectServerListItemController;
        currentItem_.SetSelect(true);
		
		// Only taps after the first selection commit: they set the session's server and version,
		// refresh the login screen and close the panel.
		if(isSelect_){
	        if(currentItem_ != null) {
	            AreaServerInfo server = currentItem_.GetServer();
	            SessionManager.GetInstance().SetCurrentServer(server);
				SessionManager.GetInstance().SetCutVersion(server.GetVersion());
	            LoginManager.GetInstance().RefreshServerName();
	            LoginManager.GetInstance().LoadNotice(server.GetID());
	        }
	        End();
			
		}
		isSelect_ = true;
    }
    
	private void GetServerList() {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_GET_SERVERS, GetServerSuccess);
        cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        cmd.UnAddGID();
        // The request carries the last area ID, language and client version, and loginId is added
        // only when the session has one.
        cmd.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        cmd.AddField("lang", LanguageManager.GetInstance().GetLanguage());
        cmd.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
        if(SessionManager.GetInstance().HasLoginId()){
            cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        }
        SocketManager.GetInstance().Send(cmd);
    }
	
    private void GetServerSuccess(JsonValue jsonData){
        // A status code of -1 shows a maintenance tip and returns, leaving the list unbuilt.
        if(NetUtility.GetStatusCode(jsonData) == -1){  //返回是否是维护
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_maintain"));
            return;
        }
		
		//公告
        if(!jsonData.Get("notice").IsNull()){
            SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
        }		 
        // After the new list is stored, the current server is looked up again by its ID. If that
        // fails, the last-login server is used, then the first server.
        SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
        AreaServerInfo server = SessionManager.GetInstance().GetCurrentServer();
		if(server != null){
            server = SessionManager.GetInstance().GetServer(server.GetID());
        }
        if(server == null) {
            server = SessionManager.GetInstance().GetLastLoginServer();
        }
        if(server == null) {
            server = SessionManager.GetInstance().GetFirstServer();
        } 
        // The chosen server becomes current before RefreshData, so its row gets highlighted.
        SessionManager.GetInstance().SetCurrentServer(server);
		SessionManager.GetInstance().SetCutVersion(server.GetVersion());
        LoginManager.GetInstance().RefreshServerName();		
        RefreshData();
    }
}
