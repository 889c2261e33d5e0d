using UnityEngine;

/// <summary>
/// Lets the player turn the shown ship about its vertical axis by dragging over the ship area.
/// </summary>
public class SuitShipRotate : MonoBehaviour
{
	public float rotateSpeed = 0.5f;

	private Transform ship_;

	public void SelectNewShip(GameObject ship)
	{
		ship_ = ship == null ? null : ship.transform;
	}

	/// <summary>
	/// NGUI drag message: a drag to the left turns the ship clockwise seen from above.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		if (ship_ != null)
		{
			ship_.Rotate(0f, -delta.x * rotateSpeed, 0f);
		}
	}
}
