/*
 * Plays a two-stage light effect. DoAnim starts the token-left light path. Update waits for it to
 * end, then starts the mask move and fades the path's cutoff widget. Once the mask finishes, a
 * coroutine flashes lightWidget_ up and back down. IsFinish reports false from DoAnim until that
 * flash's wait has elapsed.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

public class SailorTokenSwitchAnim : MonoBehaviour {
    public float delayLightTime_ = 0.1f;

    public UIWidget lightWidget_;
    public MapPathController tokenLeftLight_;
    public MaskMoveAnim maskMoveAnim_;

    bool isStartAnim_ = false;
    bool isWaitTokenLeftLight_ = false;
    /// <summary>
    /// Incremented per DoAnim so a coroutine from an earlier run cannot clear isStartAnim_ for a
    /// newer one.
    /// </summary>
    int animId_ = 0;

    // Use this for initialization
    public void Start() {
        maskMoveAnim_.StopAnim();
        tokenLeftLight_.Unactive();
    }

    public void DoAnim() {
        // On a restart, tweens still running on both widgets are killed before replaying.
        if (isStartAnim_) { 
            // just for robust
            HOTween.Kill(tokenLeftLight_.cutoffWidget_);
            HOTween.Kill(lightWidget_);
        }
        isStartAnim_ = true;
        isWaitTokenLeftLight_ = true;
        ++animId_;
        tokenLeftLight_.DoAnim();
        tokenLeftLight_.cutoffWidget_.alpha = 1f;
    }
	
	// Update is called once per frame
	public void Update () {
        if (!isStartAnim_) {
            return;
        }
        if (isWaitTokenLeftLight_) {
            if (!tokenLeftLight_.IsAnim()) {
                maskMoveAnim_.PlayAnimation();
                isWaitTokenLeftLight_ = false;
                tokenLeftLight_.cutoffWidget_.alpha = 1f;
                HOTween.To(tokenLeftLight_.cutoffWidget_, delayLightTime_, 
                    new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)).Play();
            } else {
                return;
            }
        } 

        // Checked every frame while isStartAnim_ stays true, so a coroutine can start on each
        // frame until the first one clears the flag.
        if(maskMoveAnim_.IsFinish()) {
            StartCoroutine(DelayLightClose());
        }
	}

    public IEnumerator DelayLightClose() {
        int curAnimId = animId_;
        Color color = Color.white;
        color.a = 0;
        lightWidget_.color = color;
        Color lightColor = color;
        lightColor.a = 1f;
        Sequence playAction = new Sequence();
        // The flash is split into halves, e.g. 0.1 gives 0.05 up and 0.05 down, and the wait below
        // matches the total.
        playAction.Append(HOTween.To(lightWidget_, delayLightTime_ / 2, new TweenParms().Prop("color", lightColor)));
        playAction.Append(HOTween.To(lightWidget_, delayLightTime_ / 2, new TweenParms().Prop("color", color)));

        playAction.Play();
        yield return new WaitForSeconds(delayLightTime_);
        if (curAnimId == animId_) {
            isStartAnim_ = false;
        }
    }
    
    public bool IsFinish() {
        return !isStartAnim_;
    }
}
