/*
 * Shows a sweep's results one entry at a time and grants all of them at the end. Create
 * instantiates the panel prefab, and Init reads the "sweepInfo" array and adds the first
 * SweepInfoItem. Each item calls ItemCallBack when its animation ends, and that call either tweens
 * the grid by one item height and adds the next item, or after the last entry grants every reward.
 * isAnim_ blocks closing until that happens.
 */
using Holoville.HOTween;
using MiniJson;
using UnityEngine;

public class StorySweepRewardController : SweepBasic
{
	private const string GUI_PATH = "GUI/Warfare/StorySweepRewardPanel";

	private const string KEY = "sweepInfo";

	private const float TIME_MOVE = 0.5f;

	public UIGrid uiGrid_;

	private JsonValue sweepInfo_;

	private float listItemHeight = 200f;

	private int currentIndex;

	private bool isAnim_;

	public static StorySweepRewardController Create(JsonValue jsonData)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("GUI/Warfare/StorySweepRewardPanel")) as GameObject;
		StorySweepRewardController component = gameObject.GetComponent<StorySweepRewardController>();
		component.Init(jsonData);
		return component;
	}

	public void Init(JsonValue jsonData)
	{
		if (wordsShift != null)
		{
			wordsShift.Refresh();
		}
		// With null or JSON-null input no item is built and isAnim_ stays false, so OnClose can
		// close the panel at once.
		if (jsonData == null || jsonData.IsNull())
		{
			return;
		}
		sweepInfo_ = jsonData.Get("sweepInfo");
		isAnim_ = true;
		InitItem();
	}

	private void InitItem()
	{
		RewardInfo rewardInfo = new RewardInfo();
		// Expects sweepInfo_ to hold at least one entry; the first call reads index 0.
		rewardInfo.Init(sweepInfo_.Get(currentIndex));
		SweepInfoItem sweepInfoItem = SweepInfoItem.Create(rewardInfo, ItemCallBack);
		NGUIUtility.SetParent(sweepInfoItem.gameObject, uiGrid_.gameObject);
		uiGrid_.Reposition();
	}

	public void ItemCallBack()
	{
		currentIndex++;
		// With three entries, the first two callbacks raise the index to 1 and 2 and move on, and
		// the third reaches 3, which grants the rewards.
		if (currentIndex >= sweepInfo_.GetLength())
		{
			ReceiveReward();
			isAnim_ = false;
		}
		else
		{
			MoveToNextItem();
		}
	}

	public void MoveToNextItem()
	{
		// The target Y is one item height per entry already shown: 200 * 2 = 400 for the third
		// entry.
		float num = listItemHeight * (float)currentIndex;
		Debug.Log("destPosY:" + num);
		// The next item is created only in MoveFinish, after this 0.5 s tween completes.
		HOTween.To(uiGrid_.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0f, num, 0f)).OnComplete(MoveFinish)).Play();
		Debug.Log("dragPanel :" + dragPanel.transform.localPosition);
	}

	private void MoveFinish()
	{
		uiGrid_.Reposition();
		InitItem();
	}

	private void ReceiveReward()
	{
		// Every entry is granted here in one pass at the end, not as each item appears.
		for (int i = 0; i < sweepInfo_.GetLength(); i++)
		{
			RewardInfo reward = NetUtility.ProcessCurrency(sweepInfo_.Get(i));
			PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(reward);
		}
	}

	public void OnClose(GameObject target)
	{
		// Ignored while items are still animating. After that it broadcasts the story sweep
		// refresh event and then closes the panel.
		if (!isAnim_)
		{
			EventNotificationCenter.GetInstance().Broadcast(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE);
			EndWithMask();
		}
	}
}
