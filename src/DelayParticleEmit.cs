/*
 * Holds back a ParticleController's playback: Awake stops it at once, and a coroutine plays it
 * after delayTime seconds of scaled time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleController))]
public class DelayParticleEmit : MonoBehaviour {
  public float delayTime = 1f;
  private void Awake()
  {
    StartCoroutine(StartPlayImpl());
  }
  
  private IEnumerator StartPlayImpl()
  {
    ParticleController pc = gameObject.GetComponent<ParticleController>();
    pc.Stop();
    yield return new WaitForSeconds(delayTime);
    pc.Play();
  }
}
