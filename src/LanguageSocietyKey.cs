/// <summary>
/// Serializable enum of keys for guild features, grouped by #region blocks that only fold code in
/// the editor and do not affect values. Unassigned members take the previous value plus one, and
/// several explicit initializers open new ranges. As a result the numbering has gaps at 4–5, 27–49,
/// 86, 94–99, 149 and 197–199, and between the single assigned values from 200 to 226.
/// </summary>
[System.Serializable]
public enum LanguageSocietyKey
{
    null_key,
    #region 公会占领
    dailog_intro_society_occupy_intro,
    society_intro_produce,
    society_waiting_members,

    /// <summary>
    /// The explicit 6 skips 4 and 5; this block runs to society_occupy_fullyoccupyallready at 26.
    /// </summary>
    society_occupy_can_not_intro = 6,
    society_occupy_chapter_occupied_intro,
    society_occupy_lord_null_intro,
    society_occupy_countdown,
    society_occupy_fight_btn,
    society_occupy_fight_start,
    society_occupy_prepare_overtime,
    society_occupy_full_of_members,
    society_occupy_closed_intro,
    society_occupy_boss_close_win_intro,
    society_occupy_member_close_win_intro,
    society_occupy_please_join_society_first,
    society_occupy_lord_changed,
    society_occupy_defend_success,
    society_occupy_occupy_success,
    society_occupy_no_lord,
    society_occupy_lording,
    society_occupy_in_freeze_time,
    society_occupy_progress,
    society_occupy_fullyoccupy,
    society_occupy_fullyoccupyallready,
    #endregion
    #region 公会
    /// <summary>
    /// The block restarts at 50, leaving 27 to 49 unused.
    /// </summary>
    society_logo_sub_title = 50,
    /// <summary>
    /// This member is 51 here; LanguageWarshipKey has the same name at 3.
    /// </summary>
    dialog_suit_button_equip,
    society_logo_reset_logo_success,
    society_territory_fetch_reward_intro,
    society_territory_occupy_intro_btn,
    society_territory_no_permit_fetch,
    society_territory_fetch_reward_btn,
    society_territory_fetched_reward_btn,
    society_territory_no_avail_fetch_count,
    society_territory_has_got_reward,
    society_territory_not_in_fetch_time,
    society_territory_lord_intro,
    society_territory_society_rank_intro,
    society_territory_count_intro,
    society_territory_occupy_freeze_intro,
    society_territory_person_rank_intro,
    society_territory_produce_intro,
    society_territory_no_lord_intro,
    society_territory_speedup_btn_intro,
    society_territory_info_title,
    society_activity_waiting_to_enter,
    society_territory_confirm_speedup,
    society_territory_occupy_freeze_panel_intro,
    society_occupy_lording_intro,
    society_occupy_full_brief_intro,
    society_occupy_not_time_brief_intro,
    society_occupy_lord_this_intro,
    society_territory_no_avail_btn,
    society_territory_occupying_intro,
    society_territory_wait_to_occupy_intro,
    society_occupying_switch_tab,
    society_territory_state_change,
    society_occupy_quit_btn_name,
    society_occupy_quit_confirm_intro,
    society_territory_base_get_count,
    society_territory_person_devote,
    /// <summary>
    /// society_territory_person_devote above is 85, so 86 is skipped and this block runs from 87 to
    /// 93.
    /// </summary>
    society_territory_person_devote_maybe_add = 87,
    society_territory_person_rank_maybe_add,
    society_territory_society_rank_maybe_add,
    society_territory_person_devote_add,
    society_territory_person_rank_add,
    society_territory_society_rank_add,
    society_first_success_occupy_intro,
    #endregion
    #region 公会系统，批量翻译
    /// <summary>
    /// This block starts at 100; counting brings society_my_society_activity_page to 107.
    /// </summary>
    society_create = 100,
    society_my_society,
    society_rank,
    society_search,
    society_my_society_member_page,
    society_my_society_notice_page,
    society_my_society_terriory_page,
    society_my_society_activity_page,
    /// <summary>
    /// This member is explicitly 1071, outside the block's range. The next member is therefore
    /// given 108 directly; without that initializer it would continue from 1072.
    /// </summary>
    society_society_skill_page = 1071,
    /// <summary>
    /// Counting resumes from 108 and reaches 125 at society_request; blank lines do not affect the
    /// count, so society_upgrade below is 126.
    /// </summary>
    society_my_society_log_page = 108,
    society_my_owner_name,
    society_my_donate,
    society_name,
    society_search_name,
    society_search_tip,
    society_vice_owner,
    society_member,
    society_manager,
    society_send_msg,
    society_quit,
    society_count,
    society_terriory,
    society_info,
    society_rank_desc,
    society_counter_name,
    society_view,
    society_request,

