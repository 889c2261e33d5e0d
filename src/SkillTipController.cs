/*
 * Shows a skill tip when the watched side casts an active skill: the matching sailor portrait and
 * the localized skill name, animated by an Animator, with a black shadow panel retained. Awake
 * subscribes to the skill-effect and UI-init broadcasts, and OnDestroy removes both. Init decides
 * which battle agent counts as the own side and resets the widgets. SkillTipPlay filters events,
 * fills the widgets and starts PlayAnim, which fires "play", waits a delay, fires "click", waits
 * out the state, then resets. isAnim_ stops a second tip from starting until Reset clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillTipController : MonoBehaviour 
{
	/// <summary>
	/// Combined with the battle revert flag by XOR in Init to pick the agent whose casts are shown.
	/// </summary>
	public bool isLeftPlayer = true;
	
	public float iconTime = 1.5f;

	public float nameTime = 1f;

	public float nameScaleTime = 0.3f;

	public float skillPlayTimeDelayed = 0.8f;

	public UIPanel clipPanel;

	public UISprite sailorIcon;

	public UILabel skillName;

	public UISprite spBg;

	public GameObject offset;

	public BlackShadowWithPauseController blackPanel;

	public Transform iconTrans;

	/// <summary>
	/// Set while a tip is playing; SkillTipPlay ignores events until Reset clears it.
	/// </summary>
	private bool isAnim_ = false;

	private float barWidth_ = 606f;

	string showAnimName_ = string.Empty;

	string backAnimName_ = string.Empty;

    Animator tweenAnimator_;
	
	private TBLogicAgent logicAgent_;

	private void SkillTipPlay(TBSkillEvent skillEvent)
	{
		SkillInfo skillInfo = skillEvent.GetSkillInfo();
		int skillLevel = skillInfo.GetLevel();
		int skillId = skillInfo.GetID();
		// 排除被动触发的技能，排除状态触发的技能
		if(skillEvent.GetType() != SkillEventType.CAST || isAnim_ || skillId <= 0)
		{
			return;
		}
		// 只显示本方技能
		if(logicAgent_.GetId() == skillEvent.GetCastAgentId())
		{
            Dictionary<long, SailorInfo> rewardSailors = SailorTokenManager.GetInstance().GetRewardSailors();
            // Takes the first reward sailor whose skill id matches; if none matches, the icon
            // keeps whatever sprite it showed before.
            foreach (var sailor in rewardSailors)
            {
                if (sailor.Value.GetSkillId() == skillId)
                {
                    int iconId = sailor.Value.GetIcon();
                    string sailorIconIconName = "player_icon_" + iconId;
                    NGUIUtility.SafeSetSprite(sailorIcon, sailorIconIconName);
                    break;
                }
            }
        }
		else
		{
			return;
		}
        
        isAnim_ = true;
        offset.SetActive(true);
        blackPanel.Retain();
		string skillName = skillInfo.GetName();
        NGUIUtility.SafeSetLabelText(this.skillName, LanguageManager.GetInstance().GetText(skillName.ToString()));
        StartCoroutine(PlayAnim());
	}

	void Init()
	{
		TBLogicBattle battle = TBMagellanData.GetInstance().GetBridge().GetBattle();
		// Example: not reverted and isLeftPlayer true gives true, so the attack agent; reverted
		// and isLeftPlayer true gives false, so the defend agent.
		logicAgent_ = TBBattleContext.GetInstance().IsRevert() ^ isLeftPlayer ? 
			battle.GetAttackAgent()  
		                   		: battle.GetDefendAgent();
		Reset();
	}

	public System.Collections.IEnumerator PlayAnim()
	{
		this.tweenAnimator_.enabled = true;
        this.tweenAnimator_.SetTrigger("play");
		// Real time is used, so Time.timeScale does not stretch this wait.
		float startTime = Time.realtimeSinceStartup;
		while(true)
		{
			yield return 1;
			// At speed rate 3 or more the delay is halved, e.g. 0.8 becomes 0.4 seconds.
			float delayTime = skillPlayTimeDelayed / (TBBattleContext.GetInstance().GetSpeedRate() >= 3f ? 2f : 1f);
			//时间判定跳出
			if(Time.realtimeSinceStartup - startTime > delayTime)
			{
				
                this.tweenAnimator_.SetTrigger("click");

				// Waits for the length of layer 0's current state, halved at speed rate 3 or more,
				// before resetting.
				yield return new WaitForSeconds(this.tweenAnimator_.GetCurrentAnimatorStateInfo(0).length / (TBBattleContext.GetInstance().GetSpeedRate() >= 3f ? 2f : 1f));
				break;
			}
		}
		StartCoroutine(OnFirstAnimFinished());
	}

	private System.Collections.IEnumerator OnFirstAnimFinished()
	{
		Reset();
		yield return 1;
	}


	/// <summary>
	/// Clears isAnim_, disables the animator, returns the moved transforms to their origin and
	/// hides offset, so the next tip starts from the same layout.
	/// </summary>
	void Reset() 
	{
		isAnim_ = false;
		this.tweenAnimator_.enabled = false;
		this.iconTrans.localPosition = Vector3.zero;
		this.offset.transform.localPosition = Vector3.zero;
		this.skillName.transform.localPosition = Vector3.zero;
		this.offset.SetActive(false);
		Color skillbg = this.spBg.color;
		skillbg.a = 255;
		this.spBg.color = skillbg;
		this.clipPanel.alpha = 1;
	}

	void Awake()
	{
        // The Animator lives on offset and is fetched here because PlayAnim and Reset both use it.
        this.tweenAnimator_ = this.offset.GetComponent<Animator>();
		EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", SkillTipPlay);
		EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", Init);
	}

	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", SkillTipPlay);
		EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", Init);
	}
}
