/*
 * Pauses or resumes this object's particle system on two bool events: the global pause always
 * applies, the effect pause only while isCloseEffectPause_ is false. Listeners are added in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;

public class ParticlePause:BasePause
{
	void Awake()
	{
		EventNotificationCenter.GetInstance ().AddListener <bool> ("PAUSE_EFFECT_EVENT", PauseEffects);
		EventNotificationCenter.GetInstance ().AddListener <bool> ("PAUSE_GLOBAL_EVENT", Pause);
	}

	void OnDestroy()
	{
		EventNotificationCenter.GetInstance ().RemoveListener <bool> ("PAUSE_EFFECT_EVENT", PauseEffects);
		EventNotificationCenter.GetInstance ().RemoveListener <bool> ("PAUSE_GLOBAL_EVENT", Pause);
	}

	void Pause(bool isPause)
	{
		if(this.particleSystem == null)
		{
			return;
		}
		if (isPause) 
		{
			this.particleSystem.Pause(true);
		}
		else 
		{
			// Resume only while particles are still alive and not already playing, so a finished
			// effect is not restarted.
			if(this.particleSystem.IsAlive(true) &&  !this.particleSystem.isPlaying)
			{
				this.particleSystem.Play (true);
			}
		}
	}

	public override void PauseEffects(bool isPause)
	{
		if (isCloseEffectPause_) 
		{
			return;
		}
		Pause (isPause);
	}
}
