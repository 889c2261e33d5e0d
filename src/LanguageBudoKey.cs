/// <summary>
/// Serializable enum of named keys for the budo feature, one member per entry, grouped into three
/// numeric blocks that start at 0, 50 and 100. A member without an initializer takes the previous
/// value plus one, so null_key is 0 and also the enum's default value, and pirate_assembly follows
/// at 1.
/// </summary>
[System.Serializable]
public enum LanguageBudoKey
{
	null_key,
	pirate_assembly,
	dialog_last_king,
	dialog_enter_times,
	dialog_society,
	view_btn,
	dialog_rules,
	dialog_update_time,
	apply_btn,
	get_attr_btn,
	update_attr_btn,
	bet_btn,
	reward_btn,
	live_stage_group,
	video_btn,
	next_game_time,
	total_bet,
	success_bet,
	failed_bet,
	budo_apply_overdue,
	budo_has_apply,
	budo_not_apply,
	budo_not_info,
	apply_cost,
	budo_rules,
	update_attr_title,
	current_attr,
	budo_attr,
	dialog_update_attr_success,
	player_not_enough_level,
	not_available,
	live_pirate_assembly,
	live_has_get_reward,
	live_has_bet_btn,
	total_apply_number,
	budo_apply_stop,
	budo_stop,
	budo_not_bet_time,
	budo_no_bet_no_reward,
	budo_has_get_reward,
	budo_not_bet_rank,
	budo_not_bet_player,
	budo_not_get_reward_rank,
	budo_not_get_reward_player,
	budo_no_update_attr,
	budo_exchange_no_enough_pirate_coin,
	budo_exchange_btn_name,
	dialog_knapsack_already_have,
	/// <summary>
	/// budo_has_bet ends the first block at 48, so 49 is free; a second member appended here would
	/// get 50 and share that value with today_remain_challenge_count.
	/// </summary>
	budo_has_bet,
	today_remain_challenge_count = 50,
	challenge_success_count,
	btn_challenge,
	label_level,
	budo_rank,
	lable_success_box_title,
	budo_no_enough_challenge_count,
	budo_no_enough_success_count,
	budo_challenge_box_getted,
	budo_btn_has_challenge,
	/// <summary>
	/// The block restarts at 100; the ten members above run from 50 to 59.
	/// </summary>
	budo_cup = 100,
	budu_btn_receive,
	budo_stage_group,
	budo_show_reward,
	budu_total_games_count,
	budu_mygame_total_reward,
	budu_mygame_reward,
	budu_label_has_receive,
	budu_game_no_start,
	budu_stage,
	budu_stage_0,
	budu_stage_16,
	budu_stage_8,
	budu_stage_4,
	budu_stage_2,
	budu_stage_1,
	budo_bet_cost_one,
	budo_bet_cost_two,
	budo_bet_cost_three,
	budo_no_enough_pirate_coin,
	budo_has_end,
	budo_has_bet_failed,
	budo_begin_bet_time,
	budo_end_bet_time,
	budo_view_last_king_dialog1,
	budo_view_last_king_dialog2,
	budo_sixteen_info,
	budo_mygame_no_reward,
	budo_box_reward_item,
	budo_box_reward_recieved,
	budo_sixteen_king,
	budo_sixteen_16,
	budo_mygame_nothing_reward,
	budo_live_reward,
	dialog_budo_attack_name,
	dialog_budo_defend_name,
}
