/// <summary>
/// Currency paid for society skills: Coin is 1, Diamond is 2.
/// </summary>
public enum SocietySkillMoneyType
{
    Coin = 1,
    Diamond = 2,
}
