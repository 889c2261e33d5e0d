/*
 * Drives an Animator float parameter with noise: a coroutine started in Start writes a fresh
 * Random.value into the parameter named by key roughly every 0.15 seconds.
 */
using UnityEngine;
using System.Collections;

public class AnimatorRandomValue : MonoBehaviour {
  public Animator animator;
  public string key = "to2";
	void Start () {
    StartCoroutine(GenRandom());
  }
  
  private IEnumerator GenRandom()
  {
    // Runs for as long as the component lives; a null animator skips that tick without stopping
    // the loop.
    while (true) {
      yield return new WaitForSeconds(0.15f);
      if (animator != null) {
        animator.SetFloat(key,Random.value);
      }
    }
  }
}
