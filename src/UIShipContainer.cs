using UnityEngine;

/// <summary>
/// Holder of one ship model inside a UI panel: the model is parented here at the container's own
/// display scale, and a lock marker can be shown over it.
/// </summary>
public class UIShipContainer : MonoBehaviour
{
	public GameObject lockObj;
	public Vector3 shipScale = Vector3.one;

	private GameObject ship_;

	/// <summary>
	/// Also used to re-seat the current model after an animation changed its scale.
	/// </summary>
	public void SetShipBehaviour(GameObject ship)
	{
		ship_ = ship;
		if (ship == null)
		{
			return;
		}
		Transform trans = ship.transform;
		trans.parent = transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = shipScale;
	}

	public GameObject GetShipBehaviour()
	{
		return ship_;
	}

	public Transform GetShipModel()
	{
		return ship_ == null ? null : ship_.transform;
	}

	public Vector3 GetScale()
	{
		return shipScale;
	}

	public void DestroyShip()
	{
		if (ship_ != null)
		{
			Destroy(ship_);
		}
		ship_ = null;
	}

	public void ActiveLock(bool isLock)
	{
		if (lockObj != null)
		{
			lockObj.SetActive(isLock);
		}
	}
}
