// The battle logic's logger; it follows BJDebug's switch.
public static class YLDebug
{
	public static void Log(object message) { BJDebug.Log(message); }
	public static void LogCG(object message) { BJDebug.LogCG(message); }
	public static void LogCR(object message) { BJDebug.LogCR(message); }
}
