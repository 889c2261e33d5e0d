/*
 * Drives the armament enhancement animation. Start spawns progressCount progress bars under
 * uiGrid. PlayAnimation and PlayFailAnimation are coroutines that move those bars between the low
 * and high value ranges, flash the spark sprite with HOTween and wait out set delays. Each run
 * takes a new animId and, after every wait, exits if the id has moved on, so a newer run makes an
 * older one stop. isAnim_ stays set while a run is active and is cleared when the run finishes or
 * StopAnim runs; IsFinishAnim reports the inverse.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 控制强化动画（进度条的变化、烟花播放、圈圈旋转时间）
/// </summary>
public class ArmamentAnim : MonoBehaviour {

	public GameObject preProgressObj;
	public GameObject circleEffectObj;
	public UIGrid uiGrid;
	
	public int progressCount;
	public Vector2 lowProgress;
	public Vector2 highProgress;
	
	public ParticleSystem[] particles;
	public float highEmissionRate;

	public Transform circleFrame;
	public Animator circleAnimator;
	public AnimationCurve rotateCurve;
	public AnimationCurve failCurve;
	public float speedUpTime;
	public float circleDisappearTime;
	public float delayDisappear;

	public UISprite sparkFireSprite;
	public LoopType sparkFireLoopType;
	public float sparkTime;
	public float sparkAlpha;

	private bool isAnim_;
	private float lowEmissionRate_;
	private bool isStart_;
	private Vector3 circleScale_;
	private Tweener sparkFireTween_;
	
	// Coroutine过程中的Id记录。若Id变更，则动画被中断！
	private int animId;	

	public float circleShrinkRate = 0.35f;

	private System.Collections.Generic.List<ArmamentAnimProgress> progresses_ 
		= new System.Collections.Generic.List<ArmamentAnimProgress>();

	/// <summary>
	/// Each bar starts at a random value inside lowProgress, with x as the minimum and y as the
	/// maximum. For example, (0.2, 0.4) can give 0.31.
	/// </summary>
	public void Start() {
		for(int i = 0; i < progressCount; ++i) {
			GameObject go = HTUtility.BuildPrefab(preProgressObj, uiGrid.transform);
			ArmamentAnimProgress aap = go.GetComponent<ArmamentAnimProgress>();
			aap.SetStardardValue(Random.Range(lowProgress.x, lowProgress.y));
			progresses_.Add(aap);
		}
		uiGrid.Reposition();
		isAnim_ = false;
		isStart_ = true;
	}
	
	public IEnumerator PlayAnimation() {
		if(isAnim_) {
			StopAnim();
		}
		isAnim_ = true;
		int curAnimId = ++this.animId;
		if(curAnimId != animId) yield break;
		
		if(circleAnimator != null) {
			circleAnimator.SetTrigger("circle");
		}
		SetProgressesRate(highProgress);
		// Loops(-1) repeats the alpha tween to sparkAlpha without end, so it runs until it is
		// killed further down or by StopAnim.
		sparkFireTween_ = HOTween.To(sparkFireSprite, sparkTime, new TweenParms().Prop("color", new UnityEngine.Color(1, 1, 1, sparkAlpha)).Loops(-1, sparkFireLoopType));
		sparkFireTween_.Play();
		
		// The hold at the high values lasts delayDisappear plus circleDisappearTime. The id check
		// after each wait ends the run here if a newer run has started.
		yield return new WaitForSeconds(delayDisappear);
		if(curAnimId != animId) yield break;
		
		yield return new WaitForSeconds(circleDisappearTime);
		if(curAnimId != animId) yield break;
		
		SetProgressesRate(lowProgress);
		// The endless spark loop must be killed before the sprite alpha is faded back to 0 over
		// sparkTime.
		sparkFireTween_.Kill();
		sparkFireTween_ = null;
		HOTween.To(sparkFireSprite, sparkTime, new TweenParms().Prop("color", new UnityEngine.Color(1, 1, 1, 0))).Play();
		
		yield return StartCoroutine(SpeedUpRevert(rotateCurve, curAnimId));
		if(curAnimId != animId) yield break;
		
		// This line is reached only when no newer run took over, and only then does IsFinishAnim
		// turn true.
		isAnim_ = false;
	}
	
	public IEnumerator PlayFailAnimation() {
		if(isAnim_) {
			StopAnim();
		}
		isAnim_ = true;
		int curAnimId = ++this.animId;
		// The fail run waits speedUpTime, drops every bar to zero, waits about speedUpTime again,
		// then restores random low values.
		yield return StartCoroutine(SpeedupRotate(curAnimId));
		if(curAnimId != animId) yield break;
		
		SetNoProgress();
		yield return StartCoroutine(SpeedUpRevert(failCurve, curAnimId));
		if(curAnimId != animId) yield break;
		SetProgressesRate(lowProgress);
		
		isAnim_ = false;
	}

	public bool IsFinishAnim() {
		return !isAnim_;
	}
	
	/// <summary>
	/// Kills every HOTween tween on this GameObject and on the spark sprite. It then puts the bars
	/// back to low values and hides the spark immediately.
	/// </summary>
	public void StopAnim() {
		HOTween.Kill(gameObject);
		HOTween.Kill(sparkFireSprite);
		SetProgressesRate(lowProgress);
		sparkFireSprite.alpha = 0;
		sparkFireTween_ = null;
		isAnim_ = false;
	}
	
	/// <summary>
	/// Yields one frame, then keeps yielding each frame until speedUpTime seconds of game time pass
	/// or animId changes.
	/// </summary>
	private IEnumerator SpeedupRotate(int curAnimId) {
		float currentTime = 0;
        float startTime = Time.time;
        yield return 1;
        
        while(currentTime < speedUpTime && curAnimId == animId) {
            currentTime = Time.time - startTime;
            yield return 1;
        }
	}
	
	/// <summary>
	/// Counts down from speedUpTime with the same per-frame wait, and ends early when animId
	/// changes.
	/// </summary>
	private IEnumerator SpeedUpRevert(AnimationCurve revertCurve, int curAnimId) {
		float currentTime = speedUpTime;
        float startTime = Time.time;
        yield return 1;
        
        while(currentTime > 0 && curAnimId == animId) {
            currentTime = speedUpTime - (Time.time - startTime);
            yield return 1;
        }
	}

	
	private void SetNoProgress() {
		foreach(ArmamentAnimProgress aap in progresses_) {
			aap.NoProgress();
		}
	}
	
	/// <summary>
	/// Each bar gets its own random value within the range, so the bars differ from one another.
	/// </summary>
	private void SetProgressesRate(Vector2 range) {
		foreach(ArmamentAnimProgress aap in progresses_) {
			aap.SetStardardValue(Random.Range(range.x, range.y));
		}
	}
	
	private void SetParticeRate(float rate) {
		foreach(ParticleSystem particle in particles) {
			particle.emissionRate = rate;
		}
	}
}
