/*
 * Loads the sign-in total reward panel and builds one list item per task of type TotalSignInReward
 * fetched from TaskManager. Each item is labelled with a day count that grows in steps of five.
 * Create runs Init right after instantiation, and Init calls ReFreshItems once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInTotalRewardController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Task/SignInTotalRewardPanel";

	/// <summary>
	/// Day step between reward items. It is multiplied by each task's 1-based position in
	/// ReFreshItems.
	/// </summary>
	private const int DAY_INTERNAL = 5;

	private List<SignInTaskListItemController> signInItems = new List<SignInTaskListItemController>();

	public UIGrid uiGrid;

	private List<TaskInfo> totalSignInTasks_;

	private SignInTaskListItemController curItem_;

	public static SignInTotalRewardController Create()
	{
		GameObject original = Resources.Load("GUI/Task/SignInTotalRewardPanel") as GameObject;
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
		SignInTotalRewardController component = gameObject.GetComponent<SignInTotalRewardController>();
		component.Init();
		return component;
	}

	public void OnClose()
	{
		End();
	}

	public void Init()
	{
		totalSignInTasks_ = TaskManager.GetInstance().GetTasksByType(TaskType.TotalSignInReward);
		ReFreshItems();
	}

	public void ReFreshItems()
	{
		// The counter starts at 1, not 0, so the first item gets DAY_INTERNAL days rather than
		// zero.
		int num = 1;
		foreach (TaskInfo totalSignInTask in totalSignInTasks_)
		{
			// The first task gets day 5, the second day 10, the third day 15.
			SignInTaskListItemController item = SignInTaskListItemController.Create(num * DAY_INTERNAL, totalSignInTask, uiGrid.gameObject);
			signInItems.Add(item);
			num++;
		}
		// Reposition runs once after every item has been parented, so the grid lays all of them
		// out together.
		uiGrid.Reposition();
		curItem_ = signInItems[0];
	}
}
