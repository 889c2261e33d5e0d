/*
 * Fades a UIPanel, or else a UIWidget, in, or out when isRevert is set, by tweening alpha with
 * HOTween over finishTime. OnPanelStart puts the starting alpha in place before ExecuteImpl runs
 * the tween and waits for it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
public class UIPanelFadeAniAction : UIAniAction {


	public UIPanel panel;
	public UIWidget widget;
	public bool isRevert = false;

	/// <summary>
	/// Attaches the fade to a holder at runtime with a fixed duration of 0.26 seconds.
	/// </summary>
	public static UIPanelFadeAniAction Add(GameObject holder, bool isRevert) {
		UIPanelFadeAniAction action = holder.AddComponent<UIPanelFadeAniAction>();
		action.isRevert = isRevert; 
		action.finishTime = 0.26f;
		return action;
	}

	public override void OnPanelStart() {
		FindPanelOrWidget();
		int startAlpha = isRevert ? 1 : 0;
		if(panel != null){
			panel.alpha = startAlpha;
		} else if (widget != null){
			widget.alpha = startAlpha;
		}
	}

	public override IEnumerator ExecuteImpl() {
		FindPanelOrWidget();
		int startAlpha = isRevert ? 1 : 0;
		int finalAlpha = isRevert ? 0 : 1;
		if(panel != null){
			panel.alpha = startAlpha;
			
			HOTween.To(panel, finishTime, new TweenParms().Prop("alpha", finalAlpha)).Play();
		} else if (widget != null){
			widget.alpha = startAlpha;
			HOTween.To(widget, finishTime, new TweenParms().Prop("alpha", finalAlpha)).Play();
		}
		yield return new WaitForSeconds(finishTime);
	}

	/// <summary>
	/// Lookup order is the panel first, then a widget. If neither exists, a UIWidget is added, so
	/// the alpha tweens always have a target.
	/// </summary>
	private void FindPanelOrWidget(){
		if(panel == null && widget == null){
			panel = GetComponent<UIPanel>();
			if(panel == null){
				widget = GetComponent<UIWidget>();
			}
			if(panel == null && widget == null){
				widget = gameObject.AddComponent<UIWidget>();
			}
		}
	}
}
