/*
 * At Start, sets each Animator on this object and its children to unscaled time so they ignore
 * Time.timeScale.
 */
using UnityEngine;

public class AnimIgnorePause:MonoBehaviour 
{
	public void Start()
	{
		AssignUnscaledTime ();
	}

	public void AssignUnscaledTime()
	{
		Animator [] animers = this.gameObject.GetComponentsInChildren<Animator> ();
		for (int i = 0; i < animers.Length; i++) 
		{
			animers [i].updateMode = AnimatorUpdateMode.UnscaledTime;
		}
	}
}
