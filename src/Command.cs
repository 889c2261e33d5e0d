/// <summary>
/// Command results that have no number elsewhere. The command codes themselves are in NetProtocol.
/// </summary>
public static class Command
{
    /// <summary>Status code (sc) of the slot exchange (23101) when the sixth skill slot is already open.</summary>
    public enum Result
    {
        SKILL_SLOT_EXPANDED = 2401,
    }
}
