/*
 * Drives the main task panel. Create instantiates the prefab and calls Init, which sets the fixed
 * labels, hides the reward slots and loads the current task through MainTaskManager before drawing
 * it. RefreshUI fills in the title, content, finished state and up to three reward slots from the
 * manager's current task, or shows an open-soon message when the player has no task. OnHunt sends
 * a claim request to the server; on success the player's main line is advanced, the manager is
 * reloaded and the panel is redrawn.
 */
using UnityEngine;
using MiniJson;

public class MainTaskController : UIRootComponent {

	public static MainTaskController Create() {
		GameObject controller = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		MainTaskController script = controller.GetComponent<MainTaskController>();
		script.Init();
		return script;
	}

	private const string GUI_PATH = "GUI/MainTask/MainTaskPanel";

	/// <summary>
	/// NGUI color tags wrap the title; for a counted task titled Sail with progress 3 of 5, this
	/// gives "[99fb4a]Sail[3/5][-]".
	/// </summary>
	private const string TITLE_FORMAT = "[99fb4a]{0}[{1}/{2}][-]";
	private const string TITLE_FOR_CARBON = "[99fb4a]{0}[{1}][-]";
	private const string LABEL_FORMAT = "{0}: ";
	private const string NUM_FORMAT = "x{0}";
	private const int MAX_SIZE = 3; //最大奖励物品数量

	private const string LABEL_NAME = "Label";
	private const string ICON_NAME = "IconSprite";

	public Transform titleTrans;
	public Transform taskTitleLabelTrans;
	public Transform taskTitleTrans;
	public Transform contentTrans;
	public UIScrollView contentDragPanel;
	public Transform rewardLabelTrans;
	public Transform buttonLabelTrans;
	public Transform notFinishLabelTrans;
	public GameObject notFinishObj;
	public GameObject hasFinishObj;
	public Transform skipLinkTrans;
	public GameObject skipObj;
	/// <summary>
	/// Holds one slot per shown reward, filled from index 0 by AddRewardItem; the prefab must
	/// supply MAX_SIZE entries, because ResetRewardItems indexes all of them.
	/// </summary>
	public GameObject[] rewardItemObjs = new GameObject[MAX_SIZE];

	/// <summary>
	/// Marks the next free reward slot; ResetRewardItems sets it back to 0.
	/// </summary>
	private int currentIndex_;
	/// <summary>
	/// Holds the task last drawn by RefreshUI; OnSkip uses it, so it stays null if no task was ever
	/// shown.
	/// </summary>
	private MainTaskInfo mainTaskInfo_;

