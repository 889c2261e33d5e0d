/*
 * Lazily created singleton that holds the help tree. The tree is loaded from the help config whose
 * name is the prefix plus the current language suffix, and each element of its root array becomes
 * one top-level entry.
 */
using System.Collections.Generic;
using MiniJson;

public class HelpManager : RootManager {
	public const string JSON_TITLE = "title";
	public const string JSON_CONTENT = "content";
	const string CONFIG_PREFIX_NAME = "GameConfigHelp";
	static HelpManager instance_ = null;
	
	public static HelpManager GetInstance() {
		if (instance_ == null)
			instance_ = new HelpManager();
		
		return instance_;
	}
	
	List<HelpTipTopInfo> data_ = new List<HelpTipTopInfo>();
	public List<HelpTipTopInfo> GetData () {
		return data_;
	}
	
	override public void Clear() {
		data_.Clear ();
	}
	
	/// <summary>
	/// Appends to data_, so entries from an earlier load stay unless Clear runs first; the language
	/// at call time decides which config is read.
	/// </summary>
	override public void Init() {
		
		JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_PREFIX_NAME + LanguageManager.GetInstance().GetLanguageSuffix()).Get("root");
		for(int i = 0; i < jsonData.GetLength(); i++) {
			HelpTipTopInfo item = new HelpTipTopInfo();
			item.Init( jsonData.Get(i) );
			data_.Add(item);
		}
	}
}
