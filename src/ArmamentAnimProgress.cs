/*
 * Animates one progress bar that jitters around a standard value. SetStardardValue starts a
 * HOTween slider tween whose completion launches the next tween, forming a chain that runs until
 * another call kills it. NoProgress breaks the chain by tweening the bar and its foreground alpha
 * to zero.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 武装强化界面
/// 进度条
/// </summary>
public class ArmamentAnimProgress : MonoBehaviour {

    // 跳动幅度的相对比值
    public Vector2 shakeRange;
    // 跳动时间
    public float shakeTime;
    // 升起或归零的时间
    public float upperTime;
    public UISlider progress;
    public GameObject fireBg;

    // 当前的进度值
    private float standardValue_;
    private Tweener curTweener_;

	/// <summary>
	/// The first move uses upperTime so the bar rises to the new level; every later jitter uses
	/// shakeTime.
	/// </summary>
	public void SetStardardValue(float standardValue) {
		if(curTweener_ != null) {
			curTweener_.Kill();
		}
		fireBg.SetActive(true);
		standardValue_ = standardValue;
		LauchNewShake(upperTime);
	}

    public void NoProgress() {
        if (curTweener_ != null) {
            curTweener_.Kill();
        }
        // The slider and the foreground alpha both fade to 0 over upperTime, and the fire
        // background hides right away.
        curTweener_ = HOTween.To(progress, upperTime, new TweenParms().Prop("sliderValue", 0));
        curTweener_.Play();
        UIWidget foregroud = progress.foregroundWidget;
        HOTween.To(foregroud, upperTime, new TweenParms().Prop("alpha", 0)).Play();
        standardValue_ = 0;
        fireBg.SetActive(false);
    }
    
    // 普通的跳动
    void LanchNormalShake() {
		LauchNewShake(shakeTime);
	}
	
	// 新的跳动
	void LauchNewShake(float curShakeTime) {
	    UIWidget foregroud = progress.foregroundWidget;
		foregroud.alpha = 1;
		
		// The target is the standard value scaled by a random factor. For example, 0.6 with a
		// shakeRange of (0.9, 1.1) gives 0.54 to 0.66. OnComplete starts the next jitter, so the
		// chain only stops when curTweener_ is killed.
		float targetValue = standardValue_ * Random.Range(shakeRange.x, shakeRange.y); 
		curTweener_ = HOTween.To(progress, curShakeTime, new TweenParms().Prop("sliderValue", targetValue).OnComplete(LanchNormalShake));
		curTweener_.Play();
	}
}
