/*
 * Hands out a uniformly random FishPathParam from the assigned array.
 */
using UnityEngine;

public class FishPathManager : MonoBehaviour {

	public FishPathParam[] fishPathParams;
	
	public FishPathParam GetPath() {
		FishPathParam param = fishPathParams[Random.Range(0, fishPathParams.Length)];
		return param;
	}
}
