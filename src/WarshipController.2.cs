/*
 * Runs the warship browse and purchase tab: it lists every ship or suit as a token, shows the
 * selected one's price or equip state, and lets the player buy, equip, or step through warship
 * levels. CreateWarShip builds the tokens and picks the equipped token, or the first one if none
 * is equipped. RefreshGUI and RefreshShipBar then redraw the panel and the token bar. OnSelected
 * swaps the model through PlayReplaceAction, and OnPageAnimFinish redraws once isAnim_ is cleared.
 * moneyType, set by OnMoney, OnCoin or OnDesign during RefreshGUI, decides which currency OnBuy
 * checks and charges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class WarshipController : WarShipBasicTab
{
	/// <summary>
	/// Renders owned/needed pairs; for example, money 120 against a cost of 300 gives "120/300".
	/// </summary>
	private const string NUMBER_FORMAT = "{0}/{1}";
	private const string GUI_PATH = "GUI/WarShip/WarShipPanelController";

	/// <summary>
	/// The token last chosen by CreateWarShip or OnSelected.
	/// </summary>
	WarShipTokenItemController selectObj_ = null;
	
	public UITable checkButtonsTable;
	public GameObject preBuyPanel;
	
	public Color levelLimitRed;

	public GameObject useOrBuyButton;
	public UILabel useOrBuyLabel;

	public UITable uiTable;
	public GameObject coinObj;
	public UILabel coinNum;
	
	public GameObject moneyObj;
	public UILabel moneyNum;
	
	public GameObject designObj;
	public UILabel designNum;
	/// <summary>
	/// Chosen in RefreshGUI through OnCoin or OnDesign; OnMoney sets Diamond.
	/// </summary>
	MoneyType moneyType;

	public WarShipPropView propView;

	public GameObject moneyCheck;
	public GameObject designCheck;
	public GameObject coinCheck;

	public GameObject nextLevelBtn;
	public GameObject lastLevelBtn;
	
	public GameObject preShipDesign;


	// 原来在战船切换界面的组件
	//　战船的名字
	public UILabel shipName;
	//战船使用状态
	public UILabel shipUseState;
	
	public UILabel shipTokenState;
	
	//当前战船信息显示Text, 美术的需求，外加两个月种段
	public UILabel curWarShipText;
	
	public UILabel curWarShipDesc;

	// HashMap<skinId, warShipInfo>
	Dictionary<int, WarShipInfo> dicWarShipInfos_ = new Dictionary<int, WarShipInfo>();

	public void OnMoney()
	{
		moneyType = MoneyType.Diamond;
		NGUITools.SetActive(coinObj, false);
		NGUITools.SetActive(moneyCheck, true);
		NGUITools.SetActive(designCheck, false);
		
		// OnMoney and OnCoin label the button "buy", while OnDesign labels it "build".
		NGUIUtility.SafeSetLabelText(useOrBuyLabel, LanguageManager.GetInstance().GetText("bar_buy_name"));
		checkButtonsTable.Reposition();
	}

	public void OnCoin()
	{
		moneyType = MoneyType.Coin;
		NGUITools.SetActive(coinCheck, true);
		NGUITools.SetActive(moneyObj, false);
		NGUITools.SetActive(designObj, false);
		
		NGUIUtility.SafeSetLabelText(useOrBuyLabel, LanguageManager.GetInstance().GetText("bar_buy_name"));
		checkButtonsTable.Reposition();
	}

	public void OnDesign()
	{
		moneyType = MoneyType.Design;
		NGUITools.SetActive(coinObj, false);
		NGUITools.SetActive(designCheck, true);
		NGUITools.SetActive(moneyCheck, false);
		
		NGUIUtility.SafeSetLabelText(useOrBuyLabel, LanguageManager.GetInstance().GetText("dialog_button_build"));
		checkButtonsTable.Reposition();
	}

	public void OnBuy(GameObject go)
	{
		if (!CheckTouchEnabled()) {return;}

		RequireConfig config = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());

		// The level limit is checked before any currency, so a ship the player cannot reach yet
		// shows only the level tip.
		if(config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
			return;
		}
		
		int currency = 0;
		if (moneyType == MoneyType.Diamond)
		{
			// currency records the amount handed to SuitBuyPanel: the money cost for Diamond, and
			// the currency count for Design and Coin.
			currency = config.GetCostMoney();
			if(PlayerInfo.GetInstance().GetMoney() < config.GetCostMoney())
			{
				WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType));
				return;
			}
		}
		else if(moneyType == MoneyType.Design)
		{
			currency = config.GetCurrencyCount();
			// 货币不足
			if(FragmentManager.GetInstance().GetNumByType(KnapsackType.WarShipDesgin, curShipInfo_.GetId().ToString()) < config.GetCurrencyCount())
			{
				// {0}不足，无法购买该商品
				string sailorName = GlobalConfig.GetFragmentName(400, curShipInfo_.GetId().ToString());
				string sailorNameLanguage = LanguageManager.GetInstance().GetText(sailorName);
				
				WeakTipController.Create (string.Format(MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType), sailorNameLanguage));
				return;
			}
		}
		else if(moneyType == MoneyType.Coin)
		{
			currency = config.GetCurrencyCount();
			// 货币不足
			if(PlayerInfo.GetInstance().GetCoin() < config.GetCurrencyCount())
			{
				WeakTipController.Create (MoneyTypeHelper.GetMoneyTypeNoEnough(moneyType));
				return;
			}
		}
		
		// The purchase itself is run by SuitBuyPanel, and OnBuyFinish runs only on its success
		// callback.
		SuitBuyPanel.Create(preBuyPanel, 
		                    moneyType, 
		                    currency,
		                    new CSharpCallbackFun(OnBuyFinish), 
		                    curShipInfo_);
	}

	public void OnBuyFinish(JsonValue json)
	{
		// Marks the ship bought locally, then redraws the panel and unlocks the token.
		WarShipManager.GetInstance().BoughtWarship(curShipInfo_);

		RefreshGUI();
		RefreshShipBar();
	}
	
	public static WarshipController Create(
		GameObject parent
		)
	{
		GameObject preBundle = Resources.Load(GUI_PATH) as GameObject;
		GameObject objCofingCon = NGUITools.AddChild(parent, preBundle);

		WarshipController warshipController = objCofingCon.GetComponent<WarshipController>();
		warshipController.Init();
		
		return warshipController;
	}
	
	public void Init()
	{
		InitLocalLabel();
	}

	override public void Refresh()
	{
		// Clears the selection; CreateWarShip chooses a new one.
		curLevelConfig_ = null;
		curShipInfo_ = null;

		gameObject.SetActive(true);
	}
	
	override public void CreateWarShip(UIGrid uiGrid, GameObject preWarShipItem)
	{
		base.CreateWarShip(uiGrid, preWarShipItem);
		
		items_.Clear();
		
		// The field keeps this dictionary so that OnSelected can look up ships by token id later.
		dicWarShipInfos_ = WarShipManager.GetInstance().GetAllShipInfo();
		
		List<WarShipInfo> langList = new List<WarShipInfo>(dicWarShipInfos_.Values);
		langList.Sort(new WarShipManager.WarShipInfoComparer());

		int index = 1;
		bool findEquipment = false;
		foreach (WarShipInfo warShipInfo in langList) {
					
			bool isUsed = WarShipManager.GetInstance().IsEquiped(warShipInfo);

			if(isUsed)
			{
				WarShipManager.GetInstance().SetMoveNum(index);
				findEquipment = true;
			}

			index++;
			// Every token is created with the bought flag set; RefreshShipBar later locks the
			// tokens of ships that are not bought.
			items_.Add(WarShipTokenItemController.Create(preWarShipItem, uiGrid.gameObject, OnSelected, warShipInfo.GetId(), isUsed, true));
			
		}
		
		if(findEquipment == false)
		{
			WarShipManager.GetInstance().SetMoveNum(1);
		}
		
		uiGrid.Reposition();

		// Only the equipped token becomes the selection. If no ship is equipped, the first
		// token is selected instead.
		foreach (WarShipTokenItemController item in items_) {
			// items_[0] is evaluated only inside the loop, so it is reached only when at least one
			// token exists.
			if (item.IsUsed() || (!findEquipment && item == items_[0])) {
				selectObj_ = item;

				curShipInfo_ = dicWarShipInfos_[item.GetShipID()];

				// Only warships have a level config, and other suits are shown at level 0.
				if(curShipInfo_.IsWarShip())
				{
					curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
					RefreshShip(curLevelConfig_.GetLevel());
				}
				else
				{
					RefreshShip(0);
				}
			}
		}
		
		RefreshGUI();

		RefreshShipBar();
	}

	public void OnSelected(int shipId) 
	{
		if (!CheckTouchEnabled()) {return;}
		if(curShipInfo_!=null && curShipInfo_.GetId() == shipId) {return;}
		
		// Exactly one token, the one whose id matches, is refreshed as selected; all the others
		// are refreshed as unselected.
		foreach (WarShipTokenItemController item in items_) {
			if (item.GetShipID() == shipId) {
				selectObj_ = item;
				item.Refresh(true);
				
				// 刷新模型当前选中的船
				// 刷新属性细节
				curShipInfo_ = dicWarShipInfos_[item.GetShipID()];

				if(curShipInfo_.IsWarShip())
				{
					curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
				}
				else
				{
					// Suits that are not warships have no level config, and RefreshGUI then shows
					// the suit name and colour instead of the attribute view.
					curLevelConfig_ = null;
				}

			} else {
				item.Refresh(false);
			}
		}
		
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);

		StartCoroutine(PlayReplaceAction());
	}


	// 等待动作结束后，刷新战船界面
	override protected void OnPageAnimFinish()
	{
		// Clearing isAnim_ re-enables touch before the panel is redrawn.
		isAnim_ = false;

		RefreshGUI();
		RefreshShipBar();
	}
	
	// *****************************
	// 重写基类方法
	// ******************************
	// 让原来的船消失
	override protected void OnDisappearLastShip()
	{
		int currentSocietyLogoId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
		
		ShipBehaviour sb = null;
		// The new ship is built at level 0 before the old one is destroyed, and then attached.
		sb = ShipFactory.GetInstance().BuildShip(curShipInfo_, currentSocietyLogoId, 0, 0);
		curShip.DestroyShip();
		curShip.SetShipBehaviour(sb.gameObject);
	}

	// 通关战舰切换界面自己的引用
	// 刷新许多的标签
	public void InitLocalLabel()
	{
		NGUIUtility.SafeSetLabelText(curWarShipText, LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_info.ToString()));
	}
	
	// 整体把界面本身显示的内容刷新的方法
	public void RefreshGUI()
	{
		//@显示商品信息
		RequireConfig config = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
		bool isBought = curShipInfo_.IsBought();
		bool isWarShip = curShipInfo_.IsWarShip();
		bool isUsed = WarShipManager.GetInstance().IsEquiped(curShipInfo_);

		// 战船设计图纸
		if (curLevelConfig_ != null)
		{
			// The design placeholder is replaced by a reward icon at the same parent and local
			// position. The old object is destroyed and preShipDesign now points at the new one,
			// so the next call clones from it.
			KnapsackItem knapsackItem = KnapsackItem.Create(KnapsackType.WarShipDesgin, 0, curShipInfo_.GetId().ToString());
			preShipDesign.SetActive(false);
			Transform parentTrans = preShipDesign.transform.parent;
			Vector3 parentVector3 = preShipDesign.transform.localPosition;
			StoryRewardController storyRewardCon = StoryRewardController.CreateByPrefab(preShipDesign, knapsackItem, false);
			storyRewardCon.transform.parent = parentTrans;
			
			GameObject.DestroyImmediate(preShipDesign);
			preShipDesign = storyRewardCon.gameObject;
			storyRewardCon.gameObject.SetActive(true);
			storyRewardCon.transform.localScale = Vector3.one;
			storyRewardCon.transform.localPosition = parentVector3;
			storyRewardCon.gameObject.name = "ship";
			uiTable.Reposition();
		}

		NGUITools.SetActive(nextLevelBtn, isWarShip);
		NGUITools.SetActive(lastLevelBtn, isWarShip);

		// Three cases follow. An equipped ship hides the button and all prices, an owned ship
		// shows equip, and an unowned ship shows either the coin price or the money and blueprint
		// prices.
		if(isBought && isUsed)
		{
			NGUITools.SetActive(useOrBuyButton, false);
			NGUITools.SetActive(moneyObj, false);
			NGUITools.SetActive(designObj, false);
			NGUITools.SetActive(coinObj, false);
		}
		else if(isBought && !isUsed)
		{
			UIEventListener.Get(useOrBuyButton).onClick = null;
			UIEventListener.Get(useOrBuyButton).onClick = OnUseWarship;
			
			NGUIUtility.SafeSetLabelText(useOrBuyLabel, LanguageManager.GetInstance().GetText(
				"dialog_suit_button_equip"));
			NGUITools.SetActive(useOrBuyButton, true);
			NGUITools.SetActive(moneyObj, false);
			NGUITools.SetActive(designObj, false);
			NGUITools.SetActive(coinObj, false);

		}
		else if(!isBought)
		{
			// 货币
			bool isCoin = config.GetCurrencyType() == MoneyType.Coin;
			if(isCoin)
			{
				// 贝里币
				NGUITools.SetActive(coinObj, true);
				NGUITools.SetActive(designObj, false);
				NGUITools.SetActive(moneyObj, false);
				
				int coin = config.GetCurrencyCount();
				
				NGUIUtility.SafeSetLabelText(coinNum, CurrencyUtility.CutDownNum(coin).ToString());
				
				// 设置一下操作的类型
				OnCoin();
			}
			else
			{
				NGUITools.SetActive(moneyObj, true);
				NGUITools.SetActive(designObj, true);
				NGUITools.SetActive(coinObj, false);
				
				int currentMoney = PlayerInfo.GetInstance().GetMoney();
				string moneyNumStr = string.Format(NUMBER_FORMAT, currentMoney, config.GetCostMoney());
				
				int designCurNum = FragmentManager.GetInstance().GetNumByType(KnapsackType.WarShipDesgin, curShipInfo_.GetId().ToString());
				string designStr = string.Format(NUMBER_FORMAT, designCurNum, config.GetCurrencyCount());
				
				NGUIUtility.SafeSetLabelText(moneyNum, moneyNumStr);
				NGUIUtility.SafeSetLabelText(designNum, designStr);
				
				OnDesign();
			}

			NGUITools.SetActive(useOrBuyButton, true);
			UIEventListener.Get(useOrBuyButton).onClick = null;
			UIEventListener.Get(useOrBuyButton).onClick = OnBuy;
			
			uiTable.Reposition();
		}


		// 战船属性
		propView.gameObject.SetActive(isWarShip);
		string suitName = string.Empty;
		
		Color nameColor = Color.white;
		
		if(curLevelConfig_ != null)
		{
			propView.Refresh(curLevelConfig_);
		}
		else
		{
			// A suit with no level config takes its name colour from the quality colour at its
			// level index.
			nameColor = ColorsFactory.GetInstance().sailorQualityColors[curShipInfo_.GetLevel()];
			suitName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId()));
			NGUIUtility.SafeSetLabelText(shipName, LanguageManager.GetInstance().GetText(suitName));
			NGUIUtility.SetLabelColor(nameColor, shipName.transform);
		}

		//战船信息	
		// 改成由配置文件生成
		string shipInfo = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitDesc(curShipInfo_.GetId()));
		
		NGUIUtility.SafeSetLabelText(curWarShipDesc, shipInfo);
		
		// 使用状态
		string warShipUseState = isUsed ? LanguageWarshipKey.ship_is_using.ToString() : LanguageWarshipKey.ship_not_use.ToString();
		string warShipTokenState = isBought ? LanguageWarshipKey.dialog_cur_ship_had.ToString() : LanguageWarshipKey.dialog_cur_ship_not_had.ToString();
		string curWarShipUseState = isBought ? LanguageManager.GetInstance().GetText(warShipUseState) : 
			(String.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.warship_limit_level.ToString()), config.GetLimitLevel().ToString()));
		
		// The label is white when owned and green when not owned, and green again when owned and
		// equipped. Red overrides this when the ship is unowned and the player's level is below
		// the limit. Example: level 10 against a limit of 15 gives red, and the limit text shows
		// 15.
		NGUIUtility.SetLabelColor(isBought ? normalWhite : normalGreen, shipUseState.transform);
		if (isBought && isUsed) {
			NGUIUtility.SetLabelColor (normalGreen, shipUseState.transform);
		}
		
		bool isLimitLevel = PlayerInfo.GetInstance().GetLevel() >= config.GetLimitLevel();
		
		if(!isBought && !isLimitLevel)
		{
			NGUIUtility.SetLabelColor(levelLimitRed, shipUseState.transform);
		}
		
		NGUIUtility.SafeSetLabelText(shipUseState, curWarShipUseState);

		NGUIUtility.SafeSetLabelText(shipTokenState, LanguageManager.GetInstance().GetText(warShipTokenState));

		NGUITools.SetActive(usedState, isUsed);
	}
	
	public void OnUseWarship(GameObject go)
	{
		// 显示切换装备 向服务器发送切换装备
		if (!CheckTouchEnabled()) {return;}

		SocketNetCommand cmd = new SocketNetCommand(
			this,
			NetProtocol.ON_EQUIP_SUIT,
			OnUseSuccess);

		// Equips by ship id; OnUseSuccess updates the manager only after the server replies.
		cmd.AddField("suit", curShipInfo_.GetId());

		SocketManager.GetInstance().Send(cmd);
	}

	void OnUseSuccess(JsonValue json)
	{
		WarShipManager.GetInstance().EquipShip(curShipInfo_);

		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_has_equiped.ToString()));
		
		RefreshGUI();
		RefreshShipBar();
	}

	// 销毁创建出来的对象集合
	override public void Clear()
	{
		// Only the items_ list is emptied.
		items_.Clear();
	}

	// 通关的按钮被点击的事件监听
	public void OnNextLevel()
	{
		// Stepping through levels needs a warship, because curLevelConfig_ is null otherwise.
		if (!CheckWarShip() || !CheckTouchEnabled()) {return;}

		// From the max level, the next step wraps back to the first level config of the same ship.
		if(curLevelConfig_.GetLevel() == GlobalConfigManager.MaxWarshipLevel)
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(curLevelConfig_.GetId());
		}
		else
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetNextLevelConfig(curLevelConfig_);
		}

		RefreshShip(curLevelConfig_.GetLevel());
		RefreshGUI();
		RefreshShipBar();
	}
	
	// 通关的按钮被点击的时间监听
	public void OnLastLevel()
	{
		if (!CheckWarShip() || !CheckTouchEnabled()) {return;}

		// Steps back by one config without wrapping.
		curLevelConfig_ = WarShipManager.GetInstance().GetPreLevelConfig(curLevelConfig_);
		RefreshShip(curLevelConfig_.GetLevel());

		RefreshGUI();
		RefreshShipBar();
	}

	// 刷新船身的显示
	protected void RefreshShipBar()
	{
		foreach (WarShipTokenItemController item in items_) {
			// Each token's equipped highlight and lock icon are redrawn from the manager's current
			// state.
			item.RefreshGUI(true, WarShipManager.GetInstance().IsEquiped(item.GetShipID()));
			item.ShowLock(!WarShipManager.GetInstance().IsBought(item.GetShipID()));
		}
	}

	protected bool CheckWarShip()
	{
		return curShipInfo_.IsWarShip();
	}

	override protected bool CheckTouchEnabled() 
	{
		// Touch is blocked while isAnim_ is set.
		return !isAnim_;
	}
}
