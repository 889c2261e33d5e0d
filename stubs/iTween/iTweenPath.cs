// Stand-in for iTween's iTweenPath component: the list of path nodes set on the prefab.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour {
	public List<Vector3> nodes = new List<Vector3>();
}
