/*
 * Shows the result panel after an elite story battle. Create loads the panel prefab, and Init
 * stores the win flag, check id and reward before InitGUI picks which buttons show, lists the coin
 * and item rewards and plays the win or lose sound. On a loss the again button leads through
 * OnAgain to OnBattle, which sends a battle-start request for the same checkId_. OnStroyStartFight
 * then wraps the response and loads a battle scene.
 */
using UnityEngine;
using System;
using MiniJson;
using Holoville.HOTween;

public class EliteStoryWarPrizeController : WarPrizeBaseController{
	private const string GUI_PATH = "GUI/Warfare/EliteStoryWarPrizePanel";
	private const string LABEL_NAME = "Label";
	private const string VALUE_NAME = "Value";
	private const string LABEL_FORMAT = "{0}:";
	private const int MAX_LABEL = 4;
	
	public GameObject addExpObj;
	
	private bool isWin_;
	private int checkId_;
	private int currentLabelIndex_;
	
	private RewardInfo reward_;
	
	public EliteStoryWarPrizeController ()
	{
	}
	
	/// <summary>
	/// Overload for callers with no quick-battle flag; it passes false.
	/// </summary>
	public static EliteStoryWarPrizeController Create (bool isWin, RewardInfo reward, int checkId)
	{
		return Create(isWin, reward, false, checkId);
	}
	
	/// <summary>
	/// The prefab at GUI_PATH must carry this component, or GetComponent returns null and Init
	/// throws.
	/// </summary>
	public static EliteStoryWarPrizeController Create (bool isWin, RewardInfo reward, bool isQuickBattle, int checkId)
	{
		GameObject root = (GameObject)GameObject.Instantiate(Resources.Load (GUI_PATH));
		EliteStoryWarPrizeController controller = root.GetComponent<EliteStoryWarPrizeController>();
		
		controller.Init(isWin, reward, isQuickBattle, checkId);
		
		return controller;
	}
	
	public void Init (bool isWin, RewardInfo reward, bool isQuickBattle, int checkId)
	{
		Init (isWin, isQuickBattle);
		// isWin_ and reward_ must be set before InitGUI runs, because InitGUI reads both.
		isWin_ = isWin;
		checkId_ = checkId;
		
	    Init (isWin, isQuickBattle);
		reward_ = reward;
		
		InitGUI ();
	}
	
	protected override void Init(bool isWin, bool isQuickBattle) {
		base.Init (isWin, isQuickBattle);
	}
	
	private void InitGUI ()
	{
		NGUITools.SetActive (replayObj, true);
        NGUITools.SetActive (closeObj, true);
		// The again button shows only on a loss, and the extra-experience object only on a win.
		NGUITools.SetActive (againObj, !isWin_);
		addExpObj.SetActive (isWin_);

		// Coins are listed on a win or a loss, but only when the amount is above zero.
		if (reward_.GetCoin() > 0) {
			KnapsackItem coinItem = new KnapsackItem();
			coinItem.SetItemType(KnapsackType.Coin);
			coinItem.SetNum(reward_.GetCoin());
			AddReward(coinItem);
		}
		
		if (isWin_) {
			AddExpAnim(reward_);
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
			if (reward_.HasExtraItems()) {
				foreach (KnapsackItem item in reward_.GetItems()) {
					AddReward(item);
				}
				// Reposition lays out the entries that AddReward placed in the grid.
				uiGrid.Reposition();
			}
		} else {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
		}
	}
    
	public override void OnAgain(GameObject go)
    {
        OnBattle();
    }
	
	private void OnBattle()
	{ 
		// Success goes to OnStroyStartFight and failure to OnStoryFail; checkId_ is the check just
		// fought, so a retry replays that same check.
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnStroyStartFight, OnStoryFail);
		JsonValue json = JsonValue.Array();
		json.Add(PlayerInfo.GetInstance().GetUserId());
		command.AddField("gpIds", json);
		command.AddField("battleInfo", BattleEliteChapterController.WrapBattleInfo(checkId_));
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnStroyStartFight(JsonValue json)
	{
		JsonValue battleJson = BattleEliteChapterController.Wrap(json.Get("root"), checkId_);
		// The scene name comes from a fixed argument of 1, not from any field of the response.
		string sceneName = BattleSceneFactory.GetSceneName(1);
		BattleScene scene = new BattleScene(battleJson, sceneName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
	
	private void OnStoryFail(JsonValue json)
	{
	}
}
