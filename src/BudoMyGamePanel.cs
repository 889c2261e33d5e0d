/*
 * Shows the player's match history in a tab. On NextFrame it requests match info with the log
 * cache's last timestamp. The reply sets the current cup, loads the new logs into the shared
 * cache, rebuilds infoList_ from the whole queue, and rebinds the scroller with the last queued
 * entry first. IsRequest_ blocks further requests after a successful reply until Update, once the
 * reply's nextStartTime has passed, clears it and requests again. ActiveTab only rebinds from
 * infoList_ and never sends a request.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (TabItemController))]
public class BudoMyGamePanel : MonoBehaviour {

	private TabItemController tabroot_;

	private List<GameObject> itemList_ = new List<GameObject>();
	private List<BudoMyGameLogInfo> infoList_ = new List<BudoMyGameLogInfo>();

	private bool IsRequest_ = false;
	private RewardInfo reward_ = new RewardInfo();
	private int curCup_ = 0;

	public UILabel lbTotal; 

	public UIInfiniteScroller scroller;
	public GameObject topObj_;
	/// <summary>
	/// Holds the latest future nextStartTime received; it stays 0 until a reply sets one.
	/// </summary>
	private long nextStartTime_ = 0;

	private RefreshRequestDelegate refreshRequestFunc;
	private BudoMyGameLogs logCache_;


	// Use this for initialization
	void Awake () {
		tabroot_ = gameObject.GetComponent<TabItemController>();
		tabroot_.AddEventListener("ActiveTab", new GUIEvent.FrameDelegate(ActiveTab), GetInstanceID().ToString());
		tabroot_.AddEventListener("InActiveTab", new GUIEvent.FrameDelegate(InActiveTab), GetInstanceID().ToString());
		tabroot_.AddEventListener("NextFrame", new GUIEvent.FrameDelegate(NextFrame), GetInstanceID().ToString());
		// Init runs in Awake, so the cache is read from file before the first request sends its
		// timestamp.
		Init ();
	}
	// Update is called once per frame
	void Update () {
		// Fires at most once per scheduled time, because the delegate is set to null after the
		// call and is set again only by a reply with a later nextStartTime.
		if (nextStartTime_ > 0 && GameManager.GetInstance().GetCurrentTime() > nextStartTime_ && refreshRequestFunc != null) {
			BJDebug.Log("nextStartTime_  " + nextStartTime_);
			refreshRequestFunc();
			refreshRequestFunc = null;
		}
	}

	void Start ()
	{
		
	}

	private void RefreshRequest(){
		IsRequest_ = false;
		OnRequest();
	}


	public delegate void RefreshRequestDelegate();

	public void Init()
	{
		logCache_ = BudoManager.GetInstance().GetBudoMyGameLogs();
		logCache_.Read();
	}

	public void InitGUI()
	{

		// Counts the cached logs in the current cup; curCup_ is 0 until the first reply.
		lbTotal.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_total_games_count.ToString()), logCache_.GetCurCupCount(curCup_).ToString());

	}

	public void ActiveTab(GameObject go)
	{
		// 清空list
		foreach(Transform child in scroller.transform) {
			Destroy(child.gameObject);
		}

		InitGUI();	
		
		CheckNoDataPanel();
		// With no entries it returns after showing the no-data panel, so the scroller has no rows.
		if (infoList_.Count == 0)
			return;
		scroller.total = infoList_.Count;
		
		// Rows are bound in reverse order: with 3 entries, row 0 shows infoList_[2], the last one
		// in the cache queue.
		scroller.onAddItemEventHandler = (obj, index) => { 
			if(index >= scroller.total) return;
			BudoMyGameItem item = obj.GetComponent<BudoMyGameItem>();
			item.UpdateItem(infoList_[infoList_.Count - 1 - index]);
		};

		scroller.Reposition();

	}

	public void InActiveTab(GameObject go)
	{
	}
	
	public void NextFrame (GameObject go)
	{
		OnRequest();
	}

	public void CheckNoDataPanel ()
	{
		if (infoList_.Count == 0) {
			tabroot_.AddNoDataPanel ();
			topObj_.SetActive(false);
		} else {
			tabroot_.RemoveNoDataPanel ();		
			topObj_.SetActive(true);
		}
	}

	public void OnRequest ()
	{
		// Only one request at a time; the flag stays set after a successful reply until
		// RefreshRequest clears it.
		if (IsRequest_) {
						BJDebug.Log ("OnRequested");
						return;		
				}

		IsRequest_ = !IsRequest_;
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUDO_MYGAME_INFO_GET, new CSharpCallbackFun(OnRequestSucceess), new CSharpCallbackFun(OnRequestFail));
		// The timestamp is the cache's lastTime_, which is 0 while nothing has been loaded.
		command.AddField("timestamp", logCache_.GetLastTime());
		SocketManager.GetInstance().Send(command);
	}

	public void OnRequestSucceess(MiniJson.JsonValue json)
	{
		// currentSession becomes the cup that InitGUI counts logs for.
		curCup_ = json.Get ("currentSession").GetInt ();
		reward_.Init (json);

		logCache_.Load (json);
		
		infoList_.Clear();
		
		
		// infoList_ is rebuilt from the whole cached queue, not only from the logs in this reply.
		foreach(MiniJson.JsonValue logJs in logCache_.GetLogQueue()){
			BudoMyGameLogInfo info = new BudoMyGameLogInfo();
			info.Load(logJs);
			infoList_.Add(info);
		}
		
		ActiveTab(gameObject);


		// A refresh is scheduled only for a nextStartTime later than the stored one and still in
		// the future. For example, with a stored value of 0 and now at 1000, a reply of 1600 is
		// scheduled; a later reply with 1600 again is not.
		if (json.Get ("nextStartTime").GetLong () > nextStartTime_ && json.Get ("nextStartTime").GetLong () > GameManager.GetInstance ().GetCurrentTime ()) {
			nextStartTime_ = json.Get ("nextStartTime").GetLong ();		
			refreshRequestFunc = new RefreshRequestDelegate (RefreshRequest);
		}
	}
	public void OnRequestFail(MiniJson.JsonValue json)
	{
		// Clearing the flag on failure lets the next NextFrame send the request again.
		IsRequest_ = false;
	}

}
