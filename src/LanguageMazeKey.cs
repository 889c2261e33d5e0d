/// <summary>
/// Serializable enum of maze keys with no explicit values, numbered 0 to 52 in declaration order;
/// the numbered comments mark the values 1, 11, 21, 31, 41 and 51 as counted by position.
/// </summary>
[System.Serializable]
public enum LanguageMazeKey
{
	null_key,
	//1
	maze_success_intro,
	maze_fail_intro,
	dialog_maze_distance_intro,
	dialog_maze_time_intro,
	button_maze_base_rush,
    button_maze_base_go,
	button_maze_base_left,
	button_maze_base_right,
	button_maze_base_map,
	button_maze_base_nav,
	//11
	dialog_maze_lock_item_intro,
	dialog_maze_unlock_item_name,
	maze_count_limit,
	maze_count_free_time,
	maze_sailor_choose_title,

	/// <summary>
	/// maze_start_tag is 16; adding or removing a member above it moves every later value and
	/// leaves the numbered comments below pointing at different members.
	/// </summary>
	maze_start_tag,
	maze_switch_diff_tag,
	maze_title_tag,
	maze_diff_tag,
	maze_time_limit_tag,
	
	//21
	maze_bonus_tag,
	maze_diff_easy,
	maze_diff_hard,
	maze_empty_sailor,
	maze_not_selected_sailor,

	maze_diff_desc_tag,
	maze_html_tip_desc,
	maze_nav_tag_desc,
	maze_rush_tag_desc,
	maze_decal_tag_desc,
	
	//31
	maze_sailor_lv_greater_owner,
	maze_end_play,
	maze_success_title_tag,
	maze_fail_title_tag,
	maze_total_time_tag,
	maze_total_get_tag,
	maze_continue_game_tag,
	maze_continue_game_change,
	maze_diff_title,
	maze_sweep,
	
	//41
	maze_sweep_get_coin,
	maze_sweep_get_exp,
	maze_not_enough_buy_count,
	maze_not_get_prop,
	maze_get_prop,
	maze_sweep_success,
	maze_html_isuse_sweep_card,
	maze_not_enough_sweep_card,
	maze_over_game_then_sweep,
	maze_pass_game_coin_name,
	
	//51
	maze_pass_game_sailor_exp_name,
	maze_random_drop_name,
}
