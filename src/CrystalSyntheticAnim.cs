/*
 * Drives the crystal merge animation as a chain of states. A left speed-up is followed by a left
 * light fade-in, then a mask move with the right speed-up, then a right light fade-in. After that
 * both lights fade out and both speeds wind down before the state returns to finish. Each stage
 * moves to the next through SetState, called from a coroutine, a HOTween completion callback or
 * Update polling the mask. The coroutines check IsAnim on every frame, so ResetAnim, which sets
 * finish, stops them early.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CrystalSyntheticAnim : MonoBehaviour
{
    private const int LEFT_INDEX = 0;
    private const int RIGHT_INDEX = 1;

    public AnimationCurve curve;
    public float speedUpTime;
    public float lightingTime;

    public UIPanel leftLight;
    public UIPanel rightLight;

    public MaskMoveAnim maskMoveAnim;

    public BJPrefabGenerator leftHoloGenerator;
    public BJPrefabGenerator rightHoloGenerator;

    /// <summary> 煤气罐巴拉转 -> 左爆光 -> 绿条移动 -> 右爆光 -> 左右爆全灭 -> 结束 </summary>
    public enum AnimState
    {
        leftBack,
        leftLight,
        maskMove,
        rightLight,
        disappear,
        finish,
        nullState,
    }

    /// <summary>
    /// Index 0 is the left speed and index 1 the right; SpeedUp and SpeedUpRevert set them from
    /// curve.
    /// </summary>
    private float[] rotateSpeed_ = new float[2];
    public AnimState animState_;

    public void Start()
    {
        // Starting at finish keeps IsAnim false until PlayAnimation runs.
        animState_ = AnimState.finish;
    }

    /// <summary>
    /// Returns every part to rest and sets finish directly rather than through SetState, so no
    /// state case runs. Running coroutines see IsAnim false at their next check and stop.
    /// </summary>
    public void ResetAnim()
    {
        rotateSpeed_[0] = 0.0f;
        rotateSpeed_[1] = 0.0f;

        leftLight.alpha = 0.0f;
        rightLight.alpha = 0.0f;


        animState_ = AnimState.finish;

        maskMoveAnim.StopAnim();

        leftHoloGenerator.isTriggle_ = false;
        leftHoloGenerator.Reset();

        rightHoloGenerator.isTriggle_ = false;
        rightHoloGenerator.Reset();
    }

    public void PlayAnimation()
    {
        ResetAnim();

        SetState(AnimState.leftBack);
    }

    public bool IsAnim()
    {
        return animState_ != AnimState.finish;
    }

    public void Update()
    {
        // Only the mask stage is polled here; the other stages advance through coroutines or tween
        // callbacks.
        if (animState_ != AnimState.maskMove)
        {
            return;
        }

        if (maskMoveAnim.IsFinish())
        {
            SetState(AnimState.rightLight);
        }
    }

    /// <summary>
    /// Samples curve at the elapsed time on each frame. The time is updated after the loop test, so
    /// the last sample can land slightly past speedUpTime. Passing nullState means no follow-on
    /// state is set.
    /// </summary>
    private IEnumerator SpeedUp(int speedIndex, AnimState finishState)
    {
        float currentTime = 0.0f;
        float startTime = Time.time;

        yield return 1;

        while (currentTime < speedUpTime && IsAnim())
        {
            currentTime = Time.time - startTime;
            rotateSpeed_[speedIndex] = curve.Evaluate(currentTime);
            yield return 1;
        }

        if (IsAnim() && finishState != AnimState.nullState)
        {
            SetState(finishState);
        }
    }

    /// <summary>
    /// Plays the same curve backwards, from speedUpTime toward zero.
    /// </summary>
    private IEnumerator SpeedUpRevert(int speedIndex, AnimState finishState)
    {
        float currentTime = speedUpTime;
        float startTime = Time.time;

        yield return 1;

        while (currentTime > 0.0f && IsAnim())
        {
            currentTime = speedUpTime - (Time.time - startTime);
            rotateSpeed_[speedIndex] = curve.Evaluate(currentTime);
            yield return 1;
        }

        // After the loop the speed is forced to exactly zero, whatever the last sample was.
        rotateSpeed_[speedIndex] = 0.0f;

        if (IsAnim() && finishState != AnimState.nullState)
        {
            SetState(finishState);
        }
    }

    public void SetState(AnimState animState)
    {
        // Asking for the current state again does nothing, so a repeated callback cannot restart a
        // stage.
        if (animState == animState_)
        {
            return;
        }

        switch (animState)
        {
            case AnimState.leftBack:
                {
                    BJDebug.Log("new state is " + animState);
                    // 煤气罐转动
                    StartCoroutine(SpeedUp(LEFT_INDEX, AnimState.leftLight));
                }
                break;
            case AnimState.leftLight:
                {
                    leftLight.alpha = 0.0f;

                    leftHoloGenerator.isTriggle_ = true;

                    // When the fade to full alpha completes, LeftLightFinish moves the chain on to
                    // maskMove.
                    HOTween.To(leftLight, lightingTime, new TweenParms()
                        .Prop("alpha", 1)
                        .OnComplete(new TweenDelegate.TweenCallback(LeftLightFinish))).Play();
                }
                break;
            case AnimState.maskMove:
                {
                    // 遮罩移动
                    StartCoroutine(SpeedUp(RIGHT_INDEX,AnimState.nullState));

                    maskMoveAnim.PlayAnimation();
                }
                break;
            case AnimState.rightLight:
                {
                    rightLight.alpha = 0.0f;

                    rightHoloGenerator.isTriggle_ = true;

                    HOTween.To(rightLight, lightingTime, new TweenParms()
                        .Prop("alpha", 1)
                        .OnComplete(new TweenDelegate.TweenCallback(RightLightFinish))).Play();
                }
                break;
            case AnimState.disappear:
                {
                    HOTween.To(leftLight, lightingTime, new TweenParms().Prop("alpha", 0)).Play();
                    HOTween.To(rightLight, lightingTime, new TweenParms().Prop("alpha", 0)).Play();

                    // Both speeds wind down alongside the fades, but neither sets a state;
                    // FinishImpl ends the sequence instead.
                    StartCoroutine(SpeedUpRevert(RIGHT_INDEX, AnimState.nullState));
                    StartCoroutine(SpeedUpRevert(LEFT_INDEX, AnimState.nullState));


                    StartCoroutine(FinishImpl());
                }
                break;
            default:
                break;

        }
        // The state is stored after the switch. Each started coroutine yields before its first
        // check, so it already sees the new state when it resumes.
        animState_ = animState;
    }

    private IEnumerator FinishImpl()
    {
        // Waits as long as the fade-out tweens last, then resets only if no other state has taken
        // over in the meantime.
        yield return new WaitForSeconds(lightingTime);

        if (animState_ == AnimState.disappear)
        {
            ResetAnim();
            // ResetAnim has already set finish, so this SetState call returns at once.
            SetState(AnimState.finish);
        }
    }

    public void LeftLightFinish()
    {
        SetState(AnimState.maskMove);
    }

    public void RightLightFinish()
    {
        SetState(AnimState.disappear);
    }
}
