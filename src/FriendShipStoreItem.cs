/*
 * Shows a single row of the friendship-point store: item name with quantity, currency icon, price
 * and buy state. It also sends the purchase request. FriendShipStore.RefreshData creates rows
 * through Create and passes RefreshUI as the list callback. After any buy reply the row calls that
 * callback so the parent redraws its points total and trade list. The pending buy command is kept
 * in loadCommand_ so End can flag it.
 */
using UnityEngine;

public class FriendShipStoreItem : ListItemController
{
	private const string GUI_PATH = "GUI/Store/StoreListItem";
	/// <summary>
	/// Name followed by a green quantity in NGUI color markup, e.g. an item with count 3 reads
	/// "name x3" with x3 colored.
	/// </summary>
	private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
	
	public Transform nameTrans;
	public Transform moneyTrans;
	public Transform priceTrans;
	public Transform friendshipPointTrans;
	public Transform buyLabelTrans;
	public GameObject buyButtonObj;
	public Transform boughtLabelTrans;
	public GameObject boughtButtonObj;
	
	public StoryRewardController iconController;
	public GameObject discountObj;
	public UILabel discountLabel;
	
	private StoreItem item_;
	
	private SocketNetCommand loadCommand_;
	
	private ListItemController.ListDelegate listCallback_;
	
	private bool isfriendstore_;
	private string fGpid_ = string.Empty;
	
	/// <summary>
	/// Clones the template under parent and switches the copy on, so it shows even when the
	/// template is inactive.
	/// </summary>
	public static FriendShipStoreItem Create(StoreItem item, ListItemController.ListDelegate callback , GameObject preObj, GameObject parent)
	{
		GameObject go = Instantiate(preObj) as GameObject;
		NGUIUtility.SetParent(go, parent.gameObject);
		NGUITools.SetActive(go, true);
		
		FriendShipStoreItem listItem = go.GetComponent<FriendShipStoreItem>();
		listItem.Init(item, callback);
		return listItem;
	}
	
	public void Init(StoreItem item, ListItemController.ListDelegate callback)
	{
		item_ = item;
		listCallback_ = callback;
	
		// Fragments take their name from the fragment config by item type and data; all other
		// items are named through KnapsackItemHelper.
		if(FragmentManager.GetInstance().IsFragment(item_.GetItem()))
		{
			NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item_.GetItem().GetItemType(), item_.GetItem().GetData())), item_.GetNum()), nameTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, KnapsackItemHelper.Create(item_.GetItem()).GetName(), item_.GetNum()), nameTrans);
		}
		
		NGUIUtility.SetSprite(item_.GetCurrencyIcon(), moneyTrans, true);
		
		// The price label is optional in the prefab.
		if(friendshipPointTrans != null)
		{
			NGUIUtility.SetLabelText(item_.GetFriendshipPoint().ToString(), friendshipPointTrans);
		}
		
		RefreshButton();
		
		iconController.Init(item_.GetItem());
	}
	
	/// <summary>
	/// Exactly one of the buy and bought buttons is active, chosen by IsBuy. Both labels get the
	/// same text for the buy state; a state other than the three listed keeps its previous text.
	/// </summary>
	void RefreshButton()
	{
		NGUITools.SetActive(buyButtonObj, !item_.IsBuy());
		NGUITools.SetActive(boughtButtonObj, item_.IsBuy());
		
		StoreItemBuyState state = item_.GetBuyState();
		if(state == StoreItemBuyState.bought)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_label_has_bought.ToString()), boughtLabelTrans);
		}
		else if(state == StoreItemBuyState.boughtByOthers)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_label_has_bought_by_other.ToString()), boughtLabelTrans);
		}
		else if(state == StoreItemBuyState.notBuy)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_button_buy.ToString()), boughtLabelTrans);
		}
		
		if(state == StoreItemBuyState.bought)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_label_has_bought.ToString()), buyLabelTrans);
		}
		else if(state == StoreItemBuyState.boughtByOthers)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_label_has_bought_by_other.ToString()), buyLabelTrans);
		}
		else if(state == StoreItemBuyState.notBuy)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_button_buy.ToString()), buyLabelTrans);
		}
	}
	
	public void OnBuy()
	{
		// The price is checked locally against the item's own currency before any request is sent.
		if(!MoneyTypeHelper.CheckEnough(item_.GetCurrencyType(), item_.GetFriendshipPoint()))
		{
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
			return ;
		}
		
		// Sends the entry id plus the item's id and data; the server's answer goes to BuySuccess
		// or BuyFail.
		loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_FRIENDSHIP_STORE_BUY, this.BuySuccess, this.BuyFail);
		loadCommand_.AddField("id", item_.GetID());
		loadCommand_.AddField("type", item_.GetItem().GetID());
		loadCommand_.AddField("data", item_.GetItem().GetData());
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	void BuySuccess( MiniJson.JsonValue jsonData)
	{
		// Currency changes are applied from the reply and the same JSON goes into StoreManager,
		// whose messages the parent's trade list reads when the callback below runs.
		RewardInfo status = NetUtility.ProcessCurrency(jsonData, true);
		StoreManager.GetInstance().Load(jsonData);
		// Marks the entry bought locally, so RefreshButton swaps to the bought button without
		// reloading the store.
		item_.Buy(false);
		RefreshButton();
		if(listCallback_ != null)
		{
			listCallback_(this);
		}
		
		RecipeTaskManager.GetInstance().UpdateTaskAdd(10, 1);
	}
	
	/// <summary>
	/// Known status codes show a tip and others show none; the list callback runs either way so the
	/// parent redraws its totals.
	/// </summary>
	void BuyFail( MiniJson.JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if(statusCode == NetStatusCode.STORE_REFRESH_BUY_FAIL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_store_refresh_buy_fail_notify.ToString()));
		}
		else if(statusCode == NetStatusCode.ALREADY_BUY)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_store_already_buy_notify.ToString()));
		}
		if(statusCode == NetStatusCode.FRIENDSHIP_POINT_NOT_ENOUGH)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageErrorMessageKey.dialog_friendship_point_not_enough.ToString()));
		}
		
		if(listCallback_ != null)
		{
			listCallback_(this);
		}
	}
	
	/// <summary>
	/// Hides the ribbon for bought items and for a discount of 100 or more. Below 100, Chinese text
	/// gets discount/10 (80 gives 8) and other languages get 100 - discount (80 gives 20).
	/// </summary>
	void RefreshDisCountObj()
	{
		if(item_.IsBuy())
		{
			discountObj.SetActive(false);
			return;
		}
		int discount = SessionManager.GetInstance().GetDiscount(1);
		string disIntro = LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_discount_ribbon_intro.ToString());
		if(discount < 100)
		{
			discountObj.SetActive(true);
			string text;
			if(LanguageManager.GetInstance().IsChinese())
			{
				text = string.Format(disIntro, ((float)discount / 10f).ToString());
			}
			else
			{
				text = string.Format(disIntro, (100 - discount).ToString());
			}
			
			discountLabel.text = text;
		}
		else
		{
			discountObj.SetActive(false);
		}
	}
	
	public StoreItem GetItem()
	{
		return item_;
	}
	
	/// <summary>
	/// Flags any pending buy command through SetDestroy before the base teardown.
	/// </summary>
	public override void End()
	{
		if(loadCommand_ != null)
		{
			loadCommand_.SetDestroy(true);
		}
		
		base.End();
	} 
}
