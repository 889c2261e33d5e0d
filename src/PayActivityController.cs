/*
 * Tab page listing pay activities and web events, a GvG activity banner and a discount table.
 * Awake hooks the tab's NextFrame and ActiveTab events. NextFrame fetches the event list, which
 * PayActiviyManager stores and RefreshList turns into rows. It also fetches the GvG status, whose
 * reply sets the banner and then either shows the empty state or runs RePosition to stack the
 * discount table, banner and grid from the top. Update advances the cells each frame, counts the
 * GvG phase down and re-requests the status when it ends. ActiveTab destroys the built rows and
 * restores start positions before Init runs again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class PayActivityController : MonoBehaviour 
{
	private static string GUI_PATH = "GUI/Shop/PayActivityPanel";

	public ImageWordsShift wordsShift;
	public UIGrid uiGrid;
	public GameObject discountObj;
	public GameObject sptDiscountObj;
	public UILabel lbDiscountTitle;
	public UILabel lbDiscount;
	public UITable uiTable;
	public Color discountColor;
	public UISprite sptBG;
	public UIScrollView dragPaneler;

	//gvg活动
	public GameObject gvgActvityObj;
	public UILabel lbGvgTitle;
	public UILabel lbGvgContent;
	public UILabel lbGvgTime;
	public UILabel lbGvgBtnLabel;

	/// <summary>
	/// Set by a status reply to UpdateGVGStatus and consumed once by Update, so the grid is shifted
	/// up a single time when the phase turns to leve_over or cancel.
	/// </summary>
	private bool isOver_ = false;
	/// <summary>
	/// Counts status re-requests sent after the GvG countdown runs out. Nothing here resets it, so
	/// at most three are sent while this component lives.
	/// </summary>
	private int requestTimes_ = 0;

	private TabItemController root_;
	private List<PayEventCell> data_ = new List<PayEventCell>();
	private List<PayActivityItem> item_ = new List<PayActivityItem>();
	/// <summary>
	/// Raw status from the server, cast to GvgStateType wherever it is read. It stays -1 until the
	/// first reply.
	/// </summary>
	private int gvgStatus_ = -1;
	/// <summary>
	/// Server time, in seconds, of the next GvG phase change, compared with GameManager's current
	/// time.
	/// </summary>
	private Int64 gvgTime_ = -1;
	private static string COLOR_FORMAT = "  [{0}]{1}";
	public void Start()
	{
		if (wordsShift != null) {
			wordsShift.Refresh();
		}
	}
	
	public void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("NextFrame", this.NextFrame, this.GetInstanceID().ToString());//NextFrame再活动打开后第一帧执行,用于加载网络资料
		root_.AddEventListener("ActiveTab", this.ActiveTab, this.GetInstanceID().ToString());
		
		this.Init();
	}

	public void NextFrame(GameObject go)
	{
		this.RequestEvent();
		this.SendGVGStatus();
	}

	private void ActiveTab(GameObject go)
	{
		BJDebug.Log("Active");
		//重新初始化页面
		if (uiTable.transform.childCount != 0) {
			Transform tableCntTans = uiTable.transform;
			for(int i = 0; i < tableCntTans.childCount; i++){
				Transform childTans = tableCntTans.GetChild(i);
				Destroy(childTans.gameObject);
			}
		}

		foreach (var item in this.item_) {
			item.End();
		}
		item_.Clear();

		Transform cntTans = uiGrid.transform;
		for(int i = 0; i < cntTans.childCount; i++){
			Transform childTans = cntTans.GetChild(i);
			Destroy(childTans.gameObject);
		}

		Vector3 pos = uiGrid.transform.localPosition;
		// RePosition and Update shift these positions relative to their current values. They go
		// back to 165 on each activation, otherwise the offsets would add up.
		pos.y = 165;
		uiGrid.transform.localPosition = pos;
		
		Vector3 gvgPos = gvgActvityObj.transform.localPosition;
		gvgPos.y = 165;
		gvgActvityObj.transform.localPosition = gvgPos;
		
		// Inactive children take part in layout until RePosition turns hiding back on.
		uiGrid.hideInactive = false;
		uiTable.hideInactive = false;
		gvgActvityObj.active = false;

		this.Init();
	}

	private void SendGVGStatus()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_GVG_STATUS, this.OnStatusSuccess);
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnStatusSuccess(JsonValue jsonData)
	{
		SetGVGStatus(jsonData);
		lbGvgTitle.text = LanguageManager.GetInstance().GetText("dialog_gvg_activity_title");
		lbDiscountTitle.text = LanguageManager.GetInstance().GetText("dialog_pay_event_discount_title");

		// SetGVGStatus runs first, so activeSelf already reflects the new status. With no
		// activity, no discount and no banner, the page shows its empty state and the manager
		// drops its data and scroll offset.
		if (!SessionManager.GetInstance().IsOpenActivity() && !SessionManager.GetInstance().HasDiscount() && !gvgActvityObj.activeSelf) {
			root_.AddNoDataPanel();
			PayActiviyManager.GetInstance().OnClear();
		} else {
			root_.RemoveNoDataPanel();
			RePosition();
		}
	}
	
	private void Init()
	{
		PayActiviyManager.GetInstance().SetPanel(this);

		if (SessionManager.GetInstance().HasNewActivity()) {
			SessionManager.GetInstance().SetHasNewAcitvity(false);
		}

		lbGvgBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_button_label_leave_for");
	}

	public void MakeDicountPair(int nums)//折扣
	{
		lbDiscount.gameObject.SetActive(true);
		
		for (int i = 0; i < nums; i++) {
			// A stored value of 100 divides to 10 and is skipped as no discount.
			if (SessionManager.GetInstance().GetDiscount(i) / 10.0f == 10) {
				continue;
			}

			// Each entry is a clone of the lbDiscount label, which is switched on for cloning and
			// off again afterwards.
			GameObject discount = GameObject.Instantiate(lbDiscount.gameObject) as GameObject;
			NGUIUtility.SetParent(discount, this.uiTable.gameObject);
			
			string text = LanguageManager.GetInstance().GetText(string.Format("dialog_discount_{0}_notify", i));
			string num;


				
			// A value of 85 is shown as "8.5" in Chinese and as "15" otherwise. Index 10 always
			// uses the divided form.
			if (LanguageManager.GetInstance().IsChineseLanguage()) {
				num = Convert.ToSingle(SessionManager.GetInstance().GetDiscount(i) / 10.0f).ToString();
			} else {
				num = (100 - SessionManager.GetInstance().GetDiscount(i)).ToString();
			}
			if (i == 10) {
				num = Convert.ToSingle(SessionManager.GetInstance().GetDiscount(i) / 10.0f).ToString();
			}

			discount.GetComponent<UILabel>().text = string.Format(text,num);
		}
		lbDiscount.gameObject.SetActive(false);
		// ui state
         
		int rowCount = this.uiTable.transform.childCount / uiTable.columns;
		if (this.uiTable.transform.childCount % uiTable.columns > 0) {
			rowCount++;
		}

		BJDebug.Log ("Row: " + rowCount);
		int bgHeight;
		// Three rows give 75 + 28·3 = 159. One row gives 103, which is raised to the 110 minimum,
		// and also moves the table to y -5.
		bgHeight = 75 + 28 * rowCount;
		if (bgHeight <= 110) {
			bgHeight = 110;
		}
		UIWidget sptBGWidget = sptBG.GetComponent<UIWidget>();
		sptBGWidget.height = bgHeight;

		if (rowCount == 1) {
			Vector3 localPos = uiTable.transform.localPosition;
			localPos.y = -5;
			uiTable.transform.localPosition = localPos;
		}

		uiTable.Reposition();
	}
	
	public void RePosition()
	{
		uiGrid.hideInactive = true;
		uiTable.hideInactive = true;
		discountObj.SetActive(SessionManager.GetInstance().HasDiscount());
		this.MakeDicountPair(SessionManager.GetInstance().GetDiscountLength());
		// lable 的高度
		float discountLabelheight = NGUIMath.CalculateAbsoluteWidgetBounds(sptDiscountObj.transform).size.y;
		float gvgContLength = 0f;
		// The space taken by the discount block is its background height plus 10, so 120 for the
		// 110 minimum. Without discounts nothing is reserved.
		if (discountObj.active) {
			UIWidget sptBGWidget = sptBG.GetComponent<UIWidget>();
			gvgContLength = sptBGWidget.height + 10;
		}	
		GvgStateType gvgState = (GvgStateType)gvgStatus_;
		
		// In these states the banner is hidden, so only the grid moves down past the discount
		// block. Otherwise the banner moves down and the grid sits one cell height below it, e.g.
		// banner 165 - 120 = 45 and grid 45 - cellHeight.
		if (gvgState == GvgStateType.leve_over || gvgState == GvgStateType.cancel || gvgState == GvgStateType.blank) {
			Vector3 pos = this.uiGrid.transform.localPosition;
			pos.y = pos.y - gvgContLength;
			this.uiGrid.transform.localPosition = pos;
		} else {
			var gvgHeight = this.uiGrid.cellHeight;
			Vector3 pos = this.gvgActvityObj.transform.localPosition;
			pos.y = pos.y - gvgContLength;
			this.gvgActvityObj.transform.localPosition = pos;
			
			Vector3 uiGridPos = this.uiGrid.transform.localPosition;
			uiGridPos.y = this.gvgActvityObj.transform.localPosition.y - gvgHeight;
			this.uiGrid.transform.localPosition = uiGridPos;
		}
	}
	
	public void Update()
	{		
		// The manager's cells are advanced here every frame, even while the GvG status is blank.
		PayActiviyManager.GetInstance().Update();
		
		GvgStateType gvgState = (GvgStateType)gvgStatus_;

		if (gvgState == GvgStateType.blank) {
			return;
		}
		
		if (gvgState == GvgStateType.leve_over || gvgState == GvgStateType.cancel) {
			if (this.isOver_) {
				gvgActvityObj.SetActive(false);
				// Moves the grid up by the space the hidden banner used, one cell height plus 5.
				var gvgHeight = this.uiGrid.cellHeight + 5;
				Vector3 pos = this.uiGrid.transform.localPosition;
				pos.y = this.uiGrid.transform.localPosition.y + gvgHeight;
				this.uiGrid.transform.localPosition = pos;
				this.isOver_ = false;
			}
		} else {
			var timeSpan = TimeSpan.FromSeconds(gvgTime_ - GameManager.GetInstance().GetCurrentTime());
			
			// For a span of a day or more TimeSpan.ToString gives d.hh:mm:ss, e.g. 2.03:04:05. The
			// day count is then passed separately, and the text after the dot, 03:04:05, fills the
			// localized format.
			int pos = timeSpan.ToString().IndexOf(".");
			string tiemSpanStr = timeSpan.ToString();
			if (pos > 0) {
				tiemSpanStr = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), timeSpan.Days, tiemSpanStr.Substring(pos + 1));
			}
			if (gvgTime_ - GameManager.GetInstance().GetCurrentTime() >= 0) {
				if (gvgState == GvgStateType.apply) {
					lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_apply"), tiemSpanStr);
				}
				if (gvgState == GvgStateType.game) {
					lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_game"), tiemSpanStr);
				}
				if (gvgState == GvgStateType.over) {
					lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_over"), tiemSpanStr);
				}
			} else {//此处作为重新打开此页面刷新状态用
				// Replies arrive later, so once the countdown has passed these requests may go out
				// on consecutive frames.
				if (requestTimes_ < 3) {
					this.UpdateGVGStatus();
					requestTimes_++;
				}
			}
		}
	}

	private void UpdateGVGStatus()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_GVG_STATUS, this.OnUpdateStatusSuccess);
		SocketManager.GetInstance().Send(cmd);
	}
	private void OnUpdateStatusSuccess(JsonValue jsonData)
	{
		SetGVGStatus(jsonData);
		this.isOver_ = true;
	}

	private void SetGVGStatus(JsonValue jsonData)
	{
		this.gvgStatus_ = jsonData.Get("status").GetInt();
		GvgStateType gvgState = (GvgStateType)this.gvgStatus_;
		this.gvgTime_ = jsonData.Get("nextProcessTime").GetLong();
		// A phase time already in the past shows as a zero countdown instead of a negative one.
		var timeSpan = TimeSpan.FromSeconds(0);
		
		if (gvgTime_ - GameManager.GetInstance().GetCurrentTime() >= 0) {
			timeSpan = TimeSpan.FromSeconds(gvgTime_ - GameManager.GetInstance().GetCurrentTime());
		} 
		
		// A finished over phase whose time has passed closes the whole tab through root_.
		if (gvgState == GvgStateType.over && gvgTime_ - GameManager.GetInstance().GetCurrentTime() <= 0) {
			this.OnClose();
		}
		
		int pos = timeSpan.ToString().IndexOf(".");
		string tiemSpanStr = timeSpan.ToString();
		if (pos > 0) {
			tiemSpanStr = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), timeSpan.Days, tiemSpanStr.Substring(pos + 1));
		}
		
		Debug.Log("gvgStateType_---:" + gvgState.ToString());
		// The banner is visible in every state except leve_over, cancel and blank. Apply, game and
		// over each set their own content and countdown text.
		if (gvgState == GvgStateType.leve_over || gvgState == GvgStateType.cancel || gvgState == GvgStateType.blank) {
			gvgActvityObj.SetActive(false);
		} else {
			gvgActvityObj.SetActive(true);
		}
		if (gvgState == GvgStateType.apply) {
			lbGvgContent.text = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_apply"));
			lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_apply"), tiemSpanStr);
		}
		if (gvgState == GvgStateType.game) {
			lbGvgContent.text = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_game"));
			lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_game"), tiemSpanStr);
		}
		if (gvgState == GvgStateType.over) {
			lbGvgContent.text = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_over"));
			lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_over"), tiemSpanStr);
		}

	}

	
	public void RefreshList()
	{
		// An empty list keeps the rows already built.
		if (this.data_ != null && this.data_.Count <= 0) {
			return ;
		}

		// Old rows are ended before rebuilding, so each refresh starts from an empty grid.
		foreach (var item in this.item_) {
			item.End();
		}
		item_.Clear();
		
		foreach(PayEventCell cell in this.data_)
		{			
			// Type 0 rows are kept unless their state is End. Other types need a future end time
			// and a non-empty title, description and URL.
			if (cell.GetType() == 0) {
				if (cell.GetState() != PayAcitivityState.End) {
					item_.Add(PayActivityItem.Create(uiGrid.gameObject, cell));
				}
			} else {
				if (GameManager.GetInstance().GetCurrentTime() >= cell.GetEndTime()) {
					continue ;
				}
				if (cell.GetEventTitle() == string.Empty ||
				    cell.GetEventDesc() == string.Empty ||
				    cell.GetEventURL() == string.Empty) {
					continue ;
				}
				item_.Add(PayActivityItem.Create(uiGrid.gameObject, cell));
			}
		}
		
		uiGrid.Reposition(); 
		// Restores the scroll value the manager saved when the panel was last closed through
		// OnCloseNoAni. OnClear resets it to 0.
		dragPaneler.GetComponent<UIScrollBar>().scrollValue = PayActiviyManager.GetInstance().GetPanelDragFy();
	}

	private void RequestEvent()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_LOAD_EVENTS,
		                                            this.OnLoadSuccess, this.OnLoadFail);
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void OnLoadSuccess(JsonValue jsonData)
	{
		PayActiviyManager.GetInstance().Load(jsonData);
		// GetData sorts the manager's list and hands back that same list, so data_ is shared with
		// the manager and cleared along with it.
		data_ = PayActiviyManager.GetInstance().GetData();
		RefreshList ();
	}
	
	private void OnLoadFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		// These two codes show a localized tip. Since they are not SUCCESS, the server's statusMsg
		// then shows as a second tip.
		if (code == NetStatusCode.EVENT_NO_EXISTED) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_event_no_existed_notify"));
		} else if (code == NetStatusCode.EVENT_FETCHED_ERROR) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_event_fetched_error_notify"));
		}
		
		if (code != NetStatusCode.SUCCESS) {
			WeakTipController.Create(jsonData.Get("statusMsg").GetString());
		}
	}
	public void OnGVGEnter()
	{
		SocietyGVGTabController.Create("Society/SocietyGVGTabPanel") ;
	}
	public void OnClose()
	{
		root_.OnClose();
	}
}
