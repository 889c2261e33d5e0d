/*
 * Drives one row of a society-versus-society live match list. Create instantiates the row prefab
 * under a parent, and Init reads one match's JSON into ids, stage, result flags and the two
 * GVGLiveItemView sides. Tapping the video button replays the match: the log comes from the local
 * cache, or is fetched and cached first. The two bet buttons check the stage's reward-config costs
 * against the player's balance, ask for confirmation when anything is charged, and send the bet.
 * On success both bet buttons hide, the chosen side shows its has-bet marker, and GVGManager's
 * temporary live JSON is updated at this row's index.
 */
using UnityEngine;
using System.Text;
using MiniJson;

public class GVGLiveItemController : MonoBehaviour {

	public LanguageGVGTextPair resultLabel;

	public LanguageGVGTextPair videoTxt;

	public GameObject videoBtnObj;

	public GameObject noSeeVideoObj;
	
	public GVGLiveItemView leftView;
	
	public GVGLiveItemView rightView;

	public LanguageGVGTextPair leftTitle;
	
	public LanguageGVGTextPair rightTitle;
	
	public GameObject resultObj;

	private string attackId_;

	private string defendId_;

	private bool isOver_;

	private bool isHasBet_;

	private int stage_;

	private int session_;

	private long logId_;

	private GVGRewardConfig config_;

	private bool attackIsWin_;

	private UIEventListener.VoidDelegate betFun_;

	private int jsonIndex_;

	/// <summary>
	/// Resources path of the row prefab that Create instantiates.
	/// </summary>
	private static string GUI_PATH = "Society/GVGLiveItemPanel";

	/// <summary>
	/// Subtracted from a knapsack type to get the MoneyType used for the cost icon, so knapsack
	/// type N is shown with MoneyType N − 100000.
	/// </summary>
	private static int Dec_Knapsack_Num = 100000;


	/// <summary>
	/// Unity runs Awake during Instantiate for an active prefab, so the button handlers are wired
	/// before Create calls Init.
	/// </summary>
	public void Awake()
	{
		UIEventListener.Get (videoBtnObj).onClick = OnView;
		UIEventListener.Get (leftView.betBtnObj).onClick = OnAttackBet;
		UIEventListener.Get (rightView.betBtnObj).onClick = OnDefendBet;
	}

	/// <summary>
	/// Loads the prefab, instantiates it, parents it, then has Init fill it. index is kept and
	/// later passed to GVGManager.ChangeBetLiveJson, so it must be this match's position in the
	/// manager's temporary live JSON array.
	/// </summary>
	public static GVGLiveItemController Create(JsonValue json, GameObject parent, UIEventListener.VoidDelegate betFun, int index)
	{
		Object obj = Resources.Load (GUI_PATH);
		GameObject controllerObj = (GameObject)GameObject.Instantiate (obj);
		NGUIUtility.SetParent (controllerObj, parent);
		GVGLiveItemController controller = controllerObj.GetComponent<GVGLiveItemController> ();
		controller.Init (json, betFun, index);

		return controller;
	}

