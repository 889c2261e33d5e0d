/// <summary>
/// Serializable enum of keys for the divine feature, in blocks starting at 0, 50, 60 and 70;
/// unassigned members count up from the previous value, so divine_name is 12 and divine_hit is 57.
/// </summary>
[System.Serializable]
public enum LanguageDivineKey
{
	null_key,
	divine_attack_btn,
	divine_close_btn,
	divine_reward_title,
	divine_reward_text,
	divine_lock_level,
	divine_astrology,
	divine_progress,
	divine_progress_desc,
	divine_all_attr_add,
	divine_attr_added,
	divine_attr_add,
	divine_name,
	divine_attack = 50,
	divine_armor,
	divine_hp,
	divine_motion,
	divine_critical,
	divine_tenacity,
	divine_dodge,
	divine_hit,
	divine_back_btn = 60,
	divine_next_btn,
	divine_inspire_btn,
	divine_again_btn,
	divine_has_inspire_btn,
	divine_replay_btn,
	/// <summary>
	/// divine_replay_btn above is 65, so 66 to 69 are unused.
	/// </summary>
	not_again_inspire = 70,
	divine_check_index,
	divine_check_boss,
	divine_lock_success,
	divine_reward_info,
	divine_cost_pp_name,
	divine_random_drop_name,
	divine_sweep,
	divine_reset,
	divine_remain_count_name,
	divine_no_enough_availabel,
	divine_has_availabel_count,
	divine_no_enough_reset_count,
	divine_html_reset_one,
	divine_no_pass_not_sweep,
}
