using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour {

	public Vector3 speed = new Vector3(0.0f, 40.0f, 0.0f);

	void Start(){
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second, scaled by frame time so the spin rate does not depend on frame rate;
		// the default turns 40 degrees a second around Y.
		transform.Rotate(speed * Time.deltaTime);
	}
}
