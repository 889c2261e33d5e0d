/*
 * Inspector-filled lookup of a sign map's normal and passed nodes, their connecting lines and node
 * positions, all by index. Each getter indexes its array directly, so an index past the array's
 * end throws. GetInstance returns the static instance_ field.
 */
using UnityEngine;

public class SignMapNodes : MonoBehaviour {

	private static SignMapNodes instance_;

	public GameObject[] normalNodes;
	public GameObject[] passNodes;
	public GameObject[] normalLines;
	public GameObject[] passLines;

	public Vector3[] nodeVectors;

	public static SignMapNodes GetInstance() {
		return instance_;
	}

	public Vector3 GetNodeVector(int index) {
		return nodeVectors[index];
	}

	public GameObject GetNorNode(int index) {
		return normalNodes[index];
	}

	public GameObject GetPasNode(int index) {
		return passNodes[index];
	}

	public GameObject GetNorLine(int index) {
		return normalLines[index];
	}

	public GameObject GetPasLine(int index) {
		return passLines[index];
	}
}
