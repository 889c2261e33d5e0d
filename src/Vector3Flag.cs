/// <summary>
/// 向量分量
/// </summary>
public enum Vector3Flag
{
    /// <summary>
    /// Values match the component index of a vector: x 0, y 1, z 2.
    /// </summary>
    x = 0,
    y = 1,
    z = 2,
}
