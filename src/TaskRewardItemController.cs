/*
 * One reward cell: passes the item to the shared reward view and writes an "x" count label. Ratio
 * rewards multiply the count by the player level, and counts of 10000 or more are shortened
 * through CurrencyUtility.CutDownNum. End detaches the object and destroys it.
 */
using UnityEngine;

public class TaskRewardItemController : MonoBehaviour
{
	private static string NUM_FORMAT = "x{0}";

	public StoryRewardController itemController;
	public Transform numTrans;

	private KnapsackItem item_;

	public static TaskRewardItemController Create(GameObject preObj, KnapsackItem item)
	{
		GameObject obj = (GameObject)Instantiate(preObj);
		TaskRewardItemController controller = obj.GetComponent<TaskRewardItemController>();
		controller.Init(item);
		return controller;
	}

	public void Init(KnapsackItem item)
	{
		item_ = item;
		itemController.Init(item_);

		// A ratio item's count is per player level: 50 at level 30 shows x1500, while 500 at level
		// 30 gives 15000 and is shortened.
		if (item_.IsRatioValue())
		{
			int level = PlayerInfo.GetInstance().GetLevel();
			int coinReward = item_.GetNum() * level;
			if (coinReward < 10000)
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, coinReward), numTrans);
			}
			else
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(coinReward)), numTrans);
			}
		}
		else if (item_.IsCoin())
		{
			if (item_.GetNum() < 10000)
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numTrans);
			}
			else
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numTrans);
			}
		}
		else
		{
			// Non-coin items always show the raw count, however large.
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numTrans);
		}

	}

	public void End()
	{
		// Detaching first removes the cell from its parent right away, since Destroy only takes
		// effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
	}
}