    society_upgrade,
    society_demotion,
    society_kick,
    scoiety_vist,

    /// <summary>
    /// society_society_name_tip is 130, and this run ends at society_create_known_error, which is
    /// 148.
    /// </summary>
    society_society_name_tip,
    society_society_desc_tip,
    society_log_join_type_desc,
    society_log_quit_type_desc,
    society_log_capture_type_desc,
    society_log_plunder_type_desc,
    society_log_kick_type_desc,
    society_log_upgrade_type_desc,
    society_log_demotion_type_desc,
    society_logo_name,
    society_name_cant_be_null,
    society_log_cant_be_null,
    society_create_money_is_not_enough,
    society_create_name_sensitive,
    society_create_desc_sensitive,
    society_create_has_used,
    society_create_name_too_long,
    society_create_msg_sensitive,
    society_create_known_error,
    /// <summary>
    /// The values jump to 150, skipping 149; counting then reaches 181 at society_create_society.
    /// </summary>
    society_member_cant_manager = 150,
    society_quit_success_tip,
    society_update_notice_success_tip,
    society_refuse_success_tip,
    society_has_society_tip,
    society_full_member_tip,
    society_join_pass_success_tip,
    society_request_success_tip,
    society_upgrade_success_tip,
    society_demotion_success_tip,
    society_activity_success_tip,
    society_kick_success_tip,
    society_logo_empty,
    society_logo_has_buy,
    society_logo_no_buy,
    society_logo_buy_success,
    society_logo_buy_fail,
    society_logo_buy_tag,
    society_logo_apply_success,
    society_logo_apply_fail,
    society_logo_apply_tag,
    society_logo_left_tag,
    society_logo_price_tag,
    society_logo_limit_tag,
    society_logo_free_tag,
    society_logo_no_limit_tag,
    society_logo_define,
    society_logo_society_tile,
    society_logo_name_tag,
    society_quit_tip_text,
    society_max_vice_owner_tip,
    society_create_society,

    /// <summary>
    /// Counting continues at 182, and society_territory_info_content ends the run at 191.
    /// </summary>
    society_dont_search_target_tip,
    society_no_rank_tip,
    society_logo_buyer_tip,
    society_search_name_empty_tip,
    society_owner_tag_with_color,
    society_vice_owner_with_color,
    society_member_tag_with_color,
    society_reset_name_btn,
    society_territory_info,
    society_territory_info_content,

    /// <summary>
    /// society_territory_btn_see is 192 and society_occupy_not_quit is 196; another implicit member
    /// added after it would take 197.
    /// </summary>
    society_territory_btn_see,
    society_world_gvg_info,
    society_world_gvg_info_content,
    society_world_gvg_btn_enter,
    society_occupy_not_quit,
    /// <summary>
    /// From here on every member has an explicit value, so members can be reordered or inserted
    /// without shifting the others, provided each new value is unused. C# accepts a duplicate value
    /// without error, so a clash would only make two names equal.
    /// </summary>
    society_consume_devote_lab = 200,
    get_territory_reward_no_enough_contribution = 210,
    society_create_by_level = 211,
    society_enter_by_level = 212,
    dialog_join_society_first = 215,
    /// <summary>
    /// The values 220 to 226 form a consecutive run, each assigned explicitly.
    /// </summary>
    dialog_check_point_name = 220,
    dialog_society_info_story_name = 221,
    dialog_can_occupy_right_now = 222,
    dialog_society_occupy_name = 223,
    dialog_occupy_complete_time = 224,
    dialog_occupy_on_team = 225,
    dialog_my_occupy = 226,
    #endregion
}
