// Field names of the arena requests and replies.
public static class KeyName
{
	public const string arenaTodayNum = "arenaTodayNum";
	public const string gpId = "gpId";
	public const string infos = "infos";
	public const string start = "start";
	public const string targetGpId = "targetGpId";
}
