/*
 * One animated row of sweep results. Create instantiates the prefab, and Init fills up to four
 * text labels for coin, fame, fame cost and experience in that order, leaving out zero amounts. If
 * the reward has extra items, each one pops into its own slot after the previous one has appeared.
 * 0.3 s after the last step the finish callback runs, and the parent panel uses that callback to
 * move to the next row.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class SweepInfoItem : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Warfare/SweepInfoItem";

	private const int MAX_SLOT = 6;

	private const int MAX_LABEL = 4;

	private const string LABEL_FORMAT = "{0}: {1}";

	private const string LABEL_NAME = "Label";

	private const string VALUE_NAME = "Value";

	public Transform ContentObj;

	public Transform[] contentObjs = new Transform[MAX_LABEL];

	public Vector2[] contentVts = new Vector2[MAX_LABEL];

	public Vector3 contentMovePosition;

	public GameObject[] slotObjs = new GameObject[MAX_SLOT];

	public GameObject rewardObj;

	public GameObject preRewardItemObj;

	private int currentLabelIndex_;

	private int currentSloatIndex_;

	private RewardInfo reward_;

	private GameObject rewardItem_;

	private SystemDelegate.VoidDelegate finishCallback_;

	public static SweepInfoItem Create(RewardInfo reward, SystemDelegate.VoidDelegate finishCallback)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("GUI/Warfare/SweepInfoItem")) as GameObject;
		SweepInfoItem component = gameObject.GetComponent<SweepInfoItem>();
		component.Init(reward, finishCallback);
		return component;
	}

	public void Init(RewardInfo reward, SystemDelegate.VoidDelegate finishCallback)
	{
		reward_ = reward;
		finishCallback_ = finishCallback;
		InitGUI();
	}

	private void InitGUI()
	{
		// Only positive amounts get a label, and each label takes the next free contentObjs entry,
		// so the labels pack together with no gaps.
		if (reward_.GetCoin() > 0)
		{
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"), reward_.GetCoin(), ColorsFactory.GetInstance().warPrizeColorCoin);
		}
		if (reward_.GetFame() > 0)
		{
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"), reward_.GetFame(), ColorsFactory.GetInstance().warPrizeColorFame);
		}
		if (reward_.GetCostFame() > 0)
		{
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"), reward_.GetCostFame(), ColorsFactory.GetInstance().warPrizeColorFame);
		}
		if (reward_.GetExp() > 0)
		{
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"), reward_.GetExp(), ColorsFactory.GetInstance().warPrizeColorExp);
		}
		if (reward_.HasExtraItems())
		{
			NGUITools.SetActive(rewardObj, true);
			StartCoroutine(InitReward());
		}
		else
		{
			StartCoroutine(InitFinish());
		}
	}

	private IEnumerator InitFinish()
	{
		yield return new WaitForSeconds(0.3f);
		// finishCallback_ is called without a null check, so Create must be given a non-null
		// delegate.
		finishCallback_();
	}

	private void AddLabel(string label, int val, Color color)
	{
		// Stops at MAX_LABEL (4), so any further label would be dropped rather than index past the
		// array.
		if (currentLabelIndex_ >= MAX_LABEL)
		{
			return;
		}
		NGUIUtility.SetLabelText(string.Format("{0}: {1}", label, val), contentObjs[currentLabelIndex_]);
		NGUIUtility.SetLabelColor(color, contentObjs[currentLabelIndex_]);
		currentLabelIndex_++;
	}

	/// <summary>
	/// The first slot waits 0.3 s, and the later slots are started with a wait of 0.
	/// </summary>
	private IEnumerator InitReward(float wait = 0.3f)
	{
		yield return new WaitForSeconds(wait);
		AddRewardSlot();
	}

	private void AddRewardSlot()
	{
		// Once the index reaches the item count, the row finishes through InitFinish. An empty
		// list finishes straight away.
		if (currentSloatIndex_ >= reward_.GetItems().Count)
		{
			StartCoroutine(InitFinish());
			return;
		}
		rewardItem_ = Object.Instantiate(preRewardItemObj) as GameObject;
		rewardItem_.GetComponent<StoryRewardController>().Init(reward_.GetItems()[currentSloatIndex_]);
		NGUIUtility.SetParent(rewardItem_, slotObjs[currentSloatIndex_]);
		NGUITools.SetActive(rewardItem_, true);
		// The item starts invisible at (100, 30). DoAnim grows it to 1.2, then ActionFinish
		// settles it to scale 1 at the slot's origin.
		rewardItem_.transform.localScale = new Vector3(0f, 0f, 0f);
		rewardItem_.transform.localPosition = new Vector3(100f, 30f, 0f);
		StartCoroutine(DoAnim());
	}

	private IEnumerator DoAnim()
	{
		yield return new WaitForSeconds(0.06f);
		HOTween.To(rewardItem_.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f)).OnComplete(ActionFinish)).Play();
	}

	private void ActionFinish()
	{
		HOTween.To(rewardItem_.transform, 0.1f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f))).Play();
		HOTween.To(rewardItem_.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))).Play();
		// The index advances right after the settle tweens start, so the next slot begins while
		// those 0.1 s tweens are still playing.
		currentSloatIndex_++;
		StartCoroutine(InitReward(0f));
	}
}
