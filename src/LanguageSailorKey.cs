/// <summary>
/// Serializable enum of sailor keys, with null_key at 0 followed by 1 to 7.
/// </summary>
[System.Serializable]
public enum LanguageSailorKey
{
	null_key,

	sailor_info_btn,
	sailor_upgrade_btn,
	sailor_train_btn,
	sailor_work_btn,
	sailor_had_text,
	
	sailor_title_name,
	sailor_add_from_bar,
}
