/*
 * Each frame, manually steps the particle system and its children by unscaled time, ignoring
 * Time.timeScale.
 */
using UnityEngine;

public class ParticleIgnorePause:MonoBehaviour 
{
	public ParticleSystem target;

	void Update () 
	{
		if (target == null) 
		{
			target = this.gameObject.GetComponent<ParticleSystem>();
		}
        target.Simulate(Time.unscaledDeltaTime,
		                true, false);
	}
}
