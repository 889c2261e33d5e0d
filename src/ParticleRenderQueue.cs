/*
 * Forces the renderer's material onto a fixed render queue in the editor and at runtime, and
 * starts or stops the particle system when bRestart is toggled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleRenderQueue : MonoBehaviour
{
    public bool runOnlyOnce = false;
    public bool bRestart = false;
    private bool bBackupRestart = false;
    public int renderQueue = 3000;

    void Start()
    {
        particleSystem.Stop();
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        // In play mode renderer.material is a per-renderer copy, marked DontSave so it is not
        // saved; in edit mode the shared asset itself is changed.
        if (Application.isPlaying)
        {
            if (renderer != null && renderer.material != null)
            {
                renderer.material.hideFlags = HideFlags.DontSave;
                renderer.material.renderQueue = renderQueue;
            }
        }
        else
        {
            if (renderer != null && renderer.sharedMaterial != null)
            {
                renderer.sharedMaterial.renderQueue = renderQueue;
            }
        }

        if (runOnlyOnce && Application.isPlaying)
        {
            this.enabled = false;
        }

        // Acts only when bRestart differs from the last value seen. After runOnlyOnce disables the
        // component, later toggles go unseen.
        if (bBackupRestart != bRestart)
        {
            bBackupRestart = bRestart;
            if (bRestart)
            {
                particleSystem.Play();
            }
            else
            {
                particleSystem.Stop();
            }
        }
    }
}
