/*
 * Drives the panel for a single star stage. Create instantiates the prefab and Init fills labels,
 * the remaining-count text, the sweep-card or money icon, the last enemy and the reward list.
 * OnBattle, OnSweep and OnReset each check their preconditions in turn, showing a tip and stopping
 * at the first that fails, then send a socket command. The success handlers write server values
 * back to PlayerInfo and DivineManager, and InitRemainCount re-reads starInfo_ so the panel shows
 * the new counts.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

/// <summary>
/// 遇敌控制器
/// </summary>
public class StarPublicController : UIMaskComponent
{
	protected const string GUI_PATH = "Divine/PublicStarPanel";
	protected const string AVAILABEL_NORMAL_FORMAT = "{0}/{1}";
	/// <summary>
	/// Same text as the normal format but with the count wrapped in NGUI red color tags, used when
	/// no challenges remain.
	/// </summary>
	protected const string AVAILABEL__ZERO_FORMAT = "[FF0000]{0}[-]/{1}";

	#region gui resources
	
	public UISprite headIcon;
	public UILabel titleLabel;
	public GameObject starsPoint;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel attactLabel;
	public UILabel ppCostTxt;
	public UILabel randomDropTxt;
	public UILabel sweepTxt;
	public UILabel resetTxt;
	public UILabel remainCountTxt;
	public GameObject moneyObj;
	public GameObject sweepCardObj;
	public UIGrid rewardGrid;

	#endregion

	protected StarConfig star_;
	protected StarInfo starInfo_;

	/// <summary>
	/// Returns the controller on the new panel already initialised; the type argument is not read
	/// here.
	/// </summary>
	public static StarPublicController Create(StarConfig star, LevelType type)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		StarPublicController ctrl = obj.GetComponent<StarPublicController>();
		ctrl.Init(star);
		return ctrl;
	}

	public virtual void Init(StarConfig star)
	{
		star_ = star;
		// Fetched here for use before InitRemainCount, which fetches it again.
		starInfo_ = DivineManager.GetInstance().GetStarInfoById(star_.GetStarId());
		NGUIUtility.SafeSetLabelText(titleLabel, GetTiTleName());
		NGUIUtility.SafeSetLabelText(ppCostTxt, string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_cost_pp_name.ToString()), star_.GetCostPp()));
		NGUIUtility.SafeSetLabelText(randomDropTxt, LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_random_drop_name.ToString()));
		NGUIUtility.SafeSetLabelText(sweepTxt, LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_sweep.ToString()));
		NGUIUtility.SafeSetLabelText(resetTxt, LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reset.ToString()));
		// InitRemainCount also calls InitIcon, so the icon state is set here as well as in the
		// next call.
		InitRemainCount();
		InitIcon();
		CreateEnemy();
		InitReward();
	}


	/// <summary>
	/// 创建敌人
	/// </summary>
	protected void CreateEnemy()
	{
		// Only the last enemy of the stage is shown; with none, the enemy widgets keep their
		// prefab contents.
		StarEnemy info = star_.GetLastEnemy();

		if (info != null)
		{
			//头像
			NGUIUtility.SetPlayerIcon(headIcon.transform, info.GetIcon(), false);
			//星星
			GameObject _starObj = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(info.GetStar())));
			NGUIUtility.SetParent(_starObj, starsPoint);
			//名字
			NGUIUtility.SafeSetLabelText(nameLabel, LanguageManager.GetInstance().GetText(info.GetLocalName()));
			// Indexed by star rating, which GetStar keeps at 1 or more.
			nameLabel.color = ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()];
			//等级
			NGUIUtility.SafeSetLabelText(levelLabel, info.GetLevel().ToString());
			//战斗力
			string destStr = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_attack_btn.ToString());
			NGUIUtility.SafeSetLabelText(attactLabel, destStr);
		}
	}

	protected virtual void InitIcon()
	{
		//道具图标要显示的话，money图标就不现实，两个是互斥的，
		bool _isHolding = KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard);
		// With a quick battle card held the card icon shows and the money icon hides, and the
		// reverse otherwise.
		NGUITools.SetActive(sweepCardObj, _isHolding);
		NGUITools.SetActive(moneyObj, !_isHolding);
	}

	/// <summary>
	/// 创建奖励
	/// </summary>
	protected void InitReward()
	{
		RewardInfo info = star_.GetRewardInfo();
		List<KnapsackItem> list = info.GetItems();

		if (list.Count == 0)
		{
			return;
		}

		for (int i = 0; i < list.Count; i++)
		{
			// Each reward item becomes a child of rewardGrid.
			StoryRewardController.Create(list[i], rewardGrid.gameObject);
		}
	}

	/// <summary>
	/// 开始战斗
	/// </summary>
	public void OnBattle()
	{
		// Physical power is checked before the remaining count, so a player short on both sees the
		// power tip.
		if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(star_.GetCostPp()))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_phsical_power"));
			return;
		}

		if (starInfo_.GetAvailableCount() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_enough_availabel.ToString()));
			return;
		}

		StartBattle();
	}

	//开始战斗
	protected void StartBattle()
	{
		// While the guide runs no StarPage is stored; otherwise the session keeps the chapter id
		// computed from this star id.
		if (!GuideManager.GetInstance().IsWorking())
		{
			StarPage _page = new StarPage(GlobalConfig.CalChapterId(star_.GetStarId()));
			SessionManager.GetInstance().SetStarPage(_page);
		}

		// Only a success callback is given here; OnStarSuccess builds and loads the battle scene.
		SocketNetCommand _cmd = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, this.OnStarSuccess);
		JsonValue gpIds = JsonValue.Array();
		gpIds.Add(PlayerInfo.GetInstance().GetUserId());
		_cmd.AddField("gpIds", gpIds);
		_cmd.AddField("battleInfo", StarChepterController.WrapBattleInfo(star_.GetStarId()));
		SocketManager.GetInstance().Send(_cmd);
	}

	protected virtual void OnStarSuccess(JsonValue json)
	{
		JsonValue root = StarChepterController.Wrap(json.Get("root"), star_.GetStarId());
		string _sceneName = BattleSceneFactory.GetSceneName(star_.GetScene());
		// The stage scene is added to battleInfo before BattleScene is built from root.
		root.Get("battleInfo").Add("scene", star_.GetScene());
		BattleScene _battleScene = new BattleScene(root, _sceneName);
		HTSceneManager.GetInstance().LoadScene(_battleScene);
	}

	/// <summary>
	/// 获取标题名----第几战
	/// </summary>
	/// <returns></returns>
	protected string GetTiTleName()
	{
		string _format = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_check_index.ToString());
		// Fills the localized title format with the star's index from GlobalConfig.CalStarIndex.
		_format = string.Format(_format, GlobalConfig.CalStarIndex(star_.GetStarId()));
		return _format;
	}

	/// <summary>
	/// 扫荡按钮
	/// </summary>
	public void OnSweep()
	{
		// Sweeping needs the stage already passed: a player whose current star id is 12 can sweep
		// star 11 but not 12.
		if (PlayerInfo.GetInstance().GetStarId() <= star_.GetStarId())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_pass_not_sweep.ToString()));
			return;
		}

		// Either a quick battle card or enough money passes; money is checked against
		// QuickBattleStoryMoneyNum while the confirm text shows CostOfSweepStar.
		if (!KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard) && !PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.QuickBattleStoryMoneyNum))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}

		if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(star_.GetCostPp()))
		{
			// Lack of power opens the buy dialog here, where OnBattle shows a tip instead.
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
			return;
		}

		if (starInfo_.GetAvailableCount() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_enough_availabel.ToString()));
			return;
		}

		//有扫荡卡，不提示费用
		if (KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard))
		{
			// A held card skips the cost dialog; OnSweepReq takes a GameObject so it can also
			// serve as the dialog's confirm callback.
			OnSweepReq(gameObject);
		}
		else
		{
			UIMoneyConfirmController.Create("QuickBattle", OnSweepReq, null, string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_notify"), GlobalConfigManager.CostOfSweepStar));
		}
	}

	protected void OnSweepReq(GameObject go)
	{
		SocketNetCommand _cmd = new SocketNetCommand(this, NetProtocol.ON_STAR_SWEEP, SweepSucess, SweepFail);
		_cmd.AddField("starId", star_.GetStarId());

		if (KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard))
		{
			// The type field is sent only when a card is held; without it the request carries just
			// starId.
			_cmd.AddField("type", 2406);
		}

		SocketManager.GetInstance().Send(_cmd);
	}

	/// <summary>
	/// 扫荡返回
	/// </summary>
	/// <param name="json"></param>
	protected void SweepSucess(JsonValue json)
	{
		// Power and the available count come straight from the response, keyed by the starId it
		// returns.
		PlayerInfo.GetInstance().SetPhysicalPower(json.Get("pp").GetInt());
		int starId = json.Get("starId").GetInt();
		int availableCount = json.Get("availableCount").GetInt();
		DivineManager.GetInstance().SetAvailabelCountById(starId, availableCount);
		int costMoney = 0;
		costMoney = json.Get("costMoney").GetInt();

		if (costMoney > 0)
		{
			// A money-change tip is shown only when the server reports a positive cost.
			WeakTipManager.GetInstance().DecMoney(costMoney);
		}

		RewardInfo reward = NetUtility.ProcessCurrency(json);
		PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(reward); //npc扫荡送东西
		// InitRemainCount is handed to the reward dialog as its callback to refresh this panel's
		// count.
		BattleSweepRewardController.Create(reward, this.InitRemainCount);
	}

	protected void SweepFail(JsonValue json)
	{

	}

	/// <summary>
	/// 初始化剩余可挑战的次数
	/// </summary>
	protected void InitRemainCount()
	{
		InitIcon();
		starInfo_ = DivineManager.GetInstance().GetStarInfoById(star_.GetStarId());
		string restFormat = AVAILABEL_NORMAL_FORMAT;

		// Zero uses the red format; e.g. 0 of 3 gives "[FF0000]0[-]/3" and 2 of 3 gives "2/3", and
		// a negative count also keeps the normal format.
		if (starInfo_.GetAvailableCount() == 0)
		{
			restFormat = AVAILABEL__ZERO_FORMAT;
		}
		else if (starInfo_.GetAvailableCount() > 0)
		{
			restFormat = AVAILABEL_NORMAL_FORMAT;
		}

		string temp2 = string.Format(restFormat, starInfo_.GetAvailableCount(), star_.GetMaxChallengeCount());
		NGUIUtility.SafeSetLabelText(remainCountTxt, string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_remain_count_name.ToString()), temp2));
	}

	/// <summary>
	/// 重置按钮
	/// </summary>
	public void OnReset()
	{
		// A reset is offered only once all challenges are used up.
		if (starInfo_.GetAvailableCount() > 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_has_availabel_count.ToString()));
			return;
		}

		// Resets left equal the VIP level's maximum minus those bought; e.g. a maximum of 3 with 3
		// bought leaves 0 and refuses.
		if ((GlobalConfigManager.GetResetMaxCount(PlayerInfo.GetInstance().GetVipLevel())-starInfo_.GetHasBuyCount())<=0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_enough_reset_count.ToString()));
			return;
		}

		// The price depends on how many resets were already bought, and the confirm text shows the
		// same price.
		if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.GetStarResetMoney(starInfo_.GetHasBuyCount())))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}

		// The reset request is sent only after the player confirms the dialog.
		ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
		{
			SocketNetCommand _cmd = new SocketNetCommand(this, NetProtocol.ON_STAR_RESET, ResetSucess, ResetFail);
			_cmd.AddField("starId", star_.GetStarId());
			SocketManager.GetInstance().Send(_cmd);
		}, null, string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_html_reset_one.ToString()), GlobalConfigManager.GetStarResetMoney(starInfo_.GetHasBuyCount())), true);
	}

	protected void ResetSucess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		int availableCount = json.Get("availableCount").GetInt();
		int hasBuyCount = json.Get("hasBuyCount").GetInt();
		// Stores both new counts for this star, then redraws the remaining count.
		DivineManager.GetInstance().SetHasBuyCountById(star_.GetStarId(), availableCount, hasBuyCount);
		InitRemainCount();
	}

	protected void ResetFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);

		// Only the out-of-resets status shows a tip; any other failure is silent.
		if (statusCode == NetStatusCode.DIVINE_HAVE_NO_RESET_TIMES)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_enough_reset_count.ToString()));
			return;
		}
	}

	/// <summary>
	/// 关闭按钮
	/// </summary>
	public void OnClose()
	{
		// Clears DivineManager's touch-star flag before closing with the mask.
		DivineManager.GetInstance().SetTouchStar(false);
		EndWithMask();
	}


	protected void OnStarFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);

		if (statusCode == NetStatusCode.FULL_OF_JAIL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
		}
	}
}
