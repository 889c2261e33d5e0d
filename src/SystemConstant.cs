// Process-wide switches: DEVELOP_MODE (set by GamePlatform from PlatformMetaData.isDebugMode) and the request signature settings.
public static class SystemConstant
{
	public static bool DEVELOP_MODE = false;
	// Set by SeekletManager from its inspector values; empty when none are given.
	public static string CRYPT_SIGN = string.Empty;
	// The envelope field that carries a signed request's MD5 (SocketNetCommand.GetSignContent).
	public const string CRYPT_SIGN_NAME = "sign";
}
