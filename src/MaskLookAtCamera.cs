/*
 * Every frame, copies the camera's forward direction onto this object so both face the same way.
 */
using UnityEngine;

public class MaskLookAtCamera : MonoBehaviour
{
    public Camera camera;


    public MaskLookAtCamera()
    {

    }

    private void Update()
    {
        Vector3 forward = camera.transform.forward;
        transform.forward = forward;
    }

}
