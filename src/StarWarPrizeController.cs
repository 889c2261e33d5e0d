/*
 * Shows the result of a star battle. Create instantiates the prefab; Init passes the win and
 * quick-battle flags to the base, stores the rest, and InitGUI finds the stage config by the node
 * name built from checkId_, adds coin and item rewards, and toggles next, again, replay and
 * inspire for win or loss. OnNext and OnAgain send a new battle start for checkId_, and
 * OnStarSuccess loads a boss or normal scene from the reply. After a loss, OnInspire buys a stat
 * boost that the prop view then shows.
 */
using UnityEngine;
using MiniJson;

public class StarWarPrizeController : WarPrizeBaseController
{
	public PropView propView;
	public GameObject layoutLong;
	public GameObject layoutShort;
	public GameObject upLayout;
	public GameObject[] upSprites;
	public GameObject addExpObj;
	public GameObject inspireObj;
	public Transform inspireButtonTrans;

	private const string STAROBJ_NAME = "StarNode_";
	private static string GUI_PATH = "Divine/StarWarPrizePanel";
	private static string REWARD_FORMAT = "{0} + {1}";

	private int checkId_;
	private bool isWin_;
	private RewardInfo reward_;
	private BattleParams battleParams_;
	private StarConfig star_;
	private StarInfo info_;

	public static StarWarPrizeController Create(bool isWin, RewardInfo reward, int checkId)
	{
		return Create(isWin, reward, false, checkId);
	}

