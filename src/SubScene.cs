/// <summary>
/// 子场景的枚举，便于调用
/// </summary>
public enum SubScene
{
    /// <summary>
    /// ShipInside is 0 and so is the default.
    /// </summary>
    ShipInside,
    ShipDeck
}
