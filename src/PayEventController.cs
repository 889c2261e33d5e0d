/*
 * Shows one pay activity in a panel, with its title, running total, description, countdown and one
 * reward row per event. Create loads the panel prefab and calls Init, which fills the state
 * labels, sets up a VarDetect watcher and builds the list. Each frame, Update polls the watcher
 * and rewrites the countdown through DoCellState(false). When an item reports a claimed reward,
 * every row is refreshed. Pay, rank and close actions end the panel or open the rank panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PayEventController : UIRootComponent
{
	private static string GUI_PATH = "GUI/Shop/PayEventPanel";

	private static string DESC_FORMAT = "{0}";

	private static string LABEL_FORMAT = "{0}: ";

	private static int SHOP_X_1 = 43;

	private static int SHOP_X_2 = -279;

	private VarDetect stateDetect_;

	public Transform titleLabelTrans;

	public Transform totalLabelTrans;

	public UILabel totalValueTrans;

	public UISprite sptDiamod;

	public Transform timeLabelTrans;

	public Transform descPrefixTrans;

	public Transform descTrans;

	public Transform descReceiveLb;

	public Transform shopButtonTrans;

	public GameObject objBtnJump;

	public UILabel lbBtnJumpLabel;

	public Transform RechargeLabel;

	public UIGrid uiGrid;

	public WidgetsSequence widgetsSequence;

	public GameObject objBtnRank;

	public UILabel lbBtnRankLabel;

	/// <summary>
	/// Row controllers currently in uiGrid, one per PayEvent from the cell. RefreshList replaces
	/// them and GetRewardCallback walks them.
	/// </summary>
	private List<PayEventListItemController> data_ = new List<PayEventListItemController>();

	private PayEventCell payEventCell_;
	
	/// <summary>
	/// State read from the cell in Init. DetectCellState compares it with the cell's live state.
	/// </summary>
	private PayAcitivityState payAcitivityState_;

	public static PayEventController Create(PayEventCell cell)
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		PayEventController payEventController = gameObject.GetComponent<PayEventController>();
		// Init needs the component found on the new instance, because every later step reads
		// payEventCell_.
		payEventController.Init(cell);
		return payEventController;
	}

	public void Init(PayEventCell cell)
	{
		// The first DoCellState(true) runs before stateDetect_ exists, so it sets the prefix label
		// and hides the finished-state widgets right away. ReGUI then sets button visibility,
		// which can turn the jump button back on.
		CloseOpenAnim();
		CloseCloseAnim();
		BJDebug.Log("PayEventCell---" + cell.testString);
		payEventCell_ = cell;
		payAcitivityState_ = payEventCell_.GetState();
		DoCellState(true);
		stateDetect_ = new VarDetect(DetectCellState, DoCellState);
		ReGUI();
		RefreshList();
	}

	public void ReGUI()
	{
		NGUITools.SetActive(shopButtonTrans.gameObject, payEventCell_.IsShowBtnPay());
		NGUITools.SetActive(objBtnJump, payEventCell_.IsShowBtnJump());
		NGUITools.SetActive(objBtnRank, payEventCell_.IsShowBtnRank());
		lbBtnJumpLabel.text = payEventCell_.GetBtnJumpText(payEventCell_.GetPayActivityId());
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_charge"), RechargeLabel);
		lbBtnRankLabel.text = LanguageManager.GetInstance().GetText("dialog_button_rank");
		NGUIUtility.SetLabelText(payEventCell_.GetName(), titleLabelTrans.transform);
		NGUIUtility.SetLabelText(string.Format(DESC_FORMAT, payEventCell_.GetStrTotal()), totalLabelTrans);
		totalValueTrans.text = payEventCell_.GetValueStr();
		NGUIUtility.SetLabelText(payEventCell_.GetStrDesc(), descTrans);

		int iType = (int)payEventCell_.GetReceiveType();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(string.Format("dialog_pay_activity_receive_{0}", iType)), descReceiveLb);
		payEventCell_.SetTopDiamondSpriteName(sptDiamod);
		widgetsSequence.Refresh();

		// Moves the jump button right when the total block overlaps it. The gap is the total
		// group's right edge, less diamondWidth, less the button's left edge. For example, max.x
		// 120, width 0 and min.x 100 give offsetX 20, so local x grows by 20. Zero or a negative
		// gap leaves it in place.
		Transform totalTrans = totalLabelTrans.transform.parent.transform;

		Bounds totalBounds = NGUIMath.CalculateAbsoluteWidgetBounds(totalTrans);
		Bounds figureBounds = NGUIMath.CalculateAbsoluteWidgetBounds(objBtnJump.transform);
		float diamondWidth = sptDiamod.gameObject.active ? 0 : NGUIMath.CalculateAbsoluteWidgetBounds(sptDiamod.transform).size.x;
		float offsetX = totalBounds.max.x - diamondWidth - figureBounds.min.x;
		if (offsetX > 0)
		{
			objBtnJump.transform.localPosition = NGUIUtility.GetRefineVec(objBtnJump.transform.localPosition, Vector3Flag.x, objBtnJump.transform.localPosition.x + offsetX);
		}
	}

	/// <summary>
	/// Stops the close animation, ends the panel and closes the activity manager without animation.
	/// Only then does it run the cell's jump action.
	/// </summary>
	public void OnPay()
	{
		CloseCloseAnim();
		EndWithMask();
		PayActiviyManager.GetInstance().OnCloseNoAni();
		payEventCell_.JumpButton();
	}

	public void OnRank()
	{
		PayWorldRankController.Create(payEventCell_.GetRankInfo(), RankType.pay);
	}

	private void RefreshList()
	{
		// Old rows are ended before the list is cleared, so rebuilding never leaves stale rows in
		// the grid.
		foreach (PayEventListItemController item in data_)
		{
			item.End();
		}
		data_.Clear();
		List<PayEvent> events = payEventCell_.GetData();
		foreach (PayEvent controller in events)
		{
			// Each row gets GetRewardCallback, so a claim in any one row refreshes them all.
			data_.Add(PayEventListItemController.Create(controller, GetRewardCallback, payEventCell_, uiGrid.gameObject));
		}
		uiGrid.Reposition();
		StartCoroutine(DelayReset());
	}
	
	private IEnumerator DelayReset()
	{
		// A Unity coroutine treats a plain yielded value like null and resumes on a later frame.
		// That lets uiGrid.Reposition settle before the drag panel resets.
		yield return 5;
		dragPanel.ResetPosition();
	}

	private void GetRewardCallback()
	{
		foreach (PayEventListItemController controller in data_)
		{
			controller.Refresh();
		}
	}

	void Update()
	{
		// The watcher is polled first, then the countdown text is rewritten every frame with
		// newState false.
		stateDetect_.Update();
		DoCellState(false);
	}
	
	bool DetectCellState()
	{
		return payAcitivityState_ != payEventCell_.GetState() ? true : false;
	}
	
	/// <summary>
	/// The true path also sets the prefix label and hides the jump button, description and receive
	/// label in the Finish state. The false path only updates the time label. Any state other than
	/// Process or Finish closes the panel on both paths.
	/// </summary>
	void DoCellState(bool newState)
	{
		PayAcitivityState state = payEventCell_.GetState();
		
		long time = payEventCell_.GetTimeLeft();
		
		TimeSpan span = TimeSpan.FromSeconds(time);
		
		// TimeSpan.ToString gives "d.hh:mm:ss" only when the span has at least one day. For 93784
		// seconds that is "1.02:03:04": the dot is at 1, so the format gets Days 1 and "02:03:04".
		// For 3723 seconds the text "01:02:03" has no dot and is used as is.
		int ticksStart = span.ToString().IndexOf(".");
		string spanStr = span.ToString();
		
		if (ticksStart > 0) {
			spanStr = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), 
				span.Days,
				spanStr.Substring(ticksStart + 1)
			);
		}
		
		if (newState) {
			// Guards against the label Transform being destroyed, for example while the panel
			// closes.
			if (timeLabelTrans == null) return;
			if (state == PayAcitivityState.Process) {
				NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_pay_event_desc")), descPrefixTrans);
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_process_time"), spanStr), timeLabelTrans);
			} else if (state == PayAcitivityState.Finish) {
				NGUITools.SetActive(objBtnJump.gameObject, false);
				NGUITools.SetActive(descTrans.gameObject, false);
				NGUITools.SetActive(descReceiveLb.gameObject, false);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_acitivity_finish"), descPrefixTrans);
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_recevie_time"), spanStr), timeLabelTrans);
			} else {
				OnClose();
			}
			UILabel sprite = timeLabelTrans.GetComponent<UILabel>();
		} else {
			if (timeLabelTrans == null) return;
			if (state == PayAcitivityState.Process) {
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_process_time"), spanStr), timeLabelTrans);
			} else if (state == PayAcitivityState.Finish) {
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_recevie_time"), spanStr), timeLabelTrans);
			} else {
				OnClose();
			}
		}
	}

	private void UpdateTime() {
		long countDown = this.payEventCell_.GetEndEventTime() - GameManager.GetInstance().GetCurrentTime();
		countDown = (long)Mathf.Max(0, countDown);
		TimeSpan span = TimeSpan.FromSeconds(countDown);
	}

	private void OnClose()
	{
		EndWithMask();
	}
}
