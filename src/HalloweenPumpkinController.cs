/*
 * Pumpkin-making panel. Create loads the prefab from Resources, and Init localises labels and
 * calls InitUI. When the player owns the knife, InitUI builds one HalloweenPumpkinItem slot per
 * entry of eventStoryCostInfo, keyed by type in pumpinMap_. RefreshBtn and then InitBtn set widget
 * visibility from four facts: owning the knife, owning the tree item, having enough pumpkins, and
 * owning the reward ship. Making a pumpkin goes OnMakePumpkin, then OnMakeSuccess, then DoAnim,
 * AnimCallBack and AnimFinish; isAnim_ blocks the other buttons and closing until the sequence
 * ends. Update keeps a countdown to the event end.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using MiniJson;
using System;

public class HalloweenPumpkinController : UIRootComponent
{
	private const string GUI_PATH = "Actives/Halloween/HalloweenPumpkinPanel";
	
	public LanguageHalloweenTextPair getBtn;
	public LanguageHalloweenTextPair buyBtn;
	public LanguageHalloweenTextPair makeBtn;
	
	public LanguageHalloweenTextPair noknifeTitle;
	public LanguageHalloweenTextPair getknifeTitle;
	public LanguageHalloweenTextPair getknifeDesc;
	public LanguageHalloweenTextPair getknifeBtn;
	public LanguageHalloweenTextPair getRewardBtn;

	public Transform knapsackNumTrans;
	public Transform titleTrans;
	public Transform noKnifeTrans;
	public Transform knapsackName;
	public Transform timeTrans;
	public Transform gotPetTrans;
	public Transform treeBtnTrans;

	public GameObject noKnifeObj;
	public GameObject makeBtnObj;
	public GameObject getKedaoBtnObj;
	public GameObject getRewardBtnObj;
	public GameObject preItem;
	public GameObject itemParent;
	public GameObject preAnimItem;
	public GameObject gotPetObj;
	public GameObject pumpkinObj;
	public GameObject getBtnObj;
	public GameObject buyBtnObj;
	public GameObject treeBtnObj;

	public Vector3 daoV;
	public Vector3 pumpV;
	
	private List<HalloweenPumpkinItem> pumpins_ = new List<HalloweenPumpkinItem>();

	/// <summary>
	/// Slots keyed by item type. AnimCallBack and AnimFinish index it with rewardType_, so the made
	/// pumpkin's type must be one of the slots built in InitUI.
	/// </summary>
	private Dictionary<KnapsackType, HalloweenPumpkinItem> pumpinMap_ = new Dictionary<KnapsackType, HalloweenPumpkinItem>();

	private int pumpkinCount_ = 0;
	private int isMaxCount_ = 0;

	/// <summary>
	/// Only ever set to true, in InitUI.
	/// </summary>
	private bool hasKnife_ = false;
	
	/// <summary>
	/// True from DoAnim until AnimFinish; the button handlers and OnClose return early while it is
	/// set.
	/// </summary>
	private bool isAnim_ = false;
	/// <summary>
	/// Type of the first reward item from the latest make response; it chooses the slot to animate
	/// into.
	/// </summary>
	private KnapsackType rewardType_;

	private PetConfig petConfig_;

	private HalloweenPumpkinItem animPumpin_;
	private GameObject prePumpin_;

	private TimeSpan timespan_;

	public static HalloweenPumpkinController Create()
	{
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		HalloweenPumpkinController component = go.GetComponent<HalloweenPumpkinController>();
		component.Init();
		
		return component;
	}

	private void Init()
	{
		getBtn.Refresh();
		buyBtn.Refresh();
		makeBtn.Refresh();
		getknifeTitle.Refresh();
		getknifeDesc.Refresh();
		getknifeBtn.Refresh();
		getRewardBtn.Refresh();

		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_num.ToString()), KnapsackManager.GetInstance().GetItemNum(KnapsackType.HalloweenPumpkin)), knapsackNumTrans);
		NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(KnapsackType.HalloweenPumpkin), knapsackName);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_title2.ToString()), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_desc.ToString()), noKnifeTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.christmas_make_tree_btn.ToString()), treeBtnTrans);

		InitUI();
	}

	public void InitUI()
	{
		// Ownership is sampled here only; a knife gained later is picked up only if InitUI runs
		// again.
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.HalloweenKnife))
		{
			hasKnife_ = true;
		}

		petConfig_ = PetManager.GetInstance().GetHalloweenPetConfig();

		// Without the knife no slots are built and pumpinMap_ is left as it was.
		if(hasKnife_)
		{
			pumpinMap_.Clear();

			if(GlobalConfigManager.eventStoryCostInfo.Count>0)
			{
				List<KnapsackItem> items = GlobalConfigManager.eventStoryCostInfo;

				int index = 0;

				foreach(KnapsackItem item in items)
				{
					// index is the position in eventStoryCostInfo; the slot uses it to pick its
					// rotation from modelRots.
					HalloweenPumpkinItem go = HalloweenPumpkinItem.Create(preItem, itemParent, index, item.GetItemType());
					index ++;
					pumpinMap_[item.GetItemType()] = go;
				}
			}
		}

		RefreshBtn();
	}

	private void RefreshBtn()
	{
		// Visibility is decided in layers, and later steps override earlier ones: first these base
		// rules, then the knife block, then the tree check, then InitBtn for the reward ship.
		// Reordering these steps changes what the player sees.
		makeBtnObj.SetActive(hasKnife_ && !KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));

		noKnifeObj.SetActive(!hasKnife_);
		getKedaoBtnObj.SetActive(!hasKnife_);
		treeBtnObj.SetActive(IsEnougthPumpkin() && !KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));
		getRewardBtnObj.SetActive(KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));
		itemParent.SetActive(!KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree) && !WarShipManager.GetInstance().HasWarship(GlobalConfigManager.eventStoryRewardClothShipId));

		if(hasKnife_)
		{
			// With the knife, the make button shows only while pumpkins are insufficient and no
			// tree is owned. For example, once every cost item is met, making is hidden and the
			// tree button appears instead.
			makeBtnObj.SetActive(!IsEnougthPumpkin() && !KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));
			gotPetObj.SetActive(IsEnougthPumpkin() && KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_christmas_happy.ToString()), gotPetTrans);
		}

		// Owning the tree always hides the tree button and shows the pet view, whatever the
		// earlier rules chose.
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree))
		{
			treeBtnObj.SetActive(false);
			gotPetObj.SetActive(true);
		}

		InitBtn();
	}

	private void InitBtn()
	{
		// Owning the reward ship overrides everything: only gotPetObj stays visible, and its label
		// switches to title1.
		if(WarShipManager.GetInstance().HasWarship(GlobalConfigManager.eventStoryRewardClothShipId))
		{
			getRewardBtnObj.SetActive(false);
			itemParent.SetActive(false);
			makeBtnObj.SetActive(false);
			gotPetObj.SetActive(true);
			getBtnObj.SetActive(false);
			buyBtnObj.SetActive(false);
			noKnifeObj.SetActive(false);
			getKedaoBtnObj.SetActive(false);

			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_title1.ToString()), gotPetTrans);
		}
		else
		{
			// Without the ship, the get and buy buttons are always shown, including when the
			// player has no knife.
			getBtnObj.SetActive(true);
			buyBtnObj.SetActive(true);
		}
	}

	public void OnGetPumpkin()
	{
		if(isAnim_)
		{
			return;
		}

		HalloweenStoryController.Create(HalloweenManager.GetInstance().GetOpenPageDelegate(SessionManager.Page.HalloweenPumpkin));
	}

	public void OnBuyPumpkin()
	{
		if(isAnim_)
		{
			return;
		}
		
		// Uses a fixed cost constant rather than a per-type cost as in the collect row.
		if (PlayerInfo.GetInstance().GetMoney() < GlobalConfigManager.buyHalloweenCandyCost_900)
		{
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(MoneyType.Diamond));
			
			return;
		}
		
		string text = string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_buy_tip.ToString()), 
		                                      GlobalConfigManager.buyHalloweenCandyCost_900, KnapsackManager.GetInstance().GetItemName(KnapsackType.HalloweenPumpkin));
		UIConfirmController.CreateWithText(RequestBuy, null, text);
	}

	public void OnBtnClick()
	{
		if(isAnim_)
		{
			return;
		}

		DoAnim();
	}

	public void OnMakePumpkin()
	{
		if(isAnim_)
		{
			return;
		}

		if(!hasKnife_)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_noknife.ToString()));

			return;
		}

		// Local checks come before the request; the server may still reject it, which is handled
		// in OnMakeFail.
		if(!KnapsackManager.GetInstance().HasItem(KnapsackType.HalloweenPumpkin))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_nopumpkin.ToString()));

			return;
		}

		SocketNetCommand command = new SocketNetCommand(this, (short)NetCommand.HalloweenMaking, OnMakeSuccess, OnMakeFail);
		SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// Opens the collect panel and then closes this one; OnClose does nothing while an animation
	/// runs.
	/// </summary>
	public void OnGetKedao()
	{
		HalloweenCollectController.Create();
		OnClose();
	}

	public void OnGetReward()
	{
		SocketNetCommand command = new SocketNetCommand(this, (short)NetCommand.HalloweenGetReward, OnGetRewardSuccess, OnGetRewardFail);
		SocketManager.GetInstance().Send(command);
	}

	public void OnMakeTree()
	{
		SocketNetCommand command = new SocketNetCommand(this, (short)NetCommand.HalloweenMakeTree, OnMakeTreeSuccess, OnMakeTreeFail);
		SocketManager.GetInstance().Send(command);
	}

	public void RequestBuy(GameObject go)
	{
		SocketNetCommand command = new SocketNetCommand(this, (short)NetCommand.CommodityExchange, OnBuySuccess, OnBuyFail);
		// Buys commodity 900 with no buyType field, unlike the collect row's request.
		command.AddField("type", 900);
		SocketManager.GetInstance().Send(command);
	}

	public void OnBuySuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		
		// Only the count label is updated; button visibility is not recomputed after buying.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_num.ToString()), KnapsackManager.GetInstance().GetItemNum(KnapsackType.HalloweenPumpkin)), knapsackNumTrans);
	}

	public void OnBuyFail(JsonValue json)
	{
		int code = json.Get("sc").GetInt();
		
		if (code == (int)ErrorCode.HolidayIncorrectDate)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
		}
	}

	public void OnMakeSuccess(JsonValue json)
	{
		RewardInfo rewardInfo = NetUtility.ProcessCurrency(json);
		// Only the first reward item's type is kept; it picks the target slot for the animation.
		rewardType_ = rewardInfo.GetItems()[0].GetItemType();

		// The button shows the "making" text until AnimFinish restores the normal label.
		makeBtn.Replace(LanguageHalloween.halloween_btn_making.ToString());

		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_pumpkin_num.ToString()), KnapsackManager.GetInstance().GetItemNum(KnapsackType.HalloweenPumpkin)), knapsackNumTrans);

		DoAnim();
	}

	public void OnMakeFail(JsonValue json)
	{
		// Each code is checked on its own; codes not listed here show no tip.
		int code = json.Get("sc").GetInt();

		if(code == (int)ErrorCode.HalloweenNoKnife)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_noknife.ToString()));
		}

		if(code == (int)ErrorCode.HalloweenNoPumpkin)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_nopumpkin.ToString()));
		}

		if(code == (int)ErrorCode.HalloweenMax)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_enougth_pumpkin.ToString()));
		}
		
		if(code == (int)ErrorCode.HolidayIncorrectDate)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
		}
	}

	public void OnGetRewardSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json);

		RequireConfig config = WarShipManager.GetInstance().GetClothTypeConfig(GlobalConfigManager.eventStoryRewardClothShipId);
		// The cloth info is looked up only when the config exists.
		ShipClothInfo info = config != null ? WarShipManager.GetInstance().GetClothInfo(config.GetId()) : null;

		if(config != null)
		{
			// Buys and equips the reward cloth locally, then opens the share dialog for it.
			WarShipManager.GetInstance().BuyCloth(config.GetId());

			if(info != null)
			{
				WarShipManager.GetInstance().EquipCloth(info);
			}

			ShipShareController.Create(config);
		}

		// The deck ship is refreshed only when the deck sub-scene is active.
		if(HTSceneManager.GetInstance().IsInDeckSubScene())
		{
			DeckManager.GetInstance().RefreshDeckShip();
		}

		// RefreshBtn ends in InitBtn, which re-reads reward ship ownership to decide the final
		// layout.
		RefreshBtn();
	}

	public void OnGetRewardFail(JsonValue json)
	{
	}

	public void OnMakeTreeSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json);

		RefreshBtn();
	}

	public void OnMakeTreeFail(JsonValue json)
	{
		int code = json.Get("sc").GetInt();

		if(code == (int)ErrorCode.HalloweenNoEnoughPumpkin)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_christmas_make_tree.ToString()));
		}
	}

	/// <summary>
	/// A temporary pumpkin is created under itemParent at pumpV and plays its knife animation. Its
	/// finish callback is AnimCallBack, which flies it into its slot.
	/// </summary>
	private void DoAnim()
	{
		isAnim_ = true;

		animPumpin_ = HalloweenPumpkinItem.CreateAnim(preAnimItem, rewardType_);
		NGUIUtility.SetParent(animPumpin_.gameObject, itemParent);
		animPumpin_.SetPosition(pumpV);
		animPumpin_.gameObject.SetActive(true);
		animPumpin_.DoAnim(AnimCallBack);

	}

	public void AnimCallBack()
	{
		// Over one second, tweens the temporary pumpkin to the slot's grid position and rotation
		// (non-relative), with a scale of (1,1,0), and then calls AnimFinish.
		HOTween.To(animPumpin_.transform, 1, new TweenParms().Prop("localPosition", pumpinMap_[rewardType_].GetVector(rewardType_)).Prop("localScale", new Vector3(1, 1, 0))
		           .Prop("localRotation", (pumpinMap_[rewardType_].GetRotation()), false).OnComplete(AnimFinish)).Play();
	}

	void AnimFinish()
	{
		// Reveals the pumpkin in its slot with the new count, recomputes the buttons, restores the
		// make label, clears the guard and destroys the temporary object.
		pumpinMap_[rewardType_].SetPumpkin(true);

		RefreshBtn();

		makeBtn.Replace(LanguageHalloween.halloween_pumpkin_make.ToString());

		isAnim_ = false;
		Destroy(animPumpin_.gameObject);
	}

	/// <summary>
	/// True only if every cost item's owned count meets its required count; an empty cost list
	/// yields true.
	/// </summary>
	private bool IsEnougthPumpkin()
	{
		bool isEnough = true;

		foreach(KnapsackItem item in petConfig_.GetCostInfo().GetCostItems())
		{
			if(KnapsackManager.GetInstance().GetItemNum(item.GetItemType()) < item.GetNum())
			{
				isEnough = false;
			}
		}

		return isEnough;
	}

	/// <summary>
	/// Closing is ignored mid-animation, so the panel stays alive until AnimFinish has run.
	/// </summary>
	public void OnClose()
	{
		if(isAnim_)
		{
			return;
		}

		End();
	}

	void Update()
	{
		// The countdown label is updated only inside the event window.
		if(HalloweenManager.GetInstance().IsHalloweenInTime())
		{
			long old = PlayerInfo.GetInstance().GetHalloweenEndTime();
			long timeSpan = old - GameManager.GetInstance().GetCurrentTime();
			
			if (timeSpan >= 0L)
			{
				timespan_ = TimeSpan.FromSeconds(timeSpan);
				// Hours include whole days, so 1 day 2 h 3 m 4 s shows "26:03:04".
				string time = string.Format("{0:D2}:{1:D2}:{2:D2}", 
				                            timespan_.Days*24 + timespan_.Hours, 
				                            timespan_.Minutes,
				                            timespan_.Seconds);
				NGUIUtility.SetLabelText(string.Format("{0}: {1}", LanguageManager.GetInstance().GetText("dialog_remaining_time"), time), timeTrans);
			}
		}
	}
}
