/// <summary>
/// Calls a method of the phone SDK object by name, the way the Android side is reached
/// (e.g. Call("SetIapKey", key)).
/// </summary>
public static class MobileAndroidSDK {
	public static void Call(string method, params object[] args) {
		object sdk = MobileSDK.GetSDK();
		var target = sdk.GetType().GetMethod(method);
		if(target == null) {
			BJDebug.LogError("[MobileAndroidSDK] no SDK method " + method);
			return;
		}
		target.Invoke(sdk, args);
	}
}
