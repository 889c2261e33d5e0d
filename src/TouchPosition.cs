/*
 * Two plain holders pairing a touch id with a position; NodeCamera's handlers take TouchInfo.
 */
using UnityEngine;

public class TouchInfo {
	public int touchID;
	public Vector3 pos;

	public TouchInfo(int id, Vector3 position) {
		touchID = id;
		pos = position;
	}
}

public class TouchPosition {
	public int touchID;
	public Vector3 pos;
	
	public TouchPosition(int id, Vector3 position) {
		touchID = id;
		pos = position;
	}
}
