/*
 * Drives the arena panel. Create loads it from a Resources prefab, Start fills the localized
 * static labels and calls RefreshGUI, and NextFrame sends the fetch-enemies request and sets
 * isStart, which enables Update and OnClose. OnReceiveEnemies stores the server reply in
 * ArenaManager and PlayerInfo, rebuilds the enemy grid and reads the battle times and cooldown,
 * then passes the reward and log parts to OnQueryReward and OnReceiveArenaInfos before redrawing.
 * A fight runs through OnStartBattle, a confirm dialog, OnConfirmStartBattle and OnStartReplay,
 * which loads the battle scene. Buying challenges, clearing the cooldown and claiming the reward
 * each pair a check or confirm dialog with a socket command and a success handler.
 */
using System;
using MiniJson;
using System.Collections.Generic;
using UnityEngine;

public class ArenaController : UIRootComponent
{

	public GameObject preArenaInfoPanel_;
	
	public GameObject preArenaEnemyItem;
	public GameObject preArenaInfoSimpleItem_;

	public GameObject[] arenaInfoObjects_;
	// title
	public UILabel title;


	// player
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel playerFame;
	
	public WidgetsSequence rankSequence;
	
	public UILabel playerRankDesc;
	public UILabel playerRank;

	public UILabel currentRankRewardDesc;

	public GameObject coinObj;
	public GameObject moneyObj;
	
	public UILabel coinNumber;
	public UILabel moneyNumber;

	public UIGrid arenaInfoGrid;
	public UILabel moreInfo;

	public UILabel rankLabel;
	
	public UIGrid enemyGrid;
	public UILabel remindCount_today;
	public UILabel remindCount;
	public UILabel coolTime;
	public UILabel ableToChallengeAgain;
	public UILabel unravelCool;
	public GameObject unravelButton;
	public GameObject refreshButton;
	public Transform iconTrans_;
	
	public RobBtnAnimation rewardBtnAnim_;
	public UIPlaySound rewardSound_;
	public GameObject rewardBar_;

	public UILabel refreshLabel;

	/// <summary>
	/// Set by NextFrame. Until then Update does nothing and OnClose is ignored.
	/// </summary>
	bool isStart = false;
	/// <summary>
	/// An absolute time compared with GameManager's current time; Update treats the difference as
	/// seconds.
	/// </summary>
	long arenaRecoverTime_ = -1;
	/// <summary>
	/// The number of cooldown clears so far, which selects the price in OnRecoverCool.
	/// </summary>
	int arenaRecoverCount_;
	/// <summary>
	/// Set while a cooldown is counting down. After that, Update calls RefreshGUI whenever no time
	/// remains, so the buttons switch back.
	/// </summary>
	bool isNeedRefresh_ = false;

	ArenaRankData[] rankArray_;
	ArenaState state_ = ArenaState.invalid;
	/// <summary>
	/// The enemy chosen in OnStartBattle, read later by OnConfirmStartBattle and OnStartReplay.
	/// </summary>
	ArenaRankData prepareToAttack_;
    Vector3 rewardBtnOriginPos_;
    /// <summary>
    /// The coin amount of the pending reward, used by OnRequstReward to warn before coins overflow.
    /// </summary>
    int rewardCoinNums_;
	
	/// <summary>
	/// Two-digit minutes and seconds, so 65 s left gives 01:05.
	/// </summary>
	private static string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";
	
	List<ArenaEnemyItemController> enemyList_ = new List<ArenaEnemyItemController>();
	List<AreaInfoListItemController> infoBarItemControllers_ = new List<AreaInfoListItemController>();
	
	const string RANK_FORMAT = "{0}: {1}";

	const string MONEY_NOTIFY_KEY = "Arena";

	const string LEVEL_FORMAT = "{0}{1}";

	const string CHALLENGE_COUNT_FORMAT = "{0}/{1}";

	const string TIMES_SIGN = ": ";
	
	/// <summary>
	/// SetState ignores a change to the current state, so only a real transition runs its case.
	/// </summary>
	enum ArenaState
	{
		invalid,
		fetchEnemy,
		fetchReward,
		normal,
	}

	public static ArenaController Create()
	{
		// Loads the panel prefab by path; the prefab must carry an ArenaController.
		GameObject gameObj = (GameObject)GameObject.Instantiate (
			(GameObject)Resources.Load ("GUI/Warfare/ArenaPanel"));
		
		ArenaController arenaController
			= gameObj.GetComponent<ArenaController> ();
		
		return arenaController;
	}

