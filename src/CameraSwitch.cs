using UnityEngine;

/// <summary>
/// Keeps exactly one of the two cameras active.
/// </summary>
public class CameraSwitch : MonoBehaviour {

	/// <summary>
	/// Camera will deactive when deck map active.
	/// </summary>
	public GameObject sceneCamera;

	/// <summary>
	/// Camera will deactive when scene map active.
	/// </summary>
	public GameObject shipCamera;

	/// <summary>
	/// when awake, scene camera will present
	/// </summary>
	public void Awake()
	{
		shipCamera.SetActive(false);
		sceneCamera.SetActive(true);
	}
	
	/// <summary>
	/// Returns early when the ship camera is already active, so calling again does nothing.
	/// </summary>
	public void SetToShip() {
		if(shipCamera.activeSelf) {
			return;
		}
		shipCamera.SetActive(true);
		sceneCamera.SetActive(false);
	}

	public void Update() {
		
	}
}
