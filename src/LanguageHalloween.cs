/// <summary>
/// Serializable enum of keys for holiday events, split into blocks that begin at 0, 11, 21, 40 and
/// 50; each unassigned member is one more than the one before it.
/// </summary>
[System.Serializable]
public enum LanguageHalloween
{
	null_key,
	//节日难度
	halloween_story_title,
	halloween_story_desc_title,
	halloween_story_desc,
	halloween_story_challenge_title,
	halloween_story_challenge_times, 
	halloween_story_challenge_desk,

	//万圣节铁钉活动
	halloween_collect_deck = 11,
	halloween_btn_get,
	halloween_btn_buy,
	halloween_btn_use,
	halloween_btn_get_reward,
	halloween_collect_get_reward,
	halloween_collect_to_pumpkin,
	halloween_btn_making,
	halloween_collect_get,

	//万圣节南瓜探险活动
	halloween_pumpk = 21,
	halloween_pumpkin_num,
	halloween_pumpkin_make,
	halloween_pumpkin_desc,
	halloween_pumpkin_title1,
	
	halloween_pumpkin_check,
	halloween_pumpkin_buy_tip,
	halloween_pumpkin_title2,
	halloween_name,

	/// <summary>
	/// The pumpkin block continues here at 30 and 31, so 32 to 39 stay free before the dialog
	/// block.
	/// </summary>
	halloween_pumpkin_get_title,
	halloween_pumpkin_get_desc,

	halloween_dialog_noknife=40,
	halloween_dialog_nopumpkin,
	halloween_dialog_enougth_pumpkin,
	halloween_dialog_had_knife,
	halloween_dialog_not_in_time,

	//fb 分享语言包
	dialog_fb_feed_pet_title = 50,
	dialog_fb_feed_pet_message,
	
	/// <summary>
	/// Counting still runs from 50, so dialog_get_pet is 52 and dialog_get_cloth_desc ends at 59.
	/// </summary>
	dialog_get_pet,
	dialog_say,
	
	dialog_open_level,
	dialog_no_fight_times,
	dialog_christmas_happy,
	christmas_make_tree_btn,
	dialog_christmas_make_tree,
	dialog_get_cloth_desc
}
