/// <summary>
/// Session constants. CONFIRM_OP values index the server's "discount" array (SessionManager
/// GetDiscount); an index past its end means full price.
/// </summary>
public static class SessionConfig
{
	public enum CONFIRM_OP
	{
		ACTIVITY_GVG_SIGN_UP = 9,
	}
}