	public void Init(JsonValue json, UIEventListener.VoidDelegate betFun, int index)
	{
		videoTxt.Refresh ();
		betFun_ = betFun;
		jsonIndex_ = index;
		session_ = json.Get ("session").GetInt ();
		leftTitle.Refresh (session_.ToString ());
		// worldGvgType is prefixed and parsed as a BudoStage name, so "2" becomes "Stage_2".
		// Enum.Parse throws if no member has that name, and stage_ then keys both the
		// reward-config lookup and the bet request.
		stage_ = (int)System.Enum.Parse (typeof(BudoStage), ("Stage_" + json.Get ("worldGvgType").GetString ()));
		string title = LanguageManager.GetInstance ().GetText (string.Format (LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_stage.ToString()), stage_));
		rightTitle.Refresh(title,json.Get("groupNum").GetInt().ToString()); 
		isOver_ = json.Get ("isOver").GetBoolean ();
		// A finished match shows the result and the video button; an unfinished one shows the
		// no-video placeholder instead.
		if (isOver_) {
			resultObj.SetActive (true);
			videoBtnObj.SetActive (true);
			noSeeVideoObj.SetActive (false);
		} else {
			resultObj.SetActive (false);
			noSeeVideoObj.SetActive (true);
			videoBtnObj.SetActive (false);
		}
		resultLabel.Refresh ();
		JsonUtility.GetBoolean (json, "hasBet", isHasBet_);
		logId_ = json.Get ("logId").GetLong ();
		JsonValue attackJson = json.Get ("attack");
		attackId_ = attackJson.Get ("societyId").GetString ();
		// Any positive isWin counts as a win, e.g. 1 gives true and 0 gives false.
		attackIsWin_ = attackJson.Get ("isWin").GetInt() > 0?true:false;
		JsonValue defendJson = json.Get ("defend");
		defendId_ = defendJson.Get ("societyId").GetString ();
		// Both side views read their own half of the same JSON, selected by the "attack" or
		// "defend" key.
		leftView.Refresh (json, "attack");
		rightView.Refresh (json, "defend");
		// Returns null when no reward config exists for this stage; the bet handlers then refuse
		// the bet.
		config_ = GVGManager.GetInstance().GetConfig(stage_);
	}

	/// <summary>
	/// The local cache is checked first. Only a miss sends a network request, and its success
	/// handler saves the log and then replays it.
	/// </summary>
	public void OnView(GameObject go)
	{
		if (GVGManager.GetInstance ().LoadGVGLog (logId_.ToString()) == null) {
			SocketNetCommand netCommand = new SocketNetCommand (this, NetProtocol.ON_GVG_MY_SOCIETY_LOG, new CSharpCallbackFun (OnRequestSuccess), new CSharpCallbackFun (OnRequestFail));
			netCommand.AddField ("logId", logId_);
			SocketManager.GetInstance ().Send (netCommand);

		} else {
			ReplayImpl ();
		}
	}

	void OnRequestSuccess(JsonValue json)
	{
		SaveLogToLocal (json);
		ReplayImpl ();

	}

	/// <summary>
	/// A null or JSON-null response is not written, so ReplayImpl then finds no cached log and
	/// shows the failure tip.
	/// </summary>
	void SaveLogToLocal (JsonValue logJson)
	{
		if (logJson == null || logJson.IsNull ()) {
			return;
		}
		GVGManager.GetInstance ().SaveGVGLog (logId_.ToString(), logJson);
	}

	/// <summary>
	/// Reads the log back from disk rather than from the response, so the cached path and the
	/// freshly fetched path replay the same way. The stored "log" field is itself a JSON string: it
	/// is parsed again, wrapped, flagged as a local video and turned into a battle scene named
	/// after battleInfo.scene. Any load or parse failure shows the replay-failure tip and stops.
	/// </summary>
	void ReplayImpl ()
	{
		// The live page is set as the step page only when no guide is running.
		if (! GuideManager.GetInstance().IsWorking()) {
			SessionManager.GetInstance().SetStepsPage(new GVGLivePage(1));
		}
		JsonValue budoLog = null;
		try {
			budoLog = GVGManager.GetInstance ().LoadGVGLog (logId_.ToString ());
		} catch (System.Exception ex) {
			BJDebug.Log ("Exception" + ex.ToString ());
		}
		if (budoLog == null || budoLog.IsNull ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("arena_info_replay_fail"));
			return;
		}

		JsonValue values = null;
		try {
			values = JsonUtility.ToObjectFromJS (budoLog.Get ("log").GetString ());
		} catch (System.Exception ex) {
			BJDebug.Log ("Exception" + ex.ToString ());
		}
		if (values == null || values.IsNull ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("arena_info_replay_fail"));
			return;
		}
	
		BJDebug.Log ("[GVGLiveItemController] : " + JsonUtility.ToString (values));
		JsonValue json = BattleArenaController.Wrap (values, 0);
		json.Add ("isLocalVideo", 1);

		string sceneName = BattleSceneFactory.GetSceneName (json.Get ("battleInfo").Get ("scene").GetInt ());
		
		BattleScene replayBattleScene = new BattleScene (json, sceneName);
		HTSceneManager.GetInstance().LoadScene (replayBattleScene);
	}

	void OnRequestFail(JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
	}

	/// <summary>
	/// Each nonzero cost must be affordable, and coins are checked first. With both costs zero, the
	/// bet is sent at once with no dialog. Otherwise the dialog lists one or both costs; e.g. 0
	/// coins and 50 pirate coins gives the single-cost text for the pirate coins only.
	/// OnConfirmAttack runs only when the dialog is confirmed.
	/// </summary>
	public void OnAttackBet(GameObject go)
	{
		if (config_ == null) {
			return;
		}
		int needCoin = config_.GetCostCoin ();
		int needPirateCoin = config_.GetCostPirateCoin ();
		KnapsackItem cost = KnapsackItem.Create(KnapsackType.Coin, needCoin);
		KnapsackItem costPirate = KnapsackItem.Create(KnapsackType.PirateCoin, needPirateCoin);
		if (needCoin != 0 && !PlayerInfo.GetInstance().IsCoinEnough(needCoin)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		if (needPirateCoin != 0 && !PlayerInfo.GetInstance ().IsEnoughPirateCoin (needPirateCoin)) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
			return;
		}
		string htmlStr = string.Empty;
		if (needCoin == 0) {
			if (needPirateCoin == 0) {
				OnConfirmAttack (gameObject);
				return;
			}
			htmlStr = ShowCostBetStr (costPirate);
		} else {
			if (needPirateCoin == 0) {
				htmlStr = ShowCostBetStr(cost);
			} else {
				htmlStr = ShowCostBetStr (cost, costPirate);
			}
		}
		ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm (OnConfirmAttack, null, htmlStr, true);

	}

	/// <summary>
	/// Bets on the attacking society by its id, sending stage_ as worldGvgCount.
	/// </summary>
	void OnConfirmAttack (GameObject go)
	{
		SocketNetCommand netCommand = new SocketNetCommand (this, NetProtocol.ON_GVG_BET, new CSharpCallbackFun (AttackBetSuccess), new CSharpCallbackFun (BetRequestFailed));
		netCommand.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		netCommand.AddField ("worldGvgCount", stage_);
		netCommand.AddField ("betSocietyId", attackId_);
		SocketManager.GetInstance ().Send (netCommand);
	}
	
	/// <summary>
	/// Uses the same cost checks and dialog choice as OnAttackBet, but confirming bets on the
	/// defending society.
	/// </summary>
	public void OnDefendBet(GameObject go)
	{
		if (config_ == null) {
			return;
		}
		int needCoin = config_.GetCostCoin ();
		int needPirateCoin = config_.GetCostPirateCoin ();
		KnapsackItem cost = KnapsackItem.Create(KnapsackType.Coin, needCoin);
		KnapsackItem costPirate = KnapsackItem.Create(KnapsackType.PirateCoin, needPirateCoin);
		if (needCoin != 0 && !PlayerInfo.GetInstance().IsCoinEnough(needCoin)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		if (needPirateCoin != 0 && !PlayerInfo.GetInstance ().IsEnoughPirateCoin (needPirateCoin)) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
			return;
		}
		string htmlStr = string.Empty;
		if (needCoin == 0) {
			if (needPirateCoin == 0) {
				OnConfirmDefend (gameObject);
				return;
			}
			htmlStr = ShowCostBetStr (costPirate);
		} else {
			if (needPirateCoin == 0) {
				htmlStr = ShowCostBetStr(cost);
			} else {
				htmlStr = ShowCostBetStr (cost, costPirate);
			}
		}
		ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm (OnConfirmDefend, null, htmlStr, true);
	}

	private void OnConfirmDefend (GameObject go)
	{
		SocketNetCommand netCommand = new SocketNetCommand (this, NetProtocol.ON_GVG_BET, new CSharpCallbackFun (DefendBetSuccess), new CSharpCallbackFun (BetRequestFailed));
		netCommand.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		netCommand.AddField ("worldGvgCount", stage_);
		netCommand.AddField ("betSocietyId", defendId_);
		SocketManager.GetInstance ().Send (netCommand);
	}

	/// <summary>
	/// betFun_ is told first and receives the left bet button, so the caller can tell the attack
	/// side was chosen. Both bet buttons then hide so no second bet starts from this row. The
	/// shared live JSON records type 1 (attack), so a rebuilt row shows the bet.
	/// </summary>
	void AttackBetSuccess(JsonValue jsonData)
	{
		if(betFun_!=null){
			betFun_ (leftView.betBtnObj);
		}
		NetUtility.ProcessCurrency (jsonData, true);
		leftView.betBtnObj.SetActive (false);
		rightView.betBtnObj.SetActive (false);
		leftView.hasBetBtnObj.SetActive (true);
		GVGManager.GetInstance ().ChangeBetLiveJson(jsonIndex_,1);
	}

	/// <summary>
	/// Mirror of AttackBetSuccess for the defending side; type 2 marks the defend side in the
	/// shared live JSON.
	/// </summary>
	void DefendBetSuccess(JsonValue jsonData)
	{
		if(betFun_!=null){
			betFun_ (rightView.betBtnObj);
		}
		NetUtility.ProcessCurrency (jsonData, true);
		rightView.betBtnObj.SetActive (false);
		leftView.betBtnObj.SetActive (false);
		rightView.hasBetBtnObj.SetActive (true);
		GVGManager.GetInstance ().ChangeBetLiveJson(jsonIndex_,2);
	}



	/// <summary>
	/// Only the status codes listed below produce a tip; any other failure code shows nothing.
	/// </summary>
	void BetRequestFailed(JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode (jsonData);
		if (statusCode == NetStatusCode.GVG_NO_RANK_NOT_BET) {			//排名不够不能下注
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_rank_not_bet.ToString ()));
		}
		if (statusCode == NetStatusCode.GVG_NO_TIME_NOT_BET) {			//已不在下注有效时间内不能下注
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_time_not_bet.ToString()));
		}
		if (statusCode == NetStatusCode.GVG_NO_IN_RANK_NOT_BET) {			//本场比赛的攻方（下注方）选手未入围本世界-公会对抗赛区域赛（激励赛）
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_in_rank_not_bet.ToString()));
		}
		if (statusCode == NetStatusCode.BUDO_NO_ENOUGH_PIRATE_COIN) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_enough_pirate_coin.ToString()));
		}
		if (statusCode == NetStatusCode.GVG_HAS_BET) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_has_bet.ToString()));
		}
	}
	
	/// <summary>
	/// Both items go through the same type mapping: stamina maps straight to MoneyType.Stamina, and
	/// every other type is shifted by Dec_Knapsack_Num. The localized two-cost template takes the
	/// coin amount and icon as {0} and {1}, and the pirate-coin amount and icon as {2} and {3}.
	/// </summary>
	private string ShowCostBetStr(KnapsackItem coinItem, KnapsackItem pirateItem)
	{
		int coinType = (int)coinItem.GetItemType ();
		if (coinType != (int)KnapsackType.STAMINA) {
			coinType = coinType - Dec_Knapsack_Num;
		} else {
			coinType = (int)MoneyType.Stamina;	
		}
		int coinNum = coinItem.GetNum ();

		int pirateType = (int)pirateItem.GetItemType ();
		if (pirateType != (int)KnapsackType.STAMINA) {
			pirateType = pirateType - Dec_Knapsack_Num;
		} else {
			pirateType = (int)MoneyType.Stamina;	
		}
		int pirateNum = pirateItem.GetNum ();
		
		string buyHtmlStr = LanguageManager.GetInstance ().GetText(LanguageBudoKey.budo_bet_cost_two.ToString());
		
		BJDebug.Log("buyHtmlStr2: " + buyHtmlStr);
		buyHtmlStr = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(coinNum), MoneyTypeHelper.GetCurrencyIconState((MoneyType)coinType),CurrencyUtility.CutDownNum(pirateNum),MoneyTypeHelper.GetCurrencyIconState((MoneyType)pirateType));
		BJDebug.Log("buyHtmlStr2: " + buyHtmlStr);
		
		return buyHtmlStr;
	}

	/// <summary>
	/// Single-cost variant: template slot {0} is the shortened amount and {1} the currency icon.
	/// </summary>
	private string ShowCostBetStr(KnapsackItem item)
	{
		int type = (int)item.GetItemType ();
		if (type != (int)KnapsackType.STAMINA) {
			type = type - Dec_Knapsack_Num;
		} else {
			type = (int)MoneyType.Stamina;	
		}
		int num = item.GetNum ();
		
		string buyHtmlStr = LanguageManager.GetInstance ().GetText (LanguageBudoKey.budo_bet_cost_one.ToString ());
		
		BJDebug.Log ("buyHtmlStr1: " + buyHtmlStr);
		buyHtmlStr = string.Format (buyHtmlStr, CurrencyUtility.CutDownNum (num), MoneyTypeHelper.GetCurrencyIconState ((MoneyType)type));
		BJDebug.Log ("buyHtmlStr1: " + buyHtmlStr);
		
		return buyHtmlStr;
	}

	/// <summary>
	/// Unity defers the real destruction to the end of the frame, so detaching first removes the
	/// row from its parent at once.
	/// </summary>
	public void End()
	{
		transform.parent = null;
		Destroy (gameObject);
	}

	public bool IsOverGame () {
		return isOver_;
	}

	/// <summary>
	/// Applies only to unfinished matches. Both bet buttons are shown, then hidden again if either
	/// side already shows a placed bet, so a row cannot be bet on twice.
	/// </summary>
	public void RefreshBeginBet() {
		if (IsOverGame() == false) {
			leftView.betBtnObj.SetActive (true);
			rightView.betBtnObj.SetActive (true);
			if(leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf)
			{
				leftView.betBtnObj.SetActive (false);
				rightView.betBtnObj.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Hides both bet buttons on an unfinished match; a finished match is left untouched.
	/// </summary>
	public void RefreshEndBet()
	{
		if (IsOverGame() == false) {
			if(leftView.betBtnObj.activeSelf || rightView.betBtnObj.activeSelf)
			{
				leftView.betBtnObj.SetActive (false);
				rightView.betBtnObj.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Re-shows both bet buttons if either is hidden, then applies the same has-bet rule as
	/// RefreshBeginBet.
	/// </summary>
	public void RefreshEndBetElse()
	{
		if (IsOverGame() == false) {
			if(!leftView.betBtnObj.activeSelf || !rightView.betBtnObj.activeSelf)
			{
				rightView.betBtnObj.SetActive (true);
				leftView.betBtnObj.SetActive (true);
			}
			if(leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf)
			{
				leftView.betBtnObj.SetActive (false);
				rightView.betBtnObj.SetActive (false);
			}
		}
	}
	
}
