/*
 * Sets the speed of each Animator on this object and its children to the skill player's speed rate
 * when RefreshSpeedRate runs, and keeps the rate in speedRate_. The base class listeners are
 * enabled in Awake and disabled in OnDestroy.
 */
using UnityEngine;

public class TBAnimatorProp : TBItemProp
{
    protected GameObject animatorObj_;
    protected float speedRate_;
    void Awake()
    {
        ChangeBaseListenerState(true);
    }

    void OnDestroy()
    {
        ChangeBaseListenerState(false);
    }

    public override void RefreshSpeedRate()
    {
        SetSpeedRate(skillPlayer_.GetSpeedRate());
    }

    protected void SetSpeedRate(float speedRate)
    {
        speedRate_ = speedRate;
        Animator[] animators = this.gameObject.GetComponentsInChildren<Animator>();
        foreach (var anim in animators)
        {
            SetAnimatatorSpeed(anim, speedRate);
        }
    }

    protected void SetAnimatatorSpeed(Animator anim, float speedRate)
    {
        anim.speed = speedRate;
    }
}
