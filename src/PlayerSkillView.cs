/*
 * Builds and updates one side's skill panel for an agent. Init tears down existing items and,
 * unless replaying a local video, creates a main-skill button per main skill and a passive icon
 * per other skill, keyed by skill id; each main skill is also registered with the battle guide.
 * Clicking a main skill toggles it as the reserved skill through the bridge, and selectSkill_
 * holds the one currently marked. Listeners registered in Awake refresh the power bar and re-sync
 * the marked skill with the bridge after effects play. They also stop a skill's blink when its
 * animation completes and hide the max-power effect when the battle ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 左右界面显示技能
/// </summary>
public class PlayerSkillView : MonoBehaviour
{
    public UIGrid InitiSkills;
    public UIGrid passiveSkills;
    public UISlider powerGroove;
    public UILabel powerThumb;
    public GameObject powerMaxEffect;
    private const string PASSIVE_SKILL_ITEM = "";
    /// <summary>
    /// 自己的所有技能
    /// </summary>
    private SkillInfo[] skillInfos_;
    //当前战斗的机器人类
    private TBLogicAgent agent_;
    private AgentInfo agentInfo_;
    //主动技By技能ID
    Dictionary<int, MainSkillItemController> mainSkills = new Dictionary<int, MainSkillItemController>();
    //被动技能ByID
    Dictionary<int, NormalSkillItemController> normalSkills = new Dictionary<int, NormalSkillItemController>();

    /// <summary>
    /// At most one main skill is marked as ordered at a time; null means none.
    /// </summary>
    private MainSkillItemController selectSkill_;

    public void Init( TBLogicAgent agent )
    {
        agent_ = agent;
        agentInfo_ = agent.GetAgentInfo();
        skillInfos_ = agent.GetSkillInfos();
        selectSkill_ = null;

        // Old items are destroyed immediately so they are gone before the grids are repositioned
        // below.
        foreach ( var skill in mainSkills.Values )
        {
            DestroyImmediate( skill.gameObject );
        }

        foreach ( var skill in normalSkills.Values )
        {
            DestroyImmediate( skill.gameObject );
        }
        normalSkills.Clear();
        mainSkills.Clear();

        // A local video replay builds no skill items, but the grids are still repositioned and the
        // power bar refreshed.
        if ( TBBattleContext.GetInstance().IsLocalVideo() && TBBattleContext.GetInstance().IsVideo() )
        {
            //无需初始化战斗技能
        }
        else
        {
            // Guide event ids count up per main skill: the first gets 100000 and key
            // "battle_guide_dialog_skill_100000", the second 100001.
            int startId = 100000;
            bool isfirst = true;
            for ( int i = 0; i < skillInfos_.Length; i++ )
            {
                BattleSkillCastTime type = skillInfos_[i].GetCastTime();
                if ( type == BattleSkillCastTime.MainSkill )
                {
                    MainSkillItemController controller = MainSkillItemController.Create( skillInfos_[i], ClickInitiSkill, agent_,InitiSkills.gameObject );
                    // Only the first main skill can be force-ordered by the guide; SetIsFirst must
                    // come before SetFOSkillCallback for the callback to stick.
                    if ( isfirst )
                    {
                        isfirst = false;
                        controller.SetIsFirst( true );
                        controller.SetFOSkillCallback( OrderSkill );
                    }
                    // The button prefab must carry a BattleGuideHandler; the guide calls
                    // ForceOrderSkill on it by name.
                    BattleGuideHandler guide = controller.gameObject.GetComponent<BattleGuideHandler>();
                    guide.eventId = startId;
                    guide.target = guide.gameObject;
                    guide.functionName = "ForceOrderSkill";
                    TBGuideItem item = new TBGuideItem();
                    item.languageKey = string.Format( "battle_guide_dialog_skill_{0}",startId );
                    item.handler = guide;
                    item.eventId = startId;
                    BattleGuideManager.GetInstance().AddItem( item );
                    // Dictionary.Add throws on a repeated key, so an agent's skill ids must be
                    // distinct.
                    mainSkills.Add( skillInfos_[i].GetID(), controller );
                    startId += 1;
                }
                else
                {
                    NormalSkillItemController controller = NormalSkillItemController.Create( skillInfos_[i], ClickPassiveSkill, agent_.GetId(),passiveSkills.gameObject );
                    normalSkills.Add( skillInfos_[i].GetID(), controller );
                }
            }
        }
        InitiSkills.Reposition();
        passiveSkills.Reposition();
        RefreshPowerGroove();
    }


    
    /// <summary>
    /// ForceOrder某个主动技
    /// </summary>
    /// <param name="controller"></param>
    private void OrderSkill( MainSkillItemController controller )
    {
        // Ignored during non-local video replay and while dialogue is showing, so the guide cannot
        // reserve a skill then.
        if ( !TBBattleContext.GetInstance().IsLocalVideo() && TBBattleContext.GetInstance().IsVideo() )
        {
            return;
        }

        if (TBBattleContext.GetInstance().IsTalk())
        {
            return;
        }

        // The previous mark is cleared before the new one is set and reserved through the bridge.
        if ( selectSkill_ != null )
        {
            selectSkill_.CancelOrderSkill();
        }
        selectSkill_ = controller;
        selectSkill_.OrderSkill();
        TBMagellanData.GetInstance().GetBridge().ReserveSkill( selectSkill_.GetSkillInfo().GetID() );
    }

    /// <summary>
    /// 点击主动技按钮
    /// </summary>
    /// <param name="controller"></param>
    private void ClickInitiSkill( MainSkillItemController controller )
    {
        if ( !TBBattleContext.GetInstance().IsLocalVideo() && TBBattleContext.GetInstance().IsVideo() )
        {
            return;
        }


        if (TBBattleContext.GetInstance().IsTalk())
        {
            return;
        }

        // Clicking the already-marked skill unmarks it and reserves -1, which
        // RefreshPowerByMainSkill also treats as no reservation.
        if ( selectSkill_ == controller )
        {
            selectSkill_.CancelOrderSkill();
            selectSkill_ = null;
            TBMagellanData.GetInstance().GetBridge().ReserveSkill( -1 );
            return;
        }

        if ( selectSkill_ != null )
        {
            selectSkill_.CancelOrderSkill();
        }
        selectSkill_ = controller;
        selectSkill_.OrderSkill();
        TBMagellanData.GetInstance().GetBridge().ReserveSkill( selectSkill_.GetSkillInfo().GetID() );
    }

    /// <summary>
    /// 查看被动技能
    /// </summary>
    /// <param name="info"></param>
    public void ClickPassiveSkill( SkillInfo info )
    {
        SkillTipDetailController.Create( info );
    }

    private void RefreshPowerGroove()
    {
        int powerValue = agentInfo_.GetPower();
        if ( powerValue == agentInfo_.GetPowerMax() )
        {
            if ( powerMaxEffect != null )
            {
                powerMaxEffect.SetActive( true );
            }
        }
        else if ( powerMaxEffect != null )
        {
            powerMaxEffect.SetActive( false );
        }
        // Example: 30 power of 60 sets the slider to 0.5, and the effect shows only at exactly 60.
        float slidervalue = (float)powerValue / (float)agentInfo_.GetPowerMax();
        NGUIUtility.SafeSetLabelText( powerThumb, powerValue.ToString() );
        powerGroove.sliderValue = slidervalue;
    }

    /// <summary>
    /// The event and value are ignored; the bar is always read fresh from the agent.
    /// </summary>
    private void RefreshPowerValue( TBSkillEvent skillEvent, int value )
    {
            RefreshPowerGroove();
    }

    private void RefreshPowerByMainSkill( TBSkillEvent skillEvent )
    {
        RefreshPowerGroove();
        if ( selectSkill_ != null )
        {
            // Only while a skill is marked: -1 from the bridge clears the mark, a known main-skill
            // id moves the mark to that skill, and any other id leaves it as is.
            int skillId = TBMagellanData.GetInstance().GetBridge().GetReserveSkill();
            if ( skillId == -1 )
            {
                selectSkill_.CancelOrderSkill();
                selectSkill_ = null;
                return;
            }

            if ( mainSkills.ContainsKey( skillId ) )
            {
                selectSkill_.CancelOrderSkill();
                selectSkill_ = mainSkills[skillId];
                selectSkill_.OrderSkill();
            }
        }
    }

    public void SkillAnimaFinish( TBSkillEvent skillEvent )
    {
        int skillId = skillEvent.GetSkillInfo().GetID();
        if ( mainSkills.ContainsKey( skillId ) )
        {
            // Clearing the flag ends the wait loop in MainSkillItemController.BlinkSkill.
            mainSkills[skillId].SetBlinkState( false );
        }
    }

    public void BattleFinished()
    {
        powerMaxEffect.SetActive( false );
    }

    void Awake()
    {
        // Each listener added here is removed in OnDestroy with the same name and handler.
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, int>( "SKILL_CAST_UI_EVENT", RefreshPowerValue );
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshPowerByMainSkill );
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>( "SKILL_ANIM_COMPELET", SkillAnimaFinish );
        EventNotificationCenter.GetInstance().AddListener( "BATTLE_FINISH", BattleFinished );
    }
    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, int>( "SKILL_CAST_UI_EVENT", RefreshPowerValue );
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshPowerByMainSkill );
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>( "SKILL_ANIM_COMPELET", SkillAnimaFinish );
        EventNotificationCenter.GetInstance().RemoveListener( "BATTLE_FINISH", BattleFinished );
    }
}
