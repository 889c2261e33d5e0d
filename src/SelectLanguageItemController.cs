/*
 * One row of the language list. Create loads the item prefab, parents it under the given object,
 * adjusts the z of its local position with -1 and calls Init. Init keeps the JSON entry and
 * callback, shows the entry's display text and uses its language code as the sprite name.
 * SetSelect toggles the selected marker.
 */
using UnityEngine;
using MiniJson;

public class SelectLanguageItemController : ListItemController {
	private const string GUI_PATH = "GUI/User/SelectLanguageItemPanel";

	public UILabel nameTrans;
	public UISprite languageSprite;
	public GameObject selected;

	private JsonValue jsonData_;
	
	public static SelectLanguageItemController Create(JsonValue json, ListItemController.ListDelegate callback, GameObject parent) {
		GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
		
		NGUIUtility.SetParent(prefab, parent);

		prefab.transform.localPosition = NGUIUtility.GetRefineVec (prefab.transform.localPosition, Vector3Flag.z, -1);

		SelectLanguageItemController controller = prefab.GetComponent<SelectLanguageItemController> ();

		controller.Init (json, callback);
		
		return controller;
	}
	
	public void Init(JsonValue json, ListItemController.ListDelegate callback) {
		// Kept so that the list controller can read the language code through GetJson when the
		// choice is confirmed.
		jsonData_ = json;

		callback_ = callback;
	
		nameTrans.text = json.Get ("display").GetString ();
		NGUIUtility.SetSprite (json.Get ("language").GetString (), languageSprite.transform);
	}

	public void SetSelect(bool val) {
		selected.SetActive (val);
	}

	public JsonValue GetJson() {
		return jsonData_;
	}
}
