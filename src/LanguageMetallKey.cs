/// <summary>
/// Serializable enum of metallurgy keys, counted up from null_key at 0.
/// </summary>
[System.Serializable]
public enum LanguageMetallKey
{
	null_key,
	metall_element,
	metall_metallurgy,
	metall_choose_bagitem,
	metall_choose_element,
	/// <summary>
	/// The explicit 6 skips 5, so the members after it run from 7 to 19.
	/// </summary>
	metall_no_enough_bagitem=6,
	metall_comp_success,
	metall_no_enough_element,
	metall_target_mount_no_empty,
	metall_no_target_recipe,
	metall_get_recipe_success,
	metall_decomposite_btn_name,
	metall_choose_comp,
	metall_final_bag_item,
	metall_comp_btn_name,
	metall_no_select_receipt_tip,
	metall_unlock_intro_name,
	metall_final_knapsack_intro_name,
	metall_require_elements_intro_name
}
