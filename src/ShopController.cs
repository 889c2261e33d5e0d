/*
 * Runs the shop panel, with the goods list, VIP progress, VIP gift cards and purchase flow. Create
 * calls Init, which picks a top-VIP or default layout and a first-pay or VIP header. NextFrame
 * requests goods from the server, and the reply goes to ShopManager, which is passed this
 * controller. RefreshUI builds item cells from ShopManager's goods. Picking an item locks further
 * buying and either sends an order request or calls the platform SDK directly. isLock_ and
 * currentItem_ are shared between selection and the order callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SystemDelegate;
using MiniJson;

public class ShopController : UIRootComponent
{
	private const int MAX_SLOT = 4;

	private static string GUI_PATH = "GUI/Shop/ShopPanel";

	private static int MAX_VIP = 10;

	private static float TIME_MOVES = 0.5f;

	public GameObject centerObj;

	public UIRect scrollRect;

	public UIRect boxRect;

	public UIWidget targetWidget;

	public bool bIsBoxItems = true;

	public UITable itemsTable;

	public GameObject shopBoxItemObj;

	public GameObject vip15TipObj;

	public UILabel tipLb;

	public Transform titleTrans;

	public UIGrid uiGrid;

	public Transform totalMoneyLabelTrans;

	private ShopItemController currentItem_;

	/// <summary>
	/// Set when a purchase starts. Only BuyItemFail clears it, and a successful order ends the
	/// panel.
	/// </summary>
	private bool isLock_ = false;

	public GameObject payBtn_;

	public UILabel payLabel_;

	private TaskInfo task_;

	private int currentSloatIndex_ = 0;

	/// <summary>
	/// Parents for reward items used by AddRewardItem, which fills at most MAX_SLOT of them.
	/// </summary>
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];

	public Transform vipProgressLabelTrans;

	public UISlider vipProgress;

	public UILabel curVIPLevelLb;

    

	public static ShopController Create()
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		ShopController shopController = gameObject.GetComponent<ShopController>();
		shopController.Init();
		
		return shopController;
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_shop_title"), titleTrans);
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);

        curVIPLevelLb.text = "VIP" + PlayerInfo.GetInstance().GetVipLevel().ToString();

        payLabel_.text = LanguageManager.GetInstance().GetText("pay_directly_btn_name");
		specailLabel.text = LanguageManager.GetInstance().GetText("dialog_specail_label");
		// A player at the highest VIP level gets the top layout with no gift cards. Anyone else
		// gets the gift cards plus progress.
		if(PlayerInfo.GetInstance().GetVipLevel() == PlayerManager.GetInstance().GetMaxVipLevel())
		{

			SetTopVipPanel();

		}
		else
		{
			SetDefaultPanel();
		}

		// The first-pay header, with its double-money rate, replaces the VIP header only when the
		// session offers double money and the player's total pay is not above zero.
		if (SessionManager.GetInstance().IsShopDoubleMoney() && PlayerInfo.GetInstance().GetMoneyTotal() <= 0)
		{
			NGUITools.SetActive(vipObj.gameObject, false);
			NGUITools.SetActive(firstPayObj.gameObject, true);
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_first_pay_double_money_title"),
			                    SessionManager.GetInstance().GetRateOf1stPay()), firstPayTrans);
		}
		else
		{
			NGUITools.SetActive(vipObj.gameObject, true);
			NGUITools.SetActive(firstPayObj.gameObject, false);
		}
	}

	private void SetTopVipPanel()
	{
        // With the centre block hidden, the box or scroll rect takes the target widget's four
        // anchors. ResetAnchors applies them so the list fills the freed space.
        centerObj.SetActive(false);

		if(bIsBoxItems)
		{
			tipLb.text = LanguageManager.GetInstance().GetText("pay_vip15_tip");
			vip15TipObj.SetActive(true);
			boxRect.leftAnchor = targetWidget.leftAnchor;
			boxRect.rightAnchor = targetWidget.rightAnchor;
			boxRect.bottomAnchor = targetWidget.bottomAnchor;
			boxRect.topAnchor = targetWidget.topAnchor;
			boxRect.ResetAnchors();
		}
		else
		{
			scrollRect.leftAnchor = targetWidget.leftAnchor;
			scrollRect.rightAnchor = targetWidget.rightAnchor;
			scrollRect.bottomAnchor = targetWidget.bottomAnchor;
			scrollRect.topAnchor = targetWidget.topAnchor;
			scrollRect.ResetAnchors();
		}
		
		InitVipProgress();
	}

	private void SetDefaultPanel()
	{
		InitPayGift();
		InitVipProgress();
	}
	
	private bool IsShowPayBtn()
	{
		if (!SessionManager.GetInstance().IsOpenSocial())
		{
			return false;
		}
		if (GamePlatform.GetInstance().IsSytaLiaPlatform())
		{
			return false;
		}
		if (SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame)
			return false;

		return false;
	}

	public override void NextFrame()
	{
		RequestGoods();
	}
	
	private void RequestGoods()
	{
		// Command 301 is signed and carries the store id. The reply's "goods" field goes to
		// ShopManager together with this controller.
		SocketNetCommand command = new SocketNetCommand(this, (short)301, RequestGoodsSuccess);
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.UseSign();
		
		
		command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(command);
	}
	private void RequestGoodsSuccess(JsonValue jsonData)
	{
		ShopManager.GetInstance().SetGoods(jsonData.Get("goods"), this);
	}
	
	public void RefreshUI()
	{
		List<GoodsInfo> items = ShopManager.GetInstance().GetGoods();

        GameObject parent;
        GameObject objItem;
        // bIsBoxItems picks the container and the template: the table with the box cell, or the
        // grid with the plain cell.
        if (bIsBoxItems)
        {
            parent = itemsTable.gameObject;
            objItem = shopBoxItemObj;

        }
        else
        {
            parent = uigrid.gameObject;
            objItem = shopItemObj;
        }
        // The template is active only while cells are cloned from it.
        objItem.active = true;
        
        int i = 0;
		foreach(GoodsInfo goodsInfo in items)
		{
            // Goods with a type above 1000 are skipped. Shown cells are named "0shopItem",
            // "1shopItem" and so on, counting only those added.
            if (goodsInfo.GetType() > 1000)
            {
            }
            else
            {
                BJDebug.LogCG("money----:" + goodsInfo.GetMoney());
                ShopItemController item = ShopItemController.Create(goodsInfo, OnSelectItem, parent, objItem, bIsBoxItems);
                item.name = i + "shopItem"; 
                i++;
            }
		}
        objItem.active = false;

        if (bIsBoxItems)
        {
            // The table is asked to reposition on its own update, while the grid repositions at
            // once.
            itemsTable.repositionNow = true;
            
        }
        else
        {
            uigrid.Reposition();
        }
		StartCoroutine(DelayReset());
	}
	
	private IEnumerator DelayReset()
	{
		yield return 5;
		dragPanel.ResetPosition();
	}
	
	public void OnSelectItem(ShopItemController item)
	{
		if(isLock_)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shop_buy_limit_notify"));
			return ;
		}
		currentItem_ = item;
		// GameView platforms pay through the SDK directly. Others first ask the server for an
		// order with BuyItem.
		if(GamePlatform.GetInstance().IsGameViewPlatform())
		{
			DirectBuyItem(item.GetData());
		}
		else
		{
			BuyItem(item.GetData());
		}
	}
	
	public void BuyItem(GoodsInfo goods)
	{
		isLock_ = true;

        // Command 302 asks the server for an order with session, account, goods, store and role
        // fields. Success gets orderNo and price back.
        SocketNetCommand command = new SocketNetCommand((short)302, BuyItemSuccess, BuyItemFail);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);

        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("goodId", goods.GetID());
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        command.AddField("roleName", PlayerInfo.GetInstance().GetUserName());
		SocketManager.GetInstance().Send(command);
	}
	private void BuyItemSuccess(JsonValue jsonData)
	{
		string orderNo = jsonData.Get("orderNo").GetString();
		float price = jsonData.Get("price").GetFloat();
		string sURL = string.Empty;
		// sURL is filled only on the QQ channel, and only the Alipay path uses it.
		if (GamePlatform.GetInstance().IsQQChanel())
		{
			sURL = MiniJson.JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.AliPayUrlQQ);
		}
		// Uses currentItem_ from OnSelectItem, so the reply is tied to the last item picked.
		GoodsInfo data = currentItem_.GetData();
		if(GamePlatform.GetInstance().IsGalroTraPlatform())
		{
			GamePlatform.GetInstance().AlipayPay(orderNo, price, data.GetMoney(), sURL);
		}
		else if (GamePlatform.GetInstance().IsSytaLiaPlatform() && GamePlatform.GetInstance().IsSytaLiaNoneGoogleChanel())
		{
			GamePlatform.GetInstance().ThirdPay(orderNo, data.GetIapId());
		}
		else
		{
			GamePlatform.GetInstance().Pay(orderNo, data.GetIapId());
		}
		End();
	}
	private void BuyItemFail(JsonValue jsonData)
	{
		isLock_ = false;
	}
	
	private void DirectBuyItem(GoodsInfo goods)
	{
        isLock_ = true;
        // The goods id goes to the SDK as "goodId=<id>" in the extra field. The branch on channel
        // chooses GameViewPay or GameViewThirdPay with the same arguments.
        string extraparam = "goodId=" + goods.GetID();
        Debug.Log("DirectBuyItem extraparam " + extraparam);
        MobileSDKPlatformMsgHandler.GetInstance().PullBuyInfo();
        if (GamePlatform.GetInstance().IsGameViewChannel())
        {
            GamePlatform.GetInstance().GameViewPay(goods.GetIapId(), 
                SessionManager.GetInstance().GetLoginId(),
                SessionManager.GetInstance().GetLastAreaId().ToString(),
                PlayerInfo.GetInstance().GetUserId(),
                extraparam);  
        }
        else
        {
            GamePlatform.GetInstance().GameViewThirdPay(goods.GetIapId(),
                SessionManager.GetInstance().GetLoginId(),
                SessionManager.GetInstance().GetLastAreaId().ToString(),
                PlayerInfo.GetInstance().GetUserId(),
                extraparam);  
        }

        End();
	}
	
	public void OnVIP()
	{
		CloseCloseAnim();
		VIPController.Create();
		EndWithMask();
	}
	
	private void InitPayGift()
	{
		int maxLevel = PlayerManager.GetInstance().GetMaxVipLevel();
		int currentLevel = PlayerInfo.GetInstance().GetVipLevel();
        rewardItemObj.active = true;
		// Walks levels 0 to max and makes a card only for level 0 (when at level 0 with first pay
		// active) or for levels above the current one. At current 3 and max 10, levels 4 to 10 are
		// created, and level 4 gets true. At current 0 with first pay, level 0 gets true and
		// levels 1 to 10 get false.
		for (int i = 0; i <= maxLevel; i ++)
		{
			if (currentLevel == 0 && i == 0)
			{
				if (GlobalConfigManager.IsFirstPay)
				{
					VipGiftGridController controller = VipGiftGridController.Create(i, uiGrid.gameObject, true, rewardItemObj);
				}
			}
			else if (i > currentLevel)
			{
				if (i == PlayerInfo.GetInstance().GetVipLevel() + 1 && currentLevel != 0)
					{
						VipGiftGridController controller = VipGiftGridController.Create(i, uiGrid.gameObject, true, rewardItemObj);
					}
				else
					{
						VipGiftGridController controller = VipGiftGridController.Create(i, uiGrid.gameObject, false, rewardItemObj);
					}
			}
		}
        rewardItemObj.active = false;
		uiGrid.Reposition();
	}
	
	private void InitVipProgress()
	{
		int curScore = PlayerInfo.GetInstance().GetVipScore();
		int endScore = PlayerInfo.GetInstance().GetVipEndExp();
		// An end value of zero or less shows "score/Max" and a zero slider.
		if (PlayerInfo.GetInstance().GetVipEndExp() <= 0)
		{
			NGUIUtility.SetLabelText(curScore + "/Max", vipProgressLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(curScore + "/" + endScore, vipProgressLabelTrans);
		}

        int level = PlayerInfo.GetInstance().GetVipLevel() + 1;
        int doneScore = endScore - curScore;
		
		// The slider shows progress inside the current level's span. For start 100, end 300 and
		// score 150, it is (150-100)/(300-100) = 0.25.
		vipProgress.sliderValue = PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0 : (1.0f * 
			(PlayerInfo.GetInstance().GetVipScore() - 
				PlayerInfo.GetInstance().GetVipStartExp()) / (PlayerInfo.GetInstance().GetVipEndExp() - 
				PlayerInfo.GetInstance().GetVipStartExp()));
	}
	
	private void AddRewardItem(KnapsackItem k)
	{
		if (currentSloatIndex_ >= MAX_SLOT) return;
		StoryRewardController controller = StoryRewardController.Create(k);
		controller.SetSixTeen();
		NGUIUtility.SetParent(controller.gameObject, slotObjs[currentSloatIndex_]);
		currentSloatIndex_ ++;
	}
	
	public void OnClose()
	{
		End();
	}

	public UIScrollView panel;
	public int pageItemWidths;
	public UIMoveToItemAction moveAction;

	public UIGrid uigrid;
	public GameObject shopItemObj;
	
	public void OnLeft()
	{
		if (panel == null)
			return;
		
		if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
			return ;
		
		Vector3 pos = panel.Move;
		// The page index comes from the horizontal scroll offset. For width 200 and x -410, it is
		// round(2.05) = 2, so OnLeft moves to 1. It never goes below 0.
		int page = Mathf.RoundToInt(Mathf.Abs(pos.x) / pageItemWidths);
		
		page--;
		page = Mathf.Max(page, 0);
		
		moveAction.MoveToIndex(page);

	}
	
	public void OnRight()
	{
		if (panel == null)
			return;
		
		if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
			return ;
		
		Vector3 pos = panel.Move;
		int page = Mathf.RoundToInt(Mathf.Abs(pos.x) / pageItemWidths);
		
		page++;
		// The upper clamp matches the card count from InitPayGift. At VIP 0 with first pay, levels
		// 0 to max give a last index of max. Otherwise, max 10 and VIP 3 give cards 4 to 10, so
		// the last index is 10-3-1 = 6.
		if (PlayerInfo.GetInstance().GetVipLevel() == 0 && GlobalConfigManager.IsFirstPay)
		{
			page = (int)Mathf.Min(page, PlayerManager.GetInstance().GetMaxVipLevel());
		}
		else
		{
			page = (int)Mathf.Min(page, PlayerManager.GetInstance().GetMaxVipLevel() - PlayerInfo.GetInstance().GetVipLevel() - 1);
		}
		moveAction.MoveToIndex(page);

	}

	public GameObject rewardItemObj;
	public UILabel specailLabel;
	public GameObject vipObj;
	public GameObject firstPayObj;
	public Transform firstPayTrans;
}
