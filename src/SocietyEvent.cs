/// <summary>
/// Names of the guild list events that SocietyManager raises when a rank or search reply is in.
/// </summary>
public static class SocietyEvent
{
	public const string SOCIETY_OPEN_RANK_INFO_EVENT = "SOCIETY_OPEN_RANK_INFO_EVENT";
	public const string SOCIETY_OPEN_SEARCH_INFO_EVENT = "SOCIETY_OPEN_SEARCH_INFO_EVENT";
}
