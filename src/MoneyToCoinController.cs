/*
 * Exchange dialog that spends money for a fixed amount of coins. It reads the remaining exchange
 * count and the cost, which depends on how many exchanges were already made, from player data and
 * config. OnEnter checks the request locally, and the server reply updates coins, the remaining
 * count and a possible multiplier tip before the display is refreshed.
 */
using UnityEngine;

public class MoneyToCoinController : UIRootComponent 
{
	private const string GUI_PATH = "GUI/MoneyToCoinPanel";

	/// <summary>
	/// NGUI colour tags that wrap the multiplier tip, one for low multipliers and one for high
	/// ones.
	/// </summary>
	private const string LOW_CRIT_FORMAT = "[ff9204]{0}[-]";
	private const string HIGHT_CRIT_FORMAT = "[ff4669]{0}[-]";

	public Transform titleLabelTrans;
	public Transform enterLabelTrans;
	public Transform closeLabelTrans;
	public Transform totalMoneyLabelTrans;
	public Transform coinLabelTrans;
	
	public Transform consumeLabelTrans;
	public Transform consumeValueTrans;
	public Transform gainLabelTrans;
	public Transform gainValueTrans;

	public UILabel exchangeTimeLab;
	public UILabel critLab;

	public WidgetsSequence sequence;

	/// <summary>
	/// Exchanges still available; first derived from player data in Init, then replaced by the
	/// server's count after each purchase.
	/// </summary>
	private int times_;
	
	public static MoneyToCoinController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load(GUI_PATH));
		MoneyToCoinController controller = go.GetComponent<MoneyToCoinController> ();
		controller.Init ();
		return controller;
	}
	
	public void Init()
	{
		// Remaining exchanges are the total allowed minus those already used.
		times_ = PlayerInfo.GetInstance().GetTotalExchangeCoinCount() - PlayerInfo.GetInstance().GetDeltaExchangeDiamondCount();
		BJDebug.Log("Times: "+times_);
		exchangeTimeLab.text = string.Format(LanguageManager.GetInstance().GetText("exchang_coin_time"),times_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_money_to_coin_title"), titleLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_exchange"), enterLabelTrans);
    
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_consume"), consumeLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_gain"), gainLabelTrans);
		critLab.text = string.Empty;
		RefreshUI();
	}

	public void RefreshUI()
	{
		exchangeTimeLab.text = string.Format(LanguageManager.GetInstance().GetText("exchang_coin_time"),times_);
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetCoin().ToString(), coinLabelTrans);
		// The cost shown depends on the number of exchanges used so far, so RefreshUI recomputes
		// it after each purchase.
		NGUIUtility.SetLabelText(GlobalConfigManager.GetDeltaNumOfExchangeDiamond(PlayerInfo.GetInstance().GetDeltaExchangeDiamondCount()).ToString(), consumeValueTrans);
		NGUIUtility.SetLabelText(GlobalConfigManager.DeltaNumOfExchangeCoin.ToString(), gainValueTrans);
		sequence.Refresh();
	}
	
	public void OnEnter()
	{
		// Checks run in order: no exchanges left, coins already full, not enough money for the
		// current cost. When coins would overflow, the player confirms first and RequestReward
		// runs as the confirm callback.
		if(times_ <= 0)
		{
			WeakTipController.Create( MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("dialog_money_to_coin_no_enough_times_notify")));
		}
		else if(PlayerInfo.GetInstance().IsCoinFull())
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
		}
		else if(!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.GetDeltaNumOfExchangeDiamond(PlayerInfo.GetInstance().GetDeltaExchangeDiamondCount()))) 
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("basic_no_enough_money"));
		}
		else 
		{
			if(PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.DeltaNumOfExchangeCoin))
			{
				UIConfirmController.CreateWithText(RequestReward,null,LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
			}
			else
			{
				RequestReward(null);
			}
		}
	}
	
	private void RequestReward(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BUY_COIN, new SystemDelegate.NetDelegate(BuyCoinSuccess));
		SocketManager.GetInstance().Send( cmd );
	}

	private void BuyCoinSuccess(MiniJson.JsonValue jsonData)
	{
		// The coin total comes from the reply rather than from local arithmetic.
		NetUtility.ProcessCurrency(jsonData, true);
		PlayerInfo.GetInstance().SetCoin(jsonData.Get("coin").GetInt());
		// expand is the gain multiplier. For example, a base gain of 1000 with expand 3 adds a
		// 3000 coin tip and shows the low-format crit message; 5 or more uses the high format, and
		// 1 shows no crit tip.
		int doubleTime = jsonData.Get("expand").GetInt();
		times_ = jsonData.Get("availCount").GetInt();
		WeakTipManager.GetInstance().AddCoin(GlobalConfigManager.DeltaNumOfExchangeCoin * doubleTime);
		if(doubleTime >= 5)
		{
			WeakTipController.Create(string.Format(HIGHT_CRIT_FORMAT,(string.Format(LanguageManager.GetInstance().GetText("dialog_crit_num"), doubleTime))));
		}
		else if(doubleTime > 1)
		{
			WeakTipController.Create(string.Format(LOW_CRIT_FORMAT,(string.Format(LanguageManager.GetInstance().GetText("dialog_crit_num"), doubleTime))));
		}
		// Counting this exchange raises the cost that RefreshUI shows for the next one.
		PlayerInfo.GetInstance().IncDeltaExchangeDiamondCount();
		RefreshUI();
	}
	
	public void OnClose()
	{
		End();
	}
}
