/*
 * Lets the player pick a game language from a JSON list stored in the localized text
 * dialog_language_list. RefreshData builds one item per entry and preselects the one that matches
 * the current language. OnSelectItem keeps a single item selected at a time. OnSure stores the
 * choice as a fixed language, saves the session, reloads the language config, logs out through the
 * navigator and swaps fonts.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class SelectLanguageController : UIRootComponent {
	private const string LIST_PATH = "GUI/User/SelectLanguagePanel";

	public UILabel titleLabel;
	public UILabel enterLabel;
	public UITable uiTab;

	private SelectLanguageItemController currentItem_ = null;
	protected List<SelectLanguageItemController> items_ = new List<SelectLanguageItemController>();

	public static SelectLanguageController Create()
	{
		GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load (LIST_PATH));
		SelectLanguageController controller = prefab.GetComponent<SelectLanguageController> ();
		controller.Init ();
		return controller;
	}

	public void Init()
	{
		titleLabel.text = LanguageManager.GetInstance().GetText("dialog_select_language_title");
		enterLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
		RefreshData ();
	}

	public void RefreshData()
	{
		// Old items are ended and forgotten first, so a repeated call does not stack duplicates.
		foreach(SelectLanguageItemController itemController in items_) {
			itemController.End();
		}
		currentItem_ = null;
		items_.Clear ();
		string langStr = MiniJson.JsonUtility.UnEscapeJavascriptString (LanguageManager.GetInstance ().GetText ("dialog_language_list"));
		JsonValue jsonData = MiniJson.JsonUtility.ToObject (langStr);
		// A null or JSON-null list leaves the table empty.
		if (jsonData != null && !jsonData.IsNull ()) {
			for (int i=0; i<jsonData.GetLength(); i++) {
				JsonValue item = jsonData.Get (i);
				SelectLanguageItemController itemController = SelectLanguageItemController.Create (item, OnSelectItem, uiTab.gameObject);
				items_.Add (itemController);
				// Selecting through OnSelectItem clears any earlier selection; if several entries
				// match, the last one stays selected.
				if(item.Get("language").GetString() == LanguageManager.GetInstance().GetLanguage())
				{
					OnSelectItem(itemController);
				}
			}
		}
		uiTab.Reposition ();
	}

	/// <summary>
	/// Maps a list code to a platform language. zh and tw both give Chinese, and OnSure tells zh
	/// apart with SetIsSimpleChinese. Any other code, such as ja, gives English.
	/// </summary>
	private SystemLanguage GetSelectLanguage(string val) {
		SystemLanguage language = GamePlatform.GetInstance().GetLanguage();
		if(val == "pt") {
			language = SystemLanguage.Portuguese;
		} else if(val == "zh") {
			language = SystemLanguage.Chinese;
		} else if(val == "es") {
			language = SystemLanguage.Spanish;
		} else if(val == "tw") {
			language = SystemLanguage.Chinese;
		} else if(val == "fr") {
			language = SystemLanguage.French;
		} else if(val == "de") {
			language = SystemLanguage.German;
		} else if(val == "ru") {
			language = SystemLanguage.Russian;
		} else if(val == "tr") {
			language = SystemLanguage.Turkish;
		}  else {
			language = SystemLanguage.English;
		}
		return language;
	}
	
	public void OnSure(GameObject target)
	{
		// Does nothing until an item has been selected.
		if (null != currentItem_) {
			JsonValue jsonData = currentItem_.GetJson ();
			// 选择语言会和手机系统语言一样
			GamePlatform.GetInstance ().SetLanguage(GetSelectLanguage(jsonData.Get("language").GetString()));
			if(jsonData.Get("language").GetString() == "zh") {
				GamePlatform.GetInstance ().SetIsSimpleChinese (true);
			} else {
				GamePlatform.GetInstance ().SetIsSimpleChinese (false);
			}
			GamePlatform.GetInstance ().SetIsFixedLanguage (true);
			SessionManager.GetInstance().SetIsFixedLanguage (true);
			SessionManager.GetInstance().SetCurLanguage(jsonData.Get("language").GetString());
			SessionManager.GetInstance ().Save();
			LanguageManager.GetInstance ().Clear ();
			LanguageManager.GetInstance ().InitConfig ();
			NavigatorManager.GetInstance().Logout();
			FontChangeManager.GetInstance().ChangeFontObj();
		}
	}
	public void OnClose(GameObject target)
	{
		End ();
	}
	public void OnSelectItem(ListItemController item) {
		if (null != currentItem_) {
			currentItem_.SetSelect(false);
		}
		// Items passed here are assumed to be SelectLanguageItemController; the cast throws for
		// any other ListItemController.
		currentItem_ = (SelectLanguageItemController)item;
		currentItem_.SetSelect (true);
	}
}
