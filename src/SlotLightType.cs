/// <summary>
/// 转动画效果
/// </summary>
public enum SlotLightType
{
	/// <summary>
	/// Implicit values from 0 in the order listed.
	/// </summary>
	pingpong,
	loop,
	shine,
	circle = pingpong,
}
