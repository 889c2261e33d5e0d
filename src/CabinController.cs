/*
 * Drives a cabin dialog's upgrade, speed-up and "finish at once" buttons. It turns player input
 * into level, coin and money checks, then sends socket commands. The replies update the shared
 * CabinInfo and call the virtual RefreshCabinState hook for subclasses to redraw. The
 * isResponseLock_ flag is set while a request is in flight and cleared by the success or failure
 * handlers. End will not close the dialog while it is set.
 */
using System;
using MiniJson;
using UnityEngine;

public class CabinController: UIRootComponent
{
	public Transform speedupBtnLabel_;
	public Transform diamondTrans;
	public Transform freeTxtTrans;
	public Transform speedUpBtnTrans_;
	public Transform upgradeBtnLabelTrans_;
	public Transform upgradeBtnTrans_;
	public Transform onceFinishBtnLabel_;
	public Transform onceFinishDiamondTrans;
	public Transform onceFinishBtnTrans_;
	public Transform timeTxt_;
	public UISlider timeProgress_;
	public GameObject timeObj_;

	/// <summary>
	/// Cabin this dialog acts on; every method dereferences it, so subclasses must assign it before
	/// Start or any button handler runs.
	/// </summary>
	protected CabinInfo cabinInfo_;
	protected bool isBuilding_ = false;
	/// <summary>
	/// True from sending an upgrade or once-finish request until its success or failure callback
	/// runs; End returns early while it is true.
	/// </summary>
	protected bool isResponseLock_ = false;

