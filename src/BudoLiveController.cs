/*
 * Drives the live-betting tab. On the tab's NextFrame event it requests the live bet summary,
 * fills the total and success counts, stores the bet list in BudoManager, and binds that list in
 * reverse order to an infinite scroller. Each frame, Update compares three stored times against
 * GameManager's current time: the next game start, the bet opening and the bet closing. It shows
 * the matching countdown label, and when a time passes it resets that time to -1 and notifies
 * every scroller row, or requests new data once the next game start is reached. ActiveTab hides
 * the time and failed-count labels and ends and clears the items held in liveItems_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BudoLiveController : MonoBehaviour {
	List<LiveListItemController> liveItems_ = new List<LiveListItemController>();
	public LanguageBudoTextPair nextGameTimeTxt;
	public LanguageBudoTextPair totalBetTxt;
	public LanguageBudoTextPair successBetTxt;
	public LanguageBudoTextPair beginBetTimeTxt;
	public LanguageBudoTextPair endBetTimeTxt;
	public UILabel totalBetNum;
	public UILabel successBetNum;
	public WidgetsSequence totalSeq;
	public WidgetsSequence successSeq;
	public LanguageBudoTextPair failedBetTxt;
	public UILabel failedBetNum;
	public WidgetsSequence failedSeq;

	public UIInfiniteScroller scroller;

	public UISprite nullSprite;
	public UIGrid uiGrid;

	private TabItemController root_;

	void Awake(){
		root_ = gameObject.GetComponent <TabItemController>();
		// NextFrame is the only handler that sends a request; ActiveTab only resets labels and
		// items.
		root_.AddEventListener("NextFrame", new GUIEvent.FrameDelegate (NextFrame), GetInstanceID().ToString());
		root_.AddEventListener ("ActiveTab", new GUIEvent.FrameDelegate (ActiveTab), GetInstanceID().ToString());
	}

	/// <summary>
	/// The bet-window and failed-count labels are hidden before the request, so that Update
	/// re-shows only the ones that fit the times in the reply.
	/// </summary>
	public void NextFrame( GameObject go){
		beginBetTimeTxt.Active(false);
		endBetTimeTxt.Active(false);
		failedBetTxt.Active(false);
		failedBetNum.gameObject.SetActive(false);
		LiveRequest();
	}

	private void ActiveTab(GameObject go){
		beginBetTimeTxt.Active(false);
		endBetTimeTxt.Active(false);
		failedBetTxt.Active(false);
		failedBetNum.gameObject.SetActive(false);
		foreach(LiveListItemController item in liveItems_){
			item.End ();			
		}
		liveItems_.Clear();
	}

	/// <summary>
	/// The request carries only the player's user id, and RequestSuccess handles the reply.
	/// </summary>
	private void LiveRequest(){
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUDO_LIVE, new CSharpCallbackFun(RequestSuccess));
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}
	/// <summary>
	/// These times are in seconds, since they feed TimeSpan.FromSeconds. A value of -1 means the
	/// countdown is finished. Update only counts down to the next start while nextStartTime_ is
	/// positive.
	/// </summary>
	private long nextStartTime_ = -1;
	private long beginBetTime_ = -1;
	private long endBetTime_ = -1;
	/// <summary>
	/// totalBet is kept in a field so that RefreshTotalBet can increment the shown total after a
	/// bet without a new request.
	/// </summary>
	private int totalBet = 0;
	private int failedBet = 0;

	/// <summary>
	/// This holds the list that the scroller callback reads from. It is the value returned by
	/// BudoManager.GetTempLiveJson at the last RefreshGrid.
	/// </summary>
	MiniJson.JsonValue tempJson;
	private void RequestSuccess(MiniJson.JsonValue jsonData){

		totalBetTxt.Refresh();
		successBetTxt.Refresh();

		totalBet = jsonData.Get("betTotalCount").GetInt();
		totalBetNum.text = totalBet.ToString();
		successBetNum.text = jsonData.Get("betWinCount").GetInt().ToString();
		totalSeq.Refresh();
		successSeq.Refresh();

		failedBet = jsonData.Get("betFailCount").GetInt();

		nextStartTime_ = jsonData.Get("nextStartTime").GetLong();
		// A nextStartTime of 0 shows the not-available text, and Update skips RefreshStartTime
		// because it only runs for positive values.
		if(nextStartTime_ == 0){
			nextGameTimeTxt.Refresh(LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString()));
		}
		beginBetTime_ = jsonData.Get("beginBetTime").GetLong();
		endBetTime_ = jsonData.Get("endBetTime").GetLong();

		// betInfo is stored in BudoManager first, and RefreshGrid reads the list back from
		// BudoManager through GetTempLiveJson.
		MiniJson.JsonValue jsonVal = jsonData.Get("betInfo");

		BudoManager.GetInstance().SetTempJson(jsonVal);

		RefreshGrid(jsonVal);
	}

	private void RefreshGrid(MiniJson.JsonValue json){
		tempJson = BudoManager.GetInstance().GetTempLiveJson();

		// Existing scroller children are destroyed before rebinding, so a repeated reply does not
		// leave stale rows behind.
		foreach(Transform child in scroller.transform) {
			Destroy(child.gameObject);
		}	
		// An empty list shows the tab's no-data panel and binds nothing to the scroller.
		if (tempJson.GetLength() == 0) {
			root_.AddNoDataPanel ();
		} else {
			root_.RemoveNoDataPanel ();

			scroller.total = tempJson.GetLength();

			// Rows are bound in reverse order. With 5 entries, row 0 shows entry 4 and row 4 shows
			// entry 0. The item also receives that original entry index, along with
			// RefreshTotalBet as its callback.
			scroller.onAddItemEventHandler = (obj, index) => { 
				if(index >= scroller.total) return;
				LiveListItemController liveItem = obj.GetComponent<LiveListItemController>();
				liveItem.Init(tempJson.Get(tempJson.GetLength() - 1 - index), RefreshTotalBet,tempJson.GetLength() - 1 - index);
			};

			scroller.Reposition();
		}
	}

	/// <summary>
	/// This is passed to each item as a callback. It adds one to the shown total locally, without a
	/// new request.
	/// </summary>
	public void RefreshTotalBet(GameObject go){
		totalBet++;
		totalBetNum.text = totalBet.ToString();
		totalSeq.Refresh();
	}

	public void Update(){

		if(nextStartTime_ > 0){
			RefreshStartTime();
		}

		// When both the opening and the closing times are in the past (including -1 after expiry),
		// the failed count is filled only once, guarded by the activeSelf check, and both
		// countdown labels are hidden.
		if(beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0 && endBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0){
			if(!failedBetNum.gameObject.activeSelf){
				failedBetNum.gameObject.SetActive(true);
				failedBetTxt.Active(true);

				failedBetNum.text = failedBet.ToString();
				failedBetTxt.Refresh();
				failedSeq.Refresh();
			}

			if(endBetTimeTxt.GetActive()){
				endBetTimeTxt.Active(false);
			}

			if(beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(false);
			}
		}

		// RefreshBeginBet runs while the opening is still ahead, and once more after it passes
		// while its label is still visible. On that extra run its expiry branch resets
		// beginBetTime_ to -1 and notifies the rows.
		if(beginBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive()){
			RefreshBeginBet();
		}

		// The closing countdown runs only after the opening has passed. It also runs while a label
		// from an earlier phase is still showing, so RefreshEndBet can bring the labels to the
		// current state.
		if(beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0){
			if(endBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive() || failedBetTxt.GetActive()){
				RefreshEndBet();
			}
		}
	}

	/// <summary>
	/// The remaining seconds are shown as TimeSpan text, so 3725 seconds becomes 01:02:05. When the
	/// time is reached, nextStartTime_ is set to -1 before LiveRequest so that Update does not send
	/// the request again on every frame.
	/// </summary>
	private void RefreshStartTime(){
		TimeSpan minutes = TimeSpan.FromSeconds (nextStartTime_ - GameManager.GetInstance ().GetCurrentTime ());
		if(nextStartTime_ - GameManager.GetInstance().GetCurrentTime() <= 0){	
			nextStartTime_ = -1;
			LiveRequest ();
		}else{
			nextGameTimeTxt.Refresh (minutes.ToString());
		}
	}

	/// <summary>
	/// On expiry the label is hidden and each scroller row gets RefreshBeginBet. Before expiry the
	/// label is shown, any failed count is hidden, and the countdown text is updated.
	/// </summary>
	private void RefreshBeginBet(){
		TimeSpan minutes = TimeSpan.FromSeconds (beginBetTime_ - GameManager.GetInstance ().GetCurrentTime ());
		if(beginBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0){
			beginBetTime_ = -1;
			beginBetTimeTxt.Active(false);

			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshBeginBet();
			}	

		}else{
			if(!beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(true);
			}
			
			if(failedBetNum.gameObject.activeSelf){
				failedBetNum.gameObject.SetActive(false);
				failedBetTxt.Active(false);
			}
			beginBetTimeTxt.Refresh (minutes.ToString());
		}
	}

	/// <summary>
	/// On expiry each row gets RefreshEndBet and the failed count appears once. While the window is
	/// open, each row gets RefreshEndBetElse on every frame this runs, and only the closing label
	/// stays visible.
	/// </summary>
	private void RefreshEndBet(){
		TimeSpan minutes = TimeSpan.FromSeconds (endBetTime_ - GameManager.GetInstance ().GetCurrentTime ());
		if(endBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0){
			endBetTime_ = -1;
			endBetTimeTxt.Active(false);
			
			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshEndBet();
			}	
			
			if(!failedBetNum.gameObject.activeSelf){
				failedBetNum.gameObject.SetActive(true);
				failedBetTxt.Active(true);
				
				failedBetNum.text = failedBet.ToString();
				failedBetTxt.Refresh();
				failedSeq.Refresh();
			}
			
		}else{

			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshEndBetElse();
			}	

			if(!endBetTimeTxt.GetActive()){
				endBetTimeTxt.Active(true);
			}
			
			if(beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(false);
			}
			
			if(failedBetNum.gameObject.activeSelf){
				failedBetNum.gameObject.SetActive(false);
				failedBetTxt.Active(false);
			}
			
			endBetTimeTxt.Refresh(minutes.ToString());
		}
	}


}
