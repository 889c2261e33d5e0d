/*
 * Drives one active-skill button in the battle UI: cost and icon, a turn-based cooldown overlay, a
 * blink when its skill is cast, a lock while the silence skill is on its agent, and an "ordered"
 * marker. Create instantiates the prefab, and Init binds the SkillInfo, click callback and owning
 * agent, then finds the matching logic skill among the agent's main skills. Listeners registered
 * in Awake and removed in OnDestroy feed RefreshMainSkill, OnBuff and OnBattleFinished. Clicks go
 * out through the callback. When flagged first, the button can also be ordered by the guide
 * through ForceOrderSkill.
 */
using System.Collections;
using UnityEngine;

public class MainSkillItemController : MonoBehaviour
{
    private const string INITI_SKILL_ITEM_PATH = "TBShipBattle/UI/MainSkillItem";
    /// <summary>
    /// Callbacks receive the button itself so the owner can tell which skill was clicked.
    /// </summary>
    public delegate void ItemDelegate( MainSkillItemController controller );
    protected ItemDelegate callback_;
    //skill info
    private SkillInfo skillinfo_;
    public UISprite icon;
    public UILabel powerCost;
    public GameObject lockObject;
    public GameObject orderObject;
    public UILabel orderLabel;
    public UIPanel orderPanel;
    //Flag for the first skill.
    private bool isFirstSkill_;
    /// <summary>
    /// True while the cooldown overlay is shown; RefreshSkillTurn only recomputes while this is
    /// set.
    /// </summary>
    private bool isCD_;
    public float blinkTime = 0.8f;
    /// <summary>
    /// Set by RefreshMainSkill and cleared from outside through SetBlinkState; BlinkSkill keeps
    /// blinking while it stays true.
    /// </summary>
    private bool blinkState_;
    private TBLogicSkill logicSkill_;
    private TBLogicAgent myAgent_;
    private Animator blinkAnimator_;
    private bool lockSkill_;
    private ItemDelegate forceOrderCall_;
    public UILabel useLimitTimer_;
    public UISprite useLimit_;
    public GameObject circleSlider;
    void Awake()
    {
        blinkAnimator_ = gameObject.GetComponent<Animator>();
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshMainSkill );
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>( "BUFF_MOUNT_EVENT", OnBuff );
        EventNotificationCenter.GetInstance().AddListener( "BATTLE_FINISH", OnBattleFinished );
        // Every button starts unlocked.
        LockSkill( false );
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshMainSkill );
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>( "BUFF_MOUNT_EVENT", OnBuff );
        EventNotificationCenter.GetInstance().RemoveListener( "BATTLE_FINISH", OnBattleFinished );
    }

    /// <summary>
    /// 当一个自己的Agent被附加buff时，如果是特定的沉默（禁技）buff，则沉默自己特定技能
    /// </summary>
    /// <param name="skillEvent"></param>
    public void OnBuff( TBSkillEvent skillEvent )
    {
        // myAgent_ is read here, so Init must have run before buff events arrive; buffs on other
        // agents are ignored.
        if ( skillEvent.GetCastAgentId() == myAgent_.GetId() )
        {
            TBEventType type = skillEvent.GetType();
            SkillInfo skill = skillEvent.GetSkillInfo();
            int judgeId = skill.GetID();
            // Only the silence skill affects the lock: mounting it locks, unmounting unlocks, and
            // all other buffs and event types are ignored.
            bool isSilence = judgeId == SkillManager.GetInstance().GetSilenceSkillId();
            switch ( type )
            {
                case TBEventType.buffMount:
                    if (isSilence)
                    {
                        LockSkill( true );
                    }
                    break;
                case TBEventType.buffUnmount:
                    if ( isSilence )
                    {
                        LockSkill( false );
                    }
                    break;
            }
        }
    }

    private void LockSkill( bool value )
    {
        lockSkill_ = value;
        lockObject.SetActive( value );
    }

    public void RefreshMainSkill( TBSkillEvent skillEvent )
    {
        // The SkillInfo is compared by reference, so the event must carry the same instance passed
        // to Init.
        if ( skillEvent.GetCastAgentId() == myAgent_.GetId() &&
            skillEvent.GetSkillInfo() == skillinfo_ &&
            skillEvent.GetType() == TBEventType.skillCast )
        {
            // The cast puts the button into cooldown at full fill; RefreshSkillTurn below then
            // replaces that with the real remaining turns.
            RefreshState( true );
            SetBlinkState( true );
            // Coroutines cannot start on an inactive object, so a hidden button keeps the blink
            // flag but does not animate.
            if ( gameObject.activeInHierarchy )
            {
                StartCoroutine( BlinkSkill() );
            }
        }
        // Runs for every effect event, not only matching ones, so each played effect refreshes the
        // cooldown count.
        RefreshSkillTurn( logicSkill_ );
    }

    public static MainSkillItemController Create( SkillInfo skillinfo, ItemDelegate callback, TBLogicAgent agent, GameObject parent )
    {
        // The prefab at this Resources path must carry this component.
        GameObject item = ( GameObject )Instantiate( Resources.Load( INITI_SKILL_ITEM_PATH ) );
        NGUIUtility.SetParent( item, parent );
        MainSkillItemController controller = item.GetComponent<MainSkillItemController>();
        controller.Init( skillinfo, callback, agent );
        return controller;
    }
    public void Init( SkillInfo skillinfo, ItemDelegate callback, TBLogicAgent agent )
    {
        NGUIUtility.SafeSetLabelText( orderLabel, LanguageManager.GetInstance().GetText( "order_skill_label" ) );
        orderObject.SetActive( false );
        orderLabel.gameObject.SetActive( false );
        // Init resets the cooldown fill, first-skill flag and slider, so a reused button starts
        // out of cooldown.
        useLimit_.fillAmount = 0;
        isFirstSkill_ = false;
        circleSlider.SetActive( false );
        skillinfo_ = skillinfo;
        callback_ = callback;
        NGUIUtility.SafeSetLabelText( powerCost, skillinfo_.GetCostPower().ToString() );
        NGUIUtility.SafeSetSprite( icon, GlobalConfig.GetSkillImageName( skillinfo_.GetID() ) );
        myAgent_ = agent;
        var mainSkills = myAgent_.GetMainSkills();
        // The agent's main skills must include this skill's id; otherwise logicSkill_ stays unset
        // and RefreshSkillTurn gets no skill to read.
        foreach ( var item in mainSkills )
        {
            if ( item.GetId() == skillinfo_.GetID() )
            {
                logicSkill_ = item;
                break;
            }
        }
    }

    public void OnSkill()
    {
        if ( callback_ != null )
        {
            callback_( this );
        }
    }

    public void SetIsFirst( bool val )
    {
        isFirstSkill_ = val;
    }

    public void SetFOSkillCallback( ItemDelegate callfunc )
    {
        // The callback is kept only if SetIsFirst(true) was called first, so that order matters.
        if ( isFirstSkill_ )
        {
            forceOrderCall_ = callfunc;
        }
    }

    public void ForceOrderSkill()
    {
        if ( isFirstSkill_ && forceOrderCall_ != null )
        {
            forceOrderCall_( this );
        }
    }

    public IEnumerator BlinkSkill()
    {
        blinkAnimator_.enabled = true;

        // The animator stays on while the flag holds and the flag is rechecked every blinkTime
        // seconds, so blinking can outlast the flag by up to 0.8 s by default.
        while ( blinkState_ )
        {
            yield return new WaitForSeconds( blinkTime );
        }

        blinkAnimator_.enabled = false;

        Color color = icon.color;
        color.a = 1f;
        // After blinking, the icon is faded back to full alpha over half of blinkTime, which is
        // 0.4 s by default.
        TweenColor.Begin( icon.gameObject, blinkTime * 0.5f, color );
    }

    public void RefreshState( bool value )
    {
        isCD_ = value;
        circleSlider.SetActive( value );
        useLimit_.fillAmount = value ? 1 : 0;
    }

    public void RefreshSkillTurn( TBLogicSkill skill )
    {
        if ( isCD_ )
        {
            int totalturn = TBMagellanData.GetInstance().GetBridge().GetBattle().GetTotalTurnCount();
            int nextCast = skill.GetNextUseTurn();
            // Example: next use on turn 7 at total turn 5 gives 2, so the label shows "2" and with
            // a 4-turn cooldown the fill is 0.5.
            int available = nextCast - totalturn;
            // Cooldown ends once the count reaches zero or drops below it.
            if ( available <= 0 )
            {
                RefreshState( false );
                return;
            }
            circleSlider.SetActive( true );
            NGUIUtility.SafeSetLabelText( useLimitTimer_, available.ToString() );
            useLimit_.fillAmount = (float)available / (float)skillinfo_.GetUseCD();
        }
    }

    public SkillInfo GetSkillInfo()
    {
        return skillinfo_;
    }


    public void OrderSkill()
    {
        orderObject.SetActive( true );
        orderLabel.gameObject.SetActive( true );
        // The marker's Animator runs only while the skill is ordered; CancelOrderSkill turns it
        // off before hiding the marker.
        orderPanel.gameObject.GetComponent<Animator>().enabled = true;
    }

    public void CancelOrderSkill()
    {
        orderPanel.gameObject.GetComponent<Animator>().enabled = false;
        orderObject.SetActive( false );
        orderLabel.gameObject.SetActive( false );
    }

    public void OnBattleFinished()
    {
        // Order markers are hidden at battle end only if the button is still active in the
        // hierarchy.
        if ( gameObject.activeInHierarchy )
        {
            if ( orderPanel != null )
            {
                orderLabel.gameObject.SetActive( false );
            }

            if ( orderObject != null )
            {
                orderObject.SetActive( false );
            }
        }
    }

    public void SetBlinkState( bool state )
    {
        blinkState_ = state;
    }
}
