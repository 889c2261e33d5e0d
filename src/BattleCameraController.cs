/*
 * Battle camera that rides along a path at a fraction from 0 to 1. Its position comes from
 * movePath and its look point from lookPath at the same fraction. DoStartAnim plays the intro,
 * eases the camera to the start fraction, broadcasts BATTLE_TALK, may play the entry sound, and
 * only then enables dragging in non-dragon scenes. Horizontal drags change percentage, and OnGUI
 * puts the camera on the path on every GUI pass while it is enabled.
 */
using UnityEngine;
using System;
using System.Collections;

public class BattleCameraController : MonoBehaviour {
	private const string AUDIO_PASS_PATH = "Audio/new_audio/Battle/battle_ShipIn";
	
	public bool ingoreInit = false;
	
	public Transform[] movePath;
	public Transform[] lookPath;
	public Transform lookTarget;
	
	[Range(0f,1f)]
	public float percentage = 0;
	public float defaultPercentage = 0.4f;
	
	private bool IsInit_ = false;

	private AudioClip adclip_ = null;

	public GameObject eventContainer;
	private float redPosition = 0.16f;
	private float bluePosition = 0.53f;
	private float greenPosition = 1;
	
	public float startBackTime = 1.0f;

	/// <summary>
	/// Path fraction per drag pixel: at 0.001, a 100-pixel drag moves the camera a tenth of the
	/// path.
	/// </summary>
	public float sensertive = 0.001f;
	
	private bool dragEnabled_ = true;

	public void SetDragEnabled(bool val) {
		dragEnabled_ = val;
	}

	public bool IsDragEnabled() {
		return dragEnabled_;
	}
	
	void Awake() {
		// With no eventContainer, drags come from all UICamera input; otherwise only drags on that
		// object count.
		if (eventContainer == null) {
			UICamera.onDrag += ScreenDraging;
		} else {
			UIEventListener.Get(eventContainer).onDrag += ScreenDraging;
		}
	}

	void OnDestroy() {
		if (eventContainer == null) {
			UICamera.onDrag -= ScreenDraging;
		}
	}

	public IEnumerator DoStartAnim() {

		yield return new WaitForSeconds(0.1f);

		bool isDragonScene = false;
		bool isGuide = false;
		// If either lookup throws, both flags stay false and the normal intro runs.
		try{
			isDragonScene = HTSceneManager.GetInstance().IsDragonScene();
			isGuide = TBBattleContext.GetInstance().IsGuide();	
		}catch(Exception err){
			Debug.Log("err "+err.ToString());
			
		}
		
		if (!isDragonScene) {
			float pos = TBBattleContext.GetInstance().GetBattleCameraPos();
			// A value of -1 from the context keeps the inspector default instead of a stored
			// camera position.
			defaultPercentage = (pos == -1 ? defaultPercentage : pos);
			animation.Play ();
			// The camera eases to the path only after the intro clip has finished.
			yield return new WaitForSeconds(animation.clip.length);
			Vector3 target = iTween.PointOnPath(movePath, defaultPercentage);
			BJDebug.LogCR("target is "+target);
			Vector3 lookat = iTween.PointOnPath(lookPath, defaultPercentage);
			Vector3 towards = lookat - target;
			Quaternion rotation = Quaternion.LookRotation(towards);
			Hashtable hashParams = iTween.Hash("position", target, "time", startBackTime, "easetype", "linear");
			iTween.MoveTo(gameObject, hashParams);
			BJDebug.LogCR("rotation is "+transform.rotation.eulerAngles);
			hashParams = iTween.Hash("rotation",rotation.eulerAngles, "time", startBackTime, "easetype", "linear");
			iTween.RotateTo(gameObject, hashParams);
			percentage = defaultPercentage;
		}

		if (isDragonScene) {
			// Dragon scenes wait one extra second, except during the guide.
			startBackTime = (!isGuide ? startBackTime + 1 : startBackTime);
		}

		yield return new WaitForSeconds(startBackTime);
		EventNotificationCenter.GetInstance().Broadcast("BATTLE_TALK");
		yield return 1;
		
		if (TBBattleContext.GetInstance().IsSoundOn()) {
			adclip_ = (AudioClip)Resources.Load(AUDIO_PASS_PATH);
			AudioSource audioPlayer = gameObject.AddComponent<AudioSource>();
			audioPlayer.clip = adclip_;
			audioPlayer.Play();	
		}
		// In dragon scenes IsInit_ stays false, so dragging and path placement work only when
		// ingoreInit is set.
		if (!isDragonScene) {
			IsInit_ = true;
		}
	}
	
	public void Stop() {
		IsInit_ = false;
	}
	
	void OnGUI() {
		if(!ingoreInit && !IsInit_) return;

		if (dragEnabled_ || BattleGuideManager.GetInstance().IsDragType()) {
			iTween.PutOnPath (gameObject, movePath, percentage);
			
			iTween.PutOnPath(lookTarget, lookPath, percentage);
			transform.LookAt(iTween.PointOnPath(lookPath, percentage));
		}
	}

	private void ScreenDraging(GameObject go, Vector2 delta) {
		if(!ingoreInit && !IsInit_)
		return;
		
		if (dragEnabled_ || BattleGuideManager.GetInstance().IsDragType()) {
			// Dragging right raises the fraction, and the result is clamped to [0,1]. For example,
			// 0.95 plus a 100-pixel drag at 0.001 becomes 1.
			percentage += delta.x * sensertive;
			percentage = percentage < 0 ? 0 : percentage;
			percentage = percentage > 1 ? 1 : percentage;
		}
	}

	void OnDrawGizmos(){

		iTween.DrawPath(movePath, Color.magenta);
		iTween.DrawPath(lookPath, Color.cyan);
		Gizmos.color = Color.black;
		Gizmos.DrawLine(transform.position, lookTarget.position);
	}
}
