/// <summary>
/// 战船界面中用到的大页签
/// </summary>
public enum WarShipTab
{
    /// <summary>
    /// None is 0 and marks no tab chosen.
    /// </summary>
    None,
    WarShip,
    Build,
    Disassembly
}
