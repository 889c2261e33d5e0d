/*
 * Rerolls and saves a chosen sailor's dream work. OnWorkReset checks for a selected sailor and a
 * refresh card, then asks the server for a new work id. That id is held in currentWorkId_ and
 * shown beside the current work. OnSave sends the id back, writes it into the sailor and notifies
 * the owner. ReSelectSailor clears the pending id every time it runs, so changing sailor or
 * reopening the tab discards an unsaved roll. IsNotify reports whether a roll is pending.
 */
using UnityEngine;

using System.Collections.Generic;

public class SailorWorkResetController : TabItemController
{
	#region Constants

	private static string GUI_PATH = "GUI/Sailor/SailorWorkResetPanel";
	private static string MONEY_NOTIFY_KEY = "SailorWork";

	private static string JSON_FREE_REFRESH = "freeRefresh";
	private static string JSON_DREAM_WORK_ID= "dreamWorkId";
	private static string JSON_SAILOR_ID= "sailorId";

	#endregion
	#region Delegates

	public delegate void SailorChgDelegate();

	#endregion
	#region Instance Variables

	public GameObject dataObj;
	public GameObject noDataObj;

	public Transform resetButtonTrans;
	public Transform enterButtonTrans;
	public Transform moneyIconTrans;
	public Transform titleWorkLabelTrans;
	public Transform newWorkLabelTrans;
	public Transform currentWorkNameTrans;
	public Transform resetWorkNameTrans;

	/// <summary>
	/// Rolled but unsaved work id. 0 means none, and any value above 0 counts as pending.
	/// </summary>
	private int currentWorkId_ = 0;

	private SocketNetCommand loadCommand_ = null;
	protected List<SailorWorkResetListItemController> sailorItems_ = new List<SailorWorkResetListItemController>();
	private SailorInfo sailorInfo_ = null;

	private SailorChgDelegate stateChgDelegate_;

	#endregion
	#region Static Methods

	public static SailorWorkResetController Create(SailorChgDelegate stateChgDelegate)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SailorWorkResetController controller = gameObject.GetComponent<SailorWorkResetController>();
		controller.Init(stateChgDelegate);
		
