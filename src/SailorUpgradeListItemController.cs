/*
 * Shows one selectable sailor row in the upgrade list. Create instantiates the prefab under a
 * parent, sets its local z to -1 and fills it from the sailor. SetSelect switches the background
 * between the selected colour and white. End detaches the row and destroys it.
 */
using UnityEngine;

public class SailorUpgradeListItemController : MonoBehaviour
{
	
	private static string GUI_PATH = "GUI/Sailor/SailorUpgradeListItem";

	public Transform backgroundTrans;
	public GameObject perfectObj;

	private SailorInfo sailor_ = null;
	private SailorUpgradeDelegate callback_ = null;

	public delegate void SailorUpgradeDelegate(SailorUpgradeListItemController item);

	public static SailorUpgradeListItemController Create(SailorInfo sailor, SailorUpgradeListItemController.SailorUpgradeDelegate callback, GameObject parent)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(gameObject, parent);
		
		Vector3 vec = gameObject.transform.localPosition;
		vec.z = -1.0f;
		gameObject.transform.localPosition = vec;
		
		SailorUpgradeListItemController controller = gameObject.GetComponent<SailorUpgradeListItemController>();
		controller.Init(sailor, callback);
		
		return controller;
	}

	private void Init(SailorInfo sailor, SailorUpgradeListItemController.SailorUpgradeDelegate callback)
	{
		sailor_ = sailor;
		callback_ = callback;
		
		// SailorUtility.Assemble fills the "SailorDetail" child, so the prefab must contain one.
		SailorUtility.Assemble(this.transform, sailor_);	
		
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
	}
	
	/// <summary>
	/// Redraws the detail from the stored sailor. perfectObj keeps the state set in Init.
	/// </summary>
	public void Refresh()
	{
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

	public void End() {
		this.transform.parent = null;
		GameObject.Destroy(this.gameObject);
	}
}
