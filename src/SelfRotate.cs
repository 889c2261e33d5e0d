using UnityEngine;

/// <summary>
/// Adds offset to the local Euler angles every frame, so offset is degrees per frame and the spin
/// speed depends on frame rate.
/// </summary>
public abstract class SelfRotate : MonoBehaviour {

    public Vector3 offset;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 engles = transform.localEulerAngles;
        engles.z += offset.z;
        engles.y += offset.y;
        engles.x += offset.x;
        transform.localEulerAngles = engles;
	}
}
