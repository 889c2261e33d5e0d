/*
 * Item prop that keeps every particle system on its object and children playing at the skill
 * player's speed rate. It switches the base listeners on in Awake and off in OnDestroy.
 */
using UnityEngine;

[RequireComponent (typeof(ParticlePause))]
public class TBParticleProp : TBItemProp {

	public TBParticleProp() : base() {
		
	}


	void Awake() {
		ChangeBaseListenerState(true);
	}

	void OnDestroy(){
		ChangeBaseListenerState(false);
	}

	public override void RefreshSpeedRate(){
		SetSpeedRate(skillPlayer_.GetSpeedRate());
	}

	protected void SetSpeedRate(float speedRate) {
		if (this.particleSystem != null){
			this.particleSystem.playbackSpeed = speedRate;
		}
		// GetComponentsInChildren also returns a system on this object itself, so that system gets
		// the same rate again.
		ParticleSystem[] pss = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in pss){
			ps.playbackSpeed = speedRate;
		}
	}
}
