/*
 * Loads the HalloweenShip prefab under a parent. OnComplete invokes the stored refresh callback,
 * clears it and destroys the object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HalloweenShipController : MonoBehaviour
{
	private const string GUI_PATH = "Actives/Halloween/HalloweenShip";

	public float moveTime = 30f;

	public Transform[] path1;
	public Transform[] path2;

	private Hashtable hashParams;

	public SystemDelegate.VoidDelegate refreshCallback_;

	public static HalloweenShipController Create(GameObject parent)
	{
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;

		NGUIUtility.SetParent(go, parent);
		
		HalloweenShipController component = go.GetComponent<HalloweenShipController>();
		
		component.Init();
		
		return component;
	}

	void Init()
	{
	}

	public void SetCallBack(SystemDelegate.VoidDelegate refreshCallback)
	{
		refreshCallback_ = refreshCallback;
	}

	public void OnComplete()
	{
		if(refreshCallback_ != null)
		{
			refreshCallback_();
		}

		// Cleared before the destroy so that a repeated call does not invoke the callback twice.
		refreshCallback_ = null;

		Destroy(this.gameObject);
	}
}
