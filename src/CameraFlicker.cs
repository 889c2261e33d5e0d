/*
 * Create adds the component to a host object and sets its cameras and timing; Execute starts a
 * coroutine that flips both cameras each interval until finishTime passes, then leaves only the
 * normal camera on and destroys the host object.
 */
using UnityEngine;
using System.Collections;

public class CameraFlicker : MonoBehaviour 
{

    public Camera flickerCamera;
    public Camera normalCamera;
    public float flickerInterval = 1.0f;
    public float finishTime = 0.25f;

    public static CameraFlicker Create(GameObject mountObj, Camera flickerCamera, Camera normalCamera, 
        float flickerInterval, float finishTime)
    {
        CameraFlicker retVal = mountObj.AddComponent<CameraFlicker>();
        retVal.Init(flickerCamera, normalCamera, flickerInterval, finishTime);
        return retVal;
    }

    void Init(Camera flickerCamera, Camera normalCamera, 
        float flickerInterval, float finishTime)
    {
        this.flickerCamera = flickerCamera;
        this.normalCamera = normalCamera;
        this.flickerInterval = flickerInterval;
        this.finishTime = finishTime;
    }

    public void Execute()
    {
        StartCoroutine(ExecuteImpl());
    }

    public IEnumerator ExecuteImpl()
    {
        float startTime = Time.time;

        // The time is checked before each flip, so interval 0.1 and finishTime 0.25 give flips at
        // about 0, 0.1 and 0.2 seconds, followed by the reset.
        while (Time.time - startTime <= finishTime)
        {
            normalCamera.enabled = !normalCamera.enabled;
            flickerCamera.enabled = !flickerCamera.enabled;

            yield return new WaitForSeconds(flickerInterval);
        }

        flickerCamera.enabled = false;
        normalCamera.enabled = true;

        // This removes the whole host GameObject, not just this component.
        Destroy(this.gameObject);
    }
}
