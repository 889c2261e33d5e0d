/*
 * Runs the pirate reputation shop: it builds one exchange entry per configured item, shows the
 * player's fame coin total and lists recent trade messages. Init creates the entries from
 * RobManager's exchange configs and requests shop info. The reply is loaded into RobManager and
 * the trade list is rebuilt from its messages; when the request fails, the list is rebuilt from
 * the messages already held. After an exchange, each item calls PostExchange here, which refreshes
 * the score, asks for the shop info again and rechecks every entry's button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PirateExchangeConfig {
	public int score;
	public string data;
	public KnapsackItem item;

	/// <summary>
	/// Reads num, knapsackType, score and data. A data value of "0" is stored as an empty string
	/// before the knapsack item is built from the type, count and data.
	/// </summary>
	public void Init(MiniJson.JsonValue json) {
		int num = json.Get("num").GetInt();
		KnapsackType type = (KnapsackType)json.Get("knapsackType").GetInt();
		score = json.Get("score").GetInt();
		data = json.Get("data").GetString();
		if (data == "0") {
			data = string.Empty;
		}
		item = KnapsackItem.Create(type, num, data);
	}
}

public class PirateExchangeController : TabItemController {
	const short							PIRATE_SHOP_COMMAND = 21915;
	
	public GameObject					prePirateExchangeItem;
	public GameObject					preBudoExchangeInfoObj; //兑换列表Item
	
	public UILabel						scoreLabel;
	
	public UIGrid						uiExchangeTable;
	public UITable						uiTradeTable; //左右抽屉实现有区别,大概是Grid类不支持NGUI的Transition
	
	public UILabel						titleLabel;
	
	private static string ROB_PATH = "GUI/Warfare/Pirate/PirateExchangePanel";
	
	List<PirateExchangeItemController>	exchangeItems = new List<PirateExchangeItemController>();
	List<ExchangeTradeListItemController>	tradeItems_ = new List<ExchangeTradeListItemController>();
	
	public override void ActiveTab ()
	{
		gameObject.SetActive( true );
		base.ActiveTab ();
	}

	public override void InActiveTab ()
	{
		base.InActiveTab ();
		gameObject.SetActive( false );
	}
	
	public static PirateExchangeController Create( RobTabController robTabPanel ) {
		GameObject obj = (GameObject)Instantiate( Resources.Load( ROB_PATH ) );
		PirateExchangeController ctrler = obj.GetComponent< PirateExchangeController >();
		ctrler.Init( robTabPanel );
		return ctrler;
	}
	
	/// <summary>
	/// Existing entries are ended before new ones are made, so calling Init again still leaves one
	/// entry per config.
	/// </summary>
	void Init( RobTabController robTabPanel ) {
		
		
		PirateExchangeConfig[] configs = RobManager.GetInstance().GetPirateExchangeConfigs();
		
		foreach ( PirateExchangeItemController itemCtrler in exchangeItems ) {
			itemCtrler.End();
		}
		exchangeItems.Clear();
		
		foreach ( PirateExchangeConfig config in configs ) {
			PirateExchangeItemController itemCtrler = PirateExchangeItemController.Create( prePirateExchangeItem, config, this );
			exchangeItems.Add( itemCtrler );
		}
		uiExchangeTable.Reposition();
		
		scoreLabel.text = PlayerInfo.GetInstance().GetFameCoin().ToString();
		if ( titleLabel != null ) {
			titleLabel.text = LanguageManager.GetInstance().GetText( "reputation_store_exchange_info" );
		}
		RefreshInfo();
	}
	
	/// <summary>
	/// The request is sent without blocking, and RequestInfoSuccess and RequestInfoFail both end in
	/// RefreshMsgData.
	/// </summary>
	void RefreshInfo() {
		SocketNetCommand command = new SocketNetCommand( this, PIRATE_SHOP_COMMAND,
			new CSharpCallbackFun( RequestInfoSuccess ),
			new CSharpCallbackFun( RequestInfoFail ) );
		
		command.AddField( "gpId", PlayerInfo.GetInstance().GetUserId() );
		command.SetIsBlock(false);
		SocketManager.GetInstance().Send( command );
	}
	
	void RequestInfoSuccess( MiniJson.JsonValue json ) {
		RobManager.GetInstance().Load( json );
		
		RefreshMsgData();
	}
	
	void RequestInfoFail( MiniJson.JsonValue json ) {
		RefreshMsgData();
	}
	
	/// <summary>
	/// Old trade rows are ended before the rebuild, and the table is repositioned once after all
	/// rows are added.
	/// </summary>
	void RefreshMsgData(){
		foreach ( ExchangeTradeListItemController itemCtrler in tradeItems_ ) {
			itemCtrler.End();
		}
		tradeItems_.Clear();
		
		List< StoreTradeInfo > storeTradeInfos = RobManager.GetInstance().GetMsgs();
		foreach ( StoreTradeInfo storeTradeInfo in storeTradeInfos ) {
			tradeItems_.Add( ExchangeTradeListItemController.Create( preBudoExchangeInfoObj, storeTradeInfo, uiTradeTable.gameObject ) );
		}
		uiTradeTable.Reposition();		
	}
	
	public GameObject GetExchangeTableObj() {
		return uiExchangeTable.gameObject;
	}
	
	/// <summary>
	/// Called by an item after its exchange reply, so that each entry re-evaluates its button
	/// against the new fame coin total.
	/// </summary>
	public void PostExchange() {
		scoreLabel.text = PlayerInfo.GetInstance().GetFameCoin().ToString();
		
		RefreshInfo();
		
		foreach ( PirateExchangeItemController itemCtrler in exchangeItems ) {
			itemCtrler.ExchangeBtnActive();
		}
	}
}
