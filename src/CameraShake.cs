/*
 * Shakes a camera's local transform for a short time, then destroys the object the component was
 * added to. Create adds the component to a mount object and stores the camera and tuning values.
 * Execute then starts a coroutine that jitters position and rotation each frame around the
 * starting pose. The intensity drops by a fixed step per unpaused frame until it is no longer
 * positive, and then the coroutine restores the pose.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour 
{
    public GameObject camera3D;

    public Vector3 originPosition;
    public Quaternion originRotation;
    public float shakeIntensity;
    /// <summary>
    /// These defaults are overwritten by whatever Create passes in.
    /// </summary>
    public float shakeDecay = 0.002f;
    public float coefShakeIntensity = 0.3f;

    public static CameraShake Create( GameObject mountObj, GameObject camera3D, float shakeDecay, float coefShakeIntensity )
    {
        var shake = mountObj.AddComponent<CameraShake>();
        shake.Init( camera3D, shakeDecay, coefShakeIntensity );
        return shake;
    }

    private void Init( GameObject camera3D, float shakeDecay, float coefShakeIntensity )
    {
        this.camera3D = camera3D;
        this.shakeDecay = shakeDecay;
        this.coefShakeIntensity = coefShakeIntensity;
    }

    public void Execute()
    {
        StartCoroutine( ExecuteImpl() );
    }

    public IEnumerator ExecuteImpl() 
    {
        originPosition = camera3D.transform.localPosition;
        Vector3 localPos = camera3D.transform.localPosition;
        Quaternion localRot = camera3D.transform.localRotation;

        originRotation = camera3D.transform.localRotation;
        shakeIntensity = coefShakeIntensity;

        // With the defaults (0.3 start, 0.002 step) this runs for about 150 unpaused frames.
        while (shakeIntensity > 0) 
        {
            // While the game is paused no decay is applied, so the pause lengthens the shake and
            // the camera holds its last jittered pose.
            if( Time.timeScale == 0 )
            {
                // On pause
                yield return 0;
                continue;
            }

            camera3D.transform.localPosition = originPosition + Random.insideUnitSphere * shakeIntensity;
            // Each raw quaternion component is offset by up to ±0.2 times the current intensity,
            // so the tilt shrinks as the intensity decays.
            camera3D.transform.localRotation = new Quaternion(
                originRotation.x + Random.Range(-shakeIntensity,shakeIntensity)*.2f,
                originRotation.y + Random.Range(-shakeIntensity,shakeIntensity)*.2f,
                originRotation.z + Random.Range(-shakeIntensity,shakeIntensity)*.2f,
                originRotation.w + Random.Range(-shakeIntensity,shakeIntensity)*.2f);
            shakeIntensity -= shakeDecay;
            yield return 0;
        }

        // Restores the pose captured before the loop, which is the same as
        // originPosition/originRotation.
        camera3D.transform.localPosition = localPos;
        camera3D.transform.localRotation = localRot;
        // This destroys the whole mount game object, not only this component, so each
        // Create/Execute pair is single use.
        Destroy( gameObject );
    }
}