	void SetLabelText (string key, Transform label)
	{
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText(key), label);
	}

	public override void Start ()
	{
		base.Start ();
		
		NGUIUtility.SafeSetLabelText(title, LanguageManager.GetInstance().GetText("dialog_arena_title"));
		// Formatted with an empty argument so a placeholder in the localized text renders blank.
		NGUIUtility.SafeSetLabelText(playerRankDesc, string.Format(LanguageManager.GetInstance().GetText("dialog_arena_rank_name"), string.Empty));
		NGUIUtility.SafeSetLabelText(currentRankRewardDesc, LanguageManager.GetInstance().GetText("dialog_arena_reward_text"));
		NGUIUtility.SafeSetLabelText(moreInfo, LanguageManager.GetInstance().GetText("dialog_arena_btn_more_info"));
		NGUIUtility.SafeSetLabelText(rankLabel, LanguageManager.GetInstance().GetText("dialog_button_rank"));
		NGUIUtility.SafeSetLabelText(remindCount_today, string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.today_remain_challenge_count.ToString()), string.Empty));
		NGUIUtility.SafeSetLabelText(ableToChallengeAgain, LanguageManager.GetInstance().GetText("able_to_challenge"));
		NGUIUtility.SafeSetLabelText(refreshLabel, LanguageManager.GetInstance().GetText("arena_refresh"));
		NGUIUtility.SafeSetLabelText(unravelCool, LanguageManager.GetInstance().GetText("arena_clear_cool"));
        RefreshGUI();
	}
	
	public void RefreshGUI()
    {
		arenaRecoverTime_ = ArenaManager.GetInstance().GetRecoverTime();
		// The cooldown is active while the recover time lies in the future. It shows the timer and
		// the clear button and hides the refresh button.
		bool isRecovering = (arenaRecoverTime_ - GameManager.GetInstance().GetCurrentTime()) > 0;
		
		coolTime.gameObject.SetActive(isRecovering);
		ableToChallengeAgain.gameObject.SetActive(isRecovering);
		refreshButton.SetActive(!isRecovering);
		unravelButton.SetActive(isRecovering);

		// Shows the battle-times count over the configured maximum, for example 3/5.
		NGUIUtility.SafeSetLabelText(remindCount, string.Format(CHALLENGE_COUNT_FORMAT, ArenaManager.GetInstance().GetBattleTimes().ToString(), GlobalConfigManager.MaxPillageTimesOfArena.ToString()));		
		PlayerInfo playerInfo = PlayerInfo.GetInstance();
		NameIconHelper.GetInstance().SetName(playerInfo.GetUserName(), playerInfo.GetNobilityLevel(), playerName.transform, false);
		NGUIUtility.SetPlayerIcon(iconTrans_, playerInfo.GetIcon(), false);
		
		NGUIUtility.SafeSetLabelText(playerLevel, playerInfo.GetLevel().ToString());
		
		NGUIUtility.SafeSetLabelText(playerFame, string.Format(LanguageManager.GetInstance().GetText(
			"rank_rob_fame_name"), playerInfo.GetFame().ToString()));

		// Ranks above 10000 show as 9999+, so 10001 gives 9999+ while 10000 prints as it is.
		string rankStr = playerInfo.GetRank () > 10000 ?
				"9999+" : playerInfo.GetRank ().ToString();
		NGUIUtility.SafeSetLabelText(playerRank, rankStr);

		rankSequence.Refresh();
	}

	public override void NextFrame ()
	{	
		BJDebug.Log ("NextFrame");

		// The first fetch is sent with isFree 0; only OnRefreshEnemies passes true.
		SendFetchEnemiesRequest ();
		
		isStart = true;
    }

	public void Update()
	{
		if (!isStart)
		{
			return;
		}
		
		// 更新冷冻时间显示
		arenaRecoverTime_ = ArenaManager.GetInstance().GetRecoverTime();

		// Only the Minutes and Seconds parts are formatted, so 125 s remaining gives 02:05.
		TimeSpan timeSpan = TimeSpan.FromSeconds(arenaRecoverTime_ - GameManager.GetInstance().GetCurrentTime());
		if (arenaRecoverTime_ - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			string timeStr = string.Format(SHIELD_TIME_FORMAT,
				timeSpan.Minutes, timeSpan.Seconds);
			
			NGUIUtility.SafeSetLabelText(coolTime, timeStr);
			isNeedRefresh_ = true;
		}
		else if (isNeedRefresh_)
		{
			RefreshGUI();
		}
    }

	void SetState(ArenaState state)
	{
		if (state_ == state)
		{
			return;
		}
		state_ = state;
		
		switch (state_)
		{
		case ArenaState.fetchEnemy:
			// When no refresh is requested, the panel is rebuilt from ArenaManager's cached
			// enemies, recover count, reward and logs instead of from a server reply.
			if (ArenaManager.GetInstance().IsRequestRefresh())
			{
			}
			else
			{
				rankArray_ = ArenaManager.GetInstance().GetArenaEnemies();
				Array.Sort(rankArray_);
				
				arenaRecoverCount_ = ArenaManager.GetInstance().GetRecoverCount();
				
				RefreshRankList();
				RefreshArenaInfoBar();
			
				OnQueryReward(ArenaManager.GetInstance().GetRewardJson());
				
				RefreshGUI();
			}
			
			break;
		case ArenaState.fetchReward:
			break;
		default:
			break;
		}
	}

	public void OnBuyCount()
	{
		// The base price comes from the number of purchases so far, and GetDiscountResult then
		// adjusts it.
		int cost = SessionManager.GetInstance().GetDiscountResult(3,
			GlobalConfigManager.GetBuyArenaMoney(PlayerInfo.GetInstance().GetBuyArenaCount()));
		
		if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));

			return;
		}
		
		// Buying is refused once battle times already reach the maximum, and this check runs after
		// the money check.
		if (ArenaManager.GetInstance().GetBattleTimes() >= GlobalConfigManager.MaxPillageTimesOfArena)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_buy_arena_count_limit_notify"));
			return;
		}

		UIMoneyConfirmController.Create(
			MONEY_NOTIFY_KEY,
			BuyCountCallback,
			null,
			string.Format(LanguageManager.GetInstance().GetText("dialog_buy_arena_count_notify"), cost),
			cost);
	}

	public void BuyCountCallback(GameObject go)
	{
		SocketNetCommand socketNetCommand = new SocketNetCommand(this,
			NetProtocol.ON_BUY_ARENA_COUNT, BuyCountSuccess);

		SocketManager.GetInstance().Send(socketNetCommand);
	}

	public void BuyCountSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		
		// Battle times are taken from the server reply, not incremented locally. The buy count is
		// incremented so the next OnBuyCount looks up the price for the new count.
		ArenaManager.GetInstance().SetBattleTimes(
			jsonData.Get("battleTimes").GetInt());
		PlayerInfo.GetInstance().IncBuyArenaCount();
			
		RefreshGUI();
	}

	public void SendFetchEnemiesRequest(bool isHandFresh = false)
    {
		SocketNetCommand socketNetCommand = new SocketNetCommand(
				this, NetProtocol.ON_FETCH_ENEMIES, OnReceiveEnemies);
		// Sends ArenaManager's last fetch time. isHandFresh true maps to isFree 1 and false maps
		// to 0.
		socketNetCommand.AddField("lastLogTime", ArenaManager.GetInstance().GetLastFetchEnemyTime());
		int isFree = isHandFresh?1:0;
		socketNetCommand.AddField("isFree", isFree);
		SocketManager.GetInstance().Send(socketNetCommand);
	}

	public void OnReceiveEnemies(MiniJson.JsonValue json)
    {
		NetUtility.ProcessCurrency(json, true);		
		ArenaManager.GetInstance().SetArenaJson(json);
		
		// A missing rank reads as 0.
		int rank = MiniJson.JsonUtility.GetInt(json, "rank", 0);
		PlayerInfo.GetInstance().SetRank(rank);
		
		rankArray_ = ArenaManager.GetInstance().LoadArenaEnemies(json.Get("ranks"), rank);
		// Sorting relies on ArenaRankData's own ordering, and Array.Sort throws if the elements
		// are not comparable.
		Array.Sort(rankArray_);
		
		RefreshRankList();

		ArenaManager.GetInstance().SetBattleTimes(json.Get("battleTimes").GetInt());
		arenaRecoverCount_ = MiniJson.JsonUtility.GetInt(json, "arenaRecoverCount", 0);
		ArenaManager.GetInstance().SetRecoverCount(arenaRecoverCount_);
		
		arenaRecoverTime_ = MiniJson.JsonUtility.GetLong(json, "arenaRecoverTime", 0);
		ArenaManager.GetInstance().SetRecoverTime(arenaRecoverTime_);

		// The order matters for state: OnQueryReward always ends in normal, and then
		// OnReceiveArenaInfos moves to fetchReward when logs arrived.
		OnQueryReward(json.Get("reward"));
		
		OnReceiveArenaInfos(json.Get("arenaLogs"));
		
		RefreshGUI();
	}

	public void OnReceiveArenaInfos(MiniJson.JsonValue json)
    {
		// With no logs, the bar is redrawn from the entries already in ArenaManager and the state
		// is left unchanged.
		if (json == null || json.IsNull())
        {
			RefreshArenaInfoBar();
			return;
		}

		ArenaManager.GetInstance().AddArenaInfos(json);
		RefreshArenaInfoBar();
		
		SetState(ArenaState.fetchReward);
	}

	public void OnQueryRewardFail(MiniJson.JsonValue json)
    {
		SetState(ArenaState.normal);
	}

	public void OnQueryReward(MiniJson.JsonValue json)
    {
		// With no reward, the bar is hidden and the stored reward JSON is cleared.
		if (json == null || json.IsNull())
        {
			rewardBar_.SetActive(false);
			ArenaManager.GetInstance().SetRewardJson(null);
            
			SetState(ArenaState.normal);
			return;
		}

		int rank = MiniJson.JsonUtility.GetInt(json, "rank", 0);
		int addCoin = MiniJson.JsonUtility.GetInt(json, "addCoin", 0);
		int addExp = MiniJson.JsonUtility.GetInt(json, "addExp", 0);
		int addMoney = MiniJson.JsonUtility.GetInt(json, "addMoney", 0);

		// Kept for the coin-overflow check in OnRequstReward.
		rewardCoinNums_ = addCoin;
		NGUIUtility.SafeSetLabelText(coinNumber, addCoin.ToString());
		// The money part shows only when the reward includes money, so addMoney 0 hides it.
		bool isActive = addMoney > 0;
		moneyObj.SetActive(isActive);
		NGUIUtility.SafeSetLabelText(moneyNumber, addMoney.ToString());

		ArenaManager.GetInstance().SetRewardJson(json);
		
		// Starts the reward button animation and turns its sound on; OnReward and OnRewardFail
		// reverse both.
		StartCoroutine(rewardBtnAnim_.PlayAnimation());
		
		rewardSound_.volume = 1;
		rewardSound_.pitch = 1;
		
		SetState(ArenaState.normal);
	}

	public void OnBattleFirst()
	{
		// Needs at least one enemy item. With an empty list the index throws
		// ArgumentOutOfRangeException.
		OnStartBattle(enemyList_[0]);
	}

	public void OnStartBattle(ListItemController item)
    {
		if(!ArenaManager.GetInstance().IsPermitArena())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_battle_times"));
			return;
		}
		
		if (HTSceneManager.GetInstance ().IsLoadingScene())
        {
			return;
		}
		
		long arenaRecoverTime = ArenaManager.GetInstance().GetRecoverTime();
		// The player is still cooling down while the current time is before the recover time.
		if(GameManager.GetInstance().GetCurrentTime() - arenaRecoverTime < 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_not_recover_cool"));
			return;
		}

		// The item must be an ArenaEnemyItemController, as RefreshRankList creates. Any other type
		// makes the cast throw.
		ArenaEnemyItemController itemControler = (ArenaEnemyItemController)item;
		prepareToAttack_ = itemControler.GetEnemyData ();
		GameObject go =  UIConfirmController.CreateWithText(OnConfirmStartBattle,
			null, LanguageManager.GetInstance ().GetText
			(GlobalConfig.GetDialogLocalName("confirmArena"))).gameObject;
		
		// During the guide, the dialog is also pushed onto the navigator.
		if (GuideManager.GetInstance().IsWorking())
		{
			NavigatorManager.GetInstance().PushUI(go);
		}
	}

	void OnConfirmStartBattle(GameObject go)
	{
		ArenaEasierBattle.Create(prepareToAttack_, OnStartReplay, false);
	}

	void OnStartReplay(MiniJson.JsonValue json)
    {
		
		// update rank
		int oldRank = PlayerInfo.GetInstance().GetRank ();
		int battleRank = oldRank;
		// The player's rank takes the server value only when the reply contains one.
		if (!json.Get("rank").IsNull())
        {
        	// battle rank
			PlayerInfo.GetInstance().SetRank(json.Get("rank").GetInt());
			battleRank = json.Get("rank").GetInt();
		}
		
		if (oldRank != 0 && oldRank < battleRank)
		{
			battleRank = oldRank;
		}
		
		ArenaManager.GetInstance().SetBattleTimes(json.Get("battleTimes").GetInt());

		JsonValue log = new JsonValue ();
		log.Add ("battleRank", oldRank);
		log.Add ("targetRank", battleRank);
		log.Add ("battleName", PlayerInfo.GetInstance().GetUserName());
		log.Add ("targetName", prepareToAttack_.name_);
		log.Add ("battleGpId", PlayerInfo.GetInstance ().GetUserId ());
		log.Add ("targetGpId", prepareToAttack_.id_);
		log.Add ("log", json.Get("log"));
		log.Add ("isWin", json.Get("isWin").GetInt ());
		log.Add ("createdAt", GameManager.GetInstance().GetCurrentTime());
		log.Add ("id", json.Get("id").GetLong());
		
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetPage(SessionManager.Page.Arena);
		}

		// Wraps the battle log into replay data, and its battleInfo.scene number picks the scene
		// name.
		JsonValue replayData = BattleArenaController.Wrap (json.Get("log"), 0);
		
		string sceneName= BattleSceneFactory.GetSceneName(
			replayData.Get ("battleInfo").Get ("scene").GetInt ());
		
		BattleScene scene = new BattleScene(replayData, sceneName);
		
		HTSceneManager.GetInstance().LoadScene(scene);
		
		
		
		// Socket tasks are cleared after the scene load has been started.
		SocketManager.GetInstance().ClearAllTasks();
	}

	void RefreshArenaInfoBar()
    {
		ArenaInfo[] loseArenaInfoList
			= ArenaManager.GetInstance().GetArenaInfoList();

		foreach (AreaInfoListItemController infoBarItemController
			in this.infoBarItemControllers_)
        {
			// DestroyImmediate removes the old rows right away, so the Reposition below lays out
			// only the new ones.
			GameObject.DestroyImmediate(infoBarItemController.gameObject);
		}

		infoBarItemControllers_.Clear ();

		// Shows at most the two newest entries, taken from the end of the list. With 5 entries it
		// uses indices 4 then 3; with 1 entry only index 0; with 0 entries none.
		for (int i = 0; i < 2; i++)
        {
			if (i >= loseArenaInfoList.Length)
			{
				break;
			}
			
			AreaInfoListItemController itemController
				= AreaInfoListItemController.Create(preArenaInfoSimpleItem_,
				loseArenaInfoList[loseArenaInfoList.Length - 1 - i], arenaInfoGrid.gameObject);
			
			// Re-parents the row and resets its scale to one after Create.
			NGUIUtility.SetParent(itemController.gameObject, arenaInfoGrid.gameObject);
				itemController.transform.localScale = Vector3.one;

			infoBarItemControllers_.Add(itemController);
		}

		arenaInfoGrid.Reposition();
	}

	void RefreshRankList()
    {
		foreach (ArenaEnemyItemController itemController in enemyList_)
        {
			GameObject.DestroyImmediate(itemController.gameObject);
		}

		enemyList_.Clear ();
		for (int i = 0; i < rankArray_.Length; i++)
        {
			// Null slots in the sorted rank array are skipped.
			if (rankArray_[i] == null)
            {
				continue;
			}
			
			ArenaEnemyItemController itemController = ArenaEnemyItemController.Create(
				rankArray_[i], OnStartBattle, enemyGrid.gameObject, preArenaEnemyItem);

			enemyList_.Add(itemController);
		}

		enemyGrid.Reposition ();
	}

	public void OnMoreInfo()
    {
		if (ArenaManager.GetInstance().GetArenaInfoCount() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_battle_info"));
			return;
		}
		
		ArenaInfoListUI.CreateListUI(preArenaInfoPanel_);
	}

	// refresh enemies
	public void OnRefreshEnemies()
    {
		SendFetchEnemiesRequest (true);
	}

	public void OnRank () 
	{
		RankListController.Create ();
	}
	
	public void OnClose()
	{
		// Closing is ignored while ExecutionManager has a task or before NextFrame has run.
		if (ExecutionManager.GetInstance ().HasTask ()) 
		{
			return;
		}
		
		if (!isStart)
		{
			return;
		}

		End ();
	}

	public void OnRequstReward()
	{
		// Full coins block the claim. If the reward would overflow the coins, a confirm dialog is
		// shown, and its OK runs OnRequest.
		if(PlayerInfo.GetInstance().IsCoinFull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}
		
		if(PlayerInfo.GetInstance().IsCoinWillFull(rewardCoinNums_))
		{
			UIConfirmController.CreateWithText(OnRequest,
				null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
			return;
		}

		OnRequest(gameObject);
	}
	
	public void OnRequest (GameObject go) 
	{
		// Checked again here because OnRequest may run later from the confirm dialog.
		if (!ArenaManager.GetInstance().IsReward())
        {
			return;
		}
		
		if(PlayerInfo.GetInstance().IsCoinFull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}

		SocketNetCommand socketNetCommand = new SocketNetCommand(
				this, NetProtocol.ON_GET_REWARD, OnReward, OnRewardFail);
		socketNetCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(socketNetCommand);
	}

	
	/// <summary>
	/// Resets the reward UI the same way as OnRewardFail's no-reward case, then applies the
	/// currency change from the reply.
	/// </summary>
	public void OnReward (JsonValue json)
	{
		StartCoroutine(rewardBtnAnim_.PlayRevertAnimation());
		
		rewardSound_.volume = 0;
		rewardSound_.pitch = 0;

		ArenaManager.GetInstance().SetRewardJson(null);
		
		rewardBar_.SetActive(false);
		
		NetUtility.ProcessCurrency(json, true);
	}

	public void OnRewardFail (JsonValue json)
    {
		int code = NetUtility.GetStatusCode(json);
		// With no reward left, this does the same cleanup as OnReward without the currency step.
		// ARENA_STAT_RUNNING only shows a tip and leaves the reward in place, and other codes do
		// nothing.
		if (code == NetStatusCode.NO_ARENA_REWARD)
        {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_reward_info"));

			rewardBar_.SetActive(false);
			
			StartCoroutine(rewardBtnAnim_.PlayRevertAnimation());
			
			rewardSound_.volume = 0;
			rewardSound_.pitch = 0;

			ArenaManager.GetInstance().SetRewardJson(null);
		}
		else if (code == NetStatusCode.ARENA_STAT_RUNNING)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_stat_running"));
		}
    }

	string GetRankStr(int rank)
    {
		if (rank == 0)
		{
		return string.Format(RANK_FORMAT,
				LanguageManager.GetInstance ().GetText ("basic_rank")
				, "10000+");
		}
		
		return string.Format(RANK_FORMAT,
			LanguageManager.GetInstance ().GetText ("basic_rank")
				, rank);
	}

	public void OnExPlain (GameObject go)
    {
		// Uses the arena JSON stored by OnReceiveEnemies.
		JsonValue replayJson = ArenaManager.GetInstance ().GetArenaJson ();
		ArenaRewardController.Create (replayJson);
	}
	
	public void OnRecoverCool(GameObject go)
	{
		// The price depends on how many clears were already bought.
		int cost = GlobalConfigManager.GetArenaRecoverCost(arenaRecoverCount_);
		
		if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			
			return;
		}
		
		UIMoneyConfirmController.Create(
			MONEY_NOTIFY_KEY,
			RecoverCoolCallback,
			null,
			string.Format(LanguageManager.GetInstance().GetText("dialog_recover_cool_notify"), cost),
			cost);
	}
	
	void RecoverCoolCallback(GameObject go)
	{
		SocketNetCommand socketNetCommand = new SocketNetCommand(this,
			NetProtocol.ON_RECOVER_COOL, OnRecoverSuccess, OnRecoverFail);

		SocketManager.GetInstance().Send(socketNetCommand);
	}
	
	private void OnRecoverSuccess (JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		
		// Update reads the new recover time on its next frame and switches the buttons back
		// through RefreshGUI.
		arenaRecoverTime_ = MiniJson.JsonUtility.GetLong(jsonData,
				"arenaRecoverTime", 0);
		ArenaManager.GetInstance().SetRecoverTime(arenaRecoverTime_);
			
		// A missing count defaults to 1.
		arenaRecoverCount_ = MiniJson.JsonUtility.GetInt(jsonData,
				"arenaRecoverCount", 1);
		ArenaManager.GetInstance().SetRecoverCount(arenaRecoverCount_);
	}

	private void OnRecoverFail (JsonValue jsonData)
	{
	}
}
