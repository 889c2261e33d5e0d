/*
 * Builds a fish swim path from an iTween node list. The path is shifted so it starts at a random
 * point inside a box collider and is flattened to the requested height. When reversal is allowed,
 * a coin flip may reverse the nodes and use the second box.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishPathParam : MonoBehaviour {
	
	public iTweenPath itweenPath;
	public BoxCollider range;									
	public BoxCollider revertRange;
	public bool isPermitRevert = true;
	
	public Vector3[] GetPath(float y) {
		// Random.Range with int bounds excludes the maximum, so this returns 0 or 1, an even
		// chance of reversing.
		bool isReverse = Random.Range(0, 2) > 0;
		if (!isPermitRevert) {
			isReverse = false;
		}
		if (!isReverse) {
			BoxCollider curRange = range;
			// ToArray copies the nodes, so the shifts below leave the iTweenPath's own list
			// untouched.
			var path = this.itweenPath.nodes.ToArray();                                       
			
			Vector3 newStartPos = judgePosition(curRange);
			// Every node gets the same offset, which keeps the path's shape; e.g. a first node at
			// (2,0,3) and a new start at (5,0,1) give an offset of (3,0,-2).
			Vector3 diff = newStartPos - path[0];
			for (int i = 0; i < path.Length; i++) {
				path[i] += diff;
				Vector3 pos = path[i];
				pos.y = y;
				path[i] = pos;
			}
			return path;
		} else {
			BoxCollider curRange = revertRange;
			List<Vector3> revertPath = this.itweenPath.nodes.GetRange(0, this.itweenPath.nodes.Count);                                                                 
			revertPath.Reverse();
			Vector3[] nodes = revertPath.ToArray();
			
			
			Vector3 newStartPos = judgePosition(curRange);
			Vector3 diff = newStartPos - nodes[0];
			for (int i = 0; i < nodes.Length; i++) {
				nodes[i] += diff;
				Vector3 pos = nodes[i];
				pos.y = y;
				nodes[i] = pos;
			}
			return nodes;
		}
	}                                                  
	
	
	private Vector3 judgePosition(BoxCollider curRange) {
		Vector3 newStartPos = curRange.center + curRange.transform.position;
		newStartPos.x += Random.Range(-curRange.size.x / 2.0f, curRange.size.x / 2.0f);
		newStartPos.z += Random.Range(-curRange.size.z / 2.0f, curRange.size.z / 2.0f);
		// The height is zeroed here, and GetPath replaces it with the requested y anyway.
		newStartPos.y = 0;															
		return newStartPos;
	}
}
