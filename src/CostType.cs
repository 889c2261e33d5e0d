/// <summary>
/// Index into the server's discount array (SessionManager.GetDiscount) for slot score prices.
/// </summary>
public enum CostType
{
    COST_TYPE_SLOT_SCORE = 5,
}
