/// <summary>
/// 性别
/// </summary>
public enum PlayerGender //PS.注意：请根据枚举值，与远程服务器约定。
{
	/// <summary>
	/// Starts at 1 as agreed with the server, so an unset zero maps to neither gender.
	/// </summary>
	boy = 1,
	girl = 2,
}
