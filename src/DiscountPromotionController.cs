/*
 * Runs a discount promotion panel through two server requests followed by a paged item view.
 * NextFrame sends request 23003. Its reply sets the end time, picks the event title for the
 * current language and fills data_ with PromotionInfo entries. Request 301 then fetches store
 * goods and attaches prices and GoodsInfo to each non-type-0 promotion before RefresshUI builds
 * one item per entry plus a dot indicator. OnLeft and OnRight page through the items with a tween,
 * and isLock_ makes them ignore presses until MoveFinish. BuyItem takes a store payment path for
 * type 1 and an in-game currency path otherwise, while Update redraws the countdown each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

public class DiscountPromotionController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Promotion/DiscountPromotionPanel";
	private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";	
	private const string CURRENCY_FORMATE = "{0} {1}";
	private const string TIME_FORMATE = "{0}: {1}";

	/// <summary>
	/// Horizontal distance between pages; it is negative so a larger index moves the grid left, and
	/// index 2 places the grid at x = -1200.
	/// </summary>
	private float ItemSize = -600f;
	private  string timeStr = string.Empty;
private string titleStr =string.Empty;
	private const string SELECT_POINT = "dis_ps";
	private const string NORMAL_POINT = "dis_p";
	public Transform titleTrans;
	public UILabel timeTrans;
	private List<PromotionInfo> data_ = new List<PromotionInfo>();
	private List<GameObject> pointList_ = new List<GameObject>();
	public GameObject prePoint;
	public UIGrid uiGuid;
	public UIGrid pointGrid;
	private GoodsInfo goods_;
	private RewardInfo reward_;
	/// <summary>
	/// Index of the page on screen within data_; it starts at 0, and the first entry is also the
	/// initial currentItem_.
	/// </summary>
	int currentIndex = 0;	
/// <summary>
/// Set while a page tween runs; OnLeft and OnRight ignore input until MoveFinish or a failed
/// purchase clears it.
/// </summary>
private bool isLock_ = false;
/// <summary>
/// Promotion end time from the server, compared with GameManager's current time; Update passes the
/// difference to TimeSpan.FromSeconds, so it is treated as seconds.
/// </summary>
private  long time_;	
	PromotionInfo currentItem_;
	public System.TimeSpan timespan;//控制倒计时的timespan
		public static DiscountPromotionController Create()
	{
		GameObject newObj = (GameObject)(Instantiate(Resources.Load(GUI_PATH)));
		DiscountPromotionController result = newObj.GetComponent<DiscountPromotionController>();
		return result;
	}
	private void RefresshUI()
	{
		// An empty or null title means no language entry matched, so the default localized title
		// is used.
		if(titleStr == string.Empty ||titleStr == null)
			{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_diacount_promotion_title"), titleTrans);
			}else{
		NGUIUtility.SetLabelText(titleStr, titleTrans);
		}
		foreach (PromotionInfo model in data_)
		{
			// Only the first entry is taken, which keeps currentItem_ in step with currentIndex 0.
			if (currentItem_ == null) {
					currentItem_ = model;
			}
			Debug.Log("PromotionInfo: "+ model);
			// Every item gets BuyItem as its buy callback, and BuyItem acts on currentItem_, the
			// page on screen, whichever item's button was pressed.
			DiscountPromotionItem prefab = DiscountPromotionItem.Create(model, BuyItem);	//pass the outer function BuyItem to the item
			NGUIUtility.SetParent(prefab.gameObject, uiGuid.gameObject);
					}
		//initialize the dot indicator
		AddPoint();
		uiGuid.Reposition();
	}
	
	public override void NextFrame()
	{
		RequestDiscountInfo();
	}
	
	private void RequestDiscountInfo()
	{
		SocketNetCommand netCommand = new SocketNetCommand(this, (short)23003, RequestDiscountInfoSuccess );
		netCommand.UseSign();
		SocketManager.GetInstance().Send(netCommand);
	}
	
	private void RequestDiscountInfoSuccess(MiniJson.JsonValue jsonData)
	{
		MiniJson.JsonValue jv = jsonData.Get("promotionInfo");
		time_ = jv.Get("endTime").GetLong();
		MiniJson.JsonValue item = jv.Get("eventName");
		if (item.GetLength()>0) {
			//many languages' title
			for(int i = 0 ;i < item.GetLength();i++){
				// If several entries share the current language the last one wins; if none match,
				// titleStr stays empty.
				if(item.Get(i).Get("lang").GetString()==LanguageManager.GetInstance().GetLanguage())
					titleStr = item.Get(i).Get("value").GetString();			}
		}
		MiniJson.JsonValue itemresult = jv.Get("items");		if(!itemresult.IsNull()||itemresult!=null){

			for (int i = 0; i < itemresult.GetLength(); i++) {
				PromotionInfo info = new PromotionInfo();				info.Init(itemresult.Get(i));
				data_.Add(info);			}
		}
		// Goods are fetched only after the promotions are stored, because the goods reply is
		// matched against data_.
		RequestGoods();	}
	
	private void RequestGoods()
	{
		SocketNetCommand netCommand = new SocketNetCommand(this, (short)301, RequestGoodsSuccess );
		netCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		netCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		netCommand.UseSign();
		netCommand.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(netCommand);
	}
	
	private void RequestGoodsSuccess(MiniJson.JsonValue jsonData)
	{
		MiniJson.JsonValue jv = jsonData.Get("goods");		for (int i = 0; i < data_.Count; i++) {
			// Type 0 promotions are paid in game currency and need no store goods, so they are
			// skipped.
			if(data_[i].GetPromotionType()== 0){
				continue;
			}
			for (int k=0;k < jv.GetLength();k++){
				string iapId = jv.Get(k).Get("iapId").GetString();
				// Contains is a substring test on the cost price string, so any iapId found inside
				// it matches, and that good's price is stored as the original value.
				if(data_[i].GetCostPrice().Contains(iapId)){
					BJDebug.LogCG("RequestGoodsSuccess----originalLocalizedPrice " + jv.Get(k).Get("price").GetFloat().ToString()); data_[i].SetOriginalValue(jv.Get(k).Get("price").GetFloat());
				}
				// A good is attached only when both its type and its iapId match; a later match in
				// the list replaces an earlier one.
				if(jv.Get(k).Get("type").GetInt() == data_[i].GetGoodType() && data_[i].GetPromotionIap().Contains(iapId)){
					GoodsInfo model = new GoodsInfo();
				model.Init(jv.Get(k));
				data_[i].SetGood(model);
				}
			}
			
		}
		RefresshUI();
	}
	
	private void InitGoodInfo()
	{
		
	}
	
	public void BuyItem()
	{
		
		// Type 1 needs the attached good; without one the purchase returns without sending
		// anything.
		if (currentItem_.GetPromotionType() == 1) {
			if(currentItem_.GetGood() == null){
				return;
			}
			SocketNetCommand netCommand = new SocketNetCommand(this, (short)302, BuyItemSuccess, BuyItemFail );
			netCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
			netCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
			netCommand.AddField("loginId", SessionManager.GetInstance().GetLoginId());
			netCommand.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
			netCommand.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
			netCommand.AddField("goodId", currentItem_.GetGood().GetID());
			netCommand.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
			netCommand.AddField("roleName", PlayerInfo.GetInstance().GetUserName());
			SocketManager.GetInstance().Send(netCommand);
		}else {
			// Other types check the player's money locally first and show a short tip when it is
			// not enough.
			if(!PlayerInfo.GetInstance().IsMoneyEnough(currentItem_.GetPromotionMoney())){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}
			SocketNetCommand netCommand = new SocketNetCommand(this, (short)23004, BuyItemSuccess, BuyItemFail);
			netCommand.AddField("goodType", currentItem_.GetGoodType());
			SocketManager.GetInstance().Send(netCommand);
			}
	}
	
	private void BuyItemSuccess(MiniJson.JsonValue jsonData)
	{
		// For type 1 the reply carries an order number and a price, which go to the platform
		// payment call; for other types the reply is handed to GiftManager.
		if (currentItem_.GetPromotionType() == 1) {
			NetUtility.ProcessCurrency(jsonData, true);
			string orderid = jsonData.Get("orderNo").GetString();		//orderid from json
			float price = jsonData.Get("price").GetFloat();
			string aliurl = string.Empty;
			// On the QQ channel the payment URL is unescaped from the global config; on other
			// channels aliurl stays empty.
			if(GamePlatform.GetInstance().IsQQChanel()){
			aliurl = MiniJson.JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.AliPayUrlQQ);			}
			if(GamePlatform.GetInstance().IsGalroTraPlatform()){
			GamePlatform.GetInstance().AlipayPay(orderid,price,currentItem_.GetGood().GetMoney(),aliurl);
			}else{
				GamePlatform.GetInstance().Pay(orderid,currentItem_.GetGood().GetIapId());
			}
		}else{
			GiftManager.GetInstance().HandleBox(jsonData);
		}
		End();
	}
	
	private void BuyItemFail(MiniJson.JsonValue jsonData)
	{
		isLock_ = false;
		End();
	}
	public void OnClose(GameObject go)
	{
		// The close tip embeds the countdown text last written by Update, so it shows the time
		// left at the moment of closing.
		string tip = string.Format(LanguageManager.GetInstance().GetText("promotion_close_panel"), timeStr);
		if(SessionManager.GetInstance().IsPromotionNotify("discount_promotion"))
		 {
			// When promotion notices are enabled the close goes through a promotion confirm
			// dialog, otherwise through an info dialog; in both cases EndPanel is the callback
			// that ends the panel.
			UIPromotionConfirmController controller = UIPromotionConfirmController.Create("discount_promotion", EndPanel, null, tip);
		}else{
			UIConfirmController.CreateInfoPanel(EndPanel, tip);
		}
	}
	
	public void OnLeft()
	{
		// At the first page, or while a page tween is still running, the press does nothing.
		if (currentIndex <= 0 || isLock_) {
			return;
		}
		isLock_ = true;
		currentIndex--;
		currentItem_ = data_[currentIndex];
		MoveToNextItem();
	}
	public void OnRight()
	{
		if (currentIndex >= data_.Count - 1 || isLock_) {
			return;
		}
		isLock_ = true;
		currentIndex++;
		currentItem_ = data_[currentIndex];
		MoveToNextItem();
	}
	public void MoveToNextItem()
	{
		float x = ItemSize * currentIndex;
		// Only x moves, to ItemSize times the index, while y is kept; MoveFinish runs when the 0.5
		// second tween completes.
		HOTween.To(uiGuid.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(x, uiGuid.transform.localPosition.y, 0)).OnComplete(MoveFinish)).Play();		//scroll page effect between items 滚屏动画效果
	}
	
	private void MoveFinish()
	{
		SetPoint();
		isLock_ = false;
	}

	private void AddPoint()
	{
		for (int i = 0; i < data_.Count; i++) {
			GameObject newObj = (GameObject)(Instantiate(prePoint));
			// Dots are created once, and the dot at currentIndex gets the selected sprite;
			// SetPoint later swaps the sprites without rebuilding them.
			if (currentIndex == i) {
				NGUIUtility.SetSprite(SELECT_POINT,newObj.transform);
			} else {
				NGUIUtility.SetSprite(NORMAL_POINT,newObj.transform);
			}
			newObj.SetActive(true);
			NGUIUtility.SetParent(newObj, pointGrid.gameObject);
			pointList_.Add(newObj);
		}
		pointGrid.Reposition();
	}

	
	public void SetPoint()
	{
		for (int i = 0; i < pointList_.Count; i++) {
			if (currentIndex == i) {
				NGUIUtility.SetSprite(SELECT_POINT, pointList_[i].transform);
			} else {
				NGUIUtility.SetSprite(NORMAL_POINT, pointList_[i].transform);
			}
		}
	}
	
	
	private void EndPanel(GameObject go)
	{
		End();
	}
	
	public void Update()
	{
		// Only a known end time that is still in the future updates the label; once that time
		// passes, the label keeps its last value.
		if(time_ > 0 && time_ > GameManager.GetInstance().GetCurrentTime()){
				long time = time_ - GameManager.GetInstance().GetCurrentTime();
				if (time >= 0) {
					timespan = System.TimeSpan.FromSeconds(time);
					// Hours include whole days, so 1 day, 2 hours, 3 minutes and 4 seconds is
					// shown as 26:03:04.
					timeStr = string.Format(SHIELD_TIME_FORMAT, timespan.Days*24 + timespan.Hours, timespan.Minutes, timespan.Seconds);
					NGUIUtility.SetLabelText(string.Format(TIME_FORMATE, LanguageManager.GetInstance().GetText("dialog_remaining_time"), timeStr), timeTrans.transform);
				}else{
					End();
				}
		}
	}
}
