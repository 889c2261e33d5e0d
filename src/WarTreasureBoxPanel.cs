/*
 * Plays the treasure box drop that follows a battle reward. Create instantiates the panel and
 * calls Init, which captures the positions of the placeholder sample boxes, destroys them, and
 * spawns one box prefab per reward item at those positions. Each box starts its drop animation a
 * little later than the one before it. When an item's animation reports back, the item is queued
 * as a weak tip. After a fixed delay the whole panel destroys itself and runs the finish callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class WarTreasureBoxPanel : MonoBehaviour {
	
	public const string TEST_REWARD_SRC="" +
			"[{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":2}" +
			",{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":3}" +
			",{\"type\":1502,\"data\":\"\",\"num\":1,\"boxType\":4}]";
	
	public GameObject[] preBoxes;
	public Transform[] boxSamples;
	public Transform boxHolder;
	public float delayTimePerBox;
	public float delayChangeSceneTime;
	
	private Vector3[] boxesPos_;
	private GameObject[] boxes_;
	private RewardInfo reward_;
	private SystemDelegate.VoidDelegate finishCallback_;
	
	public static WarTreasureBoxPanel Create(GameObject preTreasureBox, RewardInfo reward)
	{
		GameObject goBoxPanel = (GameObject)Instantiate(preTreasureBox);
		WarTreasureBoxPanel pnl = goBoxPanel.GetComponent<WarTreasureBoxPanel>();
		pnl.Init(reward);
		
		return pnl;
	}
	
	public void Init(RewardInfo reward)
	{
		reward_ = reward;
		// Positions are copied before the samples are destroyed. The reward can hold at most as
		// many items as there are sample boxes.
		boxesPos_ = new Vector3[boxSamples.Length];
		for(int i=0;i<boxSamples.Length;i++)
		{
			boxesPos_[i] = boxSamples[i].localPosition;
			DestroyImmediate(boxSamples[i].gameObject);
		}
		
		boxes_ = new GameObject[reward_.GetItems().Count];
		int index=0;
		foreach(KnapsackItem item in reward_.GetItems())
		{
			int ItemBoxType = (int)item.GetBoxType();
			// Box types start at 1, so box type 2 uses preBoxes[1]. A type outside 1 to
			// preBoxes.Length would fall outside the array.
			boxes_[index] = HTUtility.BuildPrefab(preBoxes[ItemBoxType-1],boxHolder);
			boxes_[index].transform.localPosition = boxesPos_[index];
			HTUtility.ChangeLayer(boxes_[index], "treasure", true); 

			// Start delays are staggered by index; with delayTimePerBox at 0.3, three boxes start
			// at 0, 0.3 and 0.6 seconds.
			DropAnim(boxes_[index],index*delayTimePerBox,item);
			index++;
		}
		StartCoroutine(DelayChangeScene());
	}
	
	public IEnumerator DelayChangeScene()
	{
		yield return new WaitForSeconds(delayChangeSceneTime);
		// Destroy is deferred to the end of the frame, so the callback below still runs.
		Destroy(gameObject);
		
		if(finishCallback_ != null)
		{
			finishCallback_();
		}
	}
	
	/// <summary>
	/// Create only starts the timer, so setting the callback right after Create is still in time as
	/// long as it happens before delayChangeSceneTime passes.
	/// </summary>
	public void SetFinishCallback(SystemDelegate.VoidDelegate callback)
	{
		finishCallback_ = callback;
	}
	
	private void DropAnim(GameObject box,float delayTime,KnapsackItem item)
	{
		TreasureDropBoxAnim anim = box.GetComponent<TreasureDropBoxAnim>();
		anim.PlayAnimation(delayTime,item,DelayPlayTip);
	}

	public void DelayPlayTip(KnapsackItem item)
	{
		WeakTipManager.GetInstance().AddKnapsackItem(item);
	}
}
