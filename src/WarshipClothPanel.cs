/*
 * Tab panel where the player browses ship cloths, previews one on a central ship model, and buys,
 * equips or takes it off through server commands. Awake picks the starting cloth and hooks tab
 * events. The "NextFrame" event builds the preview and calls RefreshShip, which rebuilds the item
 * grid and rewires the action button for the cloth's state. Selecting another item runs a
 * shrink-swap-grow animation. The shared isAnim_ flag blocks new selections during that animation,
 * and PreSwitchTab and OnClose report it to the tab controller. moneyType, set by OnCoin, OnMoney
 * or OnDesign, decides which balance OnBuy checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

[RequireComponent(typeof(TabItemController))]

public class WarshipClothPanel : MonoBehaviour {

	private const string STRING_FORMAT = "{0}{1}";
	/// <summary>
	/// Renders "owned/required", such as "5/20".
	/// </summary>
	private const string NUM_FORMAT = "{0}/{1}";
	private static string COIN_STRING = "coin";
	private static string DIAMON_STRING = "diamond";

	public float startScale_;
	public EaseType scaleEaseType_;

	public GameObject preBuyPanel;
	public LanguageWarshipTextPair descIntroLabel;
	public UILabel descText;
	public UILabel useLabel;
	public UILabel nameTxt;
	public UIShipContainer centerShip;
	public LanguageWarshipTextPair equipLabel;
	public LanguageWarshipTextPair takeOffLabel;
	public GameObject buyOrUseBtn; 
	public GameObject costLabel;
	public GameObject rewardObj;
	public Transform designNumTrans;
	public Transform moneyNumTrans;
	public Transform coinNumTrans;
	public Transform useOrBuyLabel;
	public UILabel clothLabel;
	public Color isUseColor;
	public Color notUseColor;
	public UIGrid uiGrid;
	public GameObject equipedFlagObj;
	public GameObject moneyObj;
	public GameObject designObj;
	public GameObject coinObj;
	public GameObject activeObj;
	public Transform activeTrans;
	public Transform moneyTrans;


	public GameObject coinCheck;
	public GameObject moneyCheck;
	public GameObject designCheck;


	private TabItemController root_;
	/// <summary>
	/// Duration in seconds of each half of the replace animation and of the wait between the
	/// halves.
	/// </summary>
	private float playScaleSpeed_ = 0.2f;
	private List<ShipClothInfo> candidates_ = new List<ShipClothInfo>();
	private ShipClothInfo curCloth_;
	/// <summary>
	/// True from the start of the replace animation until OnChangeAnimFinish. While set, item
	/// selection is ignored and the panel tells the tab controller not to switch.
	/// </summary>
	private bool isAnim_ = false;
	private int badgeId_;
	private ShipClothItemController currentItem_;
	private MoneyType moneyType;
	private bool isSelectDesign_ = true;




	/// <summary>
	/// One-based grid position of the current cloth, recorded by RefreshItems and used by
	/// MoveToCurrentReward to scroll.
	/// </summary>
	int moveNum_ = 1;
	void Awake()
	{
		// Takes the equipped cloth when there is one and otherwise the first candidate, so the
		// candidate list must not be empty here.
		root_ = this.gameObject.GetComponent<TabItemController>();
		candidates_ = WarShipManager.GetInstance().GetShipClothList();

		if (WarShipManager.GetInstance().IsEquipCloth())
		{
			curCloth_ = WarShipManager.GetInstance().GetClothInfo();
			
		}
		else
		{
			curCloth_ = candidates_[0];
		}

		descIntroLabel.Refresh();

		// Listeners are keyed by this component's instance id.
		root_.AddEventListener("NextFrame", NextFrame, this.GetInstanceID().ToString());
		root_.AddEventListener("InActiveTab", InActive, this.GetInstanceID().ToString());
		root_.AddEventListener("preChangeTab", PreSwitchTab, this.GetInstanceID().ToString());
		root_.SetCloseFun(OnClose);

		centerShip.gameObject.SetActive(false);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_get_cloth_desc.ToString()),activeTrans);
	}

	/// <summary>
	/// Reads the society logo id used as the badge on every ship built here. It then replaces any
	/// previous preview ship with one wearing curCloth_, refreshes the panel, and scrolls the grid
	/// to the current item.
	/// </summary>
	void NextFrame(GameObject go)
	{
		badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
		
		clothLabel.text = LanguageManager.GetInstance().GetText("dialog_ship_tab_suit_name");
		centerShip.gameObject.SetActive(true);
		if (centerShip != null)
		{
			centerShip.DestroyShip();
		}

		ShipBehaviour ship = ShipFactory.GetInstance().BuildShipCloth(curCloth_.GetId(), badgeId_);
		centerShip.SetShipBehaviour(ship.gameObject);
		RefreshShip();

		MoveToCurrentReward();
	}

	/// <summary>
	/// Destroys and recreates one item per candidate, remembering the item and position matching
	/// curCloth_. It selects that item with isButtonDown false, so no animation or sound plays.
	/// </summary>
	public void RefreshItems()
	{
		DestroySailorItem();

		ShipClothItemController result = null;

		int i = 1;
		foreach(ShipClothInfo cloth in candidates_)
		{

			ShipClothItemController item = ShipClothItemController.Create((cloth as ShipClothInfo), OnSelectItem, uiGrid.gameObject);

			if (cloth == curCloth_)
			{
				result = item;
				moveNum_ = i;
			}
			i++;
		}

		uiGrid.Reposition();
		OnSelectItem(result, false);
	}


	/// <summary>
	/// Ignores a click on the item already selected, matched by cloth id, and any click during the
	/// animation. Otherwise it moves the highlight and, for a real button press, starts the replace
	/// animation and plays the drag sound.
	/// </summary>
	public void OnSelectItem(ShipClothItemController item, bool isButtonDown)
	{



		if ((currentItem_ != null && currentItem_.GetData().GetId() == item.GetData().GetId()) || isAnim_)
		{
			return;
		}
		

		if (currentItem_ != null)
		{
			currentItem_.SetSelect(false);
		}

		currentItem_ = item;
		currentItem_.SetSelect(true);


		
		if (isButtonDown) 
		{
			OnMyChangeShip();
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
		}
	}

	void InActive(GameObject go)
	{
	}

	void PreSwitchTab(GameObject go)
	{
		if (isAnim_)
		{
			root_.SetPermiteSwitch(false);
			return;
		}
		root_.SetPermiteSwitch(true);
	}

	/// <summary>
	/// Reports false while the replace animation runs and true otherwise.
	/// </summary>
	private bool OnClose()
	{
		BJDebug.Log("close it ");
		if (isAnim_)
		{
			return false;
		}
		return true;
	}
	 /// <summary>
	 /// Rebuilds the grid and texts, then lays out the cost area and button for the current cloth.
	 /// For an owned cloth the button equips it, or takes it off if it is already equipped. For an
	 /// unowned cloth, coin, active and design/diamond costs each get their own layout. The
	 /// button's onClick is assigned with =, so each refresh replaces the previous handler instead
	 /// of stacking handlers.
	 /// </summary>
	 void RefreshShip()
	{
		RefreshItems();

		
		descText.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothDesc(curCloth_.GetId()));
		nameTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothName(curCloth_.GetId()));
		equipedFlagObj.SetActive(false);

		RequireConfig typeconfig = WarShipManager.GetInstance().GetClothTypeConfig(curCloth_.GetId());

		if (curCloth_.IsBought()) 
		{
			NGUITools.SetActive(coinObj,false);
			NGUITools.SetActive(moneyObj,false);
			NGUITools.SetActive(designObj,false);
			NGUITools.SetActive(activeObj,false);

			useOrBuyLabel.gameObject.SetActive(false);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought"),costLabel.transform);

			if (WarShipManager.GetInstance().GetClothId() == curCloth_.GetId())
			{
				equipedFlagObj.SetActive(true);
				takeOffLabel.Refresh();

				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_is_using.ToString()), useLabel.transform);
				NGUIUtility.SetLabelColor(isUseColor, useLabel.transform);

				UIEventListener.Get(buyOrUseBtn).onClick = OnTakeOff;
			}
			else
			{
				equipLabel.Refresh();
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_not_use.ToString()), useLabel.transform);
				NGUIUtility.SetLabelColor(notUseColor, useLabel.transform);
				
				UIEventListener.Get(buyOrUseBtn).onClick = OnUse;
			}
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_conditions.ToString()), costLabel.transform);
			useOrBuyLabel.gameObject.SetActive(true);
			equipLabel.SetNull();
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_not_use.ToString()), useLabel.transform);
			NGUIUtility.SetLabelColor(notUseColor, useLabel.transform);

			bool isCoin = typeconfig.GetCurrencyType() == MoneyType.Coin;
			
			if(isCoin)
			{
				NGUITools.SetActive(coinObj,true);
				NGUITools.SetActive(moneyObj,false);
				NGUITools.SetActive(designObj,false);
				NGUITools.SetActive(activeObj,false);
				int coin = typeconfig.GetCurrencyCount();
				NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(coin).ToString(), coinNumTrans);
				OnCoin();
			}
			else if(typeconfig.GetCurrencyType() == MoneyType.Active)
			{
				NGUITools.SetActive(moneyObj,false);
				NGUITools.SetActive(designObj,false);
				NGUITools.SetActive(coinObj,false);
				NGUITools.SetActive(activeObj,true);
				NGUITools.SetActive(buyOrUseBtn,false);
			}
			else
			{
				NGUITools.SetActive(moneyObj,true);
				NGUITools.SetActive(designObj,true);
				NGUITools.SetActive(coinObj,false);
				NGUITools.SetActive(activeObj,false);
				
				int money = PlayerInfo.GetInstance().GetMoney();

				// Shows the player's diamonds against the config's money cost in owned/required
				// form.
				string human = string.Format(NUM_FORMAT, money, typeconfig.GetCostMoney());

				// Design fragments are counted by cloth id. The count feeds both the reward icon
				// and the "owned/required" label.
				int desgin = FragmentManager.GetInstance().GetNumByType(KnapsackType.ClothDesgin,(curCloth_ as ShipClothInfo).GetId().ToString());
				
				KnapsackItem item = KnapsackItem.Create(KnapsackType.ClothDesgin, desgin, (curCloth_ as ShipClothInfo).GetId().ToString());

				
				rewardObj.gameObject.GetComponent<StoryRewardController>().Init(item);	

				string dpnum = string.Format(NUM_FORMAT, desgin, typeconfig.GetCurrencyCount());
				
				NGUIUtility.SetLabelText(human,moneyNumTrans);
				NGUIUtility.SetLabelText(dpnum,designNumTrans);
				OnDesign();
			}

			UIEventListener.Get(buyOrUseBtn).onClick = OnBuy;
		}
	}

	/// <summary>
	/// The handlers below set moneyType for OnBuy to check, show the matching check mark, and set
	/// the button caption.
	/// </summary>
	public void OnMoney()
	{
		moneyType = MoneyType.Diamond;
		NGUITools.SetActive(coinObj,false);
		NGUITools.SetActive(moneyCheck,true);
		NGUITools.SetActive(designCheck,false);
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("bar_buy_name"), useOrBuyLabel);
	}
	
	public void OnCoin()
	{
		moneyType = MoneyType.Coin;
		NGUITools.SetActive(coinCheck,true);
		NGUITools.SetActive(moneyObj,false);
		NGUITools.SetActive(designObj,false);
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("bar_buy_name"), useOrBuyLabel);
	}

	public void OnDesign()
	{
		moneyType = MoneyType.Design;
		NGUITools.SetActive(coinObj,false);
		NGUITools.SetActive(designCheck,true);
		NGUITools.SetActive(moneyCheck,false);
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_button_build"), useOrBuyLabel);
	}

	private void OnTakeOff(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_TAKEOFF_CLOTH, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnTakeOffSuccess)));
		// Sends 0 as the cloth id for the take-off request.
		cmd.AddField("cloth", 0);
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnUse(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_EQUIP_CLOTH, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnUseSuccess)));
		cmd.AddField("cloth", curCloth_.GetId());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Checks the balance that matches moneyType against the cloth's cost, shows a shortage tip and
	/// stops if it is too low. Otherwise it opens the buy dialog with the price, and OnBuySuccess
	/// runs as the dialog's callback. For any other money type the price stays 0.
	/// </summary>
	private void OnBuy(GameObject go)
	{
		int price = 0;
		if(moneyType == MoneyType.Diamond)
		{
			price = curCloth_.GetCostMoney();
			if(PlayerInfo.GetInstance().GetMoney() < curCloth_.GetCostMoney())
			{
				WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType));
				return;
			}
		}
		else if(moneyType == MoneyType.Design)
		{
			price = curCloth_.GetCurrencyCount();
			if(FragmentManager.GetInstance().GetNumByType(KnapsackType.ClothDesgin, curCloth_.GetId().ToString()) < curCloth_.GetCurrencyCount())
			{
				// The design shortage tip is a format string that takes the fragment's localised
				// name.
				string idstr = GlobalConfig.GetFragmentName(300, curCloth_.GetId().ToString());
				string nameType = LanguageManager.GetInstance().GetText(idstr);

				WeakTipController.Create(string.Format(MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType), nameType));
				return;
			}
		}
		else if(moneyType == MoneyType.Coin)
		{
			price = curCloth_.GetCurrencyCount();
			if(PlayerInfo.GetInstance().GetCoin() < curCloth_.GetCurrencyCount())
			{
				WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType));
				return;
			}
		}


		ClothBuyPanel.Create(preBuyPanel, curCloth_,price, new CSharpCallbackFun(OnBuySuccess), moneyType);
	}

	/// <summary>
	/// Applies currency changes from the reply before marking the cloth bought and refreshing.
	/// </summary>
	private void OnBuildSuccess(MiniJson.JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		WarShipManager.GetInstance().BuyCloth(curCloth_);
		RefreshShip();	
		
	}

	private void OnBuySuccess(MiniJson.JsonValue json)
	{
		// Marks the cloth bought locally and refreshes the panel. When the deck sub-scene is open,
		// it also refreshes the deck ship so the new look shows there.
		WarShipManager.GetInstance().BuyCloth(curCloth_);
		RefreshShip();

		if (HTSceneManager.GetInstance().IsInDeckSubScene())
		{
			DeckManager.GetInstance().RefreshDeckShip();
		}
	}

	private void OnUseSuccess(MiniJson.JsonValue json)
	{
		WarShipManager.GetInstance().EquipCloth(curCloth_);
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_has_equiped.ToString()));
		RefreshShip();
	}

	private void OnTakeOffSuccess(MiniJson.JsonValue json)
	{
		WarShipManager.GetInstance().TakeOffCloth();
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.cloth_take_off_success_tip.ToString()));
		RefreshShip();
		if (HTSceneManager.GetInstance().IsInDeckSubScene())
		{
			DeckManager.GetInstance().RefreshDeckShip();
		}
	}

	private void OnChangeShip(ShipClothInfo newShipCloth)
	{
		curCloth_ = newShipCloth;
	}

	private void OnMyChangeShip()
	{
		if (isAnim_)
		{
			return;	
		}
		isAnim_ = true;
		// OnChangeCloth runs when the shrink tween ends, and OnChangeAnimFinish runs when the grow
		// tween ends.
		PlayReplaceAction(OnChangeCloth, OnChangeAnimFinish);
	}

	/// <summary>
	/// Makes the highlighted item's cloth current and swaps in a new ship model for it. The new
	/// model starts at zero scale so it is hidden until the grow tween.
	/// </summary>
	private void OnChangeCloth()
	{
		ShipClothInfo newShipCloth = currentItem_.GetData();
		OnChangeShip(newShipCloth);
		centerShip.DestroyShip();
		ShipBehaviour ship = ShipFactory.GetInstance().BuildShipCloth(newShipCloth.GetId(), badgeId_);
		centerShip.SetShipBehaviour(ship.gameObject);
		ship.transform.localScale = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Clears the animation lock and re-applies the current model before the full refresh rebuilds
	/// the grid.
	/// </summary>
	private void OnChangeAnimFinish()
	{
		isAnim_ = false;
		GameObject shipObj = centerShip.GetShipBehaviour();
		centerShip.SetShipBehaviour(shipObj);
		RefreshShip();
	}

	public void PlayReplaceAction(TweenDelegate.TweenCallback disapearFun, TweenDelegate.TweenCallback completeFun)
	{
		StartCoroutine(PlayReplaceActionImpl(disapearFun, completeFun));
	}

	/// <summary>
	/// Shrinks the model to startScale_ times its normal scale, then waits the same 0.2 seconds.
	/// After the wait it snaps the model to that reduced scale and eases it back to normal. The
	/// model is fetched again after the wait, so the second tween acts on whatever model is current
	/// then.
	/// </summary>
	private IEnumerator PlayReplaceActionImpl(TweenDelegate.TweenCallback disapearFun, TweenDelegate.TweenCallback completeFun)
	{
		Vector3 startScaleVec = centerShip.GetScale() * startScale_;
		HOTween.To(centerShip.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", startScaleVec).OnComplete(disapearFun)).Play();

		yield return new WaitForSeconds(playScaleSpeed_);

		centerShip.GetShipModel().localScale = startScaleVec;
		HOTween.To(centerShip.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", centerShip.GetScale()).OnComplete(completeFun).Ease(scaleEaseType_)).Play();
	}

	/// <summary>
	/// DestroyImmediate removes the child at once, so childCount drops each pass. A deferred
	/// Destroy would leave the child in place, and the loop would never end.
	/// </summary>
	private void DestroySailorItem()
	{
		while (uiGrid.transform.childCount > 0)
		{
			GameObject.DestroyImmediate(uiGrid.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Scrolls only when the current item is sixth or later. For example, position 8 with a cell
	/// width of 100 gives 100 × 3 − 50 = 250, and the grid tweens 250 units left over half a
	/// second.
	/// </summary>
	private void MoveToCurrentReward()
	{
		if (moveNum_ >= 6)
		{
			float x = uiGrid.cellWidth * (moveNum_ - 5) - 50;
			HOTween.To(uiGrid.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(uiGrid.transform.localPosition.x - x, 0, 0))).Play();
		}
	}
}
