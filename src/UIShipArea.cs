using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The ship show area of the ship tabs: one centre container and the page-turn animation that
/// shrinks the shown ship, lets the caller swap the model, and grows the new one back.
/// </summary>
public class UIShipArea : MonoBehaviour
{
	public UIShipContainer centerShip;
	public float playScaleSpeed = 0.3f;
	public float startScale = 0.1f;

	public void InitForShow()
	{
		centerShip.gameObject.SetActive(true);
	}

	public UIShipContainer GetCenterShip()
	{
		return centerShip;
	}

	public void SetCenterShip(GameObject ship)
	{
		centerShip.SetShipBehaviour(ship);
	}

	public void DestroyShips()
	{
		centerShip.DestroyShip();
	}

	/// <summary>
	/// onDisappear runs when the old ship has shrunk and must put the new model in place;
	/// onFinish runs when the new one has grown to full size.
	/// </summary>
	public void PlayReplaceAction(SystemDelegate.VoidDelegate onDisappear, SystemDelegate.VoidDelegate onFinish)
	{
		StartCoroutine(ReplaceAction(onDisappear, onFinish));
	}

	private IEnumerator ReplaceAction(SystemDelegate.VoidDelegate onDisappear, SystemDelegate.VoidDelegate onFinish)
	{
		if (centerShip.GetShipModel() != null)
		{
			HOTween.To(centerShip.GetShipModel(), playScaleSpeed, new TweenParms()
				.Prop("localScale", centerShip.GetScale() * startScale));
		}
		yield return new WaitForSeconds(playScaleSpeed);

		if (onDisappear != null)
		{
			onDisappear();
		}
		if (centerShip.GetShipModel() == null)
		{
			if (onFinish != null)
			{
				onFinish();
			}
			yield break;
		}
		HOTween.To(centerShip.GetShipModel(), playScaleSpeed, new TweenParms()
			.Prop("localScale", centerShip.GetScale())
			.OnComplete(() => { if (onFinish != null) onFinish(); }));
	}
}
