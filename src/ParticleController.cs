using UnityEngine;

/// <summary>
/// Plays and stops every particle system under its object together.
/// </summary>
public class ParticleController : MonoBehaviour
{
	public void Play()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Play();
		}
	}

	/// <summary>
	/// Stops at once: the particles alive are cleared too.
	/// </summary>
	public void Stop()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Stop();
			particle.Clear();
		}
	}

	/// <summary>
	/// No new particles are emitted; the ones alive fade out on their own.
	/// </summary>
	public void StopEmit()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Stop();
		}
	}
}
