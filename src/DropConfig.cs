/*
 * Holds one drop entry read from JSON: the id comes from the "syncKey" field, and type and
 * knapsackType come from their own fields, all exposed as read-only properties.
 */
using UnityEngine;
using MiniJson;

public class DropConfig
{
	private int id_;
	private int type_; //type
	private int knapsackType_; //knapsackType
	private int dropNum_;
	
	public int ID { get{return id_;} }
	public int Type { get{return type_;} }
	public int KnapsackType { get{return knapsackType_;} }
	public int DropNum { get{return dropNum_;} }

	public DropConfig(JsonValue json){
		id_ = json.Get("syncKey").GetInt();
		type_ = json.Get("type").GetInt();
		knapsackType_ = json.Get("knapsackType").GetInt();
	}

}
