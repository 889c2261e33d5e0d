/// <summary>
/// Serializable enum of friend social keys with no explicit values, numbered from null_key at 0 to
/// friend_social_btn_seek_help at 30, so inserting a member anywhere shifts every later value by
/// one.
/// </summary>
[System.Serializable]
public enum LanguageFriendSocialKey
{
	null_key,
	friend_social_drift_title,
	friend_social_drift_log_title,
	friend_social_his_shop_title,
	friend_social_tribute_received,
	friend_social_tribute_help,
	friend_social_tribute_require_receive,
	friend_social_fetch_friend_error,
	friend_social_peep_switch_intro,
	friend_social_store_title,
	friend_social_btn_help_ta,
	friend_social_btn_helped,
	friend_social_btn_fetched,
	friend_social_btn_could_fetch,
	friend_social_btn_need_help,
	friend_social_help_ta_fee_dialog,
	friend_social_help_ta_count_intro,
	friend_social_no_help_ta_count,
	friend_social_help_ta_vip_intro,
	friend_social_steal_coin_tip,
	friend_social_help_ta_tip,
	friend_social_no_coin_stolen_tip,
	friend_social_no_permit_buy,
	friend_social_no_store,
	friend_social_name_format,
	/// <summary>
	/// This member is 25 here; the same name is 509 in LanguageTitlesKey.
	/// </summary>
	dialog_friend_peep_ship,
	friend_social_self_visit_warning,
	friend_social_log_system_enemy,
	friend_social_tribute_help_state_fail,
	dialog_help_ta_total,
	friend_social_btn_seek_help,
}
