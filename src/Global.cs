/// <summary>
/// Client-side message types that PlayerManager queues in MessageManager; the values are
/// MsgInfo.MsgType's, so MsgInfo.Init reads them back as those types.
/// </summary>
public static class Global
{
	public enum MessageType
	{
		UPGRADE_GRADE = (int)MsgInfo.MsgType.LevelUp,
		APP_RATE = (int)MsgInfo.MsgType.AppRate,
		TAOBAO_TIP = (int)MsgInfo.MsgType.GuideLevel,
		PROMOTION_TIP = (int)MsgInfo.MsgType.Promotion,
	}
}
