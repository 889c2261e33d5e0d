/*
 * Slides a skill banner out from one side of the battle screen when that side's agent casts an
 * upgraded skill. Awake subscribes to the UI-init and effect events. Init must run first: it picks
 * the attack or defend agent from isLeftPlayer and reads the bar width, and SkillTipPlay compares
 * against that agent. SkillTipPlay fills in the icon and label and starts PlayAnim. The shared
 * isAnim flag drops further tips until the slide-back finishes.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class BattleSkillTipController : MonoBehaviour 
{
    private const string LEVEL_WITH_NAME_FORMAT = "{0}{1} {2}";

    private TBLogicAgent logicAgent_;
    private bool isAnim;

    public GameObject tipBar;

    public UISprite sailorIcon;
    public UILabel skillLevelWithName;//等级

    public UISprite barSprite;

    public bool isLeftPlayer = true;

    public int barWidth = 200;
	public float playTime = 0.5f;
    public float goTime = 0.2f;
    public float stayTime = 0.9f;
    public float backTime = 0.1f;

    private void Init()
    {
        TBLogicBattle logicBattle = TBMagellanData.GetInstance().GetBridge().GetBattle();
        logicAgent_ = isLeftPlayer ? logicBattle.GetAttackAgent() : logicBattle.GetDefendAgent();
        // Replaces the inspector barWidth with the sprite's real width, so the slide distance
        // matches the bar.
        barWidth = barSprite.width;
    }

    #region event channel

    private void SkillTipPlay(TBSkillEvent skillEvent)
    {
        SkillInfo skillInfo = skillEvent.GetSkillInfo();
        int level = skillInfo.GetLevel();

        // Only event type 0 with a skill above level 1 shows a tip. Events that arrive
        // mid-animation are ignored, not queued.
        if ((int)skillEvent.GetType() == 0 && level > 1 && !isAnim)
        {
            if(logicAgent_.GetId() == skillEvent.GetCastAgentId())
            {
                int skillId = skillInfo.GetID();
                Dictionary<long, SailorInfo> rewardSailors = SailorTokenManager.GetInstance().GetRewardSailors();
                // The first reward sailor whose skill id matches sets the icon. With no match, the
                // previous icon stays.
                foreach(KeyValuePair<long, SailorInfo> kvp in rewardSailors)
                {
                    if(kvp.Value.GetSkillId() == skillId)
                    {
                        int iconId = kvp.Value.GetIcon();
                        string atlasName = "player_icon_" + iconId;
                        NGUIUtility.SafeSetSprite(sailorIcon, atlasName);
                        break;
                    }
                }
            }
            else
            {
                return;
            }

            isAnim = true;
            string name = LanguageManager.GetInstance().GetText(skillInfo.GetName());
            // Builds the localized level word, the level and the skill name; for example, level 3
            // gives "<level text>3 <name>".
            string skillLevelWithNameString = string.Format(LEVEL_WITH_NAME_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_level"), level.ToString(), name);
            NGUIUtility.SafeSetLabelText(skillLevelWithName, skillLevelWithNameString);
            StartCoroutine(PlayAnim());
        }
    }
    #endregion

    IEnumerator PlayAnim()
    {
        Vector3 goPos = tipBar.transform.localPosition;
        // The left bar moves right by barWidth and the right bar moves left; for example, a width
        // of 200 shifts x by +200 or -200 over goTime.
        int distance = isLeftPlayer ? barWidth : -barWidth;

        goPos.x += distance;
        HOTween.To(tipBar.transform, goTime, "localPosition", goPos);

        // Waits for the outward tween plus the hold time, then tweens back by the same distance.
        yield return new WaitForSeconds(stayTime + goTime);

        goPos.x -= distance;
        HOTween.To(tipBar.transform, backTime, "localPosition", goPos);

        yield return new WaitForSeconds(backTime);
        isAnim = false;
    }

    #region unity callback

    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", SkillTipPlay);
        EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", Init);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", SkillTipPlay);
        EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", Init);
    }
    #endregion
}
