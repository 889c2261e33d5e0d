/*
 * Controls one row of the live bet list. Create loads the LiveListItem prefab and calls Init,
 * which reads the match JSON (session, stage, group, side ids, log id) and lets each
 * LiveListItemView draw its side. A bet button checks the stage's costs from BudoRewardConfig
 * against the player's currency, asks for confirmation when anything is charged, and sends
 * ON_BUDO_LIVE_BET. A successful bet calls the caller's betFun, swaps the buttons and records the
 * pick in BudoManager. The video button replays a cached or fetched battle log, and the Refresh*
 * methods toggle the bet buttons as the list's bet window opens or closes.
 */
using UnityEngine;
using System;
using MiniJson;

/// <summary>
/// Live竞猜界面
/// </summary>
public class LiveListItemController : MonoBehaviour
{
    //结果8胜4败(文本框)
    public LanguageBudoTextPair resultLabel;
    public LanguageBudoTextPair videoTxt;
    //查看录像按钮
    public GameObject videoBtnObj;
    public GameObject noSeeVideoObj;
    public LiveListItemView leftView;
    public LiveListItemView rightView;
    //第1场竞猜
    public LanguageBudoTextPair leftTitle;
    //第8组竞猜
    public LanguageBudoTextPair rightTitle;

	/// <summary>
	/// Player ids (gpId) of the two sides; the chosen one is sent as betGpId.
	/// </summary>
	private string attackId_;
	private string defendId_;
	/// <summary>
	/// Finished matches show the result label and video button, and the Refresh* methods leave them
	/// untouched.
	/// </summary>
	private bool isOver_;
    private bool isHasBet_;
    /// <summary>
    /// BudoStage value parsed from budoType. It is sent as budoCount and used to look up the bet
    /// config.
    /// </summary>
    private int stage_;
    private int session_;
    /// <summary>
    /// Key for both the local log cache in BudoManager and the watch-log request.
    /// </summary>
    private long logId_;
    //奖励配置
    private BudoRewardConfig config_;

    private bool attackIsWin_;

    /// <summary>
    /// Caller's callback, run after a successful bet with the bet button of the chosen side.
    /// </summary>
    private UIEventListener.VoidDelegate betFun_;
    
    /// <summary>
    /// Position of this row's entry in BudoManager's live data, so ChangeBetLiveJson can mark the
    /// bet there.
    /// </summary>
    private int jsonIndex_;

    private static string GUI_PATH = "Budo/LiveListItem";
    private static string LOSE_FORMAT = "[c7cad9]Lose•[-]{0}";
    private static string WIN_FORMAT = "[ffb027]Win•[-]{0}";

    /// <summary>
    /// Subtracted from a non-pirate knapsack type to get the MoneyType value for the cost icon. For
    /// example, a type value of 100003 becomes 3.
    /// </summary>
    private static int Dec_Knapsack_Num = 100000;

    /// <summary>
    /// Assignment replaces any earlier onClick handler on these objects, so the three handlers are
    /// set exactly once per Awake.
    /// </summary>
    public void Awake()
    {
        UIEventListener.Get(videoBtnObj).onClick = OnView;
        UIEventListener.Get(leftView.betBtnObj).onClick = OnAttackBet;
        UIEventListener.Get(rightView.betBtnObj).onClick = OnDefendBet;
    }

    public static LiveListItemController Create(MiniJson.JsonValue json, GameObject parent, UIEventListener.VoidDelegate betFun,int index)
    {
        // The prefab is loaded from Resources on every call and must carry this component for Init
        // to run.
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        LiveListItemController controller = obj.GetComponent<LiveListItemController>();
        controller.Init(json, betFun,index);
        return controller;
    }

