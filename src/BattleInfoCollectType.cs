/*
 * Holds one row's data for the battle-stat panel: a localization key, the stat block to show, and
 * flags for rate formatting and highlight colour that BattleInfoCollectItem reads.
 */
using UnityEngine;

public class BattleInfoCollectType {

	private string name_;
	private BattleInfo info_;
	private bool isRate_;
	private bool isSpecColor_;
	
	/// <summary>
	/// The highlight colour flag is not a constructor argument and stays false until
	/// SetIsSpecailColor is called.
	/// </summary>
	public BattleInfoCollectType(string name,BattleInfo info,bool bRate)
	{
		name_ = name;
		info_ = info;
		isRate_ = bRate;
	}
	
	/// <summary>
	/// Looks up the stored key at call time, so the name follows the current language.
	/// </summary>
	public string GetLocalName()
	{
		return LanguageManager.GetInstance().GetText(name_);
	}
	
	public BattleInfo GetInfo()
	{
		return info_;
	}
	
	public void SetIsSpecailColor(bool isSpecColor)
	{
		isSpecColor_ = isSpecColor;	
	}
	
	public bool IsSpecailColor()
	{
		return isSpecColor_;
	}
	
	public bool IsRate()
	{
		return isRate_;
	}
}
