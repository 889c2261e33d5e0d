/*
 * Holds one world rank entry as public fields filled by Init from a JSON object. Each key maps
 * onto one field, with gpId, name and areaName read as strings and the other values as ints, so
 * "money" lands in moeny_.
 */
using UnityEngine;
using MiniJson;

public class RobWorldRankData{
	public string id_;
	public int fame_;
	public string name_;
	public int areaId_;
	public int level_;
	public string areaName_;
	public int nobility_;
	public int moeny_;

	public RobWorldRankData(){

	}

	public void Init(JsonValue json){
		id_ = json.Get("gpId").GetString();
		fame_ = json.Get("fame").GetInt();
		name_ = json.Get("name").GetString();
		areaId_ = json.Get("areaId").GetInt();
		level_ = json.Get("level").GetInt();
		areaName_ = json.Get("areaName").GetString();
		nobility_ = json.Get("nobility").GetInt();
		moeny_ = json.Get("money").GetInt();
	}
}
