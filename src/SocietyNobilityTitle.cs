/// <summary>
/// A member's title, the "type" of each member entry: 0 president, 1 vice president, 2 member.
/// </summary>
public enum SocietyNobilityTitle
{
	PRESIDENT = 0,
	VICE_PRESIDENT = 1,
}
