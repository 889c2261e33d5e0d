/*
 * One row of the daily task list, covering either meal claims (Food) or the bell reward (Bell).
 * SetStatus should come before Init, because Init calls RefreshUI, which reads the status and
 * receive times. For food, RefreshUI picks the lunch or dinner text and the claim button from the
 * FoodStatus and the receive time. For the bell, Update redraws a countdown every frame. OnHunt
 * sends the claim request. Success handlers update shared state and invoke the callback, and
 * failures show a tip for known status codes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;
using SystemDelegate;

public class SpecialDailyTaskItem : MonoBehaviour
{
	private const string TITLE_FORMAT = "{0}[{1}/{2}]";
	private const string LABEL_FORMAT = "{0}: ";
	/// <summary>
	/// Two-digit hours, minutes and seconds for the bell countdown.
	/// </summary>
	private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
	private const string NUM_FORMAT = "X{0}";

	public Transform rewardLabelTrans;
	public Transform engTrans;
	public Transform taskTitleTrans;
	public Transform buttonBg;
	public Transform buttonLabelTrans;
	public GameObject btnObj;
	public UILabel lbProcess;
	public GameObject rewardBgObj;

	private EngType engType_;
	private FoodStatus status_;
	private string lunchRecvTime_;
	private string dinnerRecvTime_;

	/// <summary>
	/// Invoked after a successful claim and when the bell countdown reaches exactly zero.
	/// </summary>
	private VoidDelegate callback_;

	public SpecialDailyTaskItem ()
	{
	}

	public void Init (EngType engType)
	{
		engType_ = engType;
		RefreshUI ();
	}

	public void SetStatus (FoodStatus status, string lunchRecvTime, string dinnerRecvTime)
	{
		status_ = status;
		lunchRecvTime_ = lunchRecvTime;
		dinnerRecvTime_ = dinnerRecvTime;
	}

	public void SetCallBack (VoidDelegate callback)
	{
		callback_ = callback;
	}

	private void RefreshUI ()
	{
		lbProcess.text = LanguageManager.GetInstance ().GetText ("task_state_start");
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_achieve_reward_text"), rewardLabelTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_daily_get_reward"), buttonLabelTrans);
		if (engType_ == EngType.Food) {
			Debug.Log ("status_------------" + status_);
			switch (status_) {
			// ShowLunch and ShowDinner only set the texts. Button visibility stays as the previous
			// state left it.
			case FoodStatus.ShowLunch:
				ShowLunchUI ();
				break;
			case FoodStatus.Lunch:
				ShowLunchUI ();
				// An empty lunchRecvTime_ shows the claim button and reward backdrop. Otherwise
				// the progress label shows and the texts switch to dinner.
				if (lunchRecvTime_ == string.Empty) {
					NGUITools.SetActive (btnObj.gameObject, true);
					NGUITools.SetActive (lbProcess.gameObject, false);
					NGUITools.SetActive (rewardBgObj.gameObject, true);
				} else {
					NGUITools.SetActive (btnObj.gameObject, false);
					NGUITools.SetActive (lbProcess.gameObject, true);
					NGUITools.SetActive (rewardBgObj.gameObject, false);
					ShowDinnerUI ();
				}
				break;
			case FoodStatus.ShowDinner:
				ShowDinnerUI ();
				break;
			case FoodStatus.Dinner:
				ShowDinnerUI ();
				// Mirrors the lunch case, switching the texts to lunch when dinnerRecvTime_ is not
				// empty.
				if (dinnerRecvTime_ == string.Empty) {
					NGUITools.SetActive (btnObj.gameObject, true);
					NGUITools.SetActive (lbProcess.gameObject, false);
					NGUITools.SetActive (rewardBgObj.gameObject, true);
				} else {
					NGUITools.SetActive (btnObj.gameObject, false);
					NGUITools.SetActive (lbProcess.gameObject, true);
					NGUITools.SetActive (rewardBgObj.gameObject, false);
					ShowLunchUI ();
				}
				break;
			}
		} else if (engType_ == EngType.Bell) {
			SetBellText (LanguageManager.GetInstance ().GetText ("friend_social_btn_could_fetch"));
			NGUIUtility.SetLabelText (string.Format (NUM_FORMAT, GlobalConfigManager.AddPpOfBell), engTrans);
		}
	}

	void Update ()
	{
		if (engType_ != EngType.Bell) {
			return;
		}
		// Seconds left until the bell recovers. Example: 3725 shows 01:02:05. Hours excludes whole
		// days, so a wait of 24 hours or more wraps.
		long showTime = PlayerInfo.GetInstance ().GetBellRecoverTime () - GameManager.GetInstance ().GetCurrentTime ();
		if (showTime <= 0) {
			SetBellText (LanguageManager.GetInstance ().GetText ("friend_social_btn_could_fetch"));
			NGUITools.SetActive (btnObj.gameObject, true);
			NGUITools.SetActive (lbProcess.gameObject, false);
			NGUITools.SetActive (rewardBgObj.gameObject, true);
			// Fires only on a frame where the difference is exactly zero. Once it is negative,
			// later frames don't repeat it.
			if (showTime == 0 && callback_ != null) {
				callback_ ();
			}
		} else {
			NGUITools.SetActive (btnObj.gameObject, false);
			NGUITools.SetActive (lbProcess.gameObject, true);
			NGUITools.SetActive (rewardBgObj.gameObject, false);
			TimeSpan ResetTime = TimeSpan.FromSeconds (showTime);
			string ResetTimeStr = string.Format (SHIELD_TIME_FORMAT, ResetTime.Hours, ResetTime.Minutes, ResetTime.Seconds);
			SetBellText (ResetTimeStr);
		}
	}

	private void ShowLunchUI ()
	{
		List<int> timeList = GlobalConfigManager.GetTimeRangeOfLunchList ();
		// Expects at least two entries, used as the start and end values in the localized title.
		NGUIUtility.SetLabelText (string.Format (LanguageManager.GetInstance ().GetText ("dialog_lunch_food_time"), timeList [0], timeList [1]), taskTitleTrans);
		NGUIUtility.SetLabelText (string.Format (NUM_FORMAT, GlobalConfigManager.PhysicalPowerOfLunch), engTrans);
	}

	private void ShowDinnerUI ()
	{
		List<int> timeList = GlobalConfigManager.GetTimeRangeOfDinnerList ();
		NGUIUtility.SetLabelText (string.Format (LanguageManager.GetInstance ().GetText ("dialog_dinner_food_time"), timeList [0], timeList [1]), taskTitleTrans);
		NGUIUtility.SetLabelText (string.Format (NUM_FORMAT, GlobalConfigManager.PhysicalPowerOfDinner), engTrans);
	}

	private void SetBellText (string str)
	{
		NGUIUtility.SetLabelText (string.Format (LanguageManager.GetInstance ().GetText ("dialog_bell_get_food_time"), str), taskTitleTrans);
	}

	public void OnHunt ()
	{
		// Other EngType values send nothing.
		if (engType_ == EngType.Food) {
			GetFood ();
		} else if (engType_ == EngType.Bell) {
			GetBellEng ();
		}
	}

	private void GetFood ()
	{
		SocketNetCommand cmd = new SocketNetCommand (this, NetProtocol.ON_GET_FOOD, new NetDelegate (GetFoodSuccess), new NetDelegate (GetFoodFail));
		cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		SocketManager.GetInstance ().Send (cmd);
	}

	private void GetFoodSuccess (JsonValue jsonData)
	{
		NetUtility.ProcessCurrency (jsonData, true);
		// The server's dinnerStatus becomes the new FoodStatus. The supperRecvTime value is stored
		// as the dinner time.
		status_ = (FoodStatus)jsonData.Get ("dinnerStatus").GetInt ();
		lunchRecvTime_ = jsonData.Get ("lunchRecvTime").GetString ();
		dinnerRecvTime_ = jsonData.Get ("supperRecvTime").GetString ();
		// Copies the new values into DailyTaskManager so later screens can pass them to SetStatus.
		DailyTaskManager.GetInstance ().SetFoodStatus (status_);
		DailyTaskManager.GetInstance ().SetLunchRecvTime (lunchRecvTime_);
		DailyTaskManager.GetInstance ().SetDinnerRecvTime (dinnerRecvTime_);
		if (!jsonData.Get ("dailyTaskInfo").IsNull ()) {
			DailyTaskManager.GetInstance ().RefreshCurData (jsonData);
		}
		RefreshUI ();
		if (callback_ != null) {
			callback_ ();
		}
	}

	private void GetFoodFail (JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode (jsonData);
		// Only two status codes show a tip. Any other failure is silent.
		if (statusCode == NetStatusCode.NOT_IN_OPEN_TIME) {
			//没在吃饭时间
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_not_open_time"));
		}
		if (statusCode == 8201) {
			//已经摘过饭
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_not_had_get_eng"));
		}
	}

	private void GetBellEng ()
	{
		// The bell claim sends no user ID field. Both handlers are wrapped in CSharpCallbackFun.
		SocketNetCommand cmd = new SocketNetCommand (this, NetProtocol.ON_SHIP_HEAD_ROLL_TICK,
			(CallbackFun)new CSharpCallbackFun (new NetDelegate (GetBellEngSuccess)), (CallbackFun)new CSharpCallbackFun (new NetDelegate (GetBellEngFail)));
		SocketManager.GetInstance ().Send (cmd);
	}

	private void GetBellEngSuccess (JsonValue jsonData)
	{
		NetUtility.ProcessCurrency (jsonData, true);
		// The new recovery time restarts the countdown that Update shows.
		int bellRecoverTime = jsonData.Get ("bellRecoverTime").GetInt ();
		PlayerInfo.GetInstance ().SetBellRecoverTime (bellRecoverTime);
		if (!jsonData.Get ("dailyTaskInfo").IsNull ()) {
			DailyTaskManager.GetInstance ().RefreshCurData (jsonData);
		}
		// The ship-head bell is refreshed only while inside the ship.
		if (HTSceneManager.GetInstance ().IsShipInside ()) {
			UIManager.GetInstance ().shipHeadEvent_.ChgBell (true);
		}
		if (callback_ != null) {
			callback_ ();
		}
	}
	
	private void GetBellEngFail (JsonValue jsonData)
	{
		// Reads the sc field directly, instead of using NetUtility.GetStatusCode as GetFoodFail
		// does.
		int statusCode = jsonData.Get ("sc").GetInt ();
		if (statusCode == NetStatusCode.SHIP_HEAD_ROLL_TICK_CD) {
			//舰长钟日常时间没到
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_shiphead_roll_rick_timecd"));
		}
	}
}
