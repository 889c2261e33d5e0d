/// <summary>
/// This is the only key enum here without [System.Serializable]. Its values run 0 to 11.
/// </summary>
public enum LanguageSocial
{
	null_key,
	/// <summary>
	/// 弹出已分享至 Facebook 的提示信息
	/// </summary>
	dialog_social_sharing_success_notify,
	/// <summary>
	/// 弹出分享失败的提示信息
	/// </summary>
	dialog_social_sharing_fail_notify,
	/// <summary>
	/// 弹出已邀请好友的提示信息
	/// </summary>
	dialog_social_invite_friends_success_notify,
	/// <summary>
	/// 弹出邀请好友失败的提示信息
	/// </summary>
	dialog_social_invite_friends_fail_notify,
	/// <summary>
	/// 默认想对好友说的话
	/// </summary>
	dialog_social_input_default_notify,
	/// <summary>
	/// 邀请好友的默认话语
	/// </summary>
	dialog_social_invite_firends_message_notify,
	
	dialog_default_share_sailor_fetch,
	dialog_default_share_ship_fetch,
	dialog_default_share_in_cabin,
	dialog_default_share_in_battle,
	dialog_default_share_cloth_fetch,
}
