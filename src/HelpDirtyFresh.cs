/*
 * Tracks whether the widget has alpha above zero, or the panel when no widget is assigned, and
 * calls SetDirty on it each time that state flips between visible and invisible.
 */
using UnityEngine;

using MiniJson;

public class HelpDirtyFresh : MonoBehaviour {
	public UIWidget widget;
	public UIPanel panel;
	UIRect target_;
	bool alphaState_;
	
	public void Start() {
		target_ = widget;
		if (widget == null)
			target_ = panel;
		alphaState_ = GetAlphaState();
	}
	
	public void Update() {
		if (alphaState_ != GetAlphaState()) {
			if(widget) {
				widget.SetDirty();
			} else {
				panel.SetDirty();
			}
			alphaState_ = GetAlphaState();
		}
	}
	
	bool GetAlphaState() {
		return target_.alpha > 0;
	}
}
