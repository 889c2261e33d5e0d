public enum ScreenEffect
{
	/// <summary>
	/// Values are set by hand from 0 to 2; keep them fixed.
	/// </summary>
	Blink = 0, //眨眼
	Hurt = 1, //受伤
	Lighting = 2, //闪电
}
