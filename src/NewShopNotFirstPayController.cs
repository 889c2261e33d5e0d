/*
 * Shop panel for players who have already paid. Create loads and instantiates the prefab, then
 * Init fills the money label, the VIP level sprite and the VIP progress bar. On the frame after
 * opening, NextFrame asks the server for the store's goods, and RefreshUI builds one item per good
 * held by ShopManager. Selecting an item stores it, locks further purchases and sends an order
 * request. On success the returned order number goes to the platform payment call and the panel
 * closes; a failure only releases the lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MiniJson;

public class NewShopNotFirstPayController : UIRootComponent
{
	private static string GUI_PATH = "GUI/Shop/NewShopNotFirstPayPanel";

	public UITable uiTable;
	public Transform totalMoneyLabelTrans;

	/// <summary>
	/// Item whose order is in flight. BuyItemSuccess reads its data, so it must be set before
	/// BuyItem is called.
	/// </summary>
	private NewShopItemController currentItem_;
	/// <summary>
	/// True from the moment an order request is sent until BuyItemFail clears it, so a second tap
	/// shows a limit tip instead of ordering again. Success closes the panel without clearing it.
	/// </summary>
	private bool isLock_ = false;
	public GameObject payBtn_;
	public UILabel payLabel_;
	public GameObject centerObj;
	public GameObject bottomObj;
	public Transform vipProgressLabelTrans;
	public UISlider vipProgress;
	public GameObject shopItemObj;
	public Transform curVipLevelTrans;
	private static int MAX_VIP = 10;
	public static NewShopNotFirstPayController Create()
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NewShopNotFirstPayController ctrl = go.GetComponent<NewShopNotFirstPayController>() as NewShopNotFirstPayController;
		ctrl.Init();
		return ctrl;
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);

		// Level 0 hides the badge. Any other level picks the sprite named by the level number, so
		// level 3 uses sprite "3".
		if (PlayerInfo.GetInstance().GetVipLevel() == 0) {
			NGUITools.SetActive(curVipLevelTrans.gameObject, false);
		} else {
			NGUITools.SetActive(curVipLevelTrans.gameObject, true);
			NGUIUtility.SetSprite(PlayerInfo.GetInstance().GetVipLevel().ToString(), curVipLevelTrans);
		}
		InitVipProgress();
		
	}

	/// <summary>
	/// Each branch, the last one included, returns false.
	/// </summary>
	private bool IsShowPayBtn()
	{
		if (!SessionManager.GetInstance().IsOpenSocial()) {
			return false;
		}
		if (GamePlatform.GetInstance().IsR2GamePlatform()) {
			return false;
		}
		if (SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame) {
			return false;
		}
		return false;
	}
	
	public override void NextFrame()
	{
		this.RequestGoods();
	}

	private void RequestGoods()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, 301, this.RequestGoodsSuccess);
		cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		cmd.UseSign();
		cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(cmd);
	}

	private void RequestGoodsSuccess(JsonValue jsonData)
	{

	}
	
	public void RefreshUI()
	{

		List<GoodsInfo> goodList = ShopManager.GetInstance().GetGoods();


		// The template is switched on only while items are created from it, and is switched off
		// again once every item exists.
		shopItemObj.active = true;
		foreach(GoodsInfo goods in goodList)
		{
			NewShopItemController.Create(goods, this.OnSelectItem, uiTable.gameObject, shopItemObj);
		}
		shopItemObj.active = false;
		uiTable.Reposition();

		StartCoroutine(DelayReset());
	}

	/// <summary>
	/// The yielded int is not a wait instruction, so the coroutine resumes on the next frame, after
	/// the table has been repositioned, and only then resets the drag panel.
	/// </summary>
	IEnumerator DelayReset()
	{
		yield return 5;

		dragPanel.ResetPosition();
	}
	
	public void OnSelectItem(NewShopItemController item)
	{
		// On the developer platform a selection does nothing, so no order is placed.
		if (GamePlatform.GetInstance().GetPlatformType() == PlatformType.Developer) {
			return;
		}
		if (isLock_) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shop_buy_limit_notify"));
			return ;
		}
		currentItem_ = item;

		this.BuyItem(item.GetData());
	}

	public void BuyItem(GoodsInfo goods)
	{
		isLock_ = true;
		
		// Command 302 carries the session, area, account, good, store and role name. Its success
		// or failure callback decides whether the lock set above is released.
		SocketNetCommand cmd = new SocketNetCommand(302, this.BuyItemSuccess, this.BuyItemFail);
		cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
		cmd.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
		cmd.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
		cmd.AddField("goodId", goods.GetID());
		cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		cmd.AddField("roleName", PlayerInfo.GetInstance().GetUserName());
		SocketManager.GetInstance().Send(cmd);
		
	}
	
	private void BuyItemSuccess(JsonValue jsonData)
	{
		// The server's order number ties the platform payment to this order. The IAP id comes from
		// the item saved in OnSelectItem.
		string orderNo = jsonData.Get("orderNo").GetString();
		float price = jsonData.Get("price").GetFloat();
		GoodsInfo goodInfo = currentItem_.GetData();
		GamePlatform.GetInstance().Pay(orderNo, goodInfo.GetIapId());


		this.End();
	}
	
	private void BuyItemFail(JsonValue jsonData)
	{
		isLock_ = false;
	}
	
	private void DirectBuyItem(GoodsInfo goods)
	{
		isLock_ = true;
		
		// For good id 7 the extra parameter is "goodId=7".
		string extraparam = "goodId=" + goods.GetID();
		Debug.Log("DirectBuyItem extraparam " + extraparam);

		GamePlatform.GetInstance().GameViewPay(goods.GetIapId(),
		                                       SessionManager.GetInstance().GetLoginId(),
		                                       SessionManager.GetInstance().GetLastAreaId().ToString(),
		                                       PlayerInfo.GetInstance().GetUserId(), extraparam);

		this.End();
	}

	public void OnVIP()
	{
		CloseCloseAnim();
		VIPController.Create();
		EndWithMask();
	}

	private void InitVipProgress()
	{
		int vipScore = PlayerInfo.GetInstance().GetVipScore();
		int vipEndScore = PlayerInfo.GetInstance().GetVipEndExp();

		if (PlayerInfo.GetInstance().GetVipEndExp() <= 0) {
			NGUIUtility.SetLabelText(vipScore + "/Max", vipProgressLabelTrans);
		} else {
			NGUIUtility.SetLabelText(vipScore + "/" + vipEndScore, vipProgressLabelTrans);
		}
		int curVipLevel = PlayerInfo.GetInstance().GetVipLevel() + 1;
		int allScore = vipEndScore - vipScore;
		// The fill is the share of the current level band already earned: score 150 with start 100
		// and end 300 gives (150-100)/(300-100) = 0.25. An end of 0 or less, shown as "/Max",
		// leaves the bar empty.
		vipProgress.sliderValue = PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0f : 1f * (PlayerInfo.GetInstance().GetVipScore() - PlayerInfo.GetInstance().GetVipStartExp() ) / (PlayerInfo.GetInstance().GetVipEndExp() - PlayerInfo.GetInstance().GetVipStartExp());

	}

	public void OnClose()
	{
		End();
	}
}
