/*
 * Shows a list of tribute entries and a list of social logs, and handles the help and fetch
 * actions for each tribute. MyTributeController asks the server for tribute data when its tab
 * raises NextFrame. It then rebuilds one MyTributeItem per entry and rebuilds the log rows from
 * FriendManager. Update appends more log rows as the scroll view nears its end. Each MyTributeItem
 * holds a TributeInfo and its controller, sends the help or fetch request for that entry, then
 * updates the TributeInfo state and its own buttons. isFriend_ picks which actions and labels
 * apply, and helpTaCount_ is the help allowance that all items share.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyTributeController : MonoBehaviour
{
	public UIScrollView dragPanel;
	public LanguageFriendSocialTextPair countLabel;
	public GameObject countObj;
	public UITable container;
	public UIGrid container2;
	public GameObject preItem;
	public GameObject innerBg;
	public UILabel titleLabel;
	public UILabel noDataLabel;
	public GameObject noDataObj;
	/// <summary>
	/// Update lowers the top of the drag panel bounds by this many units, so more logs load
	/// slightly before the list is scrolled fully to its end.
	/// </summary>
	public int itemHeight = 70;
	/// <summary>
	/// Caps how many log rows the first fill from RefreshLogs adds.
	/// </summary>
	public int limitItemCount1 = 30;
	/// <summary>
	/// Caps how many log rows each later append from Update adds.
	/// </summary>
	public int limitItemCount2 = 30;

	private Bounds bound_;
	private Vector2 max_;
	private Vector3 offset_;
	/// <summary>
	/// Its Count is also the number of logs already shown, which AddLogInfo uses to skip entries it
	/// has already created.
	/// </summary>
	private List<FriendSocialLogItem> logItems_ = new List<FriendSocialLogItem>();
	private List<TributeInfo> itemsData_ = new List<TributeInfo>();
	private List<MyTributeItem> items_ = new List<MyTributeItem>();
	private SocketNetCommand netCommand_;
	/// <summary>
	/// Selects between viewing a friend's tributes (true) and one's own (false); it drives the
	/// request fields, the count label and every item's button state.
	/// </summary>
	private bool isFriend_ = false;
	/// <summary>
	/// Remaining help allowance from the server, lowered by one after each successful help.
	/// </summary>
	private int helpTaCount_ = 0;

	private TabItemController root_;
	
	private void Awake () {
		root_ = gameObject.GetComponent<TabItemController> ();
		// Registers under this instance's id, so loading starts only when the tab raises
		// NextFrame, not in Awake.
		root_.AddEventListener ("NextFrame", NextFrame, GetInstanceID().ToString());
	}

	/// <summary>
	/// Stores the view mode and hides the count until RefreshCountLabel decides whether to show it.
	/// </summary>
	private void Init (bool isFriend) {
		isFriend_ = isFriend;
		countObj.SetActive (false);
	}
	
	public void NextFrame (GameObject gameObj) {
		NGUIUtility.SetLabelText (LanguageManager.GetInstance().GetText (LanguageTitlesKey.raftingbox_message.ToString()), titleLabel.transform);
		// Sets own-tribute mode before RequestTribute, because the request fields depend on
		// isFriend_.
		Init (false);
		RequestTribute ();
	}

	/// <summary>
	/// Sends lastLogTime so the server can limit the logs it returns; in friend mode it also sends
	/// the friend's id and uses the current game time instead of the stored social time.
	/// </summary>
	public void RequestTribute () {
		FriendPlayerInfo info = FriendManager.GetInstance ().GetFriendPlayerInfo ();
		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_FRIEND_SOCIAL_TRIBUTE, RequestTributeSuccess);
		string lastTime = FriendManager.GetInstance ().GetSocialLastTime().ToString();
		if (isFriend_) {
			net.AddField ("fGpId", info.GetUserId ());
			lastTime = GameManager.GetInstance().GetCurrentTime().ToString();
		}
		net.AddField ("lastLogTime", lastTime);
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// The order matters: the help count must be stored before RefreshCountLabel shows it, and
	/// LoadTributeDatas must fill itemsData_ before RefreshData builds rows from it.
	/// </summary>
	public void RequestTributeSuccess (MiniJson.JsonValue json) {
		helpTaCount_ = json.Get ("availHelpTaTotalCount").GetInt ();
		LoadTributeDatas (json);
		RefreshData ();
		RefreshCountLabel ();
		// AddSocialLogs reports whether FriendManager's stored logs changed; the rows are rebuilt
		// when none are shown yet or when that flag is true, and otherwise left as they are.
		bool isUpdated = FriendManager.GetInstance ().AddSocialLogs(json.Get ("logs"));
		//add social logs
		if (logItems_.Count <= 0) {
			RefreshLogs ();
		}
		else {
			if (isUpdated) {
				RefreshLogs ();
			}
		}
	}
	/// <summary>
	/// An absent or empty "data" array leaves the previous itemsData_ in place, yet helpedCount
	/// stays 0 and is still passed to SetTributeCount in own mode.
	/// </summary>
	void LoadTributeDatas(MiniJson.JsonValue jsonData) {
		MiniJson.JsonValue jsonValues = jsonData.Get("data");
		int helpedCount = 0;
		if (!jsonValues.IsNull() && jsonValues.GetLength() > 0){
			itemsData_.Clear();
			for (int i=0; i<jsonValues.GetLength(); i++) {
				TributeInfo info = new TributeInfo();
				info.Init (jsonValues.Get(i));
				itemsData_.Add (info);
				if (info.IsHelped ()) {
					helpedCount ++;
				}
			}
		}
		// The helped count is stored only for one's own tributes; OnFetchSuccess later lowers it
		// by one through DecTributeCount.
		if (!isFriend_) {
			FriendManager.GetInstance ().SetTributeCount (helpedCount);
		}
		string fbID = string.Empty;
		fbID = jsonData.Get ("facebookId").GetString ();
		FriendManager.GetInstance ().SetFBId (fbID);
	}

	/// <summary>
	/// Ends every old row and then builds new ones in three passes: helped entries first, then
	/// those neither helped nor fetched, then fetched ones. The three tests exclude each other and
	/// cover every state, so each entry gets exactly one row.
	/// </summary>
	private void RefreshData () {
		foreach (MyTributeItem item in items_) {
			item.End ();
		}
		items_.Clear ();
		List<TributeInfo> lst = itemsData_;
		//helped
		foreach (TributeInfo info in lst) {
			if (info.IsHelped ()) {
				items_.Add (MyTributeItem.Create (info, null, this));
			}
		}
		foreach (TributeInfo info in lst) {
			if (!info.IsHelped () && !info.IsFetch ()) {
				items_.Add (MyTributeItem.Create (info, null, this));
			}
		}
		foreach (TributeInfo info in lst) {
			if (info.IsFetch ()) {
				items_.Add (MyTributeItem.Create (info, null, this));
			}
		}
		// Lays out the rows that MyTributeItem.Create parented under container2.
		container2.Reposition ();
	}

	/// <summary>
	/// The count object is visible only in friend mode, but the label text is updated in both
	/// modes.
	/// </summary>
	private void RefreshCountLabel () {
		if (isFriend_) {
			countObj.SetActive (true);
		}
		else {
			countObj.SetActive (false);
		}
		countLabel.Refresh (helpTaCount_.ToString());
	}

	/// <summary>
	/// MyTributeItem checks this before sending a help request.
	/// </summary>
	public bool IsHelpTaAvailable () {
		return helpTaCount_>0;
	}

	/// <summary>
	/// Called by a row after a successful help; lowers the allowance and redraws the count.
	/// </summary>
	public void HelpTaFinish () {
		DecHelpTaCount ();
		RefreshCountLabel ();
	}

	/// <summary>
	/// Has no lower bound; OnClickHelping stops requests when IsHelpTaAvailable is false.
	/// </summary>
	public void DecHelpTaCount () {
		helpTaCount_--;
	}

	/// <summary>
	/// Rows are parented under this object, which is the grid RefreshData repositions.
	/// </summary>
	public GameObject GetTributesTableObj () {
		return container2.gameObject;
	}

	public bool IsFriend () {
		return isFriend_;
	}

	/// <summary>
	/// Destroys every log row at once and refills from the newest log, up to limitItemCount1.
	/// </summary>
	public void RefreshLogs () {
		foreach (FriendSocialLogItem item in logItems_) {
			DestroyImmediate (item.gameObject);
		}
		logItems_.Clear ();
		AddLogInfo (limitItemCount1);
	}

	/// <summary>
	/// Walks FriendManager's log array from its end toward index 0, starting past the rows already
	/// shown. Example: 50 logs with 30 shown starts at index 19. The break comes after the row is
	/// added once addCount is above the limit, so a limit of 30 adds at most 31 rows. When no new
	/// logs exist, only the empty-state display is updated.
	/// </summary>
	public void AddLogInfo (int limitItemCount) {
		FriendSocialLog[] logs = FriendManager.GetInstance ().GetFriendSocialLogs ();
		if (logs.Length > logItems_.Count) {
			int addCount = 0;
			for (int i=logs.Length-1-logItems_.Count; i>=0;i--) {
				logItems_.Add (FriendSocialLogItem.Create (preItem, logs[i], container.gameObject));
				addCount++;
				if (addCount > limitItemCount) {
					break;
				}
			}
			container.Reposition ();
		}
		// The empty state depends on the total log count, not on how many rows were added this
		// call.
		if (logs.Length==0) {
			innerBg.SetActive(false);
			noDataObj.SetActive (true);
			noDataLabel.text = LanguageManager.GetInstance ().GetText ("dialog_no_data_info");
		}
		else {
			innerBg.SetActive(true);
			noDataObj.SetActive (false);
		}
	}

	/// <summary>
	/// Runs every frame: it computes how far the content bounds, with their top lowered by
	/// itemHeight, sit outside the panel's clip area. A negative vertical offset triggers an append
	/// of up to limitItemCount2 more logs.
	/// </summary>
	public void Update () {
		bound_ = dragPanel.bounds;
		max_ = bound_.max;
		max_.y -= itemHeight;
		offset_ = dragPanel.panel.CalculateConstrainOffset (bound_.min, max_);
		if (offset_.y < 0f) {
			AddLogInfo (limitItemCount2);
		}
	}
}

public class MyTributeItem : ListItemController
{
	/// <summary>
	/// Resource path of the row prefab that Create instantiates.
	/// </summary>
	private const string GUI_PATH = "GUI/Friend/MyTributeItem";
	/// <summary>
	/// NGUI colour markup that shows the count after the name; for example, name "Gem" and count 3
	/// become "Gem [34e23c]x3[-]".
	/// </summary>
	private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
	public LanguageFriendSocialTextPair needHelpBtnLabel;
	public LanguageFriendSocialTextPair helpTaBtnLabel;
	public LanguageFriendSocialTextPair helpedBtnLabel;
	public LanguageFriendSocialTextPair fetchedBtnLabel;
	public LanguageFriendSocialTextPair couldFetcheBtnLabel;
	public GameObject fetchBtnPressedObj;
	public GameObject fetchBtnObj;
	public GameObject hadReceivedObj;
	public Transform hadReceivedTrans;
	public LanguageFriendSocialTextPair priceLabel;
	public GameObject priceObj;

	public GameObject moneyMark;

	public GameObject rewardObj;
	public UILabel rewardObjNameLabel;

	private TributeInfo item_;
	private MyTributeController tributeController_;

	/// <summary>
	/// Instantiates the row prefab, parents it under the controller's tribute grid, passes its
	/// local position to GetRefineVec with the z flag and -1, and then initialises it. The row is
	/// not laid out until the caller repositions the grid.
	/// </summary>
	public static MyTributeItem Create (TributeInfo item, ListItemController.ListDelegate callback, MyTributeController tributeController) {
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent (go, tributeController.GetTributesTableObj());
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		
		MyTributeItem script = go.GetComponent<MyTributeItem>();
		script.Init (item, tributeController, callback);
		return script;
	}

	/// <summary>
	/// Shows the price object only for a positive VIP requirement and appends the count to the
	/// reward name only when it is above 0. It finishes with Refresh to set the buttons for the
	/// current state.
	/// </summary>
	public void Init (TributeInfo item, MyTributeController tributeController, ListItemController.ListDelegate callback) {
		item_ = item;
		tributeController_ = tributeController;
		callback_ = callback;
		priceObj.SetActive (false);
		if (item_.GetVip() > 0) {
			priceObj.SetActive (true);
			priceLabel.Refresh (item_.GetVip().ToString());
		}

		StoryRewardController rewardItem = StoryRewardController.CreateNoShowNum (item_.GetItem(), rewardObj.gameObject);
		KnapsackItemHelper rewardHelper = KnapsackItemHelper.Create (item.GetItem ());
		if (item_.GetNum () >0) {
			rewardObjNameLabel.text = string.Format (NAME_FORMATE, rewardHelper.GetName(), item_.GetNum());
		}
		else {
			rewardObjNameLabel.text = rewardHelper.GetName();
		}

		NGUIUtility.SetLabelText (LanguageManager.GetInstance().GetText ("dialog_label_got_reward"), hadReceivedTrans);
		Refresh ();
	}

	/// <summary>
	/// Picks the buttons from the entry's state and the view. In friend view, an unhelped entry
	/// gets the active help button; in own view it gets the pressed "need help" one. For a helped
	/// entry, the friend sees a pressed "helped" button and the owner an active fetch button. A
	/// fetched entry hides both buttons and shows the received mark.
	/// </summary>
	private void Refresh () {
		moneyMark.SetActive (false);
		// The money mark appears only on an unhelped, diamond-priced entry in friend view, where
		// helping spends diamonds.
		if (item_.IsNoHelp() && item_.IsDiamondType() && tributeController_.IsFriend()) {
			moneyMark.SetActive (true);
		}

		hadReceivedObj.SetActive (false);
		if (item_.IsNoHelp()) {
			if (tributeController_.IsFriend()) {
				fetchBtnPressedObj.SetActive (false);
				fetchBtnObj.SetActive (true);
				helpTaBtnLabel.Refresh();
			}
			else {
				needHelpBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive (true);
				fetchBtnObj.SetActive (false);
			}
		}
		else if (item_.IsHelped()) {
			//friend
			if (tributeController_.IsFriend()) {
				helpedBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive (true);
				fetchBtnObj.SetActive (false);
			}
			//me
			else {
				couldFetcheBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive (false);
				fetchBtnObj.SetActive (true);
			}
		}
		else if (item_.IsFetch()) {
			fetchedBtnLabel.Refresh();
			fetchBtnPressedObj.SetActive (false);
			fetchBtnObj.SetActive (false);
			hadReceivedObj.SetActive (true);
		}
	}

	/// <summary>
	/// Only two clicks do anything: fetching a helped entry in one's own view, and helping an
	/// unhelped entry in friend view.
	/// </summary>
	public void OnClick () {
		//only from me
		if (item_.IsHelped() && !tributeController_.IsFriend()) {
			OnClickFetch ();
		}
		else if (item_.IsNoHelp() && tributeController_.IsFriend()) {
			OnClickHelping ();
		}
	}

	/// <summary>
	/// Checks run in order: remaining help allowance, then VIP level, then price. A diamond price
	/// opens a confirm dialog whose confirm calls OnSendHelpRequest; other prices send at once.
	/// </summary>
	public void OnClickHelping () {
		if (!tributeController_.IsHelpTaAvailable()) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText (LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
			return;
		}
		if (PlayerInfo.GetInstance ().GetVipLevel () < item_.GetVip ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("basic_no_enough_vip_level"));
			return;
		}
		if (item_.IsDiamondType()) {
			UIConfirmController.CreateWithText (OnSendHelpRequest, null, string.Format(LanguageManager.GetInstance().GetText (LanguageFriendSocialKey.friend_social_help_ta_fee_dialog.ToString()), item_.GetCurrency().ToString(), LanguageManager.GetInstance().GetText ("basic_money")));
		}
		else {
			OnSendHelpRequest (null);
		}
	}

	/// <summary>
	/// Also reached from the confirm dialog, so the funds check happens only after the player
	/// confirms.
	/// </summary>
	public void OnSendHelpRequest (GameObject go) {
		if (!MoneyTypeHelper.CheckEnough (item_.GetCurrencyType(), item_.GetCurrency())) {
			WeakTipController.Create (MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
			return;
		}

		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_FRIEND_SOCIAL_HELP_TA, OnHelpSuccess, OnHelpFail);
		net.AddField ("fGpId", FriendManager.GetInstance ().GetFriendSocialId ());
		net.AddField ("productId", item_.GetID ());
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// The server response updates currency first; then the entry is marked helped and redrawn, and
	/// the controller lowers the shared allowance. The row keeps its list position until the next
	/// RefreshData.
	/// </summary>
	public void OnHelpSuccess (MiniJson.JsonValue json) {
		//decrease coin or diamond
		NetUtility.ProcessCurrency (json, true);

		KnapsackItemHelper helper = KnapsackItemHelper.Create (item_.GetItem());
		WeakTipController.Create (string.Format(LanguageManager.GetInstance ().GetText (LanguageFriendSocialKey.friend_social_help_ta_tip.ToString()), helper.GetName()));
		item_.Help ();
		Refresh ();
		tributeController_.HelpTaFinish ();
	}

	/// <summary>
	/// Two status codes have their own tips; Refresh runs for every failure and redraws the
	/// unchanged state.
	/// </summary>
	public void OnHelpFail (MiniJson.JsonValue json) {
		int statusCode = NetUtility.GetStatusCode (json);
		if (statusCode == NetStatusCode.FRIEND_TRIBUTE_NO_ENOUGH_TIME_FAIL) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText (LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
		}
		if (statusCode == NetStatusCode.FRIEND_TRIBUTE_HELP_STATE_FAIL) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText (LanguageFriendSocialKey.friend_social_tribute_help_state_fail.ToString()));
		}
		Refresh ();
	}

	/// <summary>
	/// Asks for confirmation when fetching physical power would push the player past the cap.
	/// Example: cap 100, current 90, reward 20 gives 110, so the dialog opens and its confirm calls
	/// RequestReward.
	/// </summary>
	public void OnClickFetch () {
		if (item_.GetItem().GetItemType() == KnapsackType.PhysicalPower && item_.GetNum() + PlayerInfo.GetInstance().GetPhysicalPower() > GlobalConfigManager.MaxPhysicalPower) {
			UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance ().GetText ("dialog_get_physical_power_reward_notify"));
			return;
		}
		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_FRIEND_SOCIAL_FETCH_TRIBUTE, OnFetchSuccess);
		net.AddField ("productId", item_.GetID());
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// Marks the entry fetched and lowers FriendManager's tribute count, which LoadTributeDatas set
	/// from the number of helped entries.
	/// </summary>
	public void OnFetchSuccess (MiniJson.JsonValue json) {
		//decrease coin or diamond
		NetUtility.ProcessCurrency (json, true);

		item_.Fetch ();
		Refresh ();
		FriendManager.GetInstance ().DecTributeCount ();
	}

	/// <summary>
	/// Sends the same fetch request as OnClickFetch but skips the physical power check, because the
	/// player has already confirmed.
	/// </summary>
	public void RequestReward (GameObject go) {
		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_FRIEND_SOCIAL_FETCH_TRIBUTE, OnFetchSuccess);
		net.AddField ("productId", item_.GetID());
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// Loads the friend list before opening the friend picker; both the success path and the "data
	/// is new" failure lead to CheckFriends.
	/// </summary>
	public void OnRequestHelp () {
		SocketNetCommand net = new SocketNetCommand (this, NetProtocol.ON_LOAD_FRIENDS, LoadFriendsSuccess, LoadFriendsFail);
		net.AddField ("sign", FriendManager.GetInstance().GetSign());
		SocketManager.GetInstance ().Send (net);
	}

	public void LoadFriendsSuccess (MiniJson.JsonValue jsonData)
	{
		FriendManager.GetInstance ().SaveJson (jsonData);
		CheckFriends ();
	}

	/// <summary>
	/// DATA_IS_NEW calls SetData and goes on to CheckFriends; any other status code ends here with
	/// no message.
	/// </summary>
	public void LoadFriendsFail (MiniJson.JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode (jsonData);
		if (statusCode == NetStatusCode.DATA_IS_NEW) {
			FriendManager.GetInstance().SetData();
			CheckFriends();
		}
	}

	/// <summary>
	/// Opens the friend picker for this entry only when at least one friend can help.
	/// </summary>
	private void CheckFriends () {
		if (FriendManager.GetInstance().GetCanHelpFriends().Count <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_friends_can_help"));
			return;
		}
		NeedHelpSelectControlle.Create (item_);
	}
}
