/*
 * Draws one path segment between chapters, either shown at once by Display or revealed by
 * animating an alpha cutoff. DoAnim switches the sprite to animAtlas and starts the cutoff at
 * startCutoff_. Update then moves it toward overCutoff_ over animTime_ seconds, and on arrival
 * restores the atlas saved by DoAnim.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPathController : MonoBehaviour{

    public UIAtlas animAtlas;	
	public int cutoffAlpha_;
	public UIWidget cutoffWidget_;
    public int startCutoff_;
    public int overCutoff_;
    public float animTime_;

	private bool isAnimating = false;
    private UIAtlas originalAtlas_;
    private float cutoffProgress_;

	public void Start() {
        cutoffWidget_ = this.gameObject.GetComponent<UIWidget>();
	}

	public void Display() {
        this.gameObject.SetActive(true);
		isAnimating = false;
	}
    
    public void Unactive() {
        this.gameObject.SetActive(false);
    }

	public void DoAnim() {
        this.gameObject.SetActive(true);
        originalAtlas_ = NGUIUtility.GetAtlas(this.transform);
        UISprite sprite = this.transform.GetComponent<UISprite>();
        NGUIUtility.SetAtlas(animAtlas, this.transform, sprite.spriteName, true);
		isAnimating = true;
		SetAlphaCutOff(startCutoff_);
		cutoffProgress_ = startCutoff_;
	}
	
	public bool IsAnim() {
		return isAnimating;
	}
	
	public void SetAlphaCutOff(int cutOffAlpha) {
        cutoffWidget_ = this.gameObject.GetComponent<UIWidget>();
		cutoffAlpha_ = cutOffAlpha;
		// Maps the 0–255 value to the shader's 0–1 range: 128 becomes about 0.502.
		float cutoffAlphaRal = 1f * cutoffAlpha_ / 255f;
		UIDrawCall target = null;
		// The widget's parent must be a UIPanel, or the cast throws.
		UIPanel parent = (UIPanel) cutoffWidget_.parent;
		List<UIDrawCall> childs = parent.drawCalls;
		// Looks for the panel draw call built from this widget's material and sets _Cutoff on that
		// draw call's rendered material. If there is none, the widget's material gets the value
		// instead.
		for (int i = 0, imax = childs.Count; i < imax; ++i) {
			UIDrawCall c = childs[i];
			if (c.baseMaterial == cutoffWidget_.material) {
				target = c;
                break;
			}
		}

		if (target == null) {
			cutoffWidget_.material.SetFloat("_Cutoff", cutoffAlphaRal);
			return;
		}
		
		MeshRenderer render = target.gameObject.GetComponent<MeshRenderer>();
		Material mat = render.sharedMaterial;
		mat.SetFloat("_Cutoff", cutoffAlphaRal);
	}

	public void Update() {
		if (!isAnimating) {
			return;
		}
		// The step per frame is range/animTime*deltaTime, added up as a float so that steps below
		// one still accumulate. For example, a range of 255 over 1 s at 60 fps gives 4.25 per frame.
		cutoffProgress_ += (overCutoff_ - startCutoff_) / animTime_ * Time.deltaTime;
		cutoffAlpha_ = (int)cutoffProgress_;
		int min = Mathf.Min(startCutoff_, overCutoff_);
		int max = Mathf.Max(startCutoff_, overCutoff_);
		// Clamping makes a final overshooting step land exactly on overCutoff_, which the equality
		// check below needs to end the animation in either direction.
		cutoffAlpha_ = Mathf.Clamp(cutoffAlpha_, min, max);
		SetAlphaCutOff(cutoffAlpha_);
		if (cutoffAlpha_ == overCutoff_) {
			isAnimating = false;
            UISprite sprite = this.transform.GetComponent<UISprite>();
			NGUIUtility.SetAtlas(originalAtlas_, this.transform, sprite.spriteName, true);
		}
	}

}
