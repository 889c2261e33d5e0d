/*
 * After other updates each frame, copies the camera's rotation (Camera.main when unset) so the
 * object keeps facing the view.
 */
using UnityEngine;

[AddComponentMenu("Effects/BUDO /BillBoard")]
/// <summary>
/// BillBoard
/// </summary>
public class BillBoard : MonoBehaviour {

    public Camera targetCamera; 
    private void LateUpdate()
    {
        if (targetCamera == null){
            targetCamera = Camera.main;
        }
        transform.rotation = targetCamera.transform.rotation;
    }
}
