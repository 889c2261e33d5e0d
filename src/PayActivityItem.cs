/*
 * List row for one pay event. Create instantiates the prefab under the given parent, and Init
 * fills the title and description according to the cell type. Update then redraws the countdown
 * every frame. Once the cell is neither in progress nor finished, the row asks the manager to
 * rebuild the whole list, which ends this row.
 */
using System;
using UnityEngine;
using MiniJson;

public class PayActivityItem : ListItemController
{
	private static string GUI_PATH = "GUI/SHOP/PayActivityItem"; 
	public UILabel buttonLabel;
	private GameObject parent_;
	public UILabel lbTime;
	public UILabel lbTile;
	public UILabel lbDesc;
	private PayEventCell cell_;
	
	public static PayActivityItem Create(GameObject parent, PayEventCell cell)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		PayActivityItem ctrl = go.GetComponent<PayActivityItem>();
		ctrl.Init(cell);
		return ctrl;
	}
	
	public void Init(PayEventCell cell)
	{
		this.cell_ = cell;
		buttonLabel.text = LanguageManager.GetInstance().GetText("dialog_button_label_leave_for");
		if (this.cell_.GetType() == 0) {
			NGUIUtility.SetLabelText(this.cell_.GetName(), lbTile.transform);
			// For activity id 3 the key is dialog_pay_event_desc_3_notify.
			string descString = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_desc_{0}_notify", this.cell_.GetPayActivityId())));
			NGUIUtility.SetLabelText(descString, lbDesc.transform);
		} else if (this.cell_.GetType() == 1) {
			NGUIUtility.SetLabelText(this.cell_.GetEventTitle(), lbTile.transform);
			string descString = MiniJson.JsonUtility.UnEscapeJavascriptString(this.cell_.GetEventDesc());
			NGUIUtility.SetLabelText(descString, lbDesc.transform);
		}

	}
	
	private void Update()
	{		
		UpdateState();
	}
	
	public void UpdateState()
	{
		PayAcitivityState state = this.cell_.GetState();
		Int64 timeLeft = this.cell_.GetTimeLeft();
		TimeSpan timeSpan = TimeSpan.FromSeconds(timeLeft);
		int pos = timeSpan.ToString().IndexOf(".");
		string tiemSpanStr = timeSpan.ToString();
		// With a day part, e.g. 1.02:03:04, the day count and 02:03:04 fill the localized format.
		if (pos > 0) {
			tiemSpanStr = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), timeSpan.Days, tiemSpanStr.Substring(pos + 1));
		}
		
		if (state == PayAcitivityState.Process) {
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_activity_process_time"), tiemSpanStr), lbTime.transform);
		} else if (state == PayAcitivityState.Finish) {
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_activity_recevie_time"), tiemSpanStr), lbTime.transform);
		} else {
			// Refresh does nothing while the manager has no panel set.
			PayActiviyManager.GetInstance().Refresh();
		}
	}
	
	public void OnButtonDown()
	{
		// Type 0 opens the event's detail view, and type 1 opens its URL in a web view.
		if (this.cell_.GetType() == 0) {
			PayActiviyManager.GetInstance().OnSelectCell(this.cell_);
		} else if (this.cell_.GetType() == 1) {
			WebController.Create(this.cell_.GetEventURL());
		}
	}
}
