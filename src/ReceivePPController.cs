/*
 * Shows the physical power gifts that friends have sent and lets the player receive them. Start
 * requests the list. The success handler stores the remaining receive count, its maximum and the
 * receivable amount, then builds one FriendReceivePPItem per entry. Each row gets ReceiveItem as
 * its callback to report new counts, which redraw the remaining-count label and the empty state.
 * The receive-all request ends every row whose id the server returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceivePPController : MonoBehaviour {
	public Transform receiveAllTrans;
	public UITable table;
	public GameObject preObj;
	public Transform remainTrans;
	public UILabel titleLabel;
	public UILabel descLabel1;
	public UILabel descLabel2;
	public UILabel goBtnLabel;
	public GameObject detailObj;
	public GameObject noDataObj;

	/// <summary>
	/// Remaining receive count, kept in step by server responses and by row callbacks.
	/// </summary>
	private int availableCount_ = 0;
	private int maxCount_ = 0;
	/// <summary>
	/// The empty state shows whenever this is 0 or below.
	/// </summary>
	private int canReceivePp_ = 0;
	private List<ReceivePPInfo> data_ = new List<ReceivePPInfo> ();
	/// <summary>
	/// Keyed by each entry's GetID value.
	/// </summary>
	private Dictionary<string, FriendReceivePPItem> items_ = new Dictionary<string, FriendReceivePPItem>();
	private static string PRESENT_INFO = "presentPpInfo";

	void Start () {
		titleLabel.text = LanguageManager.GetInstance ().GetText ("basic_panel_eng_title");
		goBtnLabel.text = LanguageManager.GetInstance ().GetText ("dialog_button_label_leave_for");
		descLabel1.text = LanguageManager.GetInstance ().GetText ("dialog_label_no_reward");
		descLabel2.text = LanguageManager.GetInstance ().GetText ("dialog_label_go_for_help_friend");
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_receive_all_and_send"), receiveAllTrans);
		SocketNetCommand net = new SocketNetCommand (NetProtocol.ON_LOAD_RECEIVE_PP, LoadReceiveALLSuccess, LoadReceiveALLFail);
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// maxCount_ must be set before ReceiveItem, because that call formats the remaining label with
	/// it. The list is parsed and the rows built before the panel state is redrawn.
	/// </summary>
	private void LoadReceiveALLSuccess (MiniJson.JsonValue jsonData) {
		availableCount_ = jsonData.Get ("availableCount").GetInt ();
		maxCount_ = jsonData.Get ("maxCount").GetInt ();
		canReceivePp_ = jsonData.Get ("canRecvPp").GetInt ();
		ReceiveItem (availableCount_, canReceivePp_);
		HandleJson (jsonData.Get (PRESENT_INFO));
		InitItem ();
		ReFreshUI ();

		RedTipManager.GetInstance().ResetRecvPpRed ();
	}

	/// <summary>
	/// Each row receives the remaining count as it stands when the row is created.
	/// </summary>
	private void InitItem () {
		NGUITools.SetActive (preObj , true);
		foreach (ReceivePPInfo item in data_) {
			FriendReceivePPItem script = FriendReceivePPItem.Create(item , preObj , table.gameObject , ReceiveItem , availableCount_); 
			items_.Add (item.GetID () , script);
		}
		NGUITools.SetActive (preObj, false);
		table.Reposition ();
	}

	private void LoadReceiveALLFail (MiniJson.JsonValue jsonData) {
		
	}

	/// <summary>
	/// Used for the first redraw and as the callback from every row after it receives a gift.
	/// </summary>
	private void ReceiveItem (int count , int canReceivePp) {
		availableCount_ = count;
		canReceivePp_ = canReceivePp;
		string remainStr = LanguageManager.GetInstance().GetText("dialog_remain_receive_time");
		NGUIUtility.SetLabelText (string.Format (remainStr , availableCount_ , maxCount_), remainTrans);
		table.Reposition ();
	    ReFreshUI ();
	}

	/// <summary>
	/// Sends nothing when the remaining count is 0 or below, and shows a tip instead.
	/// </summary>
	void OnReceiveAllPP () {
		if (availableCount_ <= 0) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_not_receive_count"));
			return;
		}
		SocketNetCommand net = new SocketNetCommand (NetProtocol.ON_RECEIVE_FRIEND_PP_ALL , ReceiveAllPPSuccess , ReceiveAllPPFail);
		SocketManager.GetInstance ().Send (net);
	}

	/// <summary>
	/// Updates currency first, then ends each row listed in recvIds and redraws the layout and
	/// empty state.
	/// </summary>
	private void ReceiveAllPPSuccess (MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency (jsonData, true);
		availableCount_ = jsonData.Get ("availableCount").GetInt ();
		MiniJson.JsonValue jsonValue = jsonData.Get ("recvIds");
		canReceivePp_ = jsonData.Get ("canRecvPp").GetInt ();
		HandleIds (jsonValue);
		table.Reposition ();
		ReFreshUI ();

		RedTipManager.GetInstance().ResetRecvPpRed ();
	}

	/// <summary>
	/// Two status codes have their own tips; any other code shows nothing.
	/// </summary>
	private void ReceiveAllPPFail (MiniJson.JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode (jsonData);
		if (statusCode == 8303) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_not_receive_count"));
		}
		if (statusCode == 8304) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText ("dialog_not_receive_reward"));
		}
	}


	/// <summary>
	/// Replaces data_ with the parsed entries; InitItem adds to items_ without clearing it first.
	/// </summary>
	void HandleJson (MiniJson.JsonValue jsonData) {
		data_.Clear ();
		for (int i=0; i<jsonData.GetLength(); i++) {
			ReceivePPInfo item = new ReceivePPInfo();
			item.Init (jsonData.Get(i));
			data_.Add (item);
		}
	}

	/// <summary>
	/// Ids with no row in items_ are ignored.
	/// </summary>
	void HandleIds (MiniJson.JsonValue jsonData) {
		for (int i=0; i<jsonData.GetLength(); i++) {
			string gpId = jsonData.Get (i).GetString();
			if(items_.ContainsKey (gpId)){
				items_[gpId].End ();
			}
		}
	}

	private void ReFreshUI(){
		if (canReceivePp_ <= 0) {
			detailObj.SetActive (false);
			noDataObj.SetActive (true);
		} else {
			detailObj.SetActive (true);
			noDataObj.SetActive (false);
		}
	}

	private void OnGoHelpFriend () {
		UITabsComponent.Create ("GUI/Friend/MySocialTabPanel" , 1);
	}
}

/// <summary>
/// Holds one gift entry read from a JSON object by Init; its getters return the parsed values.
/// </summary>
public class ReceivePPInfo
{
	private string id_;
	private string gpId_;
	private int pp_;
	private int icon_;
	private string name_;
	private int level_;
	private int nobilityLevel_;

	public void Init (MiniJson.JsonValue JsonData) {
		id_ = JsonData.Get ("id").GetString ();
		gpId_ = JsonData.Get ("gpId").GetString ();
		pp_ = JsonData.Get ("pp").GetInt ();
		icon_ = JsonData.Get ("icon").GetInt ();
		name_ = JsonData.Get ("name").GetString ();
		level_ = JsonData.Get ("level").GetInt ();
		nobilityLevel_ = JsonData.Get ("nobilityLevel").GetInt ();
	}

	public string GetID () {
		return id_;
	}

	public string GetGpId () {
		return gpId_;
	}

	public int GetPP () {
		return pp_;
	}

	public int GetIcon () {
		return icon_;
	}

	public string GetName () {
		return name_;
	}

	public int GetLevel () {
		return level_;
	}

	public int GetNobilityLevel () {
		return nobilityLevel_;
	}
}