    public void Init(MiniJson.JsonValue json, UIEventListener.VoidDelegate betFun,int index)
    {
        videoTxt.Refresh();

        betFun_ = betFun;
        jsonIndex_ = index;
        session_ = json.Get("session").GetInt();
        leftTitle.Refresh(session_.ToString());

        // budoType arrives as a string and is matched by enum name, so "4" becomes Stage_4. A
        // value with no matching name makes Enum.Parse throw.
        stage_ = (int)Enum.Parse(typeof(BudoStage), "Stage_" + json.Get("budoType").GetString());

		// The budu_stage text serves as a format whose {0} is the stage number. The formatted
		// result is then looked up again as a language key.
		string title = LanguageManager.GetInstance().GetText(string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_stage.ToString()), stage_));
        rightTitle.Refresh(title, json.Get("groupNum").GetInt().ToString());
        
        isOver_ = json.Get("isOver").GetBoolean();
        // resultLabel is refreshed in both branches but shown only for finished matches, together
        // with the video button.
        if (isOver_)
        {
            resultLabel.Refresh();
            resultLabel.Active(true);

            videoBtnObj.SetActive(true);
        }
        else
        {
            resultLabel.Refresh();
            resultLabel.Active(false);

            videoBtnObj.SetActive(false);
        }
        
        MiniJson.JsonUtility.GetBoolean(json, "hasBet", isHasBet_);
        
        logId_ = json.Get("logId").GetLong();

        // Only the side ids are kept for betting; drawing each side is left to the views.
        MiniJson.JsonValue attackJson = json.Get("attack");
        attackId_ = attackJson.Get("gpId").GetString();
		attackIsWin_ = attackJson.Get("isWin").GetInt() > 0 ? true : false;

        MiniJson.JsonValue defendJson = json.Get("defend");
        defendId_ = defendJson.Get("gpId").GetString();
        
        leftView.Refresh(json, "attack");
        rightView.Refresh(json, "defend");
        
        // Loads the bet config for this stage; its CostCoin and CostPirateCoin drive both bet
        // handlers.
        config_ = BudoManager.GetInstance().GetConfig(1, stage_);
    }

    /// <summary>
    /// Replays straight from the cache when BudoManager already holds this log. Otherwise it
    /// requests the log and replays after the reply arrives.
    /// </summary>
    public void OnView(GameObject go)
    {
        MiniJson.JsonValue jsonD = BudoManager.GetInstance().LoadBudoLog(logId_.ToString());

        if (jsonD == null)
        {
            SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BUDO_MYGAME_WATCH_LOG, new CSharpCallbackFun(OnRequestSuccess), new CSharpCallbackFun(OnRequestFail));
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
            cmd.AddField("logId", logId_);
            SocketManager.GetInstance().Send(cmd);
            return;
        }
        
        ReplayImpl();
    }
    
    /// <summary>
    /// Caches the reply under logId_ first, because ReplayImpl reads the log back from the cache
    /// instead of using json directly.
    /// </summary>
    private void OnRequestSuccess(MiniJson.JsonValue json)
    {
        SaveLogToLocal(json);
        
        ReplayImpl();
    }

    private void SaveLogToLocal(MiniJson.JsonValue logJson)
    {
        // A null or JSON-null reply is not cached, so the following ReplayImpl finds nothing and
        // shows the replay-fail tip.
        if (logJson == null || logJson.IsNull())
        {
            return;
        }
        
        BudoManager.GetInstance().SaveBudoLog(logId_.ToString(), logJson);
    }

    private void ReplayImpl()
    {
        // Outside the guide, a BudoLivePage with tab index 2 is set as the steps page before the
        // battle scene loads.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new BudoLivePage(2));
        }    

        JsonValue budoLogJson = null;
        // Exceptions while reading or parsing the cached entry are swallowed, so a bad entry ends
        // in the fail tip.
        try
        {
            budoLogJson = BudoManager.GetInstance().LoadBudoLog(logId_.ToString());           
        }
        catch (Exception)
        {
        }

        if (budoLogJson == null || budoLogJson.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }

        JsonValue log = null;
        try
        {
            // The cached entry holds the battle log as a string under "log", which is parsed into
            // JSON here.
            log = MiniJson.JsonUtility.ToObjectFromJS(budoLogJson.Get("log").GetString());
        }
        catch (Exception)
        {
        }

        if (log == null || log.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }
        
        // Wrap(log, 0) builds the battle JSON, isLocalVideo = 1 is added to it, and
        // battleInfo.scene selects the scene name.
        JsonValue json = BattleArenaController.Wrap(log, 0);
        json.Add("isLocalVideo", 1);

        string sceneStr = BattleSceneFactory.GetSceneName(json.Get("battleInfo").Get("scene").GetInt());
        BattleScene scene = new BattleScene(json, sceneStr);
        HTSceneManager.GetInstance().LoadScene(scene);
    }
    
    private void OnRequestFail(MiniJson.JsonValue json)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
    }

    /// <summary>
    /// Both balance checks run before any dialog, and a zero cost skips its check. The prompt then
    /// depends on which costs are nonzero. With CostCoin 1000 and CostPirateCoin 0, the one-item
    /// text for the coin item is shown. With both nonzero, the two-item text is shown. With both
    /// zero, the bet is sent at once without a dialog.
    /// </summary>
    public void OnAttackBet(GameObject go)
    {
        //竞猜需要的金币
        int costCoin = config_.CostCoin;
        int costPirateCoin = config_.CostPirateCoin;

        KnapsackItem coinItem = KnapsackItem.Create(KnapsackType.Coin, costCoin);
        KnapsackItem pirateItem = KnapsackItem.Create(KnapsackType.PirateCoin, costPirateCoin);

        if (costCoin != 0)
        {
            if (!PlayerInfo.GetInstance().IsCoinEnough(costCoin))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
                return;
            }
        }

        if (costPirateCoin != 0)
        {            
            if (!PlayerInfo.GetInstance().IsEnoughPirateCoin(costPirateCoin))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
                return;
            }
        }

        string buyHtmlStr = string.Empty;
        if (costCoin == 0)
        {
            if (costPirateCoin == 0)
            {
                OnConfirmAttack(gameObject);
                return;
            }
            else
            {
                buyHtmlStr = ShowCostBetStr(pirateItem);
            }
        }
        else
        {
            if (costPirateCoin == 0)
            {
                buyHtmlStr = ShowCostBetStr(coinItem);
            }
            else
            {
                buyHtmlStr = ShowCostBetStr(coinItem, pirateItem);
            }
        }
        
        // OnConfirmAttack runs only if the player confirms; the dialog reference is not used
        // afterwards.
        ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(OnConfirmAttack,null,buyHtmlStr, true);
    }

    /// <summary>
    /// Bets on the attacker: budoCount carries stage_ and betGpId carries attackId_.
    /// </summary>
    private void OnConfirmAttack(GameObject go)
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BUDO_LIVE_BET, new CSharpCallbackFun(AttackBetSuccess), new CSharpCallbackFun(BetRequestFailed));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("budoCount", stage_);
        cmd.AddField("betGpId", attackId_);
        SocketManager.GetInstance().Send(cmd);
    }
    
    /// <summary>
    /// Same flow as OnAttackBet for the defender, ending in OnConfirmDefend.
    /// </summary>
    public void OnDefendBet(GameObject go)
    {
        //竞猜需要的金币
        int costCoin = config_.CostCoin;
        int costPirateCoin = config_.CostPirateCoin;

        KnapsackItem coinItem = KnapsackItem.Create(KnapsackType.Coin, costCoin);
        KnapsackItem pirateItem = KnapsackItem.Create(KnapsackType.PirateCoin, costPirateCoin);
        
        if (costCoin != 0)
        {
            if (!PlayerInfo.GetInstance().IsCoinEnough(costCoin))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
                return;
            }
        }
        
        if (costPirateCoin != 0)
        {
            if (!PlayerInfo.GetInstance().IsEnoughPirateCoin(costPirateCoin))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
                return;
            }
        }
        
        string buyHtmlStr = string.Empty;
        if (costCoin == 0)
        {
            if (costPirateCoin == 0)
            {
                OnConfirmDefend(gameObject);
                return;
            }
            else
            {
                buyHtmlStr = ShowCostBetStr(pirateItem);
            }
        }
        else
        {
            if (costPirateCoin == 0)
            {
                buyHtmlStr = ShowCostBetStr(coinItem);
            }
            else
            {
                buyHtmlStr = ShowCostBetStr(coinItem, pirateItem);
            }
        }
                               
        ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(OnConfirmDefend, null, buyHtmlStr, true);
    }
    
    private void OnConfirmDefend(GameObject go)
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BUDO_LIVE_BET, new CSharpCallbackFun(DefendBetSuccess), new CSharpCallbackFun(BetRequestFailed));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("budoCount", stage_);
        cmd.AddField("betGpId", defendId_);
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// betFun_ runs before the row updates. Then the currency change in the reply is applied, both
    /// bet buttons are hidden, the left already-bet marker is shown, and choice 1 is recorded at
    /// jsonIndex_.
    /// </summary>
    private void AttackBetSuccess(MiniJson.JsonValue jsonData)
    {
        if (betFun_ != null)
        {
            betFun_(leftView.betBtnObj);
        }
        NetUtility.ProcessCurrency(jsonData, true);
        leftView.betBtnObj.SetActive(false);
        rightView.betBtnObj.SetActive(false);
        leftView.hasBetBtnObj.SetActive(true);

        BudoManager.GetInstance().ChangeBetLiveJson(jsonIndex_, 1);
    }
    
    /// <summary>
    /// Same as AttackBetSuccess for the right side, recording choice 2.
    /// </summary>
    private void DefendBetSuccess(MiniJson.JsonValue jsonData)
    {
        if (betFun_ != null)
        {
            betFun_(rightView.betBtnObj);
        }
        NetUtility.ProcessCurrency(jsonData, true);
        rightView.betBtnObj.SetActive(false);
        leftView.betBtnObj.SetActive(false);
        rightView.hasBetBtnObj.SetActive(true);

        BudoManager.GetInstance().ChangeBetLiveJson(jsonIndex_, 2);
    }
    
    /// <summary>
    /// Each known bet-failure status code gets its own tip; any other code shows nothing.
    /// </summary>
    private void BetRequestFailed(MiniJson.JsonValue jsonData)
    {
        int sc = NetUtility.GetStatusCode(jsonData);

        if (sc == NetStatusCode.BUDO_NOT_BET_TIME)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_time.ToString()));            
        }
        if (sc == NetStatusCode.BUDO_NOT_BET_RANK)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_rank.ToString()));            
        }
        if (sc == NetStatusCode.BUDO_NOT_BET_PLAYER)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_player.ToString()));            
        }
        if (sc == NetStatusCode.BUDO_NO_ENOUGH_PIRATE_COIN)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_enough_pirate_coin.ToString()));            
        }
        if (sc == NetStatusCode.BUDO_HAS_BET)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_has_bet.ToString()));
        }
    }
    
    /// <summary>
    /// Each item's knapsack type is turned into a MoneyType: pirate coin maps by name, others by
    /// subtracting Dec_Knapsack_Num. budo_bet_cost_two then receives {0} coin amount, {1} its icon,
    /// {2} pirate amount, {3} its icon.
    /// </summary>
    private string ShowCostBetStr(KnapsackItem coinItem, KnapsackItem pirateItem)
    {
        int coinType = (int)coinItem.GetItemType();
        if (coinType != (int)KnapsackType.PirateCoin)
        {
            coinType -= Dec_Knapsack_Num;
        }
        else
        {
            coinType = (int)MoneyType.PirateCoin;
        }

        int coinNum = coinItem.GetNum();

        int pirateType = (int)pirateItem.GetItemType();
        if (pirateType != (int)KnapsackType.PirateCoin)
        {
            pirateType -= Dec_Knapsack_Num;
        }
        else
        {
            pirateType = (int)MoneyType.PirateCoin;
        }

        int pirateNum = pirateItem.GetNum();
        string buyHtmlStr = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_bet_cost_two.ToString());
        BJDebug.Log("buyHtmlStr2: " + buyHtmlStr);
        
        buyHtmlStr   = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(coinNum), MoneyTypeHelper.GetCurrencyIconState((MoneyType)coinType), 
                                     CurrencyUtility.CutDownNum(pirateNum), MoneyTypeHelper.GetCurrencyIconState((MoneyType)pirateType));
        BJDebug.Log("buyHtmlStr2: " + buyHtmlStr);
        return buyHtmlStr;
    }
            
    /// <summary>
    /// One-cost version of the method above: budo_bet_cost_one receives {0} the shortened amount
    /// and {1} the currency icon.
    /// </summary>
    private string ShowCostBetStr(KnapsackItem item)
    {
        int type = (int)item.GetItemType();
        if (type != (int)KnapsackType.PirateCoin)
        {
            type -= Dec_Knapsack_Num;
        }
        else
        {
            type = (int)MoneyType.PirateCoin;
        }
        
        int num = item.GetNum();
        
        string buyHtmlStr = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_bet_cost_one.ToString());
        BJDebug.Log("buyHtmlStr1: " + buyHtmlStr);
        
        buyHtmlStr   = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(num), MoneyTypeHelper.GetCurrencyIconState((MoneyType)type));
        BJDebug.Log("buyHtmlStr1: " + buyHtmlStr);
        return buyHtmlStr;
    }

    public void End()
    {
		transform.parent = null;
		Destroy(gameObject);
    }

    public bool IsOverGame()
    {
        return isOver_;
    }

    /// <summary>
    /// On unfinished matches, both bet buttons are shown, then hidden again if either side's
    /// already-bet marker is active.
    /// </summary>
    public void RefreshBeginBet()
    {
        if(!IsOverGame())
        {
            //竞猜状态
            leftView.betBtnObj.SetActive(true);
            rightView.betBtnObj.SetActive(true);

            if (leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf)
            {
                leftView.betBtnObj.SetActive(false);
                rightView.betBtnObj.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Hides both bet buttons on unfinished matches; finished matches keep their state.
    /// </summary>
    public void RefreshEndBet()
    {
        if(!IsOverGame())
        {
            //终止竞猜状态
            if (leftView.betBtnObj.activeSelf || rightView.betBtnObj.activeSelf)
            {
                leftView.betBtnObj.SetActive(false);
                rightView.betBtnObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ends in the same state as RefreshBeginBet: buttons on, then off again if a bet was already
    /// placed.
    /// </summary>
    public void RefreshEndBetElse()
    {
        if(!IsOverGame())
        {
            if (!leftView.betBtnObj.activeSelf || !rightView.betBtnObj.activeSelf)
            {
                rightView.betBtnObj.SetActive(true);
                leftView.betBtnObj.SetActive(true);
            }

            if (leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf)
            {
                leftView.betBtnObj.SetActive(false);
                rightView.betBtnObj.SetActive(false);
            }
        }
    }
}
