/// <summary>
/// Status codes (sc) of guild replies; the 3xxx range is the guild's (3003 already joined,
/// 3005 no permission). No caller pins this number; the server uses it.
/// </summary>
public enum SOCIETY_STATUS
{
	SOCIETY_STATUS_MSG_FULL_WORD = 3006,
}
