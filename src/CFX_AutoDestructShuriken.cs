/*
 * Self-cleanup for a particle effect: each time the object is enabled, a coroutine polls the
 * ParticleSystem every half second. It deactivates or destroys the object once no particles
 * remain, and it also destroys the object once the lifetime in timeLife has passed.
 */
using UnityEngine;
using System.Collections;
[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
  public bool OnlyDeactivate;

  private float startTime_;
  /// <summary>
  /// Any value of zero or less, including the default of -1, turns off the lifetime limit.
  /// </summary>
  public float timeLife = -1.0f;

  void OnEnable()
  {
    startTime_ = Time.time;
    StartCoroutine("CheckIfAlive");
  }

  IEnumerator CheckIfAlive()
  {
    while (true) {
      yield return new WaitForSeconds(0.5f);
      // IsAlive(true) also counts child particle systems, so the effect ends only when every child
      // has finished.
      if (!GetComponent<ParticleSystem>().IsAlive(true)) {
        if (OnlyDeactivate) {
          gameObject.SetActive(false);
        } else {
          Destroy(gameObject);
        }
        break;
      }
      // Past the lifetime limit the object is destroyed even when OnlyDeactivate is set.
      if (timeLife > 0 && (Time.time - startTime_) > timeLife) {
        Destroy(gameObject);
        break;
      }
    }
  }
} 
