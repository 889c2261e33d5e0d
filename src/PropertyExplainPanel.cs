/*
 * Shows a help panel built from the helper data stored under a fixed key. Awake fetches that data,
 * sets the localized title, and fills a table with one label per content entry. It then lays out
 * the table and resets the scroll view. OnBtnDown closes the panel through the required root
 * component.
 */
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class PropertyExplainPanel : MonoBehaviour {
	private const string ATT_MEAN = "att_mean_";
	private const string HELPER_KEY = "PAGE_ATT";

	public UILabel title;

	public UIScrollView scroll;
	public UITable table;
	public GameObject itemObj;

	private WidgetHelperInfo info_;

	private UIRootComponent root_;

	void Awake() {
		root_ = gameObject.GetComponent<UIRootComponent>();
		// Init reads info_, so this lookup must stay before the Init call.
		info_ = WidgetHelperManager.GetInstance().GetData(HELPER_KEY);
		Init();
	}

	private void Init() {
		SetLabs();
		SetContent();
	}

	private void SetLabs() {
		title.text = LanguageManager.GetInstance().GetText(info_.GetTitle());
	}

	private void SetContent() {
		var datas = info_.GetData();
		// The first entry uses itemObj and each further entry gets its own copy in the table.
		bool first = true;
		foreach(var v in datas) {
			GameObject item = first ? itemObj : NGUITools.AddChild(table.gameObject, itemObj);
			first = false;
			item.GetComponent<UILabel>().text = v.GetContent();
		}
		table.Reposition();
		scroll.ResetPosition();
	}

	public void OnBtnDown() {
		root_.End();
	}
}
