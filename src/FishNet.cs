/*
 * Spawns a net from a prefab where a bullet landed and resolves which fish it catches. Init scales
 * the net by the cannon config, parents it under FishManager's tool holder, plays the net sound
 * and starts Control. While the net exists, OnTriggerEnter records each touching fish once. After
 * one frame Control asks every uncaught fish to compute its own catch against this net, then has
 * FishManager generate its check value and save. Once the net animation ends, the net is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

public class FishNet : MonoBehaviour {
	public Animation netAnim;
	public AudioClip netAudioClip;
    private FishCannonConfig fishCannonConfig_;
	private FishBullet fishBullet_;
	private bool isCatch_ = false;

	/// <summary>
	/// Keyed by GameObject, so a fish that touches the net through several colliders is stored only
	/// once.
	/// </summary>
	private Dictionary<GameObject, Fish> fishMap_ = new Dictionary<GameObject, Fish>();

	public static FishNet Create(GameObject preFishNet, FishBullet bulletObj) {
		GameObject obj = (GameObject)GameObject.Instantiate(preFishNet);
		FishNet script = obj.GetComponent<FishNet>();
		script.Init(bulletObj);
		return script;
	}

	private void Init(FishBullet fishBullet) {
		fishBullet_ = fishBullet;
		fishCannonConfig_ = FishManager.GetInstance().GetFishCannonConfig();

		// Computed from the prefab's current scale before reparenting; e.g. scale 1 with netScale_
		// 1.5 gives a local scale of 1.5 under the tool holder.
		Vector3 localScale = transform.localScale * fishCannonConfig_.netScale_;

		transform.parent = FishManager.GetInstance().GetToolHolder();
		transform.localScale = localScale;
        transform.position = fishBullet.transform.position;
		transform.localEulerAngles = new Vector3(0, 0, 0);
		AudioManager.GetInstance().PlaySound(netAudioClip);

        StartCoroutine(Control());
	}

	public void OnTriggerEnter(Collider collision) {
		GameObject fishObj = null;
		if (collision.gameObject.CompareTag("fish")) {
			fishObj = collision.gameObject;
		} else if (collision.transform.parent != null && collision.transform.parent.gameObject.CompareTag("fish")){
			fishObj = collision.transform.parent.gameObject;
		} 
		if (fishObj != null) {
			Fish fishScript = fishObj.GetComponent<Fish>();
			// The indexer overwrites on repeat contacts instead of throwing as Add would.
			fishMap_[fishObj] = fishScript;                                        
		}                                                                                      
	}

	public IEnumerator Control() {
		// Yielding a plain value resumes next frame, giving trigger contacts a chance to fill
		// fishMap_ before the catch is computed.
		yield return 2;
		isCatch_ = true;
		ComputeNetFish();
		FishManager.GetInstance().GenCheckValue();
		FishManager.GetInstance().Save();

		// Polls every 0.3 seconds until the clip stops playing, so the net stays visible for its
		// whole animation.
		while(netAnim.IsPlaying(netAnim.clip.name)) {
			yield return new WaitForSeconds(0.3f);
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Each fish's ComputeCatch receives this net and can read the configured catch rate through
	/// this method.
	/// </summary>
	public float GetNetPro() {
		return fishCannonConfig_.caughtRate_;
	}
                                                                  
	private void ComputeNetFish() {
		foreach (var iter in fishMap_.Values) {
			// Fish already caught are skipped, so ComputeCatch runs only on fish still free.
			if (iter.IsCaught()) {
				continue;
			}
			iter.ComputeCatch(this);
		}
	}
}