	public override void Start()
	{
		base.Start();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_speedup_btn"), speedupBtnLabel_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_free"), freeTxtTrans);
		RefreshBtn();
	}

	/// <summary>
	/// Shows the free label instead of the diamond cost once the remaining time is at or below
	/// MinSpeedUpTime. It then clamps negative time to zero and fills the slider with remaining
	/// time over the next level's build time. Example: 300 seconds left of a 1200-second build
	/// gives a slider of 0.25 and a label of "00:05:00".
	/// </summary>
	protected void UpdateTime()
	{
		long l = cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime();
		if (l <= GlobalConfigManager.MinSpeedUpTime)
		{
			NGUITools.SetActive(diamondTrans.gameObject, false);
			NGUITools.SetActive(freeTxtTrans.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(diamondTrans.gameObject, true);
			NGUITools.SetActive(freeTxtTrans.gameObject, false);
		}
		l = l < 0 ? 0 : l;
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel() + 1);
		timeProgress_.sliderValue = l <= 0 ? 0 : float.Parse(l.ToString()) / float.Parse(config.buildTime_.ToString());
		NGUIUtility.SetLabelText(TimeSpan.FromSeconds(l).ToString(), timeTxt_);
	}

	public void OnShowSpeedUpDialog()
	{
		CabinSpeedupActivity activity = new CabinSpeedupActivity(cabinInfo_, RefreshCabinState);
		activity.ShowSpeedUpDialog();
		return;
	}

	/// <summary>
	/// Both level checks reject the request with the same tip: the player must outrank the cabin
	/// and must have reached CabinAdvanceUpgradeLevel.
	/// </summary>
	public void OnOnceFinish()
	{
		if (PlayerInfo.GetInstance().GetLevel() <= cabinInfo_.GetLevel())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_upgrade_level_limit"));
			return;
		}
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.CabinAdvanceUpgradeLevel)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_upgrade_level_limit"));
			return;
		}
		// Below the advance level the cost is coins, summed over every level up to the advance
		// level. For example, cabin level 2 with advance level 5 adds the costCoin_ of levels 3, 4
		// and 5; if affordable, control falls through to the direct request at the end.
		if (cabinInfo_.GetLevel() < GlobalConfigManager.CabinAdvanceUpgradeLevel)
		{
			int costCoin = 0;
			for (int i = cabinInfo_.GetLevel() + 1; i <= GlobalConfigManager.CabinAdvanceUpgradeLevel; i++)
			{
				CabinValueConfig levelValueConfig = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), i);
				costCoin += levelValueConfig.costCoin_;
			}
			if (!PlayerInfo.GetInstance().IsCoinEnough(costCoin))
			{
				MoneyToCoinController.Create();
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}
		}
		else
		{
			// At or above the advance level the next level costs money, and the request is sent
			// only from the confirm dialog's OnceFinishRequest callback.
			CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel() + 1);
			int costMoney = config.costMoney_;

			if(!PlayerInfo.GetInstance().IsMoneyEnough(costMoney))
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}

			UIMoneyConfirmController confirdCt = UIMoneyConfirmController.Create("CabinOnceFinish", OnceFinishRequest, null, string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_once_finish"), costMoney));
			// While the guide runs, the confirm dialog is pushed onto the navigator stack.
			if(GuideManager.GetInstance().IsWorking() && confirdCt != null)
			{
				NavigatorManager.GetInstance().PushUI(confirdCt.gameObject);
			}
			return;
		}

		OnceFinishRequest(null);
	}

	/// <summary>
	/// The GameObject parameter lets this serve as the confirm dialog callback; it is unused, so
	/// the direct call passes null.
	/// </summary>
	private void OnceFinishRequest(GameObject target)
	{
		isResponseLock_ = true;

		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ONCE_FINISH_CABIN, OnceFinishSuccess, OnNetUpgradeFail);
		cmd.AddField("index", cabinInfo_.GetIndex());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Refreshes cabinInfo_ from the reply's cabin object before BuildFinished and the UI
	/// refreshes, so they see the new level. The task update receives the level read from that same
	/// object.
	/// </summary>
	private void OnceFinishSuccess(JsonValue json)
	{
		isResponseLock_ = false;
		NetUtility.ProcessCurrency(json, true);
		int buildEndTime = json.Get("buildEndTime").GetInt();

		int oldLevel = json.Get("cabin").Get("level").GetInt();
		cabinInfo_.Refresh(json.Get("cabin"));
		CabinManager.GetInstance().BuildFinished(cabinInfo_);
		RefreshCabinState();
		RefreshBtn();
		RecipeTaskManager.GetInstance().UpdateTask(6, oldLevel);

		int crystalSlotUnlockNum = GlobalConfigManager.GetCrystalSlotUnlockNum(cabinInfo_.GetLevel());
		if (crystalSlotUnlockNum != 0)
		{
			RedTipManager.GetInstance().ResetCrystalRedByIndex(cabinInfo_.GetIndex());
		}
	}

	/// <summary>
	/// Rejects with a tip when the builder count or player level blocks the upgrade; any other
	/// permit code goes on to the coin check.
	/// </summary>
	public virtual void Upgrade()
	{
		UpgradePermitCode permitCode = CabinManager.GetInstance().PermitUpgrade(cabinInfo_);
		
		if (permitCode == UpgradePermitCode.countLimit)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_full_of_builder"));
			return;
		}
		if (permitCode == UpgradePermitCode.levelLimit)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
			return;
		}

		ConfirmUpgrade(gameObject);
	}

	public void ConfirmUpgrade(GameObject go)
	{
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel() + 1);
		// Coin cost is the next level's costCoin_ after the session discount; the player is sent
		// to coin exchange when short.
		int realCost = SessionManager.GetInstance().GetDiscountResult(8, config.costCoin_);
		
		if (!PlayerInfo.GetInstance().IsCoinEnough(realCost))
		{
			MoneyToCoinController.Create();
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}

		isResponseLock_ = true;
		short command = NetProtocol.ON_UPGRADE_CABIN;
		SocketNetCommand cmd = new SocketNetCommand(this, command, OnNetUpgrade, OnNetUpgradeFail);
		cmd.AddField("index", cabinInfo_.GetIndex());
		SocketManager.GetInstance().Send(cmd);
	}

	public virtual void OnNetUpgrade(JsonValue json)
	{
		isResponseLock_ = false;
		NetUtility.ProcessCurrency(json, true);
		int buildEndTime = json.Get("buildEndTime").GetInt();

		CabinManager.GetInstance().UpgradeCabin(cabinInfo_, buildEndTime);
		RefreshCabinState();
		RefreshBtn();
		// Reports the cabin level plus one to the recipe task.
		RecipeTaskManager.GetInstance().UpdateTask(6, cabinInfo_.GetLevel() + 1);
	}

	/// <summary>
	/// Clears the lock on every failure, but shows a tip only for the advance-upgrade level status.
	/// </summary>
	public void OnNetUpgradeFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		if (statusCode == NetStatusCode.NOT_ENOUGH_LEVEL_FOR_ADVANCE_UPGRADE)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("not_enough_level_for_advance_upgrade"));
		}
		isResponseLock_ = false;
	}

	public CabinInfo GetCabinInfo()
	{
		return cabinInfo_;
	}

	/// <summary>
	/// The once-finish label shows the advance level and hides the diamond icon below that level;
	/// at or above it, the money label and diamond icon are shown.
	/// </summary>
	public void RefreshBtn()
	{
		if (cabinInfo_.GetLevel() < GlobalConfigManager.CabinAdvanceUpgradeLevel)
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_once_finish_coin_btn"), GlobalConfigManager.CabinAdvanceUpgradeLevel), onceFinishBtnLabel_);
			NGUITools.SetActive(onceFinishDiamondTrans.gameObject, false);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_once_finish_money_btn"), onceFinishBtnLabel_);
			NGUITools.SetActive(onceFinishDiamondTrans.gameObject, true);
		}
	}

	/// <summary>
	/// Empty hook that subclasses override; it runs after each successful reply and is handed to
	/// the speed-up activity as its completion callback.
	/// </summary>
	protected virtual void RefreshCabinState()
	{

	}

	public override void End()
	{
		if (isResponseLock_)
		{
			return;
		}
		base.End();
		// Setting the lock after closing makes any later End call return early.
		isResponseLock_ = true;
		
		// A nonzero crystal slot unlock count for the current level resets that cabin's crystal
		// red tip.
		int crystalSlotUnlockNum = GlobalConfigManager.GetCrystalSlotUnlockNum(cabinInfo_.GetLevel());
		if (crystalSlotUnlockNum != 0)
		{
			RedTipManager.GetInstance().ResetCrystalRedByIndex(cabinInfo_.GetIndex());
		}
		
	}
}
