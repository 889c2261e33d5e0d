/*
 * Builds one row of the task list from a prefab. Create instantiates it under the given parent and
 * adjusts its local position, then Init fills the icon, title, reward, content, progress and state
 * visuals from the TaskInfo. RewardTokenLevel tasks show the sailor's icon and a star prefab
 * instead of the task icon. Started tasks lose their box collider. Every other state shows the
 * finished look with a looping alpha tween on the border. Taps reach OnButtonDown, which hands the
 * row to the callback given at creation, and End detaches and destroys the row.
 */
using Holoville.HOTween;
using System;
using UnityEngine;

public class TaskItemController : MonoBehaviour
{
	public delegate void ItemDelegate(TaskItemController item);

	private static string GUI_PATH = "GUI/Task/TaskItem";

	private static string START_STATE = "task_bg_start";

	private static string FINISH_STATE = "task_bg_finish";

	/// <summary>
	/// NGUI colour markup: [15506c] sets the colour and [-] restores the previous one. A reward
	/// text of 100 becomes " [15506c]100[-]".
	/// </summary>
	private static string TITLE_NUM_FORMAT = " [15506c]{0}[-]";

	/// <summary>
	/// {0} is the localized label, {1} the current value and {2} the target, for example "label:
	/// 3/10" in colour.
	/// </summary>
	private static string PROGRESS_FORMAT = "[15506c]{0}: {1}/{2}[-]";

	public Transform iconTrans;

	public Transform titleTrans;

	public Transform rewardTrans;

	public Transform contentTrans;

	public Transform bgTrans;

	public GameObject finishObj;

	public GameObject processingObj;

	public GameObject progressObj;

	public Transform progressLabelTrans;

	public WidgetsSequence widgetsSequence;

	public GameObject tokenObj;

	public Transform tokenIconTrans;

	public GameObject tokenStarPointObj;

	public GameObject fishBorder;

	public float effectTime;

	public float effectTargetValue;

	public ImageWordsShift wordsShift;

	private TaskInfo task_;

	private Tweener tweener_;

	private TaskItemController.ItemDelegate callback_;

	public static TaskItemController Create(TaskInfo task, TaskItemController.ItemDelegate callback, GameObject parent)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GUI/Task/TaskItem"));
		NGUIUtility.SetParent(gameObject, parent);
		gameObject.transform.localPosition = NGUIUtility.GetRefineVec(gameObject.transform.localPosition, Vector3Flag.z, -1f);
		TaskItemController component = gameObject.GetComponent<TaskItemController>();
		component.Init(task, callback);
		return component;
	}

	private void Init(TaskInfo task, TaskItemController.ItemDelegate callback)
	{
		task_ = task;
		callback_ = callback;
		if (task_.IsRewardTokenLevelTask())
		{
			NGUITools.SetActive(tokenObj, true);
			SailorInfo tokenSailor = task_.GetTokenSailor();
			NGUIUtility.SetSprite(tokenSailor.GetIconImage(), tokenIconTrans);
			// The star prefab path comes from the sailor's star count, and the star object is
			// parented under tokenStarPointObj.
			GameObject original = (GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(tokenSailor.GetStar()));
			GameObject wrapper = (GameObject)UnityEngine.Object.Instantiate(original);
			NGUIUtility.SetParent(wrapper, tokenStarPointObj);
		}
		else
		{
			NGUIUtility.SetSprite(task_.GetIconName(), iconTrans);
			NGUITools.SetActive(tokenObj, false);
		}
		NGUIUtility.SetLabelText(task.GetLocalTitle(), titleTrans);
		NGUIUtility.SetLabelText(string.Format(TITLE_NUM_FORMAT, task.GetRewardText()), rewardTrans);
		NGUIUtility.SetLabelText(task.GetLocalContent(), contentTrans);
		if (task.IsDisplayProgress())
		{
			NGUITools.SetActive(progressObj, true);
			NGUIUtility.SetLabelText(string.Format(PROGRESS_FORMAT, LanguageManager.GetInstance().GetText("dialog_task_progress_notify"), task_.GetCurrentValue(), task_.GetTargetValue()), progressLabelTrans);
		}
		else
		{
			NGUITools.SetActive(progressObj, false);
		}
		// RegisterUcubeReward rows never show progress, which overrides the flag checked just
		// above.
		if (task.GetTaskType() == TaskType.RegisterUcubeReward)
		{
			NGUITools.SetActive(progressObj, false);
		}
		if (task.IsStart())
		{
			fishBorder.gameObject.SetActive(false);
			NGUIUtility.SetSprite(START_STATE, bgTrans);
			NGUITools.SetActive(finishObj, false);
			NGUITools.SetActive(processingObj, true);
			NGUIUtility.RemoveBoxCollider(transform);
		}
		else
		{
			fishBorder.gameObject.SetActive(true);
			// The tween is created once per row and reused. Loops(-1, Yoyo) repeats without end,
			// fading the border alpha to effectTargetValue and back over effectTime.
			if (tweener_ == null)
			{
				tweener_ = HOTween.To(fishBorder.GetComponent<UISprite>(), effectTime, new TweenParms().Prop("alpha", effectTargetValue).Loops(-1, LoopType.Yoyo));
			}
			tweener_.Play();
			NGUIUtility.SetSprite(FINISH_STATE, bgTrans);
			NGUITools.SetActive(finishObj, true);
			NGUITools.SetActive(processingObj, false);
		}
		// wordsShift is optional, but widgetsSequence is refreshed unconditionally.
		if (wordsShift != null)
		{
			wordsShift.Refresh();
		}
		widgetsSequence.Refresh();
	}

	public TaskInfo GetTask()
	{
		return task_;
	}

	public void OnButtonDown(GameObject sender)
	{
		if (callback_ != null)
		{
			callback_(this);
		}
	}

	public void End()
	{
		// Destroy takes effect at the end of the frame. Detaching first removes the row from the
		// grid at once, so a Reposition in the same frame no longer lays it out.
		transform.parent = null;
		UnityEngine.Object.Destroy(gameObject);
	}
}
