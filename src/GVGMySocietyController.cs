/*
 * Tab page listing the player's society match logs. On activation it rebuilds the list from the
 * locally read log cache, filtered to the current cup. On the tab's NextFrame event it asks the
 * server for newer logs. A successful response updates the cache and redraws the list, and may
 * schedule one more request for when the next match begins, which Update fires once that time
 * passes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class GVGMySocietyController : MonoBehaviour {
	
	private TabItemController tabroot_;
	/// <summary>
	/// Guards against overlapping requests; OnRequest sets it.
	/// </summary>
	private bool IsRequest_ = false;
	private List<GameObject> itemList_ = new List<GameObject> ();
	private List<GVGSocietyLogInfo> infoList_ = new List<GVGSocietyLogInfo>();
	private RewardInfo reward_ = new RewardInfo ();
	private long nextStartTime_;
	

	/// <summary>
	/// Stays 0 until a server response sets it, so ActiveTab before then keeps only logs with a cup
	/// at or below 0.
	/// </summary>
	private int curCup_;
	
	public UILabel lbTotal;
	public GameObject headObj;

	public UIInfiniteScroller scroller;

	public delegate void RefreshRequestDelegate();
	private RefreshRequestDelegate refreshRequestFunc;

	private GVGSocietyLogs logCache_;
	
	private void Awake ()
	{
		tabroot_ = gameObject.GetComponent<TabItemController>();
		// Each listener is keyed by this instance's id.
		tabroot_.AddEventListener("ActiveTab", ActiveTab, this.GetInstanceID().ToString());
		tabroot_.AddEventListener("InActiveTab", InActiveTab, this.GetInstanceID().ToString());
		tabroot_.AddEventListener("NextFrame", NextFrame, this.GetInstanceID().ToString());
		Init ();
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		// Fires the scheduled refresh once the game clock passes nextStartTime_, then drops it so
		// it does not repeat every frame.
		if (nextStartTime_ > 0 && GameManager.GetInstance().GetCurrentTime()>nextStartTime_ && refreshRequestFunc != null) 
		{
			BJDebug.Log("nextStartTime_  "+nextStartTime_);
			refreshRequestFunc();
			refreshRequestFunc = null;
		}
		
	}

	/// <summary>
	/// Clears the flag that a successful response leaves set, so OnRequest does not return early.
	/// </summary>
	void RefreshRequest()
	{
		IsRequest_ = false;
		OnRequest ();
	}
	
	public void Init () 
	{
		logCache_ = GVGManager.GetInstance ().GetGVGSocietyLogs ();
		logCache_.Read ();
		InitGUI ();
	}
	
	public void InitGUI ()
	{
		lbTotal.text = String.Format (LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_total_games_count.ToString()), logCache_.GetCurCupCount (curCup_).ToString());
	}
	
	/// <summary>
	/// Destroys the scroller's existing children, re-reads the cache from disk, and keeps only logs
	/// whose cup does not exceed curCup_.
	/// </summary>
	public void ActiveTab(GameObject go)
	{
		foreach (Transform child in scroller.transform) {
			GameObject.Destroy(child.gameObject);
		}
		Init ();
		infoList_.Clear ();
		foreach (JsonValue json in logCache_.GetLogQueue()){
			GVGSocietyLogInfo info = new GVGSocietyLogInfo ();
			info.Load (json);
			if (info.Myself.Cup <= curCup_) {
				infoList_.Add (info);
			}
		}
		RefreshScrollView ();
	}
	
	void RefreshScrollView ()
	{
		CheckNoDataPanel ();
		if (infoList_.Count == 0) {
			return;
		}
		scroller.total = infoList_.Count;

		// The list is drawn newest-first: with 5 entries, row 0 shows infoList_[4] and row 4 shows
		// infoList_[0]. ActiveTab is passed in so an item can trigger a full rebuild.
		scroller.onAddItemEventHandler = delegate(GameObject sender, int index) {
			if(index >= scroller.total){
				return;
			}
			sender.GetComponent<GVGSocietyItem>().UpdateItem(infoList_[infoList_.Count-1-index],infoList_.Count-1-index,ActiveTab);
		};
		scroller.Reposition ();
		InitGUI ();
	}
	
	public void InActiveTab(GameObject go) 
	{
	}
	
	public void NextFrame (GameObject go)
	{
		OnRequest ();
	}

	public void CheckNoDataPanel ()
	{
		if (infoList_.Count == 0) {
			tabroot_.AddNoDataPanel();
			headObj.SetActive(false);
		} else {
			tabroot_.RemoveNoDataPanel();
			headObj.SetActive(true);
		}
	}
	
	
	public void OnRequest () {
		// Only one request may be in flight; the flag is set here and cleared by
		// RefreshRequest or when a request fails.
		if (IsRequest_) {
			BJDebug.Log("OnRequested");
			return;
		}
		IsRequest_ = !IsRequest_;
		SocketNetCommand netCommand = new SocketNetCommand (this, NetProtocol.ON_GVG_MY_SOCIETY, new CSharpCallbackFun (OnRequestSucceess), new CSharpCallbackFun (OnRequestFail));
		// Sends the cache's last time as the timestamp field.
		netCommand.AddField ("timestamp", logCache_.GetLastTime());
		SocketManager.GetInstance().Send(netCommand);

	}
	
	public void OnRequestSucceess (JsonValue json)
	{
		curCup_ = json.Get ("currentSession").GetInt ();
		GVGManager.GetInstance ().SetJoinStatus (json.Get ("joinStatus").GetBoolean());
		reward_.Init (json);
		// Unlike ActiveTab, this rebuild does not filter by cup.
		logCache_.Load (json);
		infoList_.Clear ();
		foreach(JsonValue jsons in logCache_.GetLogQueue()){
			GVGSocietyLogInfo info = new GVGSocietyLogInfo ();
			info.Load (jsons);
			infoList_.Add (info);
		}
		RefreshScrollView ();
		// A refresh is scheduled only for a nextStartTime later than the stored one and still in
		// the future, so repeated responses carrying the same time do not reschedule.
		if(json.Get("nextStartTime").GetLong()>nextStartTime_&&json.Get("nextStartTime").GetLong()>GameManager.GetInstance().GetCurrentTime())
		{
			nextStartTime_ = json.Get("nextStartTime").GetLong();
			refreshRequestFunc = RefreshRequest;
		}
	}
	
	public void OnRequestFail (JsonValue json)
	{
		// Clearing the flag lets the next NextFrame or scheduled refresh try again.
		IsRequest_ = false;
		int code = NetUtility.GetStatusCode (json);
		if (code == NetStatusCode.GVG_NO_SOCIETY) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_society.ToString()));
		}
	}
}
