/// <summary>
/// Serializable enum of eight attribute keys, valued 1 to 8, after null_key at 0.
/// </summary>
[System.Serializable]
public enum LanguagePropKey
{
	null_key,
	
	user_attr_hp,
	user_attr_armor,
	user_attr_motion,
	user_attr_attack,
	user_attr_hit,
	
	user_attr_dodge,
	user_attr_crit,
	user_attr_tenacity
}
