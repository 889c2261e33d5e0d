/*
 * Shows one reputation shop item with its name, count, price and exchange button, and sends the
 * exchange request. Create clones the prefab into the parent controller's exchange grid and calls
 * Init, which keeps the config and the parent, fills the labels and sets the button state.
 * OnExchange checks coin and ownership and sends the request. Either reply calls PostExchange,
 * which refreshes the parent shop and then this entry again.
 */
using UnityEngine;

public class PirateExchangeItemController : MonoBehaviour {
	const short							PIRATE_SHOP_EXCHANGE_COMMAND = 21914;
	
	public UILabel						nameLabel;
	public UILabel						valueLabel;
	
	public GameObject 			iconObj;
	public GameObject           storyItem;
	
	public LanguageBudoTextPair			exchangeLabel;
	public GameObject					exchangeButtonObj;
	
	public UILabel                      noScoreLabel;
	public UISprite                     noScoreSprite;
	
	public LanguageBudoTextPair     alreadyOwnLabel;
	
	public GameObject                   discountObj;
	public UILabel                      lbDisCountLabel;
	
	private PirateExchangeConfig		pirateExchangeConfig_;
	private PirateExchangeController	pirateExchangeController_;
	private SocketNetCommand			loadCommand_;

	/// <summary>
	/// NGUI markup: the item name is followed by x and the count inside a color tag. For example, a
	/// name of Sword with a count of 3 gives Sword followed by a colored x3.
	/// </summary>
	private static string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
	public static PirateExchangeItemController Create( GameObject preObj, PirateExchangeConfig pirateExchangeConfig, PirateExchangeController pirateExhangeController ) {
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate( preObj );
		NGUIUtility.SetParent( obj, pirateExhangeController.GetExchangeTableObj() );
		// The clone is moved to z -1 in its parent's local space.
		Vector3 pos = obj.transform.localPosition;
		pos.z = -1;
		obj.transform.localPosition = pos;
		PirateExchangeItemController itemCtrler = obj.GetComponent< PirateExchangeItemController >();
		itemCtrler.Init( pirateExchangeConfig, pirateExhangeController );
		return itemCtrler;
	}

	private void Init( PirateExchangeConfig pirateExchangeConfig, PirateExchangeController pirateExhangeController ) {
		pirateExchangeConfig_ = pirateExchangeConfig;
		pirateExchangeController_ = pirateExhangeController;
		
		exchangeLabel.Refresh();

		// Fragment names come from the language table, looked up by item type and data. Other
		// items use the knapsack naming helper.
		if(FragmentManager.GetInstance().IsFragment(pirateExchangeConfig_.item)){
			nameLabel.text = string.Format( NAME_FORMATE, LanguageManager.GetInstance().GetText( GlobalConfig.GetFragmentName((int)pirateExchangeConfig_.item.GetItemType(), pirateExchangeConfig_.item.GetData() )), pirateExchangeConfig_.item.GetNum() );
		}else{
			nameLabel.text = string.Format( NAME_FORMATE, GUIHelpManager.GetInstance().CreateKnapsackItemName( pirateExchangeConfig_.item ), pirateExchangeConfig_.item.GetNum() );
		}
		int value = pirateExchangeConfig_.score;
		valueLabel.text = value.ToString();

		ExchangeBtnActive();

		// The reward preview is always shown and is set up with the same knapsack item.
		storyItem.gameObject.active = true;
		storyItem.GetComponent<StoryRewardController>().Init(pirateExchangeConfig_.item);
	}
	
	/// <summary>
	/// The button has three states. A suit ship the player already owns hides the button and shows
	/// the owned label. Otherwise the button shows when the price is at most the fame coin total,
	/// so a price of 500 with 500 coins enables it. In every other case the not-enough label and
	/// sprite replace the button.
	/// </summary>
	public void ExchangeBtnActive() {
		
		int score = pirateExchangeConfig_.score;
		if( pirateExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(pirateExchangeConfig_.item.GetSuitShipId())){
			exchangeButtonObj.SetActive(false);
			alreadyOwnLabel.label.gameObject.SetActive(true);
			alreadyOwnLabel.Refresh();
		}else if ( score <= PlayerInfo.GetInstance().GetFameCoin() ) {
			exchangeButtonObj.SetActive( true );
			noScoreLabel.gameObject.SetActive(false);
			noScoreSprite.gameObject.SetActive(false);
		} else {
			noScoreLabel.gameObject.SetActive(true);
			noScoreSprite.gameObject.SetActive(true);
			exchangeButtonObj.SetActive( false );
			noScoreLabel.text = LanguageManager.GetInstance().GetText("no_enough_fame_coin");
		}
		
		RefreshDisCountObj();
	}
	
	/// <summary>
	/// The discount marker is hidden in every case.
	/// </summary>
	void RefreshDisCountObj(){
		discountObj.SetActive(false);
	}
	
	public void OnExchange( GameObject go ) {
		int score = pirateExchangeConfig_.score;

		// Coin and ownership are checked again when the button is tapped; if either check fails, a
		// tip is shown and nothing is sent.
		if ( ! PlayerInfo.GetInstance().IsFameCoinEnough( score ) ) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText( "no_enough_fame_coin" ) );
			return;
		}
		
		if(pirateExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(pirateExchangeConfig_.item.GetSuitShipId())){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_knapsack_already_have"));
			return;
		}
		
		// The request names the item by the type, data and count built from the config.
		loadCommand_ = new SocketNetCommand(
			this,
			PIRATE_SHOP_EXCHANGE_COMMAND,
			new CSharpCallbackFun( OnExchangeSuccess ),
			new CSharpCallbackFun( OnExchangeFail ) );
		
		loadCommand_.AddField( "gpId", PlayerInfo.GetInstance().GetUserId() );
		loadCommand_.AddField( "knapsackType", (int)pirateExchangeConfig_.item.GetItemType() );
		loadCommand_.AddField( "data", pirateExchangeConfig_.item.GetData() );
		loadCommand_.AddField( "num", pirateExchangeConfig_.item.GetNum() );
		
		SocketManager.GetInstance().Send( loadCommand_ );
	}
	
	/// <summary>
	/// The parent's PostExchange already rechecks every entry, this one included, and the call
	/// after it runs this entry's check once more.
	/// </summary>
	void PostExchange() {
		pirateExchangeController_.PostExchange();
		ExchangeBtnActive();
	}
	
	/// <summary>
	/// Currency in the reply is processed first. The shop then refreshes, and a recipe task counter
	/// for the FameCoin type goes up by one.
	/// </summary>
	private void OnExchangeSuccess( MiniJson.JsonValue json ) {
		NetUtility.ProcessCurrency( json, true );
		PostExchange();
		RecipeTaskManager.GetInstance().UpdateTaskAdd( (int)KnapsackType.FameCoin, 1 );
	}
	
	/// <summary>
	/// A failed exchange still refreshes the shop and the button states.
	/// </summary>
	private void OnExchangeFail( MiniJson.JsonValue json ) {
		PostExchange();
	}
	
	/// <summary>
	/// Detaching first takes the row out of its grid at once, because Destroy only takes effect at
	/// the end of the frame. A Reposition in the same frame therefore does not count it.
	/// </summary>
	public void End() {
		transform.parent = null;
		Destroy(gameObject);
	}
}
