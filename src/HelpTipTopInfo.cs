/*
 * Top level of the help tree: a titled group whose content array is parsed into HelpTipInfo
 * topics, and HelpController shows each group's topics in one grid.
 */
using MiniJson;
using System.Collections.Generic;

public class HelpTipTopInfo {
	string tilte_;
	List<HelpTipInfo> content_ = new List<HelpTipInfo>();
	
	public void Init(JsonValue jsonData) {
		tilte_ = jsonData.Get ("title").GetString();
		
		JsonValue jsonList = jsonData.Get ("content");
		for (int i = 0; i < jsonList.GetLength(); i++) {
			HelpTipInfo data = new HelpTipInfo();
			data.Init(jsonList.Get(i));
			content_.Add(data);
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<HelpTipInfo> GetContent() {
		return content_;
	}
}
