/*
 * Side panel that shows one battle agent's attributes, skills and active buffs, with a bar that
 * slides open or closed. Init binds an agent, rebuilds the skill icons, brings the bar in line
 * with the per-side open state held in TBBattleContext, and then calls Refresh to fill the stat
 * labels. Buff changes arrive through the BUFF_MOUNT_EVENT listener, which Awake registers and
 * OnDestroy removes. OnBuff adds or removes items in the positive or negative table and tracks
 * them by skill id in shipBuffs_. PlayBarAnim tweens the bar, and OnAnimOverCallback flips the
 * arrow sprite and clears the animating flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class BattleAttributeDetail : MonoBehaviour {
	
	/// <summary>
	/// Caption format: the localized attribute name followed by a colon.
	/// </summary>
	private const string ATTRIBUT_FORMAT = "{0}:";
	
	public GameObject moveBar;
	public TeammateCreator teamController;
	/// <summary>
	/// True while the bar tween runs; it blocks new toggles and animations until OnAnimOverCallback
	/// clears it.
	/// </summary>
	private bool isAnim_ = false;
	
	public UILabel hpLabel;
	public UILabel critLabel;
	public UILabel attackLabel;
	public UILabel tenacityLabel;
	public UILabel armorLabel;
	public UILabel hitLabel;
	public UILabel motionLabel;
	public UILabel dodgeLabel;
	
	public UILabel hp;
	public UILabel crit;
	public UILabel attack;
	public UILabel tenacity;
	public UILabel armor;
	public UILabel hit;
	public UILabel motion;
	public UILabel dodge;
	
	public UISprite forward;
	public UITable skillTable;
	public UITable postiveTable;
	public UITable nagetiveTable;
	
	/// <summary>
	/// Horizontal slide, in local units, for one bar toggle; it is applied over moveTime seconds.
	/// </summary>
	public int distance = 210;
	public float moveTime = 0.3f;
	public bool isLeft = true;
	
	protected SkillInfo[] skillInfos_ = null;
	private TBLogicAgent agent_ = null;
	private bool isMine_ = false;
	/// <summary>
	/// Buff items on display, keyed by buff skill id. Unmount uses it to find the item to destroy,
	/// and a repeated mount of the same id creates nothing.
	/// </summary>
	private Dictionary<int, TBBattleShipBuffItem> shipBuffs_ = new Dictionary<int, TBBattleShipBuffItem>();

	/// <summary>
	/// Open state the panel last synced to; Init compares it with the context's state to decide
	/// whether the bar must animate.
	/// </summary>
	private bool isInitOpen_ = true;

	public void Init(TBLogicAgent agent, bool isMine) {
		agent_ = agent;
		isMine_ = isMine;
		skillInfos_ = agent.GetSkillInfos();
		shipBuffs_.Clear();
		// All three tables are emptied, so calling Init again starts from nothing.
		HTUtility.PurgeChildren(skillTable.gameObject, true, true);
		HTUtility.PurgeChildren(nagetiveTable.gameObject, true, true);
		HTUtility.PurgeChildren(postiveTable.gameObject, true, true);

		Dictionary<int, SkillInfo> mainSkills = new Dictionary<int, SkillInfo>();
		Dictionary<int, SkillInfo> skillItems = new Dictionary<int, SkillInfo>();
		// Skills are split by cast time and keyed by id, so two skills with the same id keep only
		// the last one.
		for (int i = 0; i < skillInfos_.Length; ++i) {
			BattleSkillCastTime castTime = skillInfos_[i].GetCastTime();
			if (castTime == BattleSkillCastTime.MainSkill) {
				mainSkills[skillInfos_[i].GetID()] = skillInfos_[i];
			} else {
				skillItems[skillInfos_[i].GetID()] = skillInfos_[i];
			}
		}
		// Non-main skills are created before main skills; within each group the order follows
		// Dictionary enumeration.
		foreach (SkillInfo skill in skillItems.Values) {
			TBBattleSkillShowController.Create(skill, ShowSkill,
                    skillTable.gameObject);
		}

		foreach (SkillInfo skill in mainSkills.Values) {
			TBBattleSkillShowController.Create(skill, ShowSkill,
                    skillTable.gameObject);
		}
		skillTable.Reposition();

		// The XOR is true when the saved and current states differ. For example, saved open and
		// context now closed plays the close animation. Nothing plays while a tween is already
		// running.
		if ((isInitOpen_ ^ TBBattleContext.GetInstance().IsBarOpen(isLeft)) && !isAnim_) {
			PlayBarAnim();
		}
		isInitOpen_ = TBBattleContext.GetInstance().IsBarOpen(isLeft);
		Refresh();
	}

	public void Refresh() {
		AgentInfo info = agent_.GetAgentInfo();
		NGUIUtility.SafeSetLabelText(hp, info.GetHpMax().ToString());
		NGUIUtility.SafeSetLabelText(crit, info.GetCrit().ToString());
		NGUIUtility.SafeSetLabelText(attack, info.GetAttack().ToString());
		NGUIUtility.SafeSetLabelText(tenacity, info.GetTenacity().ToString());
		NGUIUtility.SafeSetLabelText(armor, info.GetArmor().ToString());
		NGUIUtility.SafeSetLabelText(hit, info.GetHit().ToString());
		NGUIUtility.SafeSetLabelText(motion, info.GetMotion().ToString());
		NGUIUtility.SafeSetLabelText(dodge, info.GetDodge().ToString());

		NGUIUtility.SafeSetLabelText(hpLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_hp")));
		NGUIUtility.SafeSetLabelText(critLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_crit")));
		NGUIUtility.SafeSetLabelText(attackLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_attack")));
		NGUIUtility.SafeSetLabelText(tenacityLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_tenacity")));
		NGUIUtility.SafeSetLabelText(armorLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_armor")));
		NGUIUtility.SafeSetLabelText(hitLabel, 
			string.Format(ATTRIBUT_FORMAT,
				LanguageManager.GetInstance().GetText("user_attr_hit")));
		NGUIUtility.SafeSetLabelText(motionLabel, 
			string.Format(ATTRIBUT_FORMAT, 
				LanguageManager.GetInstance().GetText("user_attr_motion")));
		NGUIUtility.SafeSetLabelText(dodgeLabel, 
				string.Format(ATTRIBUT_FORMAT,
					LanguageManager.GetInstance().GetText("user_attr_dodge")));
	}

	public void OpenBar() {

		if (isAnim_) return;

		// The shared state is flipped first, so PlayBarAnim and OnAnimOverCallback both read the
		// new state.
		TBBattleContext.GetInstance().FlipBarOpen(isLeft);
		PlayBarAnim();
		isInitOpen_ = TBBattleContext.GetInstance().IsBarOpen(isLeft);
	}

	void PlayBarAnim() {
		if (isAnim_) return;
		isAnim_ = true;
		
		Vector3 openPos = moveBar.transform.localPosition;
		// A left bar that is opening gives false and moves +distance, and a left bar that is
		// closing moves -distance. A right bar moves the opposite way.
		bool left = isLeft ^ TBBattleContext.GetInstance().IsBarOpen(isLeft);
		openPos.x += (left ? -distance : distance);
		// The time-scale-independent update keeps the slide running when the game's time scale is
		// changed or set to zero.
		HOTween.To(
			moveBar.transform, moveTime,
			new TweenParms()
			.Prop("localPosition", openPos)
			.OnComplete(OnAnimOverCallback)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}
	
	public void OnAnimOverCallback()
	{
		Vector3 flipScale = forward.transform.localScale;
		int direct = isLeft ? 1 : -1;
		// The arrow's x scale is +1 for an open left bar or a closed right bar, and -1 otherwise.
		direct = (TBBattleContext.GetInstance().IsBarOpen(isLeft) ? direct : -direct);
		flipScale.x = direct;
		forward.transform.localScale = flipScale;
		isAnim_ = false;
	}

	public void ShowSkill(SkillInfo info) {
		SkillTipDetailController.CreateShow(info, isMine_);
	}

	public void OnBuff(TBSkillEvent skillEvent) {
		TBEventType et = skillEvent.GetType();
		SkillInfo info = skillEvent.GetSkillInfo();
		// Only buffs cast by this panel's agent are handled.
		if (agent_.GetId() != skillEvent.GetCastAgentId())
			return;
		BattleBuffPurgeType type = info.GetPurgeType();
		bool isPositive = type == BattleBuffPurgeType.Positive;
		UITable buffTable = isPositive ? postiveTable : nagetiveTable;
		switch (et) {
		case TBEventType.buffMount:
			if (!shipBuffs_.ContainsKey(skillEvent.GetSkillInfo().GetID())) {
				TBBattleShipBuffItem buffItem = TBBattleShipBuffItem.Create(skillEvent.GetSkillInfo(), 
				                                                            buffTable.gameObject);
				shipBuffs_[buffItem.GetBuffId()] = buffItem;
                // In team mode the teammate layout is repositioned before the buff table.
                if(TBBattleContext.GetInstance().IsTeamMode())
                {
                        teamController.Reposition();
                        buffTable.Reposition(); 
                }else
                {
                        buffTable.Reposition();    
                }
			}
			break;
		case TBEventType.buffUnmount:
			TBBattleShipBuffItem removeBuffItem = shipBuffs_[info.GetID()];
			shipBuffs_.Remove(info.GetID());
			// DestroyImmediate removes the item at once, so the Reposition below lays out the
			// table without it.
			GameObject.DestroyImmediate(removeBuffItem.gameObject);
            if (TBBattleContext.GetInstance().IsTeamMode ())
            {
                teamController.Reposition();
                buffTable.Reposition(); 
            }else
            {
                    buffTable.Reposition();    
            }
			break;
		}
	}
	
	public void Awake()
	{
		EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("BUFF_MOUNT_EVENT", OnBuff);
	}

	public void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("BUFF_MOUNT_EVENT", OnBuff);
	}
}
