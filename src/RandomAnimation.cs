/*
 * On start, plays one clip chosen at random from this object's Animation component.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour 
{
	
	private void Start()
	{
		int clipCount = animation.GetClipCount();
		// The integer overload of Random.Range excludes the maximum, so index falls between 0 and
		// clipCount - 1.
		int index = Random.Range(0,clipCount);
		int count = 0;
		string clipName = string.Empty;
		// The loop keeps going after a match, and count climbs in enumeration order until the clip
		// at the chosen index is found.
		foreach(AnimationState state in animation){
			if(count++ == index){
				clipName = state.name;
			}
		}
		animation.Play(clipName);
	}
}
