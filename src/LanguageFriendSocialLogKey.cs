/// <summary>
/// Serializable enum of log keys, numbered 0 to 5 in declaration order.
/// </summary>
[System.Serializable]
public enum LanguageFriendSocialLogKey
{
	null_key,
	friend_social_log_help,
	friend_social_log_buy,
	friend_social_log_steal,
	friend_social_log_zan,
	friend_social_log_time,
};