	public static StarWarPrizeController Create(bool isWin, RewardInfo reward, bool isQuickBattle, int checkId)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		StarWarPrizeController ctrl = obj.GetComponent<StarWarPrizeController>();
		ctrl.Init(isWin, reward, isQuickBattle, checkId);
		return ctrl;
	}

	public void Init(bool isWin, RewardInfo reward, bool isQuickBattle, int checkId)
	{
		Init(isWin, isQuickBattle);
		isWin_ = isWin;
		checkId_ = checkId;
		reward_ = reward;
		InitGUI();
	}

	protected override void Init(bool isWin, bool isQuickBattle)
	{
		base.Init(isWin, isQuickBattle);
	}

	private void InitGUI()
	{
		// Stages are looked up by node name, e.g. checkId_ 305 gives "StarNode_305".
		star_ = DivineManager.GetInstance().GetStarWithGameObjectId(STAROBJ_NAME + checkId_);
		info_ = DivineManager.GetInstance().GetStarInfoById(star_.GetStarId());

		// Coins are added as a KnapsackItem reward ahead of any other items.
		if (reward_.GetCoin() > 0)
		{
			KnapsackItem item = new KnapsackItem();
			item.SetItemType(KnapsackType.Coin);
			item.SetNum(reward_.GetCoin());
			AddReward(item);
		}

		// A win shows replay, the short layout and the exp display; a loss shows again, inspire
		// and the long layout.
		replayObj.SetActive(isWin_);
		closeObj.SetActive(true);
		againObj.SetActive(!isWin_);
		inspireObj.SetActive(!isWin_);
		NGUITools.SetActive(layoutShort, isWin_);
		NGUITools.SetActive(layoutLong, !isWin_);
		addExpObj.SetActive(isWin_);

		if (isWin_)
		{
			AddExpAnim(reward_);

			if (star_.IsBoss())
			{
				nextObj.SetActive(false);
			}
			else //非boss
			{
				nextObj.SetActive(true);
			}

			// Whatever the boss test chose, next is finally shown only while the following star is
			// unpassed and again only when it is passed; e.g. a player at star 12 who wins star 10
			// gets next id 11, already passed, so again is shown.
			NGUITools.SetActive(nextObj, !IsPassedTheStar(GetNextStarId()));
			NGUITools.SetActive(againObj, IsPassedTheStar(GetNextStarId()));

			// On the last battle, next is hidden and again shown regardless of the checks above.
			if (IsLastBattleInStar())
			{
				NGUITools.SetActive(nextObj, !IsLastBattleInStar());
				NGUITools.SetActive(againObj, IsLastBattleInStar());
			}

			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);

			if (reward_.HasExtraItems())
			{
				foreach (KnapsackItem item in reward_.GetItems())
				{
					AddReward(item);
				}

				uiGrid.Reposition();
			}
		}
		else
		{
			nextObj.SetActive(false);
			// On a loss the inspire button is labelled and the prop view shows the current battle
			// info.
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_inspire_btn.ToString()), inspireButtonTrans);
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
			propView.Refresh(PlayerManager.GetInstance().GetBattleInfo());
		}
	}

	public bool IsPassedTheStar(int id)
	{
		int now = PlayerInfo.GetInstance().GetStarId();

		// Passed means strictly below the player's current star id, so the star being played is
		// not yet passed.
		if (now > id)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 鼓舞
	/// </summary>
	public void OnInspire(GameObject go)
	{
		string content = string.Format(LanguageManager.GetInstance().GetText("dialog_star_inspire_cost"), GlobalConfigManager.EnCourageStarCountMoney);

		// Money is checked before the confirm dialog opens.
		if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.EnCourageStarCountMoney))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));

			return;
		}

		ConfirmDlg.CreateConfirm((GameObject sender) =>
		{
			SocketNetCommand _cmd = new SocketNetCommand(this, NetProtocol.ON_STAR_INSPIRE, new CSharpCallbackFun(OnInspireSuccess), new CSharpCallbackFun(OnInspireFalied));
			_cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			// Sends the star id of the stage that was fought.
			_cmd.AddField("starId", checkId_);
			SocketManager.GetInstance().Send(_cmd);
		}, null, content, true);
	}

	private void OnInspireSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json);
		// Adds the inspire bonus to the shown props, then reveals the up layout and every up
		// sprite.
		propView.AddCurrency(PlayerManager.GetInstance().GetBattleInfo(), GlobalConfigManager.EnCourageStarBattleProp);
		upLayout.SetActive(true);

		//显示加血加攻的图标
		if (upSprites != null)
		{
			foreach (GameObject go in upSprites)
			{
				go.SetActive(true);
			}
		}
	}

	private void OnInspireFalied(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);

		// Only the already-inspired status shows a tip.
		if (statusCode == NetStatusCode.NOT_AGAIN_INSPIRE)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.not_again_inspire.ToString()));
		}
	}

	public override void OnNext(GameObject go)
	{
		// checkId_ moves on before the request, so OnStarSuccess and later battles use the new id;
		// star_ and info_ keep the values InitGUI set.
		checkId_ = GetNextStarId();
		OnBattle();
	}

	public override void OnAgain(GameObject go)
	{
		// Uses the available count read in InitGUI.
		if (info_.GetAvailableCount() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_no_enough_availabel.ToString()));
			return;
		}

		OnBattle();
	}

	public bool IsLastBattleInStar()
	{
		// Compares the stage index of checkId_ with that of the end star, not the ids themselves.
		int lastBattleIndex = GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId());

		if (GlobalConfig.CalStarIndex(checkId_) == lastBattleIndex)
		{
			return true;
		}

		return false;
	}

	public int GetNextStarId()
	{
		// Returns checkId_ + 1 inside a sign, e.g. 12 gives 13 when the sign's last star is 15;
		// from a sign's last star it takes the first star of the sign that follows in the signs'
		// enumeration order.
		var actStars = DivineManager.GetInstance().GetStars(GlobalConfig.CalSignId(checkId_));

		if (actStars != null)
		{
			var lastOne = actStars[actStars.Count - 1];

			if (checkId_ == lastOne.GetStarId())
			{
				var allSigns = DivineManager.GetInstance().GetSigns();
				bool nextChapter = false;

				foreach (var e in allSigns)
				{
					if (nextChapter && allSigns.ContainsKey(e.Key))
					{
						// The first star of the sign found after the current one.
						return DivineManager.GetInstance().GetStars(allSigns[e.Key].GetSignId())[0].GetStarId();
					}

					if (e.Value.GetSignId() == GlobalConfig.CalSignId(checkId_))
					{
						nextChapter = true;
						//找到当前完成的副本，从这里的下一次循环开始检测是否有下一章
					}
				}
			}
			else
			{
				return checkId_ + 1;
			}
		}

		// Reached when the sign has no star list or no later sign exists; the result is the
		// smaller of the player's star id and the end star id.
		return GetNextFightStarId();
	}

	public int GetNextFightStarId()
	{
		return Mathf.Min(PlayerInfo.GetInstance().GetStarId(), GetEndStarId());
	}

	public int GetEndStarId()
	{
		return DivineManager.GetInstance().GetEndStarId();
	}

	/// <summary>
	/// 开始下一场战斗
	/// </summary>
	private void OnBattle()
	{
		// Same request as StarPublicController.StartBattle, but for checkId_.
		SocketNetCommand _cmd = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, this.OnStarSuccess);
		JsonValue gpIds = JsonValue.Array();
		gpIds.Add(PlayerInfo.GetInstance().GetUserId());
		_cmd.AddField("gpIds", gpIds);
		_cmd.AddField("battleInfo", StarChepterController.WrapBattleInfo(checkId_));
		SocketManager.GetInstance().Send(_cmd);
	}

	private void OnStarSuccess(JsonValue json)
	{
		JsonValue fightRoot = StarChepterController.Wrap(json.Get("root"), checkId_);
		JsonValue enemyInfos = fightRoot.Get("defendUserInfos");
		JsonValue ship = enemyInfos.Get(0).Get("ship");
		JsonValue boss = ship.Get("boss");
		string str = boss.GetString();
		BJDebug.LogCR("json is " + JsonUtility.ToString(json));
		BJDebug.Log("boss id is " + str);
		// A non-empty boss string on the first defender's ship picks the boss scene; otherwise the
		// scene is looked up by checkId_.
		bool isBoss = !string.IsNullOrEmpty(str);
		string sceneName = isBoss ? BattleSceneFactory.GetBossSceneName(str) : BattleSceneFactory.GetSceneName(DivineManager.GetInstance().GetStarSceneById(checkId_));
		BattleScene _battleScene = new BattleScene(fightRoot, sceneName);
		HTSceneManager.GetInstance().LoadScene(_battleScene);
	}

	private void CreateReward()
	{
	}
}
