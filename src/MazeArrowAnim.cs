using UnityEngine;

/// <summary>
/// Moves the arrow back and forth along its own forward axis from its starting spot.
/// </summary>
public class MazeArrowAnim : MonoBehaviour {

	private Vector3 startPos;
	private float length = 0.5f;

	// Use this for initialization
	void Awake () {
		this.startPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// PingPong sweeps 0 to 0.5 and back; forward is turned into parent space because
		// localPosition is in parent space.
		transform.localPosition = 
			startPos + transform.parent.InverseTransformDirection(transform.forward) * Mathf.PingPong(Time.time, length);
	}
}
