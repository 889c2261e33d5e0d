/*
 * Destroys its GameObject timeOut seconds after Awake. It can first unparent the children so they
 * survive.
 */
using UnityEngine;

public class auto_release_script : MonoBehaviour 
{
	public float timeOut = 1;
	public bool detachChildren;

	private void Start () {
		
	}
	
	private void Update () {
		
	}
	
	void Awake()
	{
		// Scheduled in Awake, so the countdown starts when the object is created, before Start.
		Invoke("DestroyNow", timeOut);
	}
	
	public void DestroyNow()
	{
		if(detachChildren){
			// Detached children are kept and become root objects instead of being destroyed with
			// the parent.
			transform.DetachChildren();
		}
		DestroyObject(gameObject);
	}
}
