/*
 * Plays a HOTween color tween on a set of NGUI widgets, and can stop it and restore their colors.
 * A null aliveTweens_ marks the idle state. PlayAnimation starts only when idle and fills the
 * tween and original-color arrays in widget order. StopAnimation kills each tween, optionally
 * restores the colors, and clears both arrays. Disabling the component stops a running animation.
 */
using UnityEngine;
using Holoville.HOTween;

public class ColorAnimation : MonoBehaviour 
{
	public UIWidget[] widgets_;
	public float time_;
	public EaseType easeType_;
	public LoopType loopType_;
	public bool isLoop_;
	public bool isAlphaAnim_ = true;
	public bool isRevertToOriginColor_ = true;
	public Color fromColor_;
	private Color[] originColors_;
	private Tweener[] aliveTweens_;
	
	public void PlayAnimation()
	{
		if (!IsFinish())
		{
			return;
		}
		
		originColors_ = new Color[widgets_.Length];
		aliveTweens_ = new Tweener[widgets_.Length];
		
		int index = 0;
		foreach(var widget in widgets_)
		{
			originColors_[index] = widget.color;
			Color color = fromColor_;
			if (isAlphaAnim_)
			{
				color = widget.color;
				color.a = fromColor_.a;
			}
			
			// HOTween.From jumps to the given color and tweens back to the widget's current color;
			// a loop count of -1 repeats without end.
			aliveTweens_[index] = HOTween.From(widget,
			                                   time_,
			                                   new TweenParms()
			                                   .Prop("color", color)
			                                   .Ease(easeType_)
			                                   .Loops((isLoop_ ? -1 : 1), loopType_));
			aliveTweens_[index++].Play();
		}
	}
	
	public bool IsFinish()
	{
		return aliveTweens_ == null;
	}
	
	public void StopAnimation()
	{
		int index = 0;
		foreach(var widget in widgets_)
		{
			aliveTweens_[index].Kill();
			// When colors are not restored, the index must still advance so that the next widget
			// is matched with its own tween.
			if (!isRevertToOriginColor_)
			{
				++index;
				continue;
			}
			widget.color = originColors_[index++];
		}
		aliveTweens_ = null;
		originColors_ = null;
	}
	
	public void OnDisable()
	{
		if (!IsFinish())
		{
			StopAnimation();
		}
	}
}
