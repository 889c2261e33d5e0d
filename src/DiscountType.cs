/// <summary>
/// Index into the server's discount array (SessionManager.GetDiscount); 10 is the story exp
/// multiplier, shown divided by ten.
/// </summary>
public enum DiscountType
{
    StoryExp = 10,
}
