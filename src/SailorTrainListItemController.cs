/*
 * Shows one selectable sailor row in a training list. Create instantiates the prefab under a
 * parent and fills it from a SailorInfo. SetSelect tints the row's background. A button press
 * passes the row itself to the owner's callback, and End detaches and destroys the row.
 */
using UnityEngine;

public class SailorTrainListItemController : MonoBehaviour {

	private static string GUI_PATH = "GUI/Sailor/SailorTrainListItem";

	public Transform backgroundTrans;
	public GameObject perfectObj;

	private SailorInfo sailor_ = null;
	private SailorTrainDelegate callback_ = null;

	public delegate void SailorTrainDelegate(SailorTrainListItemController item);

	/// <summary>
	/// Only the z of the local position is set to -1. The x and y that parenting gave are kept.
	/// </summary>
	public static SailorTrainListItemController Create(SailorInfo sailor, SailorTrainListItemController.SailorTrainDelegate callback, GameObject parent) {
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(gameObject, parent);
		
		Vector3 vec = gameObject.transform.localPosition;
		vec.z = -1.0f;
		gameObject.transform.localPosition = vec;
		
		SailorTrainListItemController controller = gameObject.GetComponent<SailorTrainListItemController>();
		controller.Init(sailor, callback);
		
		return controller;
	}

	public void Init(SailorInfo sailor, SailorTrainListItemController.SailorTrainDelegate callback) {
		sailor_ = sailor;
		callback_ = callback;

		SailorUtility.Assemble(this.transform, sailor_);

		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
	}

	/// <summary>
	/// Unlike Init, this redraws only the detail and does not re-evaluate perfectObj.
	/// </summary>
	public void Refresh() {
		SailorUtility.Assemble(this.transform, sailor_);
	}

	public void SetSelect(bool val) {
		if (val)
		{
			NGUIUtility.SetWidgetColor (ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
		}
		else
		{
			NGUIUtility.SetWidgetColor (Color.white, backgroundTrans);
		}
	}

	public SailorInfo GetSailor() {
		return sailor_;
	}

	//event
	public void OnButtonDown(GameObject sender) {
		if (callback_ == null) {
			return;
		}
		
		callback_(this);
	}

	/// <summary>
	/// Clearing the parent first removes the row from its parent's children at once, because
	/// Destroy only takes effect later in the frame.
	/// </summary>
	public void End() {
		this.transform.parent = null;
		GameObject.Destroy(this.gameObject);
	}
}