	private void Init() {

		if (GuideManager.GetInstance().IsWorking())
		{
			NavigatorManager.GetInstance().PushUI(gameObject);
		}
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_main_task_title"), titleTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_task_goal")), taskTitleLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_task_reward")), rewardLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_label_leave_for"), skipLinkTrans);

		NGUIUtility.SetLabelText(string.Empty, buttonLabelTrans);
	
		ResetRewardItems();
		LoadTask();
	}

	/// <summary>
	/// Expects the reward slots to be reset first, because the task branch only adds items; Init
	/// and GetRewardSuccess both call ResetRewardItems before it.
	/// </summary>
	private void RefreshUI()
	{
		if (MainTaskManager.GetInstance().HasTask()) {
			mainTaskInfo_ = MainTaskManager.GetInstance().GetCurrentTask();

			// The task counts as finished once progress reaches the target, for example 5 of 5.
			// The finished view then shows and the skip button hides.
			if (MainTaskManager.GetInstance().GetMainTaskValue() >= mainTaskInfo_.GetTargetValue()) {
				NGUITools.SetActive(notFinishObj.gameObject, false);
				NGUITools.SetActive(hasFinishObj.gameObject, true);
				NGUITools.SetActive(skipObj.gameObject, false);
			} else {
				NGUITools.SetActive(notFinishObj.gameObject, true);
				NGUITools.SetActive(hasFinishObj.gameObject, false);
				NGUITools.SetActive(skipObj.gameObject, true);
			}

			// Carbon tasks show a finished or not-finished word instead of a value/target count.
			if (mainTaskInfo_.GetIsCarbon()) {
				if (MainTaskManager.GetInstance().GetMainTaskValue() >= mainTaskInfo_.GetTargetValue()) {
					NGUIUtility.SetLabelText(
				 	string.Format(TITLE_FOR_CARBON,  
							 mainTaskInfo_.GetTitle(), 
							 LanguageManager.GetInstance().GetText("dialog_main_task_carbon_has_finish")),
					taskTitleTrans);
				} else {
					NGUIUtility.SetLabelText(
				 	string.Format(TITLE_FOR_CARBON,  
							 mainTaskInfo_.GetTitle(), 
					         LanguageManager.GetInstance().GetText("dialog_main_task_carbon_not_finish")),
					taskTitleTrans);
				}
			} else {
				NGUIUtility.SetLabelText(
				 	string.Format(TITLE_FORMAT,  
							 mainTaskInfo_.GetTitle(), 
					         MainTaskManager.GetInstance().GetMainTaskValue(),  
					         mainTaskInfo_.GetTargetValue()),
					taskTitleTrans);
			}

			NGUIUtility.SetLabelText(mainTaskInfo_.GetContent(), contentTrans);
			contentDragPanel.ResetPosition();

			//reward
			RewardInfo reward = mainTaskInfo_.GetReward();
			// Rewards fill the slots in this order: coin, money, physical power, extra items, exp.
			// Anything past the third slot is dropped by AddRewardItem.
			if (reward.GetCoin() > 0)
			{
				AddRewardItem(KnapsackItem.Create(KnapsackType.Coin, reward.GetCoin()));
			}
			if (reward.GetMoney() > 0)
			{
				AddRewardItem(KnapsackItem.Create(KnapsackType.Money, reward.GetMoney()));
			}
			if (reward.GetPhysicalPower() > 0)
			{
				AddRewardItem(KnapsackItem.Create(KnapsackType.PhysicalPower, reward.GetPhysicalPower()));
			}
			if (reward.HasExtraItems()) {
				foreach (KnapsackItem k in reward.GetItems()) {
					AddRewardItem(k);
				}
			}
			if (reward.GetExp() > 0) {
				AddRewardItem(KnapsackItem.Create(KnapsackType.Exp, reward.GetExp()));
			}
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_main_task_carbon_not_finish"), notFinishLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("arena_reward_btn"), buttonLabelTrans);
		} else {
			// When the player's main line id has no task, the title, goal and reward parts are
			// hidden and the content shows the open-soon text.
			hasFinishObj.SetActive(false);
			taskTitleLabelTrans.gameObject.SetActive(false);
			taskTitleTrans.gameObject.SetActive(false);
			rewardLabelTrans.gameObject.SetActive(false);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_new_maintask_open_soon"), contentTrans);
			contentDragPanel.ResetPosition();
			ResetRewardItems();
		}

	}

	private void ResetRewardItems() {
		currentIndex_ = 0;
		BJDebug.Log("currentIndex_" + currentIndex_);
		for (int i = 0; i < MAX_SIZE; ++i) {
			NGUITools.SetActive(rewardItemObjs[i], false);
		}
	}

	private void AddRewardItem(KnapsackItem k) {
		// A fourth or later reward is ignored.
		if (currentIndex_ >= MAX_SIZE) { return; }
		NGUITools.SetActive(rewardItemObjs[currentIndex_], true);
		Transform label = rewardItemObjs[currentIndex_].transform.FindChild(LABEL_NAME);
		Transform icon = rewardItemObjs[currentIndex_].transform.FindChild(ICON_NAME);
		// Coin counts go through CurrencyUtility.CutDownNum; other counts print as plain numbers
		// after the x.
		if (k.GetItemType() == KnapsackType.Coin) {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(k.GetNum())), label);
		} else {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, k.GetNum().ToString()), label);	
		}
		NGUIUtility.SetSprite(KnapsackItemHelper.Create(k).GetIcon(), icon, true);
	
		++currentIndex_;
	}

	private void LoadTask()
	{
		MainTaskManager.GetInstance().Load();
		RefreshUI();
	}
	

	public void OnHunt()
	{
		if (MainTaskManager.GetInstance().HasTask()) {
			GetReward();
		}
	}

	private void GetReward()
	{
		MainTaskInfo t = MainTaskManager.GetInstance().GetCurrentTask();
		// Sends command 28000 with the user id and the current task id; the reply goes to
		// GetRewardSuccess or to GetRewardFail.
		SocketNetCommand _c = new SocketNetCommand(this, (short)28000, GetRewardSuccess, GetRewardFail);
		_c.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		_c.AddField("id", t.GetID());
		SocketManager.GetInstance().Send(_c);
	}

	private void GetRewardSuccess(JsonValue jsonData)
	{

		RewardInfo reward = NetUtility.ProcessCurrency(jsonData, true);
		PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(reward);
		
		// The reply carries the next main line id and its progress, which replace the player's
		// values.
		int mainLine = jsonData.Get("nextMainLineId").GetInt();
		int value = jsonData.Get("curMainLineValue").GetInt();
		PlayerInfo.GetInstance().SetMainLineID(mainLine);
		PlayerInfo.GetInstance().SetMainLineCurValue(value);
		
		// The manager reloads only when the next id exists in config. Otherwise HasTask now fails
		// for the new id, and RefreshUI shows the open-soon view.
		if (MainTaskManager.GetInstance().Get(mainLine) != null)
		{
			MainTaskManager.GetInstance().Load();	//再次加载
		}
		ResetRewardItems();
		RefreshUI();
	}
	
	private void GetRewardFail(JsonValue jsonData)
	{
		// Only the not-reached status shows a tip; other failure codes show nothing.
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == NetStatusCode.MAINTASK_NOT_REACH) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_maintask_not_reach".ToString()));
		}
	}

	public void OnSkip()
	{
		mainTaskInfo_.OpenPage();
	}

	public void OnClose()
	{
		End();
	}

}
