/*
 * Plays a pop-open scale effect. The target starts at originScale, overshoots to openScale over
 * starTime, then settles to unit scale over finishTime.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class UIPanelOpenAniAction : UIAniAction {
	
	public GameObject gameObj;
	public float starTime = 0.1f;
	public Vector3 originScale = new Vector3 (0.9f, 0.9f, 0.9f);
	public Vector3 openScale = new Vector3 (1.03f, 1.03f, 1.03f);
	
	public override void OnPanelStart() {
		FindPanel();
	}

	public override IEnumerator ExecuteImpl() {
		FindPanel();
		if(gameObj != null){
			gameObj.transform.localScale = originScale;
			HOTween.To(gameObj.transform, starTime, new TweenParms().Prop("localScale", openScale)).Play();
			yield return new WaitForSeconds(starTime);
			HOTween.To(gameObj.transform, finishTime, new TweenParms().Prop("localScale", Vector3.one)).Play();
		}
		yield return 0;
	}

	/// <summary>
	/// Every call overwrites the inherited delayTime and finishTime with 0.04 and 0.1. The starting
	/// scale is applied here only when gameObj was still unset.
	/// </summary>
	private void FindPanel(){
		delayTime = 0.04f;
		finishTime = 0.1f;
		if(gameObj == null){
			gameObj = gameObject;
			gameObj.transform.localScale = originScale;
		}
	}

	public Vector3 GetOriginScale() {
		return originScale;
	}
}
