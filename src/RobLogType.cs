/// <summary>
/// 掠夺日志类型
/// </summary>
public enum RobLogType
{
	/// <summary>
	/// Implicit values from 0: attack 0, defend 1, convoy 2.
	/// </summary>
	attack,//掠夺出去的数量，攻击记录
	defend,//被掠夺的数量 间次记录
	convoy,//运送商船记录
}
