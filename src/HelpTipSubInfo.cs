/*
 * Leaf of the help tree: a title and an ordered list of plain text lines read from the JSON
 * content array.
 */
using MiniJson;
using System.Collections.Generic;

public class HelpTipSubInfo {
	string tilte_;
	List<string> content_ = new List<string>();
	
	public void Init(JsonValue jsonData) {
		tilte_ = jsonData.Get ("title").GetString();
		
		JsonValue jsonList = jsonData.Get ("content");
		for (int i = 0; i < jsonList.GetLength(); i++) {
			content_.Add(jsonList.Get(i).GetString());
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<string> GetContent() {
		return content_;
	}
}
