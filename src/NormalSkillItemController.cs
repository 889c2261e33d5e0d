/*
 * Drives one passive-skill icon. Create instantiates the prefab, and Init stores the skill, a
 * click callback and the owning agent's id. A click passes the SkillInfo to the callback. A
 * PLAYING_EFFECT_EVENT for the same skill and agent sets the blink flag and runs DoBlink. DoBlink
 * plays the Animator for blinkTime seconds, clears the flag and fades the icon back to full alpha.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 普通技能Item控制器
/// 只有在技能释放时会闪烁
/// </summary>
public class NormalSkillItemController : MonoBehaviour
{
    /// <summary>
    /// Unlike the main-skill button, the callback receives only the SkillInfo, which is enough to
    /// open a detail view.
    /// </summary>
    public delegate void ItemDelegate( SkillInfo info );
    //技能图片名字的格式 skill_skillid
    private const string NROMAL_SKILL_ITEM_PATH = "TBShipBattle/UI/NormalSkillItem";
    public const string SKILL_ICON_FORMAT = "skill_{0}";
    public UISprite icon;
    protected ItemDelegate callback_;
    public float blinkTime = 1.5f;
    private Animator blinkAnimator_;
    private SkillInfo skillinfo_;
    private bool blinkState_;
    /// <summary>
    /// Agent id matched against the event's cast agent, so two agents sharing a skill blink
    /// separately.
    /// </summary>
    private int id_;
    public float skillPlayTimeDelayed = 2f;

    public static NormalSkillItemController Create( SkillInfo skillinfo, ItemDelegate callback, int id, GameObject parent )
    {
        GameObject item = ( GameObject )Instantiate( Resources.Load( NROMAL_SKILL_ITEM_PATH ) );
        NGUIUtility.SetParent( item, parent );
        NormalSkillItemController controller = item.GetComponent<NormalSkillItemController>();
        controller.Init( skillinfo, callback, id );
        return controller;
    }

    public void Init( SkillInfo skillinfo, ItemDelegate callback, int id )
    {
        id_ = id;
        skillinfo_ = skillinfo;
        callback_ = callback;
        NGUIUtility.SafeSetSprite( icon, GlobalConfig.GetSkillImageName( skillinfo_.GetID() ) );
    }

    public void OnNormalSkill()
    {
        if ( callback_ != null )
        {
            callback_( skillinfo_ );
        }
    }

    public void SetBlinkState( bool state )
    {
        blinkState_ = state;
    }


    public IEnumerator DoBlink()
    {
        // Does nothing when the object is inactive; then the flag stays set.
        if ( gameObject.active )
        {
            // If the flag was cleared before the coroutine ran, the animation is skipped and only
            // the reset below happens.
            if ( blinkState_ )
            {
                blinkAnimator_.enabled = true;
                yield return new WaitForSeconds( blinkTime );
            }
            blinkAnimator_.enabled = false;
            SetBlinkState( false );
            Color tweenColor = icon.color;
            tweenColor.a = 1;
            // With the default 1.5 s blinkTime the fade back to full alpha takes 0.3 s.
            TweenColor.Begin( icon.gameObject, blinkTime * 0.2f, tweenColor );
        }
    }

    public void RefreshNormalSkill( TBSkillEvent skillEvent )
    {
        // The SkillInfo is compared by reference, as in the main-skill button.
        if ( skillEvent.GetSkillInfo() == skillinfo_ && skillEvent.GetCastAgentId() == id_ )
        {
            SetBlinkState( true );
            if ( gameObject.activeInHierarchy )
            {
                StartCoroutine( DoBlink() );
            }
        }
    }

    void Awake()
    {
        // The listener and animator are both set up in Awake, so the animator is ready before any
        // event can start DoBlink.
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshNormalSkill );
        blinkAnimator_ = gameObject.GetComponent<Animator>();
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>( "PLAYING_EFFECT_EVENT", RefreshNormalSkill );
    }
}
