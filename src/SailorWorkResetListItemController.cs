/*
 * Shows one selectable sailor row in the work-reset list. Create instantiates it under a parent at
 * local z -1. SetSelect tints its background, and OnButtonDown hands the row to the owner's
 * callback. End detaches and destroys the row.
 */
using UnityEngine;

public class SailorWorkResetListItemController : MonoBehaviour {

	private static string GUI_PATH = "GUI/Sailor/SailorWorkResetListItem";

	public Transform backgroundTrans;
	public GameObject perfectObj;

	private SailorInfo sailor_ = null;
	private SailorWorkDelegate callback_ = null;

	public delegate void SailorWorkDelegate(SailorWorkResetListItemController item);

	public static SailorWorkResetListItemController Create(SailorInfo sailor, SailorWorkResetListItemController.SailorWorkDelegate callback, GameObject parent)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

		NGUIUtility.SetParent(gameObject, parent);

		Vector3 vec = gameObject.transform.localPosition;
		vec.z = -1.0f;
		gameObject.transform.localPosition = vec;
		
		SailorWorkResetListItemController controller = gameObject.GetComponent<SailorWorkResetListItemController>();
		controller.Init(sailor, callback);

		return controller;
	}

	private void Init(SailorInfo sailor, SailorWorkResetListItemController.SailorWorkDelegate callback)
	{
		sailor_ = sailor;
		callback_ = callback;
		
		SailorUtility.Assemble(this.transform, sailor_);		

		// perfectObj is shown only while IsAtDreamWork is true for the sailor.
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
	}
	
	/// <summary>
	/// Unlike the other rows' Refresh, this also re-evaluates perfectObj, so a saved dream-work
	/// change shows on the row.
	/// </summary>
	public void Refresh()
	{
		SailorUtility.Assemble(this.transform, sailor_);		

		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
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

		// A press with no callback does nothing. Otherwise the row passes itself, so the owner
		// knows which sailor was picked.
		if (callback_ == null) {
			return;
		}
		callback_(this);
	}

	/// <summary>
	/// Virtual, so a subclass can extend teardown. The row leaves its parent at once, while Destroy
	/// completes later in the frame.
	/// </summary>
	public virtual void End() {
		this.transform.parent = null;
		GameObject.Destroy(this.gameObject);
	}

}