		return controller;
	}

	#endregion

	private void Init(SailorChgDelegate stateChgDelegate) {
		stateChgDelegate_ = stateChgDelegate;

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_bar_refresh"), resetButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_button_skill_study.ToString()), enterButtonTrans);

		currentWorkId_ = 0;

		SetResetButtonNotify();
	}

	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);

		// Reopening the tab always starts with no sailor selected.
		sailorInfo_ = null;
		ReSelectSailor();
		
		base.ActiveTab();
	}
	
	public override void InActiveTab()
	{
		base.InActiveTab();
		
		NGUITools.SetActive(gameObject, false);
	}
	
	private void ClearSailors() {
		foreach (SailorWorkResetListItemController item in sailorItems_) {
			item.End();
		}
		sailorItems_.Clear();
	}

	public void RefreshUI(SailorInfo sailorInfo) {
		sailorInfo_ = sailorInfo;
		ReSelectSailor();
	}

	//event
	public void OnWorkReset()
	{
		if (sailorInfo_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return;
		}

		// A current dream work of 99 refuses a reset with its own tip.
		if (sailorInfo_.GetDreamWork() == 99) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("no_needto_refrush_dream"));
			return;
		}

		if(!KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_dream_work_card"));
			return;
		}

		ResetWorkRequest();
	}
	
	private void ResetWorkRequest()
	{
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_WORK_RESET, ResetWorkSuccess, ResetWorkFail);
		// The card field is added whenever a refresh card is held, which OnWorkReset has already
		// required on this path.
		loadCommand_.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		loadCommand_.AddField(JSON_SAILOR_ID, sailorInfo_.GetID());
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
		{
			loadCommand_.AddField("card", 1);
		}
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void ResetWorkSuccess(MiniJson.JsonValue jsonData)
	{
		// Currency is processed first. The returned id then replaces any earlier unsaved roll and
		// is displayed.
		NetUtility.ProcessCurrency(jsonData, true);
		currentWorkId_ = jsonData.Get(JSON_DREAM_WORK_ID).GetInt();
		SetResetWorkDetail();

		// The button is refreshed after success and failure alike, so it reflects whether a
		// refresh card is still held.
		SetResetButtonNotify();
	}

	private void ResetWorkFail(MiniJson.JsonValue jsonData)
	{
		SetResetButtonNotify();
	}

	//event
	public void OnSave() {
		if (sailorInfo_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return;
		}

		// Only a rolled id can be saved. Without one, a tip is shown and nothing is sent.
		if (currentWorkId_ <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_dream_work_reset_no_request_save"));
			return;
		}

		EnterResetWorkRequest();
	}

	private void EnterResetWorkRequest()
	{
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_SAVE_WORK_RESET, EnterResetWorkSuccess, EnterResetWorkFail);
		loadCommand_.AddField(JSON_SAILOR_ID, sailorInfo_.GetID());
		loadCommand_.AddField(JSON_DREAM_WORK_ID, currentWorkId_);
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void EnterResetWorkSuccess(MiniJson.JsonValue jsonData)
	{
		// The sailor is updated locally only after the server accepts. ReSelectSailor then clears
		// the pending id.
		sailorInfo_.SetDreamWork(currentWorkId_);
		ReSelectSailor();

		stateChgDelegate_();
	}
	
	private void EnterResetWorkFail(MiniJson.JsonValue jsonData)
	{
	}
	
	/// <summary>
	/// With a card held, the card's icon is shown. Otherwise the reset button's position goes
	/// through GetRefineVec for its x component with 0.
	/// </summary>
	private void SetResetButtonNotify()
	{
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
		{
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.SailorWorkRefreshCard), moneyIconTrans);
		}
		else
		{
			resetButtonTrans.transform.localPosition = NGUIUtility.GetRefineVec(resetButtonTrans.transform.localPosition, Vector3Flag.x, 0);
		}
	}

	/// <summary>
	/// Names are looked up in this order: business cabins by their model object name, then 99 with
	/// its own text key, then any other id as a cabin local id. 99 also gets an outline instead of
	/// a shadow.
	/// </summary>
	private void SetResetWorkDetail()
	{
		if(currentWorkId_ <= 0)
		{
			NGUIUtility.SetLabelText(string.Empty, resetWorkNameTrans);
		}
		else
		{
			string name;
			if(CabinConfigManager.GetInstance().IsBusinessCabin(currentWorkId_))
			{
				string objName = CabinFactory.GetInstance().GetModelObjectName(currentWorkId_);
				name = LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(objName));
			}
			else if(currentWorkId_ == 99)
			{
				name = LanguageManager.GetInstance().GetText("dialog_all_dream_work");
			}
			else
			{
				name = LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(currentWorkId_.ToString()));
			}
			NGUIUtility.SetLabelText(name, resetWorkNameTrans);
			if(currentWorkId_ == 99)
			{
				NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, resetWorkNameTrans);
			}
			else
			{
				NGUIUtility.SetLabelEffect(UILabel.Effect.Shadow, resetWorkNameTrans);
			}
		}
		
	}

	private void ReSelectSailor() {
		if (sailorInfo_ == null) {
			NGUITools.SetActive(dataObj, false);
			NGUITools.SetActive(noDataObj, true);
			
			NGUIUtility.SetLabelText(string.Empty, currentWorkNameTrans);
		}
		else
		{
			NGUITools.SetActive(dataObj, true);
			NGUITools.SetActive(noDataObj, false);

			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_dream_work"),titleWorkLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_new_dream"),newWorkLabelTrans);
			NGUIUtility.SetLabelText(sailorInfo_.GetDreamWorkText(), currentWorkNameTrans);
		}

		// This runs in both branches, so a pending roll never survives a change of selection.
		currentWorkId_ = 0;
		SetResetWorkDetail();
	}

	public override bool IsNotify() {
		return IsRefreshedWork();
	}	
	
	public bool IsRefreshedWork () {
		return currentWorkId_ > 0;
	}
	
	//event
	public void OnCardDetail(GameObject target)
	{
		string itemDesc = KnapsackManager.GetInstance().GetItemDesc(KnapsackType.SailorWorkRefreshCard);
		// Shows the refresh card's description in a tip at the pressed widget's world position,
		// with font size 14.
		int fontSize = 14;
		LightTipController.Create (itemDesc, fontSize, target.transform.position);
	}
}
