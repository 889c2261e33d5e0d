/// <summary>
/// Serializable enum of warship keys, with null_key at 0, a first run up to 15 and a second run
/// from ship_level at 100 to 136.
/// </summary>
[System.Serializable]
public enum LanguageWarshipKey
{
	null_key,
	warship_desc_intro,
	warship_prop_intro,
	/// <summary>
	/// This member is 3 here and 51 under the same name in LanguageSocietyKey.
	/// </summary>
	dialog_suit_button_equip,
	warship_limit_level,
	warship_next_level,
	warship_buy_html,
	warship_bought_tip,
	dialog_suit_has_equiped,
	warship_no_enough_level,
	warship_cloth_desc_intro,
	ship_name_with_level,
	cloth_take_off,
	cloth_take_off_success_tip,
	warship_max_level_tip,
	warship_equiped_btn_intro,
	/// <summary>
	/// The values restart at 100 after warship_equiped_btn_intro at 15, so 16 to 99 are free for
	/// the first run.
	/// </summary>
	ship_level = 100,
	warship_bulid_step,
	warship_inherit_cost,
	next_level_need,
	button_step_up,
	button_inherit,
	button_normal_fill,
	button_high_fill,
	befer_inherit,
	after_inherit,
	ship_attr,
	ship_info,
	select_receive_warship,
	select_inherit_warship,
	high_fill_cost,
	ship_levelup_success,
	no_find_ship,
	no_enough_material,
	has_highest_level_step,
	no_find_receive_ship,
	has_highest_level,
	has_lowset_level_step,
	has_exp_full,
	inherit_cost,
	full_level,
	not_enough_exp,
	not_enough_nobility,
	ship_buit_btn,
	show_design_num,
	dialog_suit_undecomposition,
	ship_buy_money,
	ship_not_use,
	ship_is_using,
	dialog_cur_ship_info,
	dialog_cur_ship_had,
	dialog_cur_ship_not_had,
	dialog_disassembly_ship_level_limit,

};
