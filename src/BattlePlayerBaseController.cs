/*
 * Shows the header for one side of a battle: name, level, society, icon and an HP bar. Init picks
 * the attacker's or defender's view info and logic agent and copies the current and maximum HP.
 * Skill events on SKILL_CAST_UI_EVENT then change HP whenever their target is this side's agent.
 * The bar uses two sliders: the main one jumps to the new value, and a slow one trails behind it
 * in the FakeSliderMove coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattlePlayerBaseController : MonoBehaviour
{
	private const string LEVEL_WITH_NAME_FORMAT = "{0}{1}";

	private const string SERVER_WITH_SOCIETY = "{0} {1}";

	private const string HP_FORMAT = "{0}/{1}";

	public UILabel hpLocal;

	public UISprite userIcon;

	public UILabel levelLb;

	public UILabel nameLb;

	public UILabel societyWithArea;

	public UISlider hpSlider;

	public UILabel hpText;

	public UISlider slowHpSlider;

	protected int hp_;

	protected int hpMax_;

	private TBPlayerBattleViewInfo viewInfo_;

	private bool isAttack_;

	private TBLogicAgent agent_;

	public float cutTime = 0.3f;

	public int times = 70;

	public void Init(bool isAttack)
	{
		TBBattleContext instance = TBBattleContext.GetInstance();
		TBLogicBattle battle = TBMagellanData.GetInstance().GetBridge().GetBattle();
		this.viewInfo_ = instance.GetViewInfo(isAttack);
		this.isAttack_ = isAttack;
		// Without view info, agent_ stays null, so RefreshAgent ignores every skill event and no
		// labels are set.
		if (this.viewInfo_ == null)
		{
			BJDebug.Log("battle player base controller > view info is null");
			return;
		}
		this.agent_ = (isAttack ? battle.GetAttackAgent() : battle.GetDefendAgent());
		this.hp_ = this.agent_.GetAgentInfo().GetHp();
		this.hpMax_ = this.agent_.GetAgentInfo().GetHpMax();
		this.RefreshBase();
		NGUIUtility.SafeSetLabelText(this.hpLocal, LanguageManager.GetInstance().GetText("hp_local_dialog"));
	}

	private void RefreshBase()
	{
		BattleFightId battleFightId = TBBattleContext.GetInstance().GetBattleFightId();
		if (!string.IsNullOrEmpty(this.viewInfo_.GetServerName()) && !string.IsNullOrEmpty(this.viewInfo_.GetSocietyName()))
		{
			// The server name is prefixed only in rob and gvg battles, and only when both the
			// server and society names are non-empty.
			bool showServerName = battleFightId == BattleFightId.rob || battleFightId == BattleFightId.gvg;
			string societyText = (!showServerName) ? this.viewInfo_.GetSocietyName() : string.Format("{0} {1}", this.viewInfo_.GetServerName(), this.viewInfo_.GetSocietyName());
			NGUIUtility.SafeSetLabelText(this.societyWithArea, societyText);
		}
		else
		{
			NGUIUtility.SafeSetLabelText(this.societyWithArea, string.Empty);
		}
		NGUIUtility.SafeSetLabelText(this.levelLb, string.Format("{0}{1}", LanguageManager.GetInstance().GetText("battle_level_format"), this.viewInfo_.GetLevel()));
		NGUIUtility.SafeSetLabelText(this.nameLb, this.GetName());
		NGUIUtility.SetPlayerIcon(this.userIcon.transform, this.viewInfo_.GetIcon(), false);
		if (this.isAttack_ && this.userIcon != null)
		{
			Vector3 localScale = this.userIcon.transform.localScale;
			// The attacker's icon is mirrored by setting its x scale to -1.
			localScale.x = -1f;
			this.userIcon.transform.localScale = localScale;
		}
		this.RefreshHp();
	}

	public void RefreshAgent(TBSkillEvent skillEvent, int cutDownHp)
	{
		// The event's target is compared with this side's agent id, so events aimed at the other
		// side leave this bar unchanged.
		if (this.agent_ != null && this.agent_.GetId() == skillEvent.GetTarget())
		{
			// The value is added, so damage must arrive as a negative number.
			this.hp_ += cutDownHp;
			this.RefreshHp();
		}
	}

	private void RefreshHp()
	{
		// HP is clamped at zero but not capped at hpMax_, so healing can push the bar past full.
		if (this.hp_ < 0)
		{
			this.hp_ = 0;
		}
		// The slow slider restarts from the main slider's previous value, which makes the drop
		// visible. The coroutine is restarted by name so that only one copy runs at a time.
		this.slowHpSlider.sliderValue = this.hpSlider.sliderValue;
		this.hpSlider.sliderValue = (float)this.hp_ / (float)this.hpMax_;
		StopCoroutine("FakeSliderMove");
		StartCoroutine("FakeSliderMove");
		NGUIUtility.SafeSetLabelText(this.hpText, string.Format("{0}/{1}", this.hp_.ToString(), this.hpMax_.ToString()));
	}

	private IEnumerator FakeSliderMove()
	{
		// For example, going from 0.8 to 0.5 with times 70 moves 0.3/70 per step. Each step waits
		// 0.3/70*2 seconds, so about 70 steps take roughly 0.6 s.
		float perCut = (this.slowHpSlider.sliderValue - this.hpSlider.sliderValue) / (float)this.times;
		while (this.hpSlider.sliderValue - this.slowHpSlider.sliderValue >= 0.0001f || this.hpSlider.sliderValue - this.slowHpSlider.sliderValue <= -0.0001f)
		{
			this.slowHpSlider.sliderValue -= perCut;
			yield return new WaitForSeconds(this.cutTime / (float)this.times * 2f);
		}
		// The final assignment snaps away any rounding left over from the per-step subtraction.
		this.slowHpSlider.sliderValue = this.hpSlider.sliderValue;
	}

	public string GetIcon()
	{
		// GetIcon returns a sprite name, whereas RefreshBase passes the raw icon value to
		// SetPlayerIcon.
		return "player_icon_" + this.viewInfo_.GetIcon().ToString();
	}

	public string GetName()
	{
		BattleFightId battleFightId = TBBattleContext.GetInstance().GetBattleFightId();
		string playerName = this.viewInfo_.GetName();
		// The ship JSON must contain isSailor; a positive value treats the name like an NPC name.
		bool isSailor = this.viewInfo_.GetShipJson().Get("isSailor").GetInt() > 0;
		if (battleFightId == BattleFightId.story || battleFightId == BattleFightId.eliteStory || battleFightId == BattleFightId.star || isSailor || battleFightId == BattleFightId.treasure)
		{
			// In story, elite, star and treasure battles, and for sailors, the text before the
			// first # is used as a language key. For example, a name of key_a#2 displays the text
			// for key_a.
			string[] nameParts = playerName.Split(new char[]
			{
				"#"[0]
			});
			playerName = LanguageManager.GetInstance().GetText(nameParts[0]);
		}
		return playerName;
	}

	private void Awake()
	{
		EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, int>("SKILL_CAST_UI_EVENT", new EventNotificationCenter.Callback<TBSkillEvent, int>(this.RefreshAgent));
	}

	private void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, int>("SKILL_CAST_UI_EVENT", new EventNotificationCenter.Callback<TBSkillEvent, int>(this.RefreshAgent));
	}
}
