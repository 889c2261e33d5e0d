/// <summary>
/// Serializable enum of title keys. Most members have explicit values in scattered ranges such as
/// 21–28, 196–208, 309–318 and 500–514, while a few runs are left to count up implicitly.
/// </summary>
[System.Serializable]
public enum LanguageTitlesKey
{
	null_key,
	//公会
	society_occupy_title,
	society_occupy_log_title,
	dialog_society_audit_title,
	dialog_society_logo_title,
	dialog_society_describe_title,
	icon_buy_title,
	ship_buy_title,
	ship_build_title,
	ship_inherit_title,


	/// <summary>
	/// The explicit 10 equals the value counting would give after ship_inherit_title at 9, so one
	/// more member above it would duplicate 10.
	/// </summary>
	dialog_ship_tab_warship_name = 10,
	dialog_ship_tab_suit_name,
	dialog_ship_tab_logo_name,
	dialog_pet_name,
	dialog_pet_skill,
	dialog_pet_fight,
	dialog_fight_pet_name,
	dialog_store_title,
	dialog_knapsack_info_title,
	dialog_divine_title,
	
	/// <summary>
	/// dialog_divine_title above is 19, so 20 is skipped.
	/// </summary>
	budo_intro_title = 21,//城主争霸标题
	budo_sports_title = 22,//活动簡介
	budo_live_title = 23,//争霸赛直播
	budo_mygame_title = 24,//个人竞猜
	budo_exchange_title = 25,//每日特价

	/// <summary>
	/// These two names also appear in LanguageMetallKey, where they are 1 and 2.
	/// </summary>
	metall_element = 26,//元素设置
	metall_metallurgy = 27,//炼金工厂
	rob_shield_title = 28,
	dialog_user_battleinfo_panel_name = 100,
	society_gvg_info_title = 196,
	society_gvg_live_title = 197,
	society_gvg_my_society_title = 198,
	dialog_pay_activity_tile = 199,//充值活动
	dialog_notice_title = 200,
	task_daily_title = 201,//成就 每日
	achievement_titel = 202,//成就 成长
	task_title = 203,
	rank_arena = 204,//竞技排行
	rank_society = 205,//公会发展排行
	rank_pirate = 206,//船长成长排行
	rank_fame = 207,//船长声望排行
	rank_good = 208,//海贼王排行
	dialog_skill_active = 309,//主动技能
	dialog_skill_passive=310,//被动技能
	dialog_help_title=311,//帮助界面
	ship_atlas_title = 312,//战舰图鉴
	dialog_bar_title = 313,//酒馆
	dialog_sailor_token_title = 314,//船员通牒书
	dialog_friend_msg_title = 315,//我的留言
	dialog_friend_list_title = 316,
	/// <summary>
	/// This member is 317 here, while LanguageFriendSocialKey gives the same name 1.
	/// </summary>
	friend_social_drift_title = 317,
	raftingbox_message         = 318,//搜寻木头
	elite_story_title = 500,
	dialog_ship_dismantling = 501,//战衣熔化
	dialog_sign_in_task_title = 502,//签到任务
	dialog_newbie_task_title = 503,//上线任务
	dialog_level_reward_title = 504,//升级奖励
	basic_panel_eng_title = 505,//体力界面标题
	basic_panel_food_title = 506,//食物界面标题
	dialog_title_label_click_clock = 507,
	/// <summary>
	/// Implicit members continue from 507 and run from 508 to 514.
	/// </summary>
	dialog_friend_not_build_store,
	dialog_friend_peep_ship,
	dialog_label_has_bought,
	dialog_label_has_bought_by_other,
	dialog_refresh_friendship_store,
	dialog_store_refresh_time_notify,
	dialog_title_friendship_store,
};
