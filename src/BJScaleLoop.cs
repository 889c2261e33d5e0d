/*
 * Play uses HOTween to tween localScale from its current value to that value times toScaleRatio
 * over time seconds and back, looping without end; the tweener is kept so OnDestroy can kill it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;

public class BJScaleLoop : MonoBehaviour {

    public float toScaleRatio = 0.0f;
    public float time = 0.0f;

    public bool isStartPlay = false;

    private Tweener tweener_ = null;

	// Use this for initialization
	void Start () 
    {
        if (isStartPlay)
        {
            this.Play();
        }
	}

    public void Play()
    {
        Vector3 scale = this.transform.localScale;
        // For example, scale (2,2,2) with ratio 0.5 oscillates between 2 and 1.
        scale *= this.toScaleRatio;

        tweener_ = HOTween.To(this.transform, time, new TweenParms().Prop("localScale", scale).Loops(-1, LoopType.Yoyo));
        tweener_.Play();
    }

    void OnDestroy()
    {
        if (tweener_ != null)
        {
            HOTween.Kill(tweener_);
        }
    }
}
