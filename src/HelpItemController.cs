/*
 * Topic button in the help panel's grids. Create clones a prefab under the grid, and Init stores
 * the topic and the tap callback and shows the title. A button press passes the item itself to the
 * callback, whose receiver reads the topic back with GetData.
 */
using UnityEngine;

public class HelpItemController : ListItemController {
	public Transform labelTrans;
	
	public delegate void HelpItemDelegate(HelpItemController item);
	
	HelpTipInfo item_;
	HelpItemDelegate helpItemcallback_;
	const string GUI_PATH = "GUI/Help/HelpItem";
	
	
	public static HelpItemController Create(HelpTipInfo helpInfo, HelpItemDelegate callback, GameObject parent, GameObject preObj) {
		GameObject panel = (GameObject) Instantiate(preObj);
		panel.SetActive(true);
		NGUIUtility.SetParent(panel, parent);
		
        panel.transform.localPosition = NGUIUtility.GetRefineVec(panel.transform.localPosition, Vector3Flag.z, -1);
		
		HelpItemController help = panel.GetComponent<HelpItemController>();
		help.Init(helpInfo, callback);
		return help;
	}
	
	public void Init(HelpTipInfo helpInfo, HelpItemDelegate callback) {
		item_ = helpInfo;
		helpItemcallback_ = callback;
		NGUIUtility.SetLabelText(item_.GetTitle(), labelTrans);
	}
	
	public HelpTipInfo GetData() {
		return item_;
	}
	
	/// <summary>
	/// Returns without action when no callback was given, so an item built with a null callback
	/// does nothing when pressed.
	/// </summary>
	override public void OnButtonDown(GameObject sender) {
		if(helpItemcallback_ == null) {
			return;
		}
		helpItemcallback_(this);
	}
	
	override public void End() {
		transform.parent = null;
		Destroy(gameObject);		
	}
}
