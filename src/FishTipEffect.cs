/*
 * Plays the score pop-up for one caught fish. Init sets the amount and scene, and Start runs
 * PlayAnim, which plays a sound, spawns a floating number at this object's position under
 * FishManager's tool holder, and waits delayTime. In scene 1 the icon then rises by raiseOffset
 * and flies to targetVec in one HOTween sequence whose completion calls Finish; in scene 2 it
 * finishes at once.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class FishTipEffect : MonoBehaviour {
	public Vector3 targetVec;
	public GameObject preCoinTxtTip;
	public AudioClip coinSound;
	public float time = 0.7f;
	
	public Vector3 raiseOffset = new Vector3();
	public float raiseTime = 0.2f;
	
	public float delayTime = 0.7f;
	
	/// <summary>
	/// Set true just before the object is destroyed, so IsFinish can be polled by others.
	/// </summary>
	private bool isFinish_;
	
	private int scoreAdd_;
	
	private int sceneId_;
	
	public GameObject iconObj;
	public GameObject lightPar;
	
	public void Init(int scoreAdd,int sceneId){
		this.scoreAdd_ = scoreAdd;
		this.sceneId_ = sceneId;

		if (sceneId_ == 1) {
			iconObj.SetActive (true);
			lightPar.SetActive(true);
		} else if (sceneId_ == 2) {
			iconObj.SetActive (false);
			lightPar.SetActive(false);
		}
	}
	
	public void Start(){
		isFinish_ = false;
		StartCoroutine (PlayAnim ());
	}
	
	public IEnumerator PlayAnim(){
		AudioManager.GetInstance().PlaySound(coinSound);

		GameObject coinTipObject = HTUtility.BuildPrefab(preCoinTxtTip,FishManager.GetInstance().GetToolHolder());
		coinTipObject.transform.position = transform.position;
		NGUIUtility.SetLabelText(this.scoreAdd_.ToString(),coinTipObject.transform.GetChild(0));
		yield return new WaitForSeconds(delayTime);

		if (sceneId_ == 1) {
			Vector3 raiseTargetPos = transform.localPosition+raiseOffset;
			Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));
			playAction.Append(HOTween.To(transform,raiseTime, new TweenParms().Prop("localPosition", raiseTargetPos)));
			playAction.Append(HOTween.To(transform, time, new TweenParms().Prop("position", targetVec)));
			playAction.Play();
		} else if (sceneId_ == 2) {
			Finish();		
		}
	}
	
	public bool IsFinish(){
		return isFinish_;
	}
	
	public void Finish(){
		isFinish_ = true;
		Destroy(gameObject);
	}
}
