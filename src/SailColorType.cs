/// <summary>
/// Sail colour/badge choice passed to ShipFactory when a ship is built; None shows no badge.
/// </summary>
public enum SailColorType
{
    None = 0,
}
