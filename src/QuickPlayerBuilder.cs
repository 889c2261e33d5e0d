/*
 * Builds a quick-login id from "quick_" plus the application's unique id, and a temporary name
 * from "P00" plus the HTUtility.GetStandardFileTime value taken at construction.
 */
using UnityEngine;

public class QuickPlayerBuilder {

	private const string kLoginIDPrefix = "quick_";
	
	private const string kNamePrefix = "P00";

	private string id_;

	private string name_;

	public QuickPlayerBuilder() {
		id_ = kLoginIDPrefix +  ApplicationManager.GetInstance().GetUniqueId();
		long time = HTUtility.GetStandardFileTime();
		name_ = kNamePrefix + time;
	}

	public string GetID() {
		return id_;
	}

	public string GetTempName() {
		return name_;
	}
}
