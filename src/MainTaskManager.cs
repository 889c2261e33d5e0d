/*
 * Tracks the player's main task as a scene singleton. InitConfig fills a table of MainTaskInfo
 * keyed by id, and Load picks the current task from the player's main line id and progress.
 * ProcessTask recomputes the Start or Finish state and, while display is enabled, sends navigator
 * commands for the task icon. UpdateCount feeds new progress from server data into the same path.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class MainTaskManager : MonoBehaviour {
	private static MainTaskManager instance_ = null;
	void Awake()
	{
		// A second instance logs an error but still replaces the first.
		if (instance_) { BJDebug.LogError("Constructor twice!"); }
		instance_ = this;
	}

	public static MainTaskManager GetInstance() { return instance_; }
	
	private const string CONFIG_ROOT = "root";
	private const string CONFIG_FILE_GUI = "GameConfigRewardMainLine";

	private const string CONFIG_TAKS_VALUE = "mainLineTaskValue";
	private const string CONFIG_TAKS_ID = "mainTask";

	private int mainTaskId_;
	private int mainTaskValue_;
	private int mainTaskTargetValue_;
	
	private MainTaskState mainTaskState_;
	
	private MainTaskInfo currentTask_;

	private Dictionary<int, MainTaskInfo> data_ = new Dictionary<int, MainTaskInfo>();

	private bool isDisplay_;
	private int addExp_;
	
	public void InitConfig()
	{
		JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_FILE_GUI).Get(CONFIG_ROOT);
		for (int i = 0; i < jsonData.GetLength(); i++)
		{
			MainTaskInfo _i = new MainTaskInfo();
			_i.Init(jsonData.Get(i));
			// Entries with the same id overwrite earlier ones, so the last one wins.
			data_[_i.GetID()] = _i;
		}
	}
	
	public void Clear()
	{
		data_.Clear();
	}
	
	public void Load()
	{
		mainTaskId_ = PlayerInfo.GetInstance().GetMainLineID();
		mainTaskValue_ = PlayerInfo.GetInstance().GetMainLineCurValue();

		// If the config has no entry for the id, currentTask_ becomes null and the state keeps its
		// last value.
		currentTask_ = Get(mainTaskId_);
		if (currentTask_ != null) {
			mainTaskTargetValue_ = currentTask_.GetTargetValue();

			mainTaskState_ = MainTaskState.Start;
			// The task is finished once progress reaches the target, for example progress 5
			// against a target of 5.
			if (mainTaskValue_ >= mainTaskTargetValue_) { mainTaskState_ = MainTaskState.Finish; }
		}

		ProcessTask();
	}
	
	public MainTaskInfo Get(int id)
	{
		MainTaskInfo _item = null;
		data_.TryGetValue(id, out _item);
		return _item;
	}

	public void UpdateCount(JsonValue jsonData)
	{
		// Progress changes only when the data has the key, but the state and icon are refreshed
		// either way.
		if (!jsonData.Get(CONFIG_TAKS_VALUE).IsNull()) {
			mainTaskValue_ = jsonData.Get(CONFIG_TAKS_VALUE).GetInt();
			PlayerInfo.GetInstance().SetMainLineCurValue(mainTaskValue_);
		}
		ProcessTask();
	}

	public bool HasTask() {
		return GetInstance().Get(PlayerInfo.GetInstance().GetMainLineID()) != null;
	}

	public void ProcessTask() {
		ProcessTaskState();
		DisplayIcon();
	}

	public void ProcessTaskState()
	{
		// HasTask checks the player's id while the comparison uses currentTask_, so Load must have
		// run since that id last changed.
		if (!HasTask()) { return; }
		if (mainTaskValue_ >= currentTask_.GetTargetValue())
		{
			mainTaskState_ = MainTaskState.Finish;
		} else {
			mainTaskState_ = MainTaskState.Start;
		}
	}

	public void DisplayIcon()
	{
		if (!IsDisplay()) { return; }

		if (HasTask()) {
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK);
			switch(GetMainTaskState()) {
			case MainTaskState.Start:
				NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_START_STATE);
				break;
			case MainTaskState.Finish:
				NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_FINISH_STATE);
				break;
			}
		} else {
			// Without a task, only the start-state command runs, and the display-main-task command
			// is not sent.
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_START_STATE);
		}
	}

	public void EnableDisplay()
	{
		isDisplay_ = true;
		DisplayIcon();
	}

	public void DisableDisplay()
	{
		isDisplay_ = false;
	}

	public bool IsDisplay()
	{
		return isDisplay_;
	}

	public MainTaskInfo GetCurrentTask()
	{
		return currentTask_;
	}
	
	public int GetMainTaskValue()
	{
		return mainTaskValue_;
	}
	
	public MainTaskState GetMainTaskState()
	{
		return mainTaskState_;
	}
	
	public int GetAddExp()
	{
		return addExp_;
	}
}
