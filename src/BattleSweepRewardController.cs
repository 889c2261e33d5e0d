/*
 * Shows the reward panel after a sweep. Create instantiates the prefab, and Init stores the reward
 * and callback before building the UI. InitGUI writes up to four labels for coin, fame, fame cost
 * and exp, in that order, and fills up to six item slots. With no extra items it hides the item
 * area and tweens the content to contentMovePosition instead. OnClose runs the callback,
 * broadcasts the sweep refresh event and calls EndWithMask. ReLayOut, ReWinAnchor and
 * ReContentPosition reposition parts of the panel on request.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;


public class BattleSweepRewardController : SweepBasic {
	const string GUI_PATH = "GUI/Warfare/BattleSweepRewardPanel";
	const int MAX_SLOT = 6;
	const int MAX_LABEL = 4;
	 
	const string LABEL_FORMAT = "{0}: {1}";
	const string LABEL_NAME = "Label";
	const string VALUE_NAME = "Value";
	 
	
    public Transform ContentObj;
    public Vector3 contentMovePosition;

	public GameObject rewardObj; 
	public GameObject layoutAnchor;
	/// <summary>
	/// AddLabel and ReContentPosition index this array up to MAX_LABEL, so the prefab must fill all
	/// four entries. Each entry of contentVts holds a start x in x and a spacing in y.
	/// </summary>
	public Transform[]	contentObjs = new Transform[MAX_LABEL];
	public Vector2[] contentVts = new Vector2[MAX_LABEL];
	
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];
	/// <summary>
	/// Each vector holds a start x in x and a step in y. Only entry 0 (long layout) and entry 1
	/// (short layout) are read.
	/// </summary>
	public Vector2[] slotVts = new Vector2[4];
	
	/// <summary>
	/// These indices point at the next free label and slot. They only grow, so each instance fills
	/// its panel once.
	/// </summary>
	int currentLabelIndex_;
	int currentSloatIndex_;
	
	RewardInfo reward_;
	
	SystemDelegate.VoidDelegate finishCallback_;


	// Use this for initialization
	public static BattleSweepRewardController Create(RewardInfo reward,SystemDelegate.VoidDelegate finishCallback) {
		GameObject gui = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		BattleSweepRewardController prize = gui.GetComponent<BattleSweepRewardController>() ;	
		prize.Init(reward,finishCallback);
		return prize;
		
	}

	public void Init(RewardInfo reward,SystemDelegate.VoidDelegate finishCallback) {
		
        reward_ = reward;
		finishCallback_ = finishCallback;
		InitGUI();
	}
	
	public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}

	/// <summary>
	/// Only the x position changes. For example, a slotVts[0] of (-200, 80) puts slot 0 at -200 and
	/// slot 2 at -40.
	/// </summary>
	public void ReLayOut(bool isLongLayout) {
		float vector_x = 0;
		float vector_y = 0;
		if(isLongLayout){
			vector_x = slotVts[0].x;
			vector_y = slotVts[0].y ;
		}
		else{
			vector_x = slotVts[1].x;
			vector_y = slotVts[1].y ;
		}
		for(int i =0;i<MAX_SLOT;i++){
			Vector3 slotPosition = slotObjs[i].transform.localPosition;
			slotPosition.x = vector_x + vector_y*i;
			slotObjs[i].transform.localPosition = slotPosition;
		}
	}
 	 /// <summary>
 	 /// A win moves the anchor down to y = -25, and a loss keeps it at y = 0.
 	 /// </summary>
 	 public void ReWinAnchor(bool isWin){
		Vector3 position = layoutAnchor.transform.localPosition;

		if(!isWin)
			position.y = 0f;
		else
			position.y = -25f;
	    layoutAnchor.transform.localPosition = position;
	   
	}

	/// <summary>
	/// Negative values are clamped to 0, but indices past the end of contentVts are not checked and
	/// throw.
	/// </summary>
	public void ReContentPosition(int num){
		if(num<0)
			num = 0;
		float vector_x = contentVts[num].x;
		float vector_y = contentVts[num].y ;
		for(int i =0;i<MAX_LABEL;i++){
			Vector3 contentPosition = contentObjs[i].transform.localPosition;
			contentPosition.x = vector_x + vector_y*i;
			contentObjs[i].transform.localPosition = contentPosition;

		}


	}
    

	void InitGUI() {
		
		
		bool isAllZero = false;

		if(wordsShift!=null){
			wordsShift.Refresh();	
		}
		// num ends as the number of shown amounts minus one. For example, coin and exp only give
		// 1.
		int num = -1;
		
		if (reward_.GetCoin() > 0) {
			num++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"),
			         reward_.GetCoin(),
			         ColorsFactory.GetInstance().warPrizeColorCoin);
			isAllZero = true;
		}

		if (reward_.GetFame() > 0) {
			num++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"),
			         reward_.GetFame(),
			         ColorsFactory.GetInstance().warPrizeColorFame);
			isAllZero = true;
		}

		if (reward_.GetCostFame() > 0) {
			num++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"),
			         reward_.GetCostFame(),
			         ColorsFactory.GetInstance().warPrizeColorFame);
			isAllZero = true;
		}

		if (reward_.GetExp() > 0) {
			num++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"),
			         reward_.GetExp(),
			         ColorsFactory.GetInstance().warPrizeColorExp);
			isAllZero = true;
		}
		BJDebug.Log("message : object"+num);
		// Items past the sixth are logged and dropped by AddRewardSlot.
		if (reward_.HasExtraItems()) {
			NGUITools.SetActive(rewardObj,true);
			if (reward_.HasExtraItems()) {
				List<KnapsackItem> items = reward_.GetItems();
				foreach(KnapsackItem k in items) {
					AddRewardSlot(k);
				}
			}
		}
		else
		{
			NGUITools.SetActive(rewardObj,false);
			StartCoroutine(ContentMoveCenter());
		}
	}
	
	IEnumerator ContentMoveCenter() {
		// Yielding a plain value waits one frame before the 0.5-second tween starts.
		yield return 5;
		float moveTime = 0.5f;
		TweenParms parms = new TweenParms().Prop("localPosition",contentMovePosition);
		HOTween.To(ContentObj.transform, moveTime, parms).Play();
	}

	/// <summary>
	/// The caller's callback runs before the refresh broadcast and EndWithMask.
	/// </summary>
	public void OnClose(GameObject target) {
		if (finishCallback_ != null) {
            finishCallback_();
 		}
		EventNotificationCenter.GetInstance().Broadcast(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE);
		EndWithMask();
	}


	/// <summary>
	/// Produces text such as "Coin: 120". Amounts beyond the fourth label are logged and skipped.
	/// </summary>
	private void AddLabel(string label,int val,Color color) {
		if (currentLabelIndex_ >= MAX_LABEL) {
			BJDebug.Log("[WarPrizeController] out of range label slot");
			return ;
		}
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,label,val),contentObjs[currentLabelIndex_]);
		NGUIUtility.SetLabelColor(color,contentObjs[currentLabelIndex_]);
		currentLabelIndex_++;
	}
	
	private void AddRewardSlot(KnapsackItem k) {
		if (currentSloatIndex_ >= MAX_SLOT) {
			BJDebug.Log("[WarPrizeController] out of range slot");
			return ;
		}
		// The slot is activated before StoryRewardController.Init fills it with the item.
		slotObjs[currentSloatIndex_].gameObject.active = true;
		slotObjs[currentSloatIndex_].GetComponent<StoryRewardController>().Init(k);
		currentSloatIndex_++;
	}
}
