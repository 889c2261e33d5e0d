/// <summary>
/// 社团猎场状态枚举
/// 1：可建造状态挂白色旗子
/// 2：已被建造状态挂对应社团颜色旗子
/// 3：为建造其他地块状态不可建造挂灰色旗子
/// </summary>
public enum SocietyOccupyState
{
    /// <summary>
    /// Starts at 1 to match the three flag states listed above.
    /// </summary>
    enable = 1,
    built = 2,
    disable = 3
}
