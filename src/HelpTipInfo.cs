/*
 * Middle level of the help tree: one topic with a title and a list of sub-entries, parsed in order
 * from the JSON content array.
 */
using System.Collections.Generic;
using MiniJson;

public class HelpTipInfo {
	public const string JSON_TITLE = "title";
	public const string JSON_CONTENT = "content";
	
	string tilte_;
	List<HelpTipSubInfo> content_ = new List<HelpTipSubInfo>();
	
	public void Init(JsonValue jsonData) {
		tilte_ = jsonData.Get (JSON_TITLE).GetString();
		
		JsonValue jsonList = jsonData.Get (JSON_CONTENT);
		for (int i = 0; i < jsonList.GetLength(); i++) {
			HelpTipSubInfo data = new HelpTipSubInfo();
			data.Init(jsonList.Get(i));
			content_.Add(data);
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<HelpTipSubInfo> GetContent() {
		return content_;
	}
}
