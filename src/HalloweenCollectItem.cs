/*
 * Shows one collectible requirement row: the item's name and icon, an "owned/required" count, and
 * either get and buy buttons or a collected marker. Create clones the prefab, parents it and calls
 * Init, which fills the labels and then runs isCollected to work out the row's state. isCollected
 * is also handed as the close callback to some panels that OnGet opens, so the row recounts when
 * the player comes back. Buying goes OnBuy (money check and confirmation), then RequestBuy (server
 * request), then OnBuySuccess, which recounts and fires the callback set by SetCallBack.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HalloweenCollectItem : MonoBehaviour
{
	private const string NUM_FORMAT = "{0}/{1}";
	private const string SOCIAL_PATH = "GUI/Friend/MySocialTabPanel";
	public Transform nameTrans;
	public Transform knapsackTrans;
	public Transform numTrans;
	public Transform getBtnTrans;
	public Transform buyBtnTrans;
	public GameObject getBtnObj;
	public GameObject buyBtnObj;
	public GameObject collectedObj;

	private KnapsackItem halloween_;
	private SystemDelegate.VoidDelegate finishCallback_;
	/// <summary>
	/// Starts true; isCollected sets it again on every run, so its initial value is not relied on.
	/// </summary>
	private bool isCollected_ = true;

	/// <summary>
	/// Returns the clone's component already initialised, so the prefab must carry a
	/// HalloweenCollectItem component.
	/// </summary>
	public static HalloweenCollectItem Create(GameObject preObj, GameObject parent, KnapsackItem item)
	{
		GameObject obj = Instantiate(preObj) as GameObject;
		obj.SetActive(true);
		NGUIUtility.SetParent(obj, parent);
		
		HalloweenCollectItem s = obj.GetComponent<HalloweenCollectItem>();
		
		s.Init(item);
		
		return s;
	}
	
	private void Init(KnapsackItem item)
	{
		halloween_ = item;

		NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(halloween_.GetItemType()), nameTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_btn_get.ToString()), getBtnTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_btn_buy.ToString()), buyBtnTrans);
		NGUIUtility.SetSprite(halloween_.GetID().ToString(), knapsackTrans);

		isCollected();
	}

	/// <summary>
	/// Reset to true first so that a later refresh, after the player gains items, can flip the row
	/// to collected. Example: owning 2 of a required 3 shows "2/3" with both buttons; owning 3
	/// shows "3/3" and only the collected marker.
	/// </summary>
	private void isCollected()
	{
		isCollected_ = true;

		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum(halloween_.GetItemType()), halloween_.GetNum()), numTrans);

		if(KnapsackManager.GetInstance().GetItemNum(halloween_.GetItemType()) < halloween_.GetNum())
		{
			isCollected_ = false;
		}

		getBtnObj.SetActive(!isCollected_);
		buyBtnObj.SetActive(!isCollected_);
		collectedObj.SetActive(isCollected_);
	}

	/// <summary>
	/// The stored callback is invoked only after a successful purchase, not after returning from an
	/// OnGet panel.
	/// </summary>
	public void SetCallBack(SystemDelegate.VoidDelegate finishCallback)
	{
		finishCallback_ = finishCallback;
	}

	/// <summary>
	/// Dispatches on item type. The family branch opens the story view with a delegate that sets
	/// the session page to HalloweenCollect and registers no close callback, so the count is not
	/// refreshed from that path. Any other type does nothing.
	/// </summary>
	public void OnGet()
	{
		switch (halloween_.GetItemType())
		{
		case KnapsackType.HalloweenFamily:
			HalloweenStoryController.Create(HalloweenManager.GetInstance().GetOpenPageDelegate(SessionManager.Page.HalloweenCollect));
			break;
		case KnapsackType.HalloweenFriendship:
			UITabsComponent componentFriend = UITabsComponent.Create(SOCIAL_PATH, 2);
			componentFriend.SetCloseCallback(isCollected);
			break;
		case KnapsackType.HalloweenLove:
			CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2004);
			string name = LanguageManager.GetInstance().GetText(config.functionLocalName_);
			
			// The level is checked before the build state, so a player who fails both checks sees
			// only the level tip.
			if (PlayerInfo.GetInstance().GetLevel() < config.level_)
			{
				WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), config.level_, name));
				
				return;
			}
			
			if (!CabinManager.GetInstance().IsOpenFunction(2004))
			{
				WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_not_build"), name));
				return;
			}
			
			UITabsComponent component = UITabsComponent.Create("GUI/Store/StoreTabPanel");
			component.SetCloseCallback(isCollected);
			break;
		default:
			break;
		}
	}

	public void OnBuy()
	{
		// Compared with the same cost that is shown in the confirmation text below.
		if (PlayerInfo.GetInstance().GetMoney() < GlobalConfigManager.GetHalloweenBuyCost(halloween_.GetItemType()))
		{
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(MoneyType.Diamond));

			return;
		}

		string text = string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_buy_tip.ToString()), 
		                                      GlobalConfigManager.GetHalloweenBuyCost(halloween_.GetItemType()), KnapsackManager.GetInstance().GetItemName(halloween_.GetItemType()));
		// RequestBuy is handed to the confirmation dialog, so the purchase request is sent from
		// there and not here.
		UIConfirmController.CreateWithText(RequestBuy, null, text);
	}

	public void RequestBuy(GameObject go)
	{
		// Sends the item's ID as "type" together with buyType 1. The reply is routed to
		// OnBuySuccess or OnBuyFail.
		SocketNetCommand command = new SocketNetCommand(this, (short)NetCommand.CommodityExchange, OnBuySuccess, OnBuyFail);
		command.AddField("type", halloween_.GetID());
		command.AddField("buyType", 1);
		SocketManager.GetInstance().Send(command);
	}

	public void OnBuySuccess(JsonValue json)
	{
		// The response is applied before the counts are read, so the label and isCollected see the
		// new numbers.
		NetUtility.ProcessCurrency(json, true);

		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum(halloween_.GetItemType()), halloween_.GetNum()), numTrans);

		isCollected();

		if (finishCallback_ != null)
		{
			finishCallback_();
		}
	}

	public void OnBuyFail(JsonValue json)
	{
		// Only HolidayIncorrectDate shows a tip; every other failure code is silent.
		int code = json.Get("sc").GetInt();

		if (code == (int)ErrorCode.HolidayIncorrectDate)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
		}
	}

	/// <summary>
	/// Shows the item description in a tip at the tapped object's position, with 12 passed as the
	/// length.
	/// </summary>
	public void OnGetDetail(GameObject target)
	{
		string content = KnapsackManager.GetInstance().GetItemDesc(halloween_.GetItemType());
		int length = 12;
		LightTipController.Create(content, length, target.transform.position);
	}
}
