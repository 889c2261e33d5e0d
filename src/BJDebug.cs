// The project's logger: writes through UnityEngine.Debug when debugging is on (EnableDebug or DEVELOP_MODE); errors always.
using UnityEngine;

public static class BJDebug
{
	public static bool EnableDebug = false;

	private static bool IsOn()
	{
		return EnableDebug || SystemConstant.DEVELOP_MODE;
	}

	public static void Log(object message)
	{
		if (IsOn()) Debug.Log(message);
	}

	// Green and red variants of Log (colour is not shown on a console).
	public static void LogCG(object message)
	{
		if (IsOn()) Debug.Log(message);
	}

	public static void LogCR(object message)
	{
		if (IsOn()) Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		if (IsOn()) Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
