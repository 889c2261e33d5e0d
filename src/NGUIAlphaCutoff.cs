/*
 * Animates an alpha-cutoff value between startCutoff_ and overCutoff_ over animTime_ seconds. It
 * writes the value as a 0–1 float to the "_Cutoff" property of the material one widget is drawn
 * with. OnEnable resets the value to startCutoff_. Each Update then steps a float accumulator and
 * passes the rounded value to SetAlphaCutOff.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIAlphaCutoff : MonoBehaviour {

    public UIWidget cutoffWidget_;
    public int cutoffAlpha_;
    public int startCutoff_;
    public int overCutoff_;
    public float animTime_;

    private float cutoffValue_;

    public void OnEnable() {
        cutoffAlpha_ = startCutoff_;
        SetAlphaCutOff(cutoffAlpha_);
    }

    /// <summary>
    /// Maps the 0–255 value to 0–1, e.g. 128 gives 0.502. It prefers the panel draw call whose base
    /// material matches the widget's and sets the value on that renderer's shared material; with no
    /// match it falls back to the widget's own material.
    /// </summary>
    public void SetAlphaCutOff(int cutOffAlpha) {
        cutoffAlpha_ = cutOffAlpha;
        float cutoff = 1.0f*cutoffAlpha_/255;
        UIDrawCall drawCall = null;
        List<UIDrawCall> drawCalls = cutoffWidget_.panel.drawCalls;
        int count = drawCalls.Count;
        for (int i = 0; i < count; ++i) {
            UIDrawCall dc = drawCalls[i];
            if (dc.baseMaterial == cutoffWidget_.material) {
                drawCall = dc;
                break;
            }
        }
        if (drawCall == null) {
            cutoffWidget_.material.SetFloat("_Cutoff", cutoff);
        } else {
            MeshRenderer rend = drawCall.gameObject.GetComponent<MeshRenderer>();
            Material mat = rend.sharedMaterial;
            mat.SetFloat("_Cutoff", cutoff);
        }
    }

    public void Update() {
        // The step is accumulated as a float, so a small per-frame step still adds up; e.g. 0 to 255
        // over 5 s at 60 fps is 0.85 per frame.
        // animTime_ of zero divides by zero.
        if (Mathf.RoundToInt(cutoffValue_) != cutoffAlpha_) {
            // Resyncs the accumulator when cutoffAlpha_ was changed elsewhere, so the animation
            // resumes from the new value.
            cutoffValue_ = cutoffAlpha_;
        }
        cutoffValue_ += (overCutoff_ - startCutoff_) / animTime_ * Time.deltaTime;
        // Clamping to the min and max of the two ends works in either direction and holds the
        // value at overCutoff_ once it is reached.
        cutoffValue_ = Mathf.Clamp(cutoffValue_, Mathf.Min(startCutoff_, overCutoff_), Mathf.Max(startCutoff_, overCutoff_));
        cutoffAlpha_ = Mathf.RoundToInt(cutoffValue_);
        SetAlphaCutOff(cutoffAlpha_);
    }
}
