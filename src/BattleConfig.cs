/*
 * Holds numeric battle tuning values read from a JSON object: a new instance has every field at
 * zero, and Init copies each named key into the float field of the same name.
 */
using UnityEngine;

using MiniJson;

public class BattleConfig
{
	public float attackConstant = 0.0f;
	public float baseCriPro = 0.0f;
	public float criProRange = 0.0f;
	public float criConstant = 0.0f;
	public float criRatioConstant = 0.0f;
	public float criIncRatio = 0.0f;
	public float baseHitPro = 0.0f;
	public float hitProRange = 0.0f;
	public float hitProConstant = 0.0f;
	public float baseCooldown = 0.0f;
	public float cooldownConstant = 0.0f;
	public float attackRangeFactor = 0.0f;
	public float baseCriRatio = 0.0f;
	
	public BattleConfig()
	{
	}
	
	/// <summary>
	/// Reads each key with Get(...).GetFloat() and returns true without checking anything itself,
	/// so a missing key or a non-numeric value behaves however MiniJson's Get and GetFloat treat
	/// it. baseCriPro is read twice from the same key, which leaves the same value.
	/// </summary>
	public bool Init(JsonValue jsonData)
	{
		attackConstant = jsonData.Get("attackConstant").GetFloat();
		baseCriPro = jsonData.Get("baseCriPro").GetFloat();
		criProRange = jsonData.Get("criProRange").GetFloat();
		criConstant = jsonData.Get("criConstant").GetFloat();
		criRatioConstant = jsonData.Get("criRatioConstant").GetFloat();
		criIncRatio = jsonData.Get( "criIncRatio").GetFloat();
		baseHitPro = jsonData.Get("baseHitPro").GetFloat();
		hitProRange = jsonData.Get("hitProRange").GetFloat();
		baseCriPro = jsonData.Get("baseCriPro").GetFloat();
		hitProConstant = jsonData.Get("hitProConstant").GetFloat();
		baseCooldown = jsonData.Get("baseCooldown").GetFloat();
		cooldownConstant = jsonData.Get("cooldownConstant").GetFloat();
		attackRangeFactor = jsonData.Get("attackRangeFactor").GetFloat();
		baseCriRatio = jsonData.Get("baseCriRatio").GetFloat();
		return true;
	}
}
