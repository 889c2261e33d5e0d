/*
 * Global access point to the battle cameras. Awake stores the latest instance for GetInstance, and
 * EnabledControl switches the 3D, 2D and flicker cameras together.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour 
{

    private static CameraManager instance_;
	public Camera camera3D;
	public GameObject cameraNode;
	public Camera camera2D;
    public Camera flickerCamera;

    #region init
	public void Awake()
	{
		instance_ = this;
	}

	public static CameraManager GetInstance()
	{
		return instance_;
	}
	#endregion
    #region auxiliary function

    public void EnabledControl(bool val)
    {
        camera3D.enabled = val;
        camera2D.enabled = val;
        flickerCamera.enabled = val;
    }
    #endregion
}
