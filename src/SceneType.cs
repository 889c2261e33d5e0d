public enum SceneType
{
	/// <summary>
	/// Starts at 1, so snow is 2, fire 3 and lighting 4.
	/// </summary>
	greenIslands = 1, // 绿色岛屿
	snow, // 雪
	fire, // 火
	lighting, // 闪电
}
