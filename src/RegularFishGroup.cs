/*
 * Fills a fish group with a random number of fish at preset slots before it swims: StartSwim
 * spawns them, destroys the slot markers, then hands over to FishGroup.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class RegularFishGroup : FishGroup {
	public int min;
	public int max;
	
	public Transform[] fishPosTrans;
	
	public GameObject[] preFishs;
	
	public override void StartSwim (FishPathParam pathParam, float depth, float sceneSpeedRate)
	{
		GenFishs();
		
		foreach(Transform trans in fishPosTrans){
			DestroyImmediate(trans.gameObject);
		}
		
		base.StartSwim (pathParam, depth, sceneSpeedRate);
	}
	
	public override int GetEmergeRate ()
	{
		return max-min;
	}
	
	

	/// <summary>
	/// max is clamped to the slot count, and min = max = 0 becomes max 1. Random.Range excludes
	/// max, so min 2 and max 4 give num 2 or 3. Slots 0 to num-2 are filled in order and the last
	/// fish takes a random slot from num-1 on; num of 1 or less still creates one fish at slot 0.
	/// </summary>
	private void GenFishs(){
		max = Mathf.Min (max, fishPosTrans.Length);
		
		if((max == min) && (min == 0)){
			max = 1;
		}
		
		int num = Random.Range (min, max);
		
		if(num <= 1){
			CreateFish(fishPosTrans[0].localPosition);
			return;
		}
		
		for(int i=0; i<num-1; i++){
			CreateFish(fishPosTrans[i].localPosition);
		}
		
		int ranIndex =  Random.Range (num-1, fishPosTrans.Length);
		CreateFish(fishPosTrans[ranIndex].localPosition);
	}
	

	private void CreateFish(Vector3 pos){
		GameObject preFish = preFishs[Random.Range(0, preFishs.Length)];
		GameObject obj = HTUtility.BuildPrefab(preFish, transform);
		obj.transform.localPosition = pos;
	}
}
