/*
 * Sets every AnimationState of each legacy Animation on this object and its children to the skill
 * player's speed rate, and keeps that rate in speedRate_. The base class listeners are switched on
 * in Awake and off in OnDestroy.
 */
using UnityEngine;

public class TBAnimationProp:TBItemProp
{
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
        Animation[] animations = this.gameObject.GetComponentsInChildren<Animation>();
        foreach (var anim in animations)
        {
            SetAnimationSpeed(anim, speedRate);
        }
    }

    protected void SetAnimationSpeed(Animation anim, float speedRate)
    {
        foreach (AnimationState state in anim)
        {
            state.speed = speedRate;
        }
    }
}
