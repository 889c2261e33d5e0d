/*
 * Adds a scale pulse on targetIcon to each NumberAnimEffect Play. Each Play resets the icon to
 * originScale*startScaleRate and yoyos it toward originScale*scaleRate. OnEndPlaying kills the
 * tween and puts originScale back.
 */
using UnityEngine;
using Holoville.HOTween;

public class CurrencyAnimEffect : NumberAnimEffect {

    public Transform targetIcon;

    public float startScaleRate;
    public float scaleRate;

    public int loopTimes;

    Vector3 originScale;
    /// <summary>
    /// Lets SetOriginScale, if called before Start, keep its scale instead of the icon's current
    /// scale.
    /// </summary>
    bool isInit = false;
	
	//动画的方法不能覆盖基类的，基类是重写，不是覆盖

    public void Start()
    {
        if (!isInit)
        {
            originScale = targetIcon.localScale;
			isInit = true;
        }
    }

    public override void Play(int startNum, int add)
    {
        base.Play(startNum, add);

        // Kills any pulse still running so that two tweens do not fight over localScale.
        HOTween.Kill(targetIcon);
        targetIcon.localScale = originScale*startScaleRate;

        TweenParms tweenParms = new TweenParms();
        tweenParms.Prop("localScale", originScale * scaleRate);
        // Two yoyo loops make one out-and-back pulse, so this gives loopTimes pulses.
        tweenParms.Loops(loopTimes*2, LoopType.Yoyo);
        tweenParms.Ease(EaseType.EaseInQuad);

        // Time for one leg. With changeTime 2 and loopTimes 2 each leg lasts 0.5 s, and the 4 legs
        // together fill the 2 s count.
        float tm = changeTime / loopTimes / 2;
        HOTween.To(targetIcon, tm, tweenParms).Play();
    }

    public override void Play(int startNum, int add, bool isTurnBackColor, SystemDelegate.VoidDelegate callback = null)
    {
        base.Play(startNum, add, isTurnBackColor, callback);
        
        HOTween.Kill(targetIcon);
        targetIcon.localScale = originScale * startScaleRate;

        TweenParms tweenParms = new TweenParms();
        tweenParms.Prop("localScale", originScale * scaleRate);
        tweenParms.Loops(loopTimes*2, LoopType.Yoyo);
        tweenParms.Ease(EaseType.EaseInQuad);

        float tm = changeTime / loopTimes / 2;
        HOTween.To(targetIcon, tm, tweenParms).Play();
    }

    public void SetOriginScale(Vector3 scale)
    {
        originScale = scale;
        isInit = true;
    }

    protected override void OnEndPlaying()
    {
        base.OnEndPlaying();

        HOTween.Kill(targetIcon);
        targetIcon.localScale = originScale;
    }
}
