/*
 * Builds the daily task panel from a prefab and fills it with data from the server. Create
 * instantiates the prefab and sets the title text. NextFrame then sends a load request, and on
 * success the reply is stored in DailyTaskManager. LoadUI then rebuilds the grid with one
 * DailyTaskItem per current task, each cloned from the preItem template. Every item gets
 * OnGetRewardBack as its callback, so claiming any reward rebuilds the whole list from the
 * manager's updated data.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;


public class DailyTaskController : UIComponent
{
	private const string GUI_PATH = "GUI/DailyTask/DailyTaskPanel";
	private const string TITLE_FORMAT = "{0}[{1}/{2}]";
	private const string LABEL_FORMAT = "{0}: ";
	private const int MAX_SIZE = 2;
	private const string LABEL_NAME = "Label";
	private const string ICON_NAME = "IconSprite";

	public Transform titleTrans;
	public GameObject preItem;
	public UIGrid uiGrid;

	private Dictionary<int, DailyTaskInfo> data_ = null;

	public static DailyTaskController Create()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		DailyTaskController controller = obj.GetComponent<DailyTaskController> ();

		controller.Init ();

		return controller;
	}

	public override void NextFrame()
	{
		LoadTask();
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_dailytask_title"), titleTrans);
	}

	/// <summary>
	/// DestroyImmediate is needed because the loop condition reads childCount; a deferred Destroy
	/// would leave the child attached, and the loop would never end.
	/// </summary>
	private void GridResetChild() {
		while ( uiGrid.transform.childCount > 0 ) {
			GameObject.DestroyImmediate( uiGrid.transform.GetChild(0).gameObject );
		}
	}
	
	private void LoadUI()
	{
		GridResetChild();
		// The template is active only while cloning, so every copy starts active; it is hidden
		// again after the loop so the template itself never shows in the grid.
		preItem.active = true;
		
		int index = 0;

		foreach( CurDailyTaskInfo curInfo in DailyTaskManager.GetInstance().GetCurDailyTaskData().Values )
		{
			GameObject task = NGUITools.AddChild(uiGrid.gameObject, preItem);
			task.name = "Task_" + curInfo.GetDailyTaskID();
			
			DailyTaskItem taskController = task.GetComponent<DailyTaskItem>();
			// Pairs the static task config, looked up by id, with the player's current progress
			// entry for that task.
			taskController.Init( DailyTaskManager.GetInstance().Get( curInfo.GetDailyTaskID()), curInfo );
			taskController.SetCallBack(OnGetRewardBack);
			index++;
		}
		
		preItem.active = false;
		// Runs once after all children are added, so the grid lays them out in a single pass.
		uiGrid.Reposition();
	}
	
	public void LoadTask()
	{
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_DAILY_TASK_LOAD, LoadTaskSuccess, LoadTaskFail);
		command.AddField("gpId",PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send( command );
	}
	
	private void LoadTaskSuccess(JsonValue jsonData)
	{
		DailyTaskManager.GetInstance().Load(jsonData);
		LoadUI();
	}
	
	private void LoadTaskFail(JsonValue jsonData)
	{
	}

	private void OnGetRewardBack()
	{
		LoadUI();
	}


	public void OnClose()
	{
		End ();
	}
}
