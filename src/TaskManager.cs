/*
 * Singleton that loads level-growth rewards and reward tasks from JSON config and works out each
 * task's state (unstarted, start, finish, end) from PlayerInfo. Init must run first, because it
 * fills the task indexes and the per-type checker delegates that ProcessAllTask and ProcessHandler
 * use. A full pass resets every listed task, settles its state through the invite, daily,
 * already-finished and checker branches, and records in isShowReward_ whether any reward is
 * waiting. DetectAssistant then copies daily task results into PlayerInfo. Sign-in and newbie
 * tasks are settled by their own methods, which also send NavigatorManager commands to show the
 * matching icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : RootManager
{
	/// <summary>
	/// Created on the first GetInstance call and reused afterwards.
	/// </summary>
	private static TaskManager instance_ = null;

	/// <summary>
	/// Holds only non-special tasks, in config order; full passes, CheckRewards and GetCurrentTasks
	/// walk this list.
	/// </summary>
	private List<TaskInfo> taskList_ = new List<TaskInfo>();
	/// <summary>
	/// Holds every added task, special ones included, grouped by type; sign-in and newbie
	/// processing read only from here.
	/// </summary>
	private Dictionary<TaskType, List<TaskInfo>> taskCategoryMap_ = new Dictionary<TaskType, List<TaskInfo>>();

	/// <summary>
	/// Turned on when a checker completes a task or a daily task finishes; CheckRewards recomputes
	/// it from current states.
	/// </summary>
	private bool isShowReward_;
	private bool isShowNewbieReward_;
	private bool isShowSignInReward_;
	private bool isShowTotalSignInReward_;

	//成长等级级别奖励
	private List<LevelRewardInfo> levelRewardList_ = new List<LevelRewardInfo>();
	/// <summary>
	/// Keyed by reward level; a repeated level in config makes Dictionary.Add throw during Init.
	/// </summary>
	private Dictionary<int, LevelRewardInfo> levelRewardMap_ = new Dictionary<int, LevelRewardInfo>();

	//TaskInfo
	private TaskInfo ppTask_;
	/// <summary>
	/// Set by AddTask; if several config tasks match, the last one loaded is kept.
	/// </summary>
	private TaskInfo firstPayTask_;
	private TaskInfo fbInviteTask_;
	/// <summary>
	/// Maps a task type to a checker that returns true when the player meets the target; tasks of
	/// other types never finish through this path.
	/// </summary>
	private Dictionary<TaskType, TaskInfoDelegate> taskProcesser_ = new Dictionary<TaskType, TaskInfoDelegate>();

	//每日签到, 任务完成条件
	private Dictionary<TaskType, int> taskConditions_ = new Dictionary<TaskType, int>();

	static string CONFIG_FILE = "GameConfigRewardTask";
	static string LEVEL_REWARD_CONFIG_FILE = "GameConfigLevelReward";
	static string CONFIG_JSON_ROOT = "root";

	public static TaskManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new TaskManager();
		}
		return instance_;
	}

	/// <summary>
	/// Processors are cleared too, so Init must run again before any processing; calling Init twice
	/// without Clear would throw on the duplicate delegate keys.
	/// </summary>
	public override void Clear()
	{
		taskList_.Clear();
		taskCategoryMap_.Clear();
		taskProcesser_.Clear();

		levelRewardMap_.Clear();
		levelRewardList_.Clear();
	}

	public override void Init()
	{
		// LevelGrouth Rewards

		MiniJson.JsonValue json = HTUtility.LoadJsonConfig(LEVEL_REWARD_CONFIG_FILE);
		MiniJson.JsonValue jsonData = json.Get(CONFIG_JSON_ROOT);
		for (int i = 0; i < jsonData.GetLength(); i++)
		{
			// LevelGrouth Info
			LevelRewardInfo info = new LevelRewardInfo();
			info.Init(jsonData.Get(i));
			// Each level appears once, so the list built below holds exactly one entry per
			// configured level.
			levelRewardMap_.Add(info.GetLevel(), info);
		}

		foreach (KeyValuePair<int, LevelRewardInfo> info in levelRewardMap_)
		{
			levelRewardList_.Add(info.Value);
		}



		//Task
		json = HTUtility.LoadJsonConfig(CONFIG_FILE);
		jsonData = json.Get(CONFIG_JSON_ROOT);
		for (int i = 0; i < jsonData.GetLength(); i++)
		{
			// Task Info
			TaskInfo taskInfo = new TaskInfo();
			taskInfo.Init(jsonData.Get(i));
			// 每日任务在活动中
			if (taskInfo.IsDailyNobilityTask() || taskInfo.IsDailyVipMoneyTask() || taskInfo.IsDailyNobilityPpTask())
			{
				continue;
			}
			AddTask(taskInfo);
		}

		// Level and reward-token-level tasks share the same check against the player level.
		taskProcesser_.Add(TaskType.Level, LevelTaskProcesser);
		taskProcesser_.Add(TaskType.RewardTokenLevel, LevelTaskProcesser);
		taskProcesser_.Add(TaskType.Transcript, TranscriptTaskProcesser);
		taskProcesser_.Add(TaskType.CabinCount, CabinCountTaskProcesser);
		taskProcesser_.Add(TaskType.CabinLevel, CabinLevelTaskProcesser);
		taskProcesser_.Add(TaskType.ArenaWinCount, ArenaWinCountTaskProcesser);
		taskProcesser_.Add(TaskType.SkillLevel, SkillLevelTaskProcesser);
		taskProcesser_.Add(TaskType.SailorCount, SailorCountTaskProcesser);
		taskProcesser_.Add(TaskType.SailorAllStar, SailorAllStarTaskProcesser);
		taskProcesser_.Add(TaskType.NobilityLevel, NobilityLevelTaskProcesser);
		taskProcesser_.Add(TaskType.RegisterUcubeReward, UcubeTaskProcesser);

		// All display flags start off; only the Process methods turn them on.
		isShowReward_ = false;
		isShowNewbieReward_ = false;
		isShowSignInReward_ = false;
		isShowTotalSignInReward_ = false;
	}

	public List<LevelRewardInfo> GetLevelRewards()
	{
		return levelRewardList_;
	}

	public Dictionary<int, LevelRewardInfo> GetLevelRewardsMap()
	{
		return levelRewardMap_;
	}

	private void AddTask(TaskInfo task)
	{
		// Special tasks are still grouped by type below, so they stay reachable through
		// GetTasksByType even though they are kept out of taskList_.
		if (task.IsFirstPayRewardTask())
		{
			firstPayTask_ = task;
		}

		if (task.IsDailyFBInviteTask())
		{
			fbInviteTask_ = task;
		}

		if (!task.IsSpecialTask())
		{
			taskList_.Add(task);
		}

		List<TaskInfo> list;
		if (!taskCategoryMap_.TryGetValue(task.GetTaskType(), out list))
		{
			list = new List<TaskInfo>();
			taskCategoryMap_.Add(task.GetTaskType(), list);
		}
		list.Add(task);
	}

	/// <summary>
	/// Clears states from the previous pass; any task that no branch in ProcessAllTask reaches
	/// stays unstarted.
	/// </summary>
	private void ResetTasks()
	{
		foreach (TaskInfo info in taskList_)
		{
			info.SetUnStartState();
		}
	}

	public void LoginPostInit()
	{
		ProcessAllTask();
	}

	// Level Rewards
	public void LoadLevelReward(MiniJson.JsonValue json)
	{
		//等级成长
		foreach (KeyValuePair<int, LevelRewardInfo> rewards in levelRewardMap_)
		{
			// Two steps run in order: first every reward at or below the player level is finished,
			// then each level listed in the JSON as already taken moves to end. At player level 25
			// with rewards at 10, 20 and 30 and JSON [10]: 10 ends, 20 finishes, 30 is untouched,
			// so the tip is shown.
			if (PlayerInfo.GetInstance().GetLevel() >= rewards.Value.GetLevel())
			{
				rewards.Value.SetFinishState();
			}
		}
		for (int i = 0; i < json.GetLength(); i++)
		{
			if (levelRewardMap_.ContainsKey(json.Get(i).GetInt()))
			{
				levelRewardMap_[json.Get(i).GetInt()].SetEndState();
			}
		}
		if (GetInstance().HaseLevelReward())
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_LEVEL_REWARD_TIP);
		}
	}

	/// <summary>
	/// True as soon as one reward is finished but not ended; false on an empty map.
	/// </summary>
	public bool HaseLevelReward()
	{
		foreach (KeyValuePair<int, LevelRewardInfo> rewards in levelRewardMap_)
		{
			if (rewards.Value.IsFinish())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when every reward has ended; with no rewards loaded, 0 == 0 also gives true.
	/// </summary>
	public bool EndLevelReward()
	{
		int levelSize = levelRewardList_.Count;
		int temp = 0;
		foreach (KeyValuePair<int, LevelRewardInfo> rewards in levelRewardMap_)
		{
			if (rewards.Value.IsEnd())
			{
				temp++;
			}
		}
		if (temp == levelSize)
		{
			return true;
		}
		return false;
	}

	// PP Task
	public TaskInfo GetPpTask()
	{
		return ppTask_;
	}

	// FirstPay Task
	public TaskInfo GetFirstPayTask()
	{
		return firstPayTask_;
	}

	/// <summary>
	/// Copies the end state of daily tasks in taskList_ into PlayerInfo flags. VIP and nobility
	/// variants count only for the task whose target equals the player's current level. ppTask_ is
	/// assigned here, so GetPpTask returns null until this has run with a daily physical power task
	/// present.
	/// </summary>
	public void DetectAssistant()
	{
		foreach (TaskInfo task in taskList_)
		{
			if (!task.IsDailyTask())
			{
				continue;
			}

			if (task.IsDailyMoneyTask())
			{
				PlayerInfo.GetInstance().SetGetDailyMoneyTask(task.IsEnd());
			}

			if (task.IsDailyVipMoneyTask() && task.GetTargetValue() == PlayerInfo.GetInstance().GetVipLevel())
			{
				PlayerInfo.GetInstance().SetGetVipDailyMoneyTask(task.IsEnd());
			}

			if (task.IsDailyArenaCountTask())
			{
				PlayerInfo.GetInstance().SetGetArenaTodayTask(task.IsEnd());
			}

			if (task.IsDailyPhysicalPowerTask())
			{
				ppTask_ = task;
				PlayerInfo.GetInstance().SetGetDailyPpTask(task.IsEnd());
			}

			if (task.IsDailyNobilityTask() && task.GetTargetValue() == PlayerInfo.GetInstance().GetNobilityLevel())
			{
				PlayerInfo.GetInstance().SetGetDailyNobilityTask(task.IsEnd());
			}

			if (task.IsDailyNobilityPpTask() && task.GetTargetValue() == PlayerInfo.GetInstance().GetNobilityLevel())
			{
				PlayerInfo.GetInstance().SetGetDailyNobilityPpTask(task.IsEnd());
			}
		}
	}

	public void ProcessAllTask()
	{
		isShowReward_ = false;
		ResetTasks();
		// Clears the cached aggregates (max cabin level, skill level, star sum), so each is
		// computed once per pass and then shared by every task of that type.
		taskConditions_.Clear();

		List<int> finishedIds = PlayerInfo.GetInstance().GetFinishedTasks();
		foreach (TaskInfo task in taskList_)
		{
			// 邀请任务直接逻辑中隐藏
			if (task.IsInvideTask())
			{
				task.SetEndState();
				continue;
			}

			// 每日领取的, 独立领取或在session中载入
			if (task.IsDailyTask())
			{
				// A daily task finishes when its checker passes. Arena-count and FB-invite tasks
				// that have no daily marker for their type stay started; every other daily task
				// ends.
				if (DailyTaskProcesser(task))
				{
					task.SetFinishState();
					isShowReward_ = true;
				}
				else if (task.IsDailyArenaCountTask() && !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType()))
				{
					task.SetStartState();
				}
				else if (task.IsDailyFBInviteTask() && !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType()))
				{
					task.SetStartState();
				}
				else
				{
					task.SetEndState();
				}
				continue;
			}

			// 已经完成的
			if (finishedIds.Contains(task.GetID()))
			{
				task.SetEndState();
				continue;
			}

			// 尝试完成操作
			TaskInfoDelegate handler;
			if (taskProcesser_.TryGetValue(task.GetTaskType(), out handler))
			{
				// The checker runs only when the task has no prerequisite or that prerequisite is
				// already finished.
				if (!task.HasPreTask() || finishedIds.Contains(task.GetPreTaskId()))
				{
					if (handler(task))
					{
						task.SetFinishState();
						continue;
					}
				}
			}

			// 不能直接完成时
			if (!task.HasPreTask())
			{
				task.SetStartState();
			}
			else if (finishedIds.Contains(task.GetPreTaskId()))
			{
				// A task whose prerequisite is unfinished matches neither branch and stays
				// unstarted, so GetCurrentTasks hides it.
				task.SetStartState();
			}
		}
		// Runs after all states are settled, because it reads each daily task's end state.
		DetectAssistant();
	}


	/// <summary>
	/// Rechecks only level tasks, without the reset and without the finished-list check of a full
	/// pass.
	/// </summary>
	public void ProcessLevelTask()
	{
		ProcessHandler(TaskType.Level);
	}

	public void ProcessTranscriptTask()
	{
		ProcessHandler(TaskType.Transcript);
	}

	/// <summary>
	/// Returns the stored list itself, or null when no config task had that type.
	/// </summary>
	public List<TaskInfo> GetTasksByType(TaskType type)
	{
		List<TaskInfo> taskList;
		taskCategoryMap_.TryGetValue(type, out taskList);
		return taskList;
	}

	/// <summary>
	/// Ended and finished tasks are skipped. A task whose check fails is started only if it has a
	/// finished prerequisite; one without a prerequisite keeps its earlier state. taskProcesser_ is
	/// indexed directly, so the type must have a registered checker whenever it has tasks.
	/// </summary>
	private void ProcessHandler(TaskType type)
	{
		List<int> finishedIds = PlayerInfo.GetInstance().GetFinishedTasks();
		List<TaskInfo> taskList;
		if (taskCategoryMap_.TryGetValue(type, out taskList))
		{
			TaskInfoDelegate handler = taskProcesser_[type];
			foreach (TaskInfo task in taskList)
			{
				if (task.IsEnd() || task.IsFinish())
				{
					continue;
				}

				if (!task.HasPreTask() || finishedIds.Contains(task.GetPreTaskId()))
				{
					if (handler(task))
					{
						task.SetFinishState();
						continue;
					}
				}

				if (task.HasPreTask() && finishedIds.Contains(task.GetPreTaskId()))
				{
					task.SetStartState();
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the task's target is met; most checkers also update the task's displayed
	/// progress.
	/// </summary>
	public delegate bool TaskInfoDelegate(TaskInfo info);

	/// <summary>
	/// Target 20 at level 25 shows 20 of 20 and returns true; at level 15 it shows 15 and returns
	/// false.
	/// </summary>
	private bool LevelTaskProcesser(TaskInfo task)
	{
		if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetLevel())
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(PlayerInfo.GetInstance().GetLevel(), task);
		return false;
	}

	private bool TranscriptTaskProcesser(TaskInfo task)
	{
		// Strictly less than: a task targeting chapter 103 completes only once the player's
		// chapter id is above 103. No progress is displayed.
		if (task.GetTargetValue() < PlayerInfo.GetInstance().GetChapterId())
		{
			isShowReward_ = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Level-gated dailies pass only when the target equals the player's current nobility or VIP
	/// level, and the FB invite task needs IsFBInvite. The arena task compares today's count. Any
	/// other daily passes when the player has no daily marker for its type.
	/// </summary>
	private bool DailyTaskProcesser(TaskInfo task)
	{
		if (task.IsDailyNobilityTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetNobilityLevel())
		{
			return false;
		}

		if (task.IsDailyNobilityPpTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetNobilityLevel())
		{
			return false;
		}

		if (task.IsDailyVipMoneyTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetVipLevel())
		{
			return false;
		}

		if (task.IsDailyFBInviteTask() && !PlayerInfo.GetInstance().IsFBInvite())
		{
			return false;
		}

		// 每日竞技场挑战次数不会清空.完成过任务 需要在session中获得挂起标示
		if (task.IsDailyArenaCountTask())
		{
			// Both conditions are needed: with target 5 and 5 fights today, it passes only if no
			// marker for the type exists; otherwise progress shows today's count.
			if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetArenaTodayNum() && !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType()))
			{
				EndTaskProgress(task);
				return true;
			}
			StartTaskProgress(PlayerInfo.GetInstance().GetArenaTodayNum(), task);
			return false;
		}

		return !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType());
	}

	private bool CabinCountTaskProcesser(TaskInfo task)
	{
		if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetCurShip().GetActiveCabinNumber())
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(PlayerInfo.GetInstance().GetCurShip().GetActiveCabinNumber(), task);
		return false;
	}

	/// <summary>
	/// The highest cabin level is computed on first use in a pass and cached; a ship with no cabins
	/// gives 0.
	/// </summary>
	private bool CabinLevelTaskProcesser(TaskInfo task)
	{
		int maxLeve;
		if (!taskConditions_.TryGetValue(TaskType.CabinLevel, out maxLeve))
		{
			maxLeve = 0;
			List<CabinInfo> cabins = PlayerInfo.GetInstance().GetCurShip().GetCabins();
			foreach (CabinInfo cabin in cabins)
			{
				maxLeve = Mathf.Max(maxLeve, cabin.GetLevel());
			}
			taskConditions_.Add(TaskType.CabinLevel, maxLeve);
		}
		if (task.GetTargetValue() <= maxLeve)
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(maxLeve, task);
		return false;
	}

	/// <summary>
	/// Completes as soon as the session has a logged-in account of that type; no progress is
	/// displayed.
	/// </summary>
	private bool UcubeTaskProcesser(TaskInfo task)
	{
		if (SessionManager.GetInstance().HasLoginAccount(AccountType.R2Game))
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		return false;
	}

	private bool ArenaWinCountTaskProcesser(TaskInfo task)
	{
		if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetArenaWinNum())
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(PlayerInfo.GetInstance().GetArenaWinNum(), task);
		return false;
	}

	/// <summary>
	/// Known skill ids start at 0 and owned ones are set to 1. Sailor bonuses are added only to
	/// owned skills, capped at 10: an owned skill with bonus 4 gives min(1+4, 10) = 5. The highest
	/// value is cached for the pass. A duplicate id from GetSkillIds would make Add throw.
	/// </summary>
	private bool SkillLevelTaskProcesser(TaskInfo task)
	{
		int level;
		if (!taskConditions_.TryGetValue(TaskType.SkillLevel, out level))
		{
			level = 0;

			List<int> skillIds = SkillManager.GetInstance().GetSkillIds();
			Dictionary<int, int> skillMap = new Dictionary<int, int>();
			foreach (int skill in skillIds)
			{
				skillMap.Add(skill, 0);
			}
			List<int> skills = PlayerInfo.GetInstance().GetSkills();
			foreach (int skill in skills)
			{
				if (skillMap.ContainsKey(skill))
				{
					skillMap[skill] = 1;
				}
			}

			// 加上船员技能
			Dictionary<int, int> sailorSkill = PlayerInfo.GetInstance().GetCurShip().GetAllSailorSkills();
			foreach (KeyValuePair<int, int> element in sailorSkill)
			{
				if (skillMap.ContainsKey(element.Key))
				{
					int oldval = skillMap[element.Key];
					if (oldval > 0)
					{
						oldval = Mathf.Min(oldval + element.Value, 10);
						skillMap[element.Key] = oldval;
					}
				}
			}

			foreach (int skillLevel in skillMap.Values)
			{
				level = Mathf.Max(skillLevel, level);
			}
			taskConditions_.Add(TaskType.SkillLevel, level);
		}

		if (task.GetTargetValue() <= level)
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(level, task);
		return false;
	}

	private bool SailorCountTaskProcesser(TaskInfo task)
	{
		if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetCurShip().GetSailorCount())
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(PlayerInfo.GetInstance().GetCurShip().GetSailorCount(), task);
		return false;
	}

	/// <summary>
	/// Sums the stars of all sailors on the current ship once per pass; with no sailors the sum is
	/// 0.
	/// </summary>
	private bool SailorAllStarTaskProcesser(TaskInfo task)
	{
		int sum;
		if (!taskConditions_.TryGetValue(TaskType.SailorAllStar, out sum))
		{
			sum = 0;
			List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailors();
			foreach (SailorInfo sailor in sailors)
			{
				sum += sailor.GetStar();
			}
			taskConditions_.Add(TaskType.SailorAllStar, sum);
		}
		if (task.GetTargetValue() <= sum)
		{
			isShowReward_ = true;
			EndTaskProgress(task);
			return true;
		}
		StartTaskProgress(sum, task);
		return false;
	}

	// 特殊的贵族等级任务
	private bool NobilityLevelTaskProcesser(TaskInfo task)
	{
		if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetNobilityLevel())
		{
			isShowReward_ = true;
			return true;
		}
		return false;
	}

	private void StartTaskProgress(int val, TaskInfo task)
	{
		task.SetDisplayProgress(true);
		task.SetCurrentValue(val);
	}

	/// <summary>
	/// Sets the current value to the target so the bar shows full, even when the player has gone
	/// past it.
	/// </summary>
	private void EndTaskProgress(TaskInfo task)
	{
		task.SetDisplayProgress(true);
		task.SetCurrentValue(task.GetTargetValue());
	}

	/// <summary>
	/// Returns a new list of started or finished tasks; unstarted and ended ones are left out.
	/// </summary>
	public List<TaskInfo> GetCurrentTasks()
	{
		List<TaskInfo> tasks = new List<TaskInfo>();
		foreach (TaskInfo info in taskList_)
		{
			if (info.IsStart() || info.IsFinish())
			{
				tasks.Add(info);
				continue;
			}
		}
		return tasks;
	}

	/// <summary>
	/// Rebuilds the flag from current states without reprocessing, for use after a task's state has
	/// been changed elsewhere.
	/// </summary>
	public void CheckRewards()
	{
		foreach (TaskInfo task in taskList_)
		{
			if (task.IsFinish())
			{
				isShowReward_ = true;
				return;
			}
		}
		isShowReward_ = false;
	}

	public bool IsShowReward()
	{
		return isShowReward_;
	}

	//////////////////////////////////// Newbie Reward Region ////////////////////////////////////

	#region Newbie Reward Region

	public bool IsShowNewbieReward()
	{
		return isShowNewbieReward_;
	}

	public bool IsShowSignInReward()
	{
		return isShowSignInReward_;
	}

	public bool IsShowTotalSignInReward()
	{
		return isShowTotalSignInReward_;
	}

	/// <summary>
	/// Looks only at the finished-id list, not at task states, so it works before
	/// ProcessNewbieRewardTasks has run.
	/// </summary>
	public bool HasNewbieReward()
	{
		bool hasNewbieReward = false;
		var newbieRewards = TaskManager.GetInstance().GetTasksByType(TaskType.NewbieLoginReward);
		foreach (var task in newbieRewards)
		{
			if (!PlayerInfo.GetInstance().HasFinishedTask(task.GetID()))
			{
				hasNewbieReward = true;
				break;
			}
		}
		return hasNewbieReward;
	}

	//一直遍历所有的7日签到
	public void ProcessNewbieRewardTasks()
	{
		// With a login count of 3, targets 1 to 7 and task 1 already taken: task 1 ends, 2 and 3
		// finish, 4 to 7 start. The show command is sent after the loop whatever the outcome.
		isShowNewbieReward_ = false;
		List<TaskInfo> taskList = GetTasksByType(TaskType.NewbieLoginReward);
		foreach (TaskInfo task in taskList)
		{
			if (PlayerInfo.GetInstance().HasFinishedTask(task.GetID()))
			{
				task.SetEndState();
			}
			else if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetTotalLoginCount())
			{
				isShowNewbieReward_ = true;
				task.SetFinishState();
			}
			else
			{
				task.SetStartState();
			}
		}
		NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_NEWBIE_OBJ);
	}


	//一直遍历所有的累计签到
	public void ProcessTotalSignInRewardTasks()
	{
		isShowTotalSignInReward_ = false;
		List<TaskInfo> taskList = GetTasksByType(TaskType.TotalSignInReward);
		foreach (TaskInfo task in taskList)
		{
			if (PlayerInfo.GetInstance().HasFinishedTask(task.GetID()))
			{
				task.SetEndState();
			}
			else if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetTotalSignInCount())
			{
				isShowTotalSignInReward_ = true;
				task.SetFinishState();
				// Sent once for every task finished in this loop, not once per call.
				NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_SIGN_IN_OBJ);
			}
			else
			{
				task.SetStartState();
			}
		}
	}


	public void ProcessDailySignInTasks()
	{
		isShowSignInReward_ = false;
		int finishIndex;
		List<TaskInfo> taskList = GetTasksByType(TaskType.DailySignIn);
		// The current slot is the sign-in streak, clamped to the last task. With 7 tasks and a
		// streak of 3, slots 0 to 2 end, slot 3 is current and 4 to 6 start; a streak of 10 makes
		// slot 6 current.
		if (PlayerInfo.GetInstance().GetContinuitySignInCount() >= taskList.Count)
		{
			finishIndex = taskList.Count - 1;
		}
		else
		{
			finishIndex = PlayerInfo.GetInstance().GetContinuitySignInCount();
		}
		for (int i = 0; i < taskList.Count; i++)
		{
			if (i < finishIndex)
			{
				taskList[i].SetEndState();
			}
			else if (i == finishIndex)
			{
				// A ContinuitySignInEnd marker means today's reward was already taken, so the
				// current slot goes back to started.
				if (PlayerInfo.GetInstance().HasDailyTaskType((int)TaskType.ContinuitySignInEnd))
				{
					taskList[i].SetStartState();
				}
				else
				{
					isShowSignInReward_ = true;
					taskList[i].SetFinishState();
					NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_SIGN_IN_OBJ);
				}
			}
			else
			{
				taskList[i].SetStartState();
			}
		}
	}

	//显示7天签到的Icon
	public void ShowNewbieIcon()
	{
		//7天签到, 逐月签到
		if (HasNewbieReward())
		{
			// The sign-in block below runs afterwards in every case, so its display command can
			// follow this hide.
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_NEWBIE_TASK);
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_SIGN_IN_TASK);
		}
		else
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_NEWBIE_TASK);
		}

		//日常签到, 累计签到显示的图标
		if (GetInstance().IsShowSignInReward() || GetInstance().IsShowTotalSignInReward())
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_SIGN_IN_TASK);
		}
		else
		{
			NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_SIGN_IN_TASK);
		}
	}

	#endregion Newbie Reward Region


	//////////////////////////////////// Invite Task Region ////////////////////////////////////

	#region Invite Task Region

	public TaskInfo GetFBInviteTask()
	{
		// Set by AddTask from the daily FB invite task in config; null if none was loaded.
		return fbInviteTask_;
	}

	#endregion Invite Task Region
}
