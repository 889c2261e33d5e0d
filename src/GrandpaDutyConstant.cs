/// <summary>
/// Guild duty of a plain member, who may neither edit the guild nor send guild mail.
/// </summary>
public enum GrandpaDutyConstant
{
	Member = 2,
}
