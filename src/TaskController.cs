/*
 * Shows the current task list and claims task rewards. Create instantiates the panel and sets its
 * localized title. Start then waits one frame before asking TaskManager to reprocess tasks and
 * building the rows. Each row reports taps to OnSelectItem, which checks coin limits for finished
 * tasks, may ask for confirmation, and sends a reward request over the socket. currentItem_ holds
 * the row being claimed from the request until its reply. On success, or when the server says the
 * reward was already taken, the task is recorded as finished in PlayerInfo, tasks are reprocessed
 * and the list is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

[RequireComponent(typeof(TabItemController))]
public class TaskController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Task/TaskPanel";

	private static string SORTED_NAME_FORMAT_HIGH = "a{0:000000}";

	private static string SORTED_NAME_FORMAT_LOW = "b{0:000000}";

	public Transform titleTrans;

	public UIGrid uiGrid;

	private List<TaskItemController> taskItems_ = new List<TaskItemController>();

	private TaskItemController currentItem_;

	private TaskItemController topItem_;

	private SocketNetCommand loadCommand_;

	public static TaskController Create()
	{
		UnityEngine.Object original = Resources.Load(GUI_PATH);
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
		TaskController component = gameObject.GetComponent<TaskController>();
		component.Init();
		return component;
	}

	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_task_title"), titleTrans);
	}

	private void Start()
	{
		StartCoroutine(ShowNextFrame());
	}

	private IEnumerator ShowNextFrame()
	{
		// Waits one frame, so task processing and list building happen after Start returns rather
		// than inside it.
		yield return 1;
		TaskManager.GetInstance().ProcessAllTask();
		RefreshList();
	}

	private void RefreshList()
	{
		// Old rows are destroyed and forgotten first, so a refresh replaces the list instead of
		// appending to it.
		foreach (TaskItemController taskItem in taskItems_)
		{
			taskItem.End();
		}
		taskItems_.Clear();
		topItem_ = null;
		List<TaskInfo> currentTasks = TaskManager.GetInstance().GetCurrentTasks();
		// Sorts with TaskInfo.CompareTo: finished tasks first, then daily tasks, then daily money
		// tasks.
		currentTasks.Sort();
		foreach (TaskInfo item in currentTasks)
		{
			// Daily invite tasks are left out while the session has social features closed.
			if (item.IsDailyFBInviteTask() && !SessionManager.GetInstance().IsOpenSocial())
			{
				continue;
			}
			TaskItemController item2 = TaskItemController.Create(item, OnSelectItem, uiGrid.gameObject);
			taskItems_.Add(item2);
		}
		if (taskItems_.Count > 0)
		{
			// The first row is the top item; with no rows there is no top item and OnGetTopTask
			// does nothing.
			topItem_ = taskItems_[0];
		}
		uiGrid.Reposition();
	}

	public void OnGetTopTask()
	{
		if (topItem_ != null)
		{
			OnSelectItem(topItem_);
		}
	}

	private void OnSelectItem(TaskItemController target)
	{
		TaskInfo task = target.GetTask();
		// Taps on tasks that are not finished do nothing.
		if (task.IsFinish())
		{
			// A coin reward is refused with a tip when coins are already full, and currentItem_ is
			// left unchanged.
			if (task.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}
			currentItem_ = target;
			// Physical power rewards, and coin rewards that would nearly fill coins, go through a
			// confirm dialog that calls RequestReward. Other rewards are requested at once.
			if (task.IsDailyNobilityPpTask() || task.IsDailyPhysicalPowerTask())
			{
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
			}
			else if (task.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(task.GetReward().GetCoin()))
			{
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
			}
			else
			{
				RequestReward(gameObject);
			}
		}
	}

	public void RequestReward(GameObject go)
	{
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_RECEIVE_REWARD, OnReceiveRewardSuccess, OnReceiveRewardFail);
		loadCommand_.AddField("taskId", currentItem_.GetTask().GetID());
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void OnReceiveRewardSuccess(JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		TaskInfo task = currentItem_.GetTask();
		// Daily tasks are recorded by their type, all other tasks by their id.
		if (task.IsDailyTask())
		{
			PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task.GetTaskType());
		}
		else
		{
			PlayerInfo.GetInstance().AddFinishedTask(task.GetID());
		}
		currentItem_ = null;
		TaskManager.GetInstance().ProcessAllTask();
		RefreshList();
	}

	public void OnReceiveRewardFail(JsonValue jsonData)
	{
		// Any other failure code leaves currentItem_ set and the list unchanged.
		if (NetUtility.GetStatusCode(jsonData) == NetStatusCode.REWARD_TASK_HAD_RECEIVED)
		{
			TaskInfo task = currentItem_.GetTask();
			if (task.IsDailyTask())
			{
				PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task.GetTaskType());
			}
			else
			{
				PlayerInfo.GetInstance().AddFinishedTask(task.GetID());
			}
			currentItem_ = null;
			TaskManager.GetInstance().ProcessAllTask();
			RefreshList();
		}
	}
}
