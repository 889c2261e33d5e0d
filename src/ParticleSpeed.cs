/*
 * At Start, applies one playback speed (default 0.5) to this object's particle system and to every
 * particle system among its children.
 */
using UnityEngine;

public class ParticleSpeed:MonoBehaviour 
{
	public float playbackSpeed = 0.5f;

	void Start ()
	{
		particleSystem.playbackSpeed = playbackSpeed;
		ParticleSystem [] pArr= this.gameObject.GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem p in pArr) {
			p.playbackSpeed = playbackSpeed;
			}
	}

	void SetSpeedRate()
	{
	}
}
