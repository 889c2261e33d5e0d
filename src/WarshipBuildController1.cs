/*
 * Drives the warship upgrade tab, where the player advances a ship one step at a time. It lists
 * ships with ids above 100 as tokens and keeps the selected ship in curShipInfo_ and its level
 * config in curLevelConfig_. Selecting a ship goes through RefreshImpl, which redraws the
 * right-hand bar and rebuilds the model from a copy held in tempShipInfo_. Fill, high fill and
 * level up all send one ON_SHIP_STEP request; RequestSuccess then advances the local step or level
 * and redraws the bar. isAnim_ gates touch input, and the button handlers read curLevelConfig_, so
 * CreateWarShip must have set it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class WarshipBuildController1 : WarShipBasicTab {

	private const string GUI_PATH = "GUI/WarShip/WarShipBuildController";

	public GameObject fillBtnObj;
	public GameObject highFillBtnObj;
	public GameObject levelUpBtnObj;
	public GameObject moneySprite;
	public GameObject readyToFillObj;
	public GameObject levelFullObj;
	public LanguageWarshipTextPair fillLabel;
	public LanguageWarshipTextPair stepLabel;
	public LanguageWarshipTextPair highFillLabel;
	public LanguageWarshipTextPair LevelFullLabel;

	public WarShipPropView shipAttr;
	public WarShipMatIconController[] knapsackItemObjs;

	/// <summary>
	/// One config per material slot, read by slot index in SetStepKnapsackItems; SetButtonNotify
	/// reloads it and Refresh empties it.
	/// </summary>
	List<WarShipLevelConfig> levelConfigs_ = new List<WarShipLevelConfig>();

	/// <summary>
	/// Copy of the ship used to build the model; set in RefreshShipWithWarShipInfo, read by
	/// OnDisappearLastShip, and cleared by OnPageAnimFinish and Refresh.
	/// </summary>
	WarShipInfo tempShipInfo_ = null;

	public static WarshipBuildController1 Create(
		GameObject parent
		)
	{
		// The prefab is loaded and parented under the given object, and Init then wires the three
		// buttons before the controller is returned.
		GameObject preBundle = Resources.Load(GUI_PATH) as GameObject;
		GameObject objCofingCon = NGUITools.AddChild(parent, preBundle);
		WarshipBuildController1 warshipController = objCofingCon.GetComponent<WarshipBuildController1>();
		warshipController.Init();

		return warshipController;
	}

	override protected IEnumerator PlayReplaceAction()
	{
		// The model is built while tempShipInfo_ is still set. OnPageAnimFinish clears it one
		// frame later, so running these two steps in the other order would hand BuildShip a null
		// ship.
		OnDisappearLastShip();

		yield return 1;

		OnPageAnimFinish();
	}

	void SetStepKnapsackItems()
	{
		// At max level there is no next step to pay for, so each slot gets a null requirement.
		// Below it, slot i reads levelConfigs_[i], so the list needs at least one entry per slot.
		if(curLevelConfig_.GetLevel() >= GlobalConfigManager.MaxWarshipLevel)
		{
			for(int i=0; i<knapsackItemObjs.Length; i++)
			{
				knapsackItemObjs[i].SetLevelConfig(i, null, curLevelConfig_);
			}
		}
		else
		{
			for(int i=0; i<knapsackItemObjs.Length; i++)
			{
				knapsackItemObjs[i].SetLevelConfig(i, levelConfigs_[i], curLevelConfig_);
			}
		}
	}

	public void Init()
	{
		UIEventListener.Get(fillBtnObj).onClick = OnFill;
		UIEventListener.Get(levelUpBtnObj).onClick = OnLevelUp;
		UIEventListener.Get(highFillBtnObj).onClick = OnHighFill;

		// Refreshes the four localized labels once at creation.
		fillLabel.Refresh();
		stepLabel.Refresh();
		highFillLabel.Refresh();
		LevelFullLabel.Refresh();
	}

	// ---------------------------
	//      父类的方法
	// --------------------------
	override public void Refresh()
	{
		// Drops all selection state; CreateWarShip sets it again.
		levelConfigs_.Clear();
		
		isAnim_ = false;
		tempShipInfo_ = null;
		curShipInfo_ = null;
		curLevelConfig_ = null;

		gameObject.SetActive(true);
	}

	override public void CreateWarShip(UIGrid uiGrid, GameObject preWarShipItem)
	{
		base.CreateWarShip(uiGrid, preWarShipItem);
		
		items_.Clear();
		
		Dictionary<int, WarShipInfo> dicWarShipInfos = WarShipManager.GetInstance().GetAllShipInfo();
		
		List<WarShipInfo> langList = new List<WarShipInfo>(dicWarShipInfos.Values);
		// The sort fixes the token order, and that order is the 1-based index that SetMoveNum
		// receives.
		langList.Sort(new WarShipManager.WarShipInfoComparer());

		bool isGetFirst = true;

		int index = 1;
		bool findEquipment = false;
		foreach (WarShipInfo warShipInfo in langList) {
			// Skipped ships get no token and do not advance index.
			if(warShipInfo.GetId() <= 100) { continue; }

			bool isUsed = WarShipManager.GetInstance().IsEquiped(warShipInfo);
			bool isBought = WarShipManager.GetInstance().IsBought(warShipInfo.GetId());
			
			// The first bought ship is the default selection. A later equipped ship overrides it,
			// and if several are equipped the last one wins.
			if(isGetFirst && isBought)
			{
				curShipInfo_ = warShipInfo;
				curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(warShipInfo);
				isGetFirst = false;
			}
			
			if(isUsed)
			{
				curShipInfo_ = warShipInfo;
				curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(warShipInfo);
				// Example: sorted ids 50, 101, 102 with 102 equipped; 50 is skipped and 101 takes
				// index 1, so SetMoveNum(2).
				WarShipManager.GetInstance().SetMoveNum(index);
				findEquipment = true;
			}
			
			index++;
			items_.Add(WarShipTokenItemController.Create(preWarShipItem, uiGrid.gameObject, OnSelectShip, warShipInfo.GetId(), isUsed, isBought));

		}

		if(findEquipment == false)
		{
			WarShipManager.GetInstance().SetMoveNum(1);
		}

		// Marks the token first, then fills the right bar and builds the model without animation.
		SelectShip(curShipInfo_.GetId());
		
		uiGrid.Reposition();
		
		RefreshImpl(curShipInfo_);
	}

	override public void Clear(){}

	void SetButtonNotify(WarShipLevelConfig levelConfig)
	{
		levelConfigs_ = WarShipManager.GetInstance().GetSameLevelConfigs(levelConfig);

		SetStepKnapsackItems();

		// Three button states apply below max level: fill when materials suffice, high fill
		// (currency) when they fall short, and level up once the step is full.
		if(curLevelConfig_.GetLevel() < GlobalConfigManager.MaxWarshipLevel)
		{
			levelFullObj.SetActive(false);
			readyToFillObj.SetActive(true);

			if(curLevelConfig_.GetStep() < GlobalConfigManager.MaxWarshipStep)
			{
				// Fragment materials are counted per type and data key, and other materials by
				// type alone; OnFill repeats the same test.
				if (FragmentManager.GetInstance().IsFragment ((KnapsackType)levelConfig.GetKnapsackType ())) {
					if (FragmentManager.GetInstance().GetNumByType ((KnapsackType)levelConfig.GetKnapsackType (),
					                                                levelConfig.GetKnapsackData ()) < levelConfig.GetKnapsackNum ()) {
						fillBtnObj.SetActive(false);
						highFillBtnObj.SetActive(true);
						levelUpBtnObj.SetActive(false);
					} else {
						fillBtnObj.SetActive(true);
						highFillBtnObj.SetActive(false);
						levelUpBtnObj.SetActive(false);
					}

				} else {
					//拿当前需要消耗的材料，和自身拥有的做对比
					if (KnapsackManager.GetInstance().GetItemNum ((KnapsackType)levelConfig.GetKnapsackType ()) < levelConfig.GetKnapsackNum ()) {
						fillBtnObj.SetActive(false);
						highFillBtnObj.SetActive(true);
						levelUpBtnObj.SetActive(false);
					} else {
						fillBtnObj.SetActive(true);
						highFillBtnObj.SetActive(false);
						levelUpBtnObj.SetActive(false);
					}
				}
			}
			else
			{
				//战船当前阶段已满，此处为提示阶级升级
				fillBtnObj.SetActive(false);
				highFillBtnObj.SetActive(false);
				levelUpBtnObj.SetActive(true);
			}
		}
		else
		{
			//战船已满级提示
			levelFullObj.SetActive(true);
			readyToFillObj.SetActive(false);
		}
	}

	override public void OnSelectShip(int shipId)
	{
		// Tapping an unbought token does nothing.
		if(!WarShipManager.GetInstance().IsBought(shipId))
		{
			//还没有此战船
			return;
		}

		if (!CheckTouchEnabled()) {return;}
		// Reselecting the current ship does nothing, which avoids rebuilding the same model.
		if(curShipInfo_!=null && curShipInfo_.GetId() == shipId) {return;}

		// 刷新界面
		SelectShip(shipId);
		
		// 根据CurShip刷新界面
		curShipInfo_ = WarShipManager.GetInstance().GetShipInfoById(shipId);
		curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);

		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);

		// The animated path swaps the model through the PlayReplaceAction coroutine.
		RefreshImpl(curShipInfo_, true);
	}

	// 刷新战舰模型和战船详细属性
	public void RefreshImpl(WarShipInfo warShipInfo, bool withAnim = false)
	{
		// The config comes from the manager for the given ship, not from curLevelConfig_.
		WarShipLevelConfig levelConfig = WarShipManager.GetInstance().GetShipLevelConfig(warShipInfo);
		
		RefreshRightBar(levelConfig);

		RefreshShipWithWarShipInfo(warShipInfo, withAnim);
	}

	public void RefreshRightBar(WarShipLevelConfig levelConfig)
	{
		if(levelConfig == null)
		{
			BJDebug.LogError("      levelConfig = null      ");
			return;
		}

		// Shows the equipped marker only when this ship is the one in use.
		NGUITools.SetActive(usedState, WarShipManager.GetInstance().IsEquiped(levelConfig.GetId()));
		
		SetButtonNotify(levelConfig);
		
		shipAttr.Refresh(levelConfig);
	}

	//刷新当前正在操作的船的模型显示
	public void RefreshShipWithWarShipInfo(WarShipInfo warShipInfo, bool withAnim = false)
	{
		// 克隆对象
		tempShipInfo_ = warShipInfo.Copy();

		// With animation, the build and the clearing of tempShipInfo_ are split across one frame.
		// Without it, the model is built at once and tempShipInfo_ stays set.
		if(withAnim)
		{
			StartCoroutine(PlayReplaceAction());
		}
		else
		{
			OnDisappearLastShip();
		}
	}
	
	override protected void OnPageAnimFinish()
	{
		isAnim_ = false;
		
		tempShipInfo_ = null;
	}

	override protected void OnDisappearLastShip()
	{
		// 让原来的船消失
		
		// 让现在的船等级（包括阶级）生成
		int currentSocietyLogoId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
		
		if(curShip!=null)
		{
			curShip.DestroyShip();
		}
		
		ShipBehaviour sb = null;
		// Builds the model at the copied ship's level, so the model shows the level in
		// tempShipInfo_ rather than the live one.
		sb = ShipFactory.GetInstance().BuildShip(tempShipInfo_, currentSocietyLogoId, tempShipInfo_.GetLevel(), 0);
		curShip.SetShipBehaviour(sb.gameObject);

	}

	/// <summary>
	/// 战舰材料补足方法
	/// 使用的是由普通道具以及战舰材料组成的战舰材料
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnFill(GameObject go)
	{
		// When materials are short, OnFill returns without a message; type 0 asks the server to
		// pay in materials.
		if(FragmentManager.GetInstance().IsFragment((KnapsackType)curLevelConfig_.GetKnapsackType()))
		{
			//拿当前需要消耗的材料，和自身拥有的做对比
			if (FragmentManager.GetInstance ().GetNumByType ((KnapsackType)curLevelConfig_.GetKnapsackType (),
			                                                 curLevelConfig_.GetKnapsackData ())
			    < curLevelConfig_.GetKnapsackNum ()) {
				return;
			}
		}
		else
		{
			//拿当前需要消耗的材料，和自身拥有的做对比
			if(KnapsackManager.GetInstance().GetItemNum((KnapsackType)curLevelConfig_.GetKnapsackType()) < curLevelConfig_.GetKnapsackNum())
			{
				return;
			}
		}
		
		RequestFillByType(0);
	}

	public void OnHighFill(GameObject go)
	{
		// The currency count goes through the session discount before being shown in the confirm
		// text.
		int costNum = SessionManager.GetInstance().GetDiscountResult(5, curLevelConfig_.GetCurrencyCount());
		string str = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.high_fill_cost.ToString()), costNum);
		ConfirmDlg result = ConfirmDlg.CreateHtmlConfirm(OnConfirmHighFill, null, str, true);
	}

	public void OnConfirmHighFill(GameObject go)
	{
		// The cost is worked out again at confirm time, and money is checked before sending type
		// 1.
		int costNum = SessionManager.GetInstance().GetDiscountResult(5, curLevelConfig_.GetCurrencyCount());
		if(PlayerInfo.GetInstance().GetMoney() < costNum)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}
		
		RequestFillByType(1);
	}

	public void RequestFillByType(int type)
	{
		SocketNetCommand cmd = new SocketNetCommand(
			this,
			NetProtocol.ON_SHIP_STEP,
			new CSharpCallbackFun(RequestSuccess),
			new CSharpCallbackFun(RequestFail));

		// shipId is the level config id of the selected ship.
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("shipId", curLevelConfig_.GetId());
		cmd.AddField("type", type);
		
		SocketManager.GetInstance().Send(cmd);
	}

	void RequestSuccess(JsonValue jsonData)
	{
		// 处理货币
		NetUtility.ProcessCurrency(jsonData, true);

		// 这个值保存我之前原等级的，貌似到下面做动画的时候，有几率会出错~怕
		WarShipLevelConfig lastLevelConfig = curLevelConfig_.Copy();

		// At the last step, success means a level-up: the level goes up, the step goes back to 0,
		// the model swap plays with animation, and the share screen opens. Otherwise only the step
		// and its config advance.
		if(curLevelConfig_.GetStep() == GlobalConfigManager.MaxWarshipStep)
		{
			// 升级提示界面
			curShipInfo_.IncLevel();
			curShipInfo_.SetStep(0);
			curLevelConfig_ = WarShipManager.GetInstance().GetNextLevelConfig(curLevelConfig_);
			RefreshShipWithWarShipInfo(curShipInfo_, true);

			ShipShareController.Create(curShipInfo_, true);
		}
		else
		{
			curShipInfo_.IncStep();
			curLevelConfig_ = WarShipManager.GetInstance().GetNextStepConfig(curLevelConfig_);
			RefreshShipWithWarShipInfo(curShipInfo_, false);
		}

		// lastLevelConfig was copied before curLevelConfig_ was replaced, so both the old and the
		// new config are passed here.
		shipAttr.AddCurrency(lastLevelConfig, curLevelConfig_, true);
		SetStepKnapsackItems();
		SetButtonNotify(curLevelConfig_);
	}

	void RequestFail(JsonValue jsonData)
	{
		// Only four known status codes show a tip; any other failure is silent.
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if(statusCode == NetStatusCode.NOT_FIND_WARSHIP)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_find_ship.ToString()));
		}
		else if(statusCode == NetStatusCode.NOT_ENOUGH_MATERIAL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_enough_material.ToString()));
		}
		else if(statusCode == NetStatusCode.HAS_HIGHEST_LEVEL_STEP)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_highest_level_step.ToString()));
		}
		else if (statusCode == NetStatusCode.NOT_ENOUGH_NOBILITY)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_nobility"));
		}
	}

	public void OnLevelUp(GameObject go)
	{
		// Level-up uses the same type 0 request as fill, and the task counter is bumped as soon as
		// the request is sent.
		if(PlayerInfo.GetInstance().GetNobilityLevel() >= curLevelConfig_.GetNeedNobility())
		{
			RequestFillByType(0);
			RecipeTaskManager.GetInstance().UpdateTaskAdd(17, 1);
		}
		else
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_nobility"));
		}
	}

	override protected bool CheckTouchEnabled()
	{
		return !isAnim_;
	}
}
