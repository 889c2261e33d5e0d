/*
 * Drives a tab panel that shows one entry at a time from a candidate list of warships and suits.
 * From it the player can page left or right, cycle a warship's level preview, build a warship from
 * design fragments, or equip the shown entry. Paging and level changes update curShipInfo_ and
 * curLevelConfig_, then start PlayReplaceAction. That coroutine shrinks the model, swaps in a
 * freshly built one at zero scale and grows it back, and its final tween calls OnPageAnimFinish to
 * redraw the labels through RefreshShip and SurfaceLabelRefresh. While isAnim_ is set, the input
 * handlers return early and tab switching and closing are refused. Build and equip requests go
 * over the socket, and their success callbacks update WarShipManager before redrawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using MiniJson;
using UnityEngine;

/// <summary>
/// Awake reads TabItemController from this same object to register its tab events and close guard,
/// so that component must be present.
/// </summary>
[RequireComponent(typeof(TabItemController))]
public class WarShipController : MonoBehaviour
{
	#region warShip

	private UIShipArea shipArea_;

	public float playSpeed_;

	/// <summary>
	/// Multiplier on the container's scale that gives the shrunk size between the two replace
	/// tweens; for example, 0.5 halves each axis.
	/// </summary>
	public float startScale_;

	/// <summary>
	/// Duration in seconds of each scale tween, and also how long PlayReplaceAction waits between
	/// starting the shrink and starting the grow.
	/// </summary>
	public float playScaleSpeed_;

	private ShipTabsPanel shipTabsPanel_;

	// the pre buy object
	public GameObject preBuyPanel;

	/// <summary>
	/// Visible only while the current entry is not equipped, not bought and has a nonzero diamond
	/// cost; RefreshShip hides it in every other case.
	/// </summary>
	public GameObject moneyBuyObj;
	public BJLabel htmlMoneyBuyObject;

	public LanguageWarshipTextPair descIntroLabel;

	/// <summary>
	/// Exactly one of these two buttons is active: the enabled one when the current entry is not
	/// equipped, the disabled one when it is.
	/// </summary>
	public GameObject buyOrUseBtn;

	public GameObject buyOrUseDisableBtn;

	public UILabel curShipPointLabel;

	public UILabel hasOrNotLabel;

	public UILabel isUseLabel;

	public UILabel frameTitle;

	public SuitSide suitSide;

	// the define warShip side
	[Serializable]
	public class WarShipSide
	{
		/// <summary>
		/// Shown instead of suitSide.panel whenever the current entry is a warship.
		/// </summary>
		public UIPanel panel;

		public LanguageWarshipTextPair shipNameTxt;

		public GameObject selectedObj;

		public UILabel descTxt;

		public BJLabel buyHtml;

		public LanguageWarshipTextPair useLabel;

		public LanguageWarshipTextPair equipedLabel;

		public LanguageWarshipTextPair levelLimitLabel;

		public LanguageWarshipTextPair nextLevelBtnLabel;

		public GameObject nextLevelBtn;

		/// <summary>
		/// RefreshShip shows this or maxLevelSide, never both, depending on whether the previewed
		/// level is below MaxWarshipLevel.
		/// </summary>
		public GameObject stepSide;

		public GameObject maxLevelSide;

		public LanguageWarshipTextPair maxLevelLabel;

		public WarShipPropView propView;
	}

	/// <summary>
	/// Widgets for entries that are not warships (id 100 or below).
	/// </summary>
	[Serializable]
	public class SuitSide
	{
		public UIPanel panel;

		public UILabel shipNameTxt;

		public GameObject selectedObj;

		public UILabel descTxt;

		public UILabel propTxt;

		/// <summary>
		/// Shown, with a fixed text, for every suit except id 1.
		/// </summary>
		public UILabel tishiTxt;

		public LanguageWarshipTextPair useLabel;

		public LanguageWarshipTextPair equipedLabel;
	}

	/// <summary>
	/// Shown only for unbought warships priced in design fragments, where it reads owned versus
	/// required fragment count.
	/// </summary>
	public GameObject designLabel;

	public LanguageWarshipTextPair buyBtnLabel;

	#endregion
	public WarShipSide warShipSide;

	private TabItemController root_;

	/// <summary>
	/// Ordered list the panel pages through; neighbours are found with IndexOf and wrap at both
	/// ends, so entries are matched by reference and the first match wins.
	/// </summary>
	private List<WarShipInfo> candidates_;

	private WarShipInfo curShipInfo_;

	/// <summary>
	/// Level being previewed, which can differ from the ship's own level after OnNextLevel;
	/// OnDisappearLastShip builds the model at this level.
	/// </summary>
	private WarShipLevelConfig curLevelConfig_;

	/// <summary>
	/// True from the start of a replace animation until OnPageAnimFinish runs.
	/// </summary>
	private bool isAnim_ = false;

	private int badgeId_;

	private EaseType scaleEaseType_ = EaseType.Linear;

	/// <summary>
	/// NGUI colour markup for the selected dot: {0} takes the hex colour from
	/// NGUITools.EncodeColor, and [-] ends the colour so later dots stay plain.
	/// </summary>
	private string POINT_SELECT_FORMAT = "[{0}].[-]";

	public Color haveColor;

	public Color notHaveColor;

	public Color curShipSelectColor;

	public Color notHaveColor_frameinside;

	public Color designLabelDefaultColor;

	public UIShipContainer curShip_;

	private RequireConfigHelper requireConfigHelper_ = new RequireConfigHelper();

	public SuitShipRotate shipRotate;

	#region MonoBehaviour methods

	/// <summary>
	/// Listeners are keyed by this instance's id. The level widgets start with the step side shown
	/// and the max-level side hidden, and the model container and diamond row stay hidden until an
	/// entry is drawn.
	/// </summary>
	private void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("ActiveTab", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("InActiveTab", InActive, GetInstanceID().ToString());
		root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());

		root_.SetCloseFun(OnClose);

		warShipSide.nextLevelBtnLabel.Refresh();

		warShipSide.maxLevelLabel.Refresh();
		warShipSide.maxLevelSide.SetActive(false);
		warShipSide.stepSide.SetActive(true);
		descIntroLabel.Refresh();

		curShip_.gameObject.SetActive(false);
		moneyBuyObj.SetActive(false);

		EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);

		frameTitle.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_info.ToString());
	}

	/// <summary>
	/// Removes the listener added in Awake so the notification centre no longer calls into this
	/// component once it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
	}

	// currency values of the warship data have been changed
	private void RefreshData()
	{
	}

	private void NextFrame(GameObject go)
	{
	}

	private void InActive(GameObject go)
	{
	}

	/// <summary>
	/// Re-evaluated on every preChangeTab event: a switch is permitted only while no replace
	/// animation is running.
	/// </summary>
	private void PreSwitchTab(GameObject go)
	{
		if (isAnim_)
		{
			root_.SetPermiteSwitch(false);
		}
		else
		{
			root_.SetPermiteSwitch(true);
		}
	}

	/// <summary>
	/// Returning false refuses the close while an animation runs.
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
	/// Unlike OnRight, this bypasses OnChangeShip, so curLevelConfig_ keeps its previous value. It
	/// also builds the model at once at level 0, with no tween and no dot update.
	/// </summary>
	private void OnNext(GameObject go)
	{
		if (isAnim_)
		{
			return;
		}

		// change the current warship info 
		curShipInfo_ = GetNextShipInfo(curShipInfo_);
		ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_, 0, 0);
		curShip_.SetShipBehaviour(ship.gameObject);

		RefreshShip();
		SurfaceLabelRefresh();
	}

	/// <summary>
	/// With candidates [A,B,C] and C current, the index goes from (2+1)%3 = 0 to A. The dots mark
	/// index 0 and the replace animation starts.
	/// </summary>
	private void OnRight(GameObject go)
	{
		if (isAnim_)
		{
			return;
		}

		WarShipInfo preShipInfo = curShipInfo_;
		WarShipInfo shipInfo = GetNextShipInfo(curShipInfo_);
		OnChangeShip(shipInfo);
		WarShipInfo nextShipInfo = GetNextShipInfo(preShipInfo);

		// The next entry after the old ship is the one just selected. A matching id means paging
		// landed on the same ship, as with a one-entry list, so there is nothing to animate.
		if(preShipInfo.GetId() == nextShipInfo.GetId())
		{
			return;
		}

		int curIndex = candidates_.IndexOf(curShipInfo_);

		SetCurShipPoint(curIndex, candidates_.Count);

		// Set before starting the coroutine so that a second click arriving first returns early.
		isAnim_ = true;
		StartCoroutine(PlayReplaceAction());
	}

	/// <summary>
	/// The shrink tween's completion calls OnDisappearLastShip, which swaps in the new model. After
	/// waiting the same duration, the model is set to the shrunk size so the grow tween starts from
	/// it. The grow then runs to the container's full scale with scaleEaseType_, and its completion
	/// calls OnPageAnimFinish.
	/// </summary>
	private IEnumerator PlayReplaceAction()
	{
		Vector3 startScaleVec = curShip_.GetScale();
		startScaleVec *= startScale_;

		// play anim of scale down
		HOTween.To(curShip_.GetShipModel(), playScaleSpeed_, new TweenParms()
			.Prop("localScale", startScaleVec)
			.OnComplete(OnDisappearLastShip))
			.Play();

		yield return new WaitForSeconds(playScaleSpeed_);

		curShip_.GetShipModel().localScale = startScaleVec;

		// play anim of scale up
		HOTween.To(curShip_.GetShipModel(), playScaleSpeed_, new TweenParms()
			.Prop("localScale", curShip_.GetScale())
			.OnComplete(OnPageAnimFinish)
			.Ease(scaleEaseType_) )
			.Play();
	}

	/// <summary>
	/// The old model is destroyed before the new one is attached. The new one starts at zero scale
	/// so it stays invisible until the grow tween.
	/// </summary>
	private void OnDisappearLastShip()
	{
		ShipBehaviour shipObj =  ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_, curLevelConfig_.GetLevel(), 0);
		curShip_.DestroyShip();
		curShip_.SetShipBehaviour(shipObj.gameObject);
		shipObj.transform.localScale = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Mirrors OnRight in the other direction: with [A,B,C] and A current, the index -1 wraps to 3
	/// + (-1) = 2, which is C.
	/// </summary>
	private void OnLeft(GameObject go)
	{
		if (isAnim_)
		{
			return;
		}

		WarShipInfo preShipInfo = curShipInfo_;
		WarShipInfo shipInfo = GetPreShipInfo(curShipInfo_);
		OnChangeShip(shipInfo);
		WarShipInfo nextShipInfo = GetPreShipInfo(preShipInfo);

		if(preShipInfo.GetId() == nextShipInfo.GetId())
			return;

		int curIndex = candidates_.IndexOf(curShipInfo_);


		SetCurShipPoint(curIndex, candidates_.Count);

		isAnim_ = true;
		StartCoroutine(PlayReplaceAction());
	}

	private void OnPre(GameObject go)
	{
	}

	/// <summary>
	/// The level config is refreshed only for warships; after paging to a suit, curLevelConfig_
	/// still holds the last warship's config.
	/// </summary>
	private void OnChangeShip(WarShipInfo newShipInfo)
	{
		curShipInfo_ = newShipInfo;
		if (curShipInfo_.IsWarShip())
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
		}
	}

	/// <summary>
	/// Cycles the previewed level and wraps from MaxWarshipLevel back to the first level config for
	/// the same id. If the chosen level is the equipped one, the preview takes the config
	/// WarShipManager reports for the ship instead.
	/// </summary>
	private void OnNextLevel(GameObject go)
	{
		if (isAnim_)
		{
			return;
		}

		if (curLevelConfig_.GetLevel() == GlobalConfigManager.MaxWarshipLevel)
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(curLevelConfig_.GetId());
		}
		else
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetNextLevelConfig(curLevelConfig_);
		}
		
		BJDebug.Log("level is " + curLevelConfig_.GetLevel());
		bool isEquiped = WarShipManager.GetInstance().IsEquiped(curLevelConfig_);
		if (isEquiped)
		{
			curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
		}

		StartCoroutine(PlayReplaceAction());
		isAnim_ = true;
	}

	/// <summary>
	/// Clears the animation flag first so the redraw and any later input see the panel as idle,
	/// then hides the prop view's progress object.
	/// </summary>
	private void OnPageAnimFinish()
	{
		isAnim_ = false;

		RefreshShip();
		SurfaceLabelRefresh();

		warShipSide.propView.process.gameObject.SetActive(false);
	}

	/// <summary>
	/// Index 0 is the previous entry, 1 the current and 2 the next; with a single candidate, all
	/// three read the same entry.
	/// </summary>
	private bool[] GetThreeShipLock()
	{
		var haveArray = new bool[3];
		WarShipInfo preShipInfo = GetPreShipInfo(curShipInfo_);
		haveArray[0] = preShipInfo.IsBought();
		haveArray[1] = curShipInfo_.IsBought();
		WarShipInfo nextShipInfo = GetNextShipInfo(curShipInfo_);
		haveArray[2] = nextShipInfo.IsBought();

		return haveArray;
	}

	private void RefreshShip()
	{
		// The outline effect is set only here; SurfaceLabelRefresh changes text and colour but
		// leaves the effect as it is.
		if (WarShipManager.GetInstance().IsEquiped(curShipInfo_))
		{
			isUseLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_is_using.ToString());
			isUseLabel.effectStyle = UILabel.Effect.Outline;

			NGUIUtility.SetLabelColor(haveColor, isUseLabel.transform);
		}
		else
		{
			isUseLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_not_use.ToString());

			NGUIUtility.SetLabelColor(notHaveColor_frameinside, isUseLabel.transform);
			isUseLabel.effectStyle = UILabel.Effect.None;
		}

		if(curShipInfo_.IsWarShip())
		{
			suitSide.panel.gameObject.SetActive(false);
			warShipSide.panel.gameObject.SetActive(true);
			hasOrNotLabel.gameObject.SetActive(true);


			// The selection marker follows the previewed level config, while the buttons and
			// diamond row follow whether the ship as a whole is equipped.
			warShipSide.selectedObj.SetActive(WarShipManager.GetInstance().IsEquiped(curLevelConfig_));
			buyOrUseBtn.SetActive( !WarShipManager.GetInstance().IsEquiped(curShipInfo_));
			buyOrUseDisableBtn.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));
			moneyBuyObj.SetActive(!WarShipManager.GetInstance().IsEquiped(curShipInfo_));

			RequireConfig requireConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());

			// Read right after SetActive, so this means "not equipped". The row is then hidden
			// again for a zero cost or an already bought entry.
			if(moneyBuyObj.active)
			{
				if (requireConfig.GetCostMoney() != 0)
				{
					string moneyBuyStr = string.Empty;
					moneyBuyStr = LanguageManager.GetInstance().GetText("dialog_suit_buy_of_momey");
					string currencyIconState =
						MoneyTypeHelper.GetCurrencyIconState(MoneyType.Diamond);
					moneyBuyStr = string.Format(moneyBuyStr,
					                            requireConfig.GetCostMoney().ToString(), currencyIconState);
					htmlMoneyBuyObject.text = moneyBuyStr;
					htmlMoneyBuyObject.isRefresh = true;
				}
				else
				{
					moneyBuyObj.SetActive(false);
				}
			}

			if(curShipInfo_.IsBought())
			{
				moneyBuyObj.SetActive(false);
			}

			warShipSide.descTxt.text =
				LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitDesc(curShipInfo_.GetId()));

			// The level limit is shown only when the player is below it. For example, a limit of
			// 10 with the player at 8 shows 10 in notHaveColor, while a player at 10 clears the
			// label.
			if (curShipInfo_.IsBought() == false)
			{
				// need to bought , use the limit level to show level
				RequireConfig levelConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
				if(levelConfig.GetLimitLevel() <= PlayerInfo.GetInstance().GetLevel())
				{
					warShipSide.levelLimitLabel.SetNull();
				}
				else
				{
					warShipSide.levelLimitLabel.Refresh(levelConfig.GetLimitLevel().ToString());
					NGUIUtility.SetLabelColor(notHaveColor, warShipSide.levelLimitLabel.label.transform);
				}


				warShipSide.nextLevelBtn.SetActive(true);
				UIEventListener.Get(warShipSide.nextLevelBtn).onClick = OnNextLevel;
				warShipSide.useLabel.SetNull();

				if (levelConfig.GetCurrencyType() != MoneyType.Design)
				{
					designLabel.SetActive(false);
					buyBtnLabel.SetNull();
					if (curShipInfo_.IsBought())
					{
						hasOrNotLabel.text =
							LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_had.ToString());
					}
					else
					{
						hasOrNotLabel.text =
							LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_not_had.ToString());
					}

					string warshipBuyHtml =
						LanguageManager.GetInstance().GetText(LanguageWarshipKey.warship_buy_html.ToString());
					warshipBuyHtml = string.Format(warshipBuyHtml, CurrencyUtility.CutDownNum(levelConfig.GetCurrencyCount()),
						MoneyTypeHelper.GetCurrencyIconState(levelConfig.GetCurrencyType()));

					BJDebug.Log("typeConfig.GetCurrencyType() is " + levelConfig.GetCurrencyType());
					warShipSide.buyHtml.gameObject.SetActive(true);
					warShipSide.buyHtml.text = CurrencyUtility.CutDownNum(levelConfig.GetCurrencyCount()) + "/" + ((int)levelConfig.GetCurrencyType() - 1) + "|";

					warShipSide.buyHtml.text = warshipBuyHtml;
					warShipSide.buyHtml.Refresh();

					// Assigning onClick replaces whatever handler an earlier refresh set, so the
					// button always acts on the entry drawn last.
					UIEventListener.Get(buyOrUseBtn).onClick = OnBuyWarship;
				}
				else
				{
					buyBtnLabel.Refresh();
					designLabel.SetActive(true);
					warShipSide.buyHtml.gameObject.SetActive(false);

					hasOrNotLabel.gameObject.SetActive(false);

					// Keeps the count of the last fragment entry whose data parses to this ship's
					// id, or 0 if none matches. int.Parse throws FormatException if an entry's
					// data is not an integer.
					int num = 0;
					List<KnapsackItem> designList = FragmentManager.GetInstance().GetFragmentDataByType(KnapsackType.WarShipDesgin);
					foreach (KnapsackItem item in designList)
					{
						if (int.Parse(item.GetData()) == curShipInfo_.GetId())
						{
							num = item.GetNum();
						}
					}
					// Fills in the ship name, the owned fragment count and the required count, for
					// example 3 of 10.
					string designStr =
						string.Format(LanguageManager.GetInstance().
							GetText(LanguageWarshipKey.show_design_num.ToString()),
						              LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId())),
						              num, levelConfig.GetCurrencyCount());
					NGUIUtility.SetLabelColor(designLabelDefaultColor, designLabel.transform);
					NGUIUtility.SetLabelText(designStr, designLabel.transform);
					UIEventListener.Get(buyOrUseBtn).onClick = OnBuitWarship;
				}
			}
			else
			{
				// An owned warship hides its price, limit and design text, and the button equips
				// it unless it is already equipped.
				warShipSide.buyHtml.gameObject.SetActive(false);
				warShipSide.levelLimitLabel.SetNull();
				warShipSide.nextLevelBtn.SetActive(true);
				designLabel.SetActive(false);
				buyBtnLabel.SetNull();
				UIEventListener.Get(warShipSide.nextLevelBtn).onClick = OnNextLevel;
				if (!WarShipManager.GetInstance().IsEquiped(curShipInfo_))
				{
					warShipSide.useLabel.Refresh();
					UIEventListener.Get(buyOrUseBtn).onClick = OnUseWarship;
				}
				else
				{
					warShipSide.equipedLabel.Refresh();
				}
			}

			// level max tips objects not active
			if (curLevelConfig_.GetLevel() < GlobalConfigManager.MaxWarshipLevel)
			{
				warShipSide.maxLevelSide.SetActive(false);
				warShipSide.stepSide.SetActive(true);
			}
			else
			{
				warShipSide.maxLevelSide.SetActive(true);
				warShipSide.stepSide.SetActive(false);
			}
			BJDebug.Log(curLevelConfig_.GetStep() +" : curLevelConfig_.GetStep ");

			// The prop view shows values for the previewed level config, not necessarily the owned
			// level.
			warShipSide.propView.Refresh(curLevelConfig_);
		}
		else
		{
			// The suit branch mirrors the warship branch's diamond-row and button rules, but it
			// has no level preview or design pricing.
			suitSide.panel.gameObject.SetActive(true);
			warShipSide.panel.gameObject.SetActive(false);
			hasOrNotLabel.gameObject.SetActive(true);

			if(curShipInfo_.IsBought())
			{
				hasOrNotLabel.text =
					LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_had.ToString());
			}
			else
			{
				hasOrNotLabel.text =
					LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_not_had.ToString());
			}

			suitSide.shipNameTxt.text =
				LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId()));


			suitSide.selectedObj.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));
			buyOrUseBtn.SetActive(!WarShipManager.GetInstance().IsEquiped(curShipInfo_));
			buyOrUseDisableBtn.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));
			moneyBuyObj.SetActive(!WarShipManager.GetInstance().IsEquiped(curShipInfo_));

			RequireConfig requireConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());

			if(moneyBuyObj.active)
			{
				if (requireConfig.GetCostMoney() != 0)
				{
					string moneyBuyStr = string.Empty;
					moneyBuyStr = LanguageManager.GetInstance().GetText("dialog_suit_buy_of_momey");
					string currencyIconState =
						MoneyTypeHelper.GetCurrencyIconState(MoneyType.Diamond);
					moneyBuyStr = string.Format(moneyBuyStr,
					                            requireConfig.GetCostMoney().ToString(), currencyIconState);
					htmlMoneyBuyObject.text = moneyBuyStr;
					htmlMoneyBuyObject.isRefresh = true;
				}
				else
				{
					moneyBuyObj.SetActive(false);
				}
			}

			if(curShipInfo_.IsBought())
			{
				moneyBuyObj.SetActive(false);
			}

			suitSide.descTxt.text =
				LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitDesc(curShipInfo_.GetId()));

			suitSide.propTxt.text =
				LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitAddRateIntro(curShipInfo_.GetId()));


			if (curShipInfo_.GetId() != 1)
			{
				suitSide.tishiTxt.gameObject.SetActive(true);
				suitSide.tishiTxt.text = LanguageManager.GetInstance().GetText("dialog_classic_ship");
			}
			else
			{
				suitSide.tishiTxt.gameObject.SetActive(false);
			}

			// When the suit is equipped, buyOrUseBtn is already hidden above, so only the label
			// changes.
			if (WarShipManager.GetInstance().IsEquiped(curShipInfo_))
			{
				suitSide.equipedLabel.Refresh();
			}
			else
			{
				UIEventListener.Get(buyOrUseBtn).onClick = OnUseWarship;
				suitSide.useLabel.Refresh();
			}
		}


	}

	/// <summary>
	/// Shows a tip and stops when the player's level is below the entry's limit level.
	/// </summary>
	private void OnBuyWarship(GameObject go)
	{

		RequireConfig config = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
		if (config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
			return;
		}
	}

	/// <summary>
	/// Applies the currency in the server reply, marks the entry bought, redraws, and clears the
	/// lock shown on the model.
	/// </summary>
	private void OnBuySuccess(JsonValue json)
	{

		NetUtility.ProcessCurrency(json, true);
		WarShipManager.GetInstance().BoughtWarship(curShipInfo_);

		RefreshData();

		RefreshShip();
		SurfaceLabelRefresh();

		curShip_.ActiveLock(false);
	}

	/// <summary>
	/// Applies the same level gate as OnBuyWarship.
	/// </summary>
	public void OnBuyShipForMoney(GameObject go)
	{
		RequireConfig config = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
		if (config.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
			return;
		}
	}

	/// <summary>
	/// Two gates run before the request: the player's level, then the fragment count. For example,
	/// holding 7 of 10 required fragments shows a tip and sends nothing. If both pass, it sends
	/// ON_BUY_SUIT with the user id and suit id, and OnBuySuccess handles the reply.
	/// </summary>
	private void OnBuitWarship(GameObject go)
	{
		RequireConfig typeConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
		if (typeConfig.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
			return;
		}


		int num = FragmentManager.GetInstance().GetNumByType(KnapsackType.WarShipDesgin, curShipInfo_.GetId().ToString());
		BJDebug.Log("num:"+num);
		BJDebug.Log("typeConfig.GetCurrencyCount():"+typeConfig.GetCurrencyCount());
		if (num < typeConfig.GetCurrencyCount())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_knapsact_not_enough"));
			return;
		}

		SocketNetCommand netCommand = new SocketNetCommand(this,
			NetProtocol.ON_BUY_SUIT,
			new CSharpCallbackFun(OnBuySuccess));

		netCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		netCommand.AddField("suit", curShipInfo_.GetId());

		SocketManager.GetInstance().Send(netCommand);
	}

	/// <summary>
	/// Local state changes only when OnUseSuccess receives the reply; until then the panel still
	/// shows the old equip state.
	/// </summary>
	private void OnUseWarship(GameObject go)
	{
		SocketNetCommand netCommand = new SocketNetCommand(this,
		                                                   NetProtocol.ON_EQUIP_SUIT,
		                                                   new CSharpCallbackFun(OnUseSuccess));

		netCommand.AddField("suit", curShipInfo_.GetId());

		SocketManager.GetInstance().Send(netCommand);
	}

	/// <summary>
	/// After recording the equip and redrawing, the deck's ship is refreshed only when the deck
	/// sub-scene is active.
	/// </summary>
	private void OnUseSuccess(JsonValue json)
	{
		WarShipManager.GetInstance().EquipShip(curShipInfo_);

		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_has_equiped.ToString()));
	
		RefreshShip();
		SurfaceLabelRefresh();

		if (HTSceneManager.GetInstance().IsInDeckSubScene())
		{
			DeckManager.GetInstance().RefreshDeckShip();
		}
	}

	/// <summary>
	/// For example, with 3 entries, index 2 goes to (2+1)%3 = 0. An entry not in the list gives
	/// IndexOf -1 and therefore the first entry, and an empty list throws DivideByZeroException.
	/// </summary>
	private WarShipInfo GetNextShipInfo(WarShipInfo warshipInfo)
	{
		int curIndex = candidates_.IndexOf(warshipInfo);
		curIndex = (curIndex + 1) % candidates_.Count;
		WarShipInfo shipInfo = candidates_[curIndex];
		return shipInfo;
	}

	/// <summary>
	/// For example, with 3 entries, index 0 becomes -1 and then 3 + (-1) = 2, the last entry.
	/// </summary>
	private WarShipInfo GetPreShipInfo(WarShipInfo warshipInfo)
	{
		int curIndex = candidates_.IndexOf(warshipInfo);
		curIndex--;
		if (curIndex < 0)
		{
			curIndex = candidates_.Count + curIndex;

			BJDebug.Log("cur index is " + curIndex);
		}
		WarShipInfo shipInfo = candidates_[curIndex];
		return shipInfo;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Builds one dot per entry and colours only the one at curIndex; for example, index 1 of 3
	/// gives "." + "[hex].[-]" + ".". An index outside 0..total-1 leaves every dot plain.
	/// </summary>
	public void SetCurShipPoint(int curIndex, int total)
	{
		string str = string.Empty;
		for (int i = 0; i < total; i++)
		{
			if (curIndex == i)
			{
				str += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curShipSelectColor));
			}
			else
			{
				str += ".";
			}
		}
		curShipPointLabel.text = str;

	}

	/// <summary>
	/// Sets text and colour only. hasOrNotLabel keeps whatever visibility RefreshShip gave it, so
	/// it stays hidden for design-priced warships.
	/// </summary>
	private void SurfaceLabelRefresh()
	{
		isUseLabel.gameObject.SetActive(true);
		if (curShipInfo_.IsBought())
		{
			hasOrNotLabel.text =
				LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_had.ToString());
		}
		else
		{
			hasOrNotLabel.text =
				LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_cur_ship_not_had.ToString());
		}

		if (WarShipManager.GetInstance().IsEquiped(curShipInfo_))
		{
			isUseLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_is_using.ToString());

			NGUIUtility.SetLabelColor(haveColor, isUseLabel.transform);
		}
		else
		{
			isUseLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_not_use.ToString());

			NGUIUtility.SetLabelColor(notHaveColor_frameinside, isUseLabel.transform);
		}
	}
	#endregion
}
