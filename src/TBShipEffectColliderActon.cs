/*
 * Added at runtime to an effect object and hides that object when the given target's collider
 * enters its trigger. Create attaches the component and Init stores the target.
 */
using UnityEngine;

public class TBShipEffectColliderActon : MonoBehaviour
{
	GameObject shipTarget_;
	
	public static TBShipEffectColliderActon Create(GameObject mountObj, GameObject shipTarget)
	{
		TBShipEffectColliderActon playerAction = mountObj.AddComponent<TBShipEffectColliderActon>();
		playerAction.Init(shipTarget);
		return playerAction;
	}
	
	public void Init(GameObject shipTarget)
	{
		shipTarget_ = shipTarget;
	}
	
	void OnTriggerEnter(Collider collision) {
		Debug.Log("on trigger with the ship");
		// Compared by GameObject reference; other colliders only produce the log line.
		if(collision.gameObject == shipTarget_)
		{
			Debug.Log("on trigger with the ship");
			gameObject.SetActive(false);
		}
    }

}
