/*
 * Places a localized no-data message panel under a given parent, and removes it again when End is
 * called.
 */
using UnityEngine;

public class NoDataController : MonoBehaviour {


	public UILabel noDataLabel;

	static string GUI_PATH = "GUI/NoDataPanel";

	public static NoDataController Create(GameObject parent)
	{
		GameObject obj = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(obj, parent);
		// 设置深度
		Vector3 temp = obj.transform.localPosition;
		// A local z of -1 sets the panel's depth relative to its parent.
		temp.z = -1f;
		obj.transform.localPosition = temp;
		NoDataController tip = obj.GetComponent<NoDataController>();
		tip.Init();
		return tip;
	}

	public void Init()
	{
		noDataLabel.text = LanguageManager.GetInstance().GetText("dialog_no_data_info");
	}

	public void End()
	{
		// Detaching first removes it from the parent's hierarchy at once, since Destroy only takes
		// effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
	}

	
}
