/*
 * Keeps the child particle systems hidden until the object is first rendered, then switches them
 * on after a random delay. isEffact_ is set as soon as the coroutine starts, so later render
 * callbacks do not start it again.
 */
using UnityEngine;
using System.Collections;

public class VolcanoEffectController : MonoBehaviour {
    public float delayMax = 5;
    public float delayMin = 1.5f;
    private bool isEffact_;
    private UnityEngine.ParticleSystem[] particles_;
    // Use this for initialization
    public void Awake() {
        // Collected once in Awake and reused for both hiding and showing.
        particles_ = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        
        Debug.Log("Awake xxxxxxxxxxxxxxxxx");
        SetParticleActive(false);
    }

    void OnRenderObject() {
        if (isEffact_) {
            return;
        }

        // Called on every render, but only the first call gets past the flag check.
        StartCoroutine(ActiveThis());
    }

    public IEnumerator ActiveThis() {
        isEffact_ = true;

        // Random.Range on floats picks a value between delayMin and delayMax, e.g. 1.5 to 5
        // seconds with the defaults.
        float delayTime = Random.Range(delayMin, delayMax);
        yield return new WaitForSeconds(delayTime);

        SetParticleActive(true);
    }

    public void SetParticleActive(bool val) {
        foreach (UnityEngine.ParticleSystem sys in particles_) {
            sys.gameObject.SetActive(val);
        }
    }
    
}
