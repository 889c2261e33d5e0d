/*
 * Pairs one status code with a callback and, optionally, a message. Execute stores the reply,
 * shows a confirm panel when the message flag is set, and runs the callback once the panel
 * finishes, or at once otherwise.
 */
using UnityEngine;
public class NetStatusItemHandler
{
	private int statusCode_;
	private string info_;
	private bool isInfo_;
	private CallbackFun fun_;
	private MiniJson.JsonValue json_;
	private bool isError_ = false;
	
	public NetStatusItemHandler(int statusCode, string info, SystemDelegate.NetDelegate fun)
		:this(statusCode, true, info, fun)
	{
	}
	
	public NetStatusItemHandler(int statusCode, bool isInfo, string info, SystemDelegate.NetDelegate fun)
	{
		statusCode_ = statusCode;
		info_ = info;
		SetFunction(fun);
		isInfo_ = isInfo;
	}
	
	public NetStatusItemHandler(int statusCode, string info, CallbackFun fun)
		:this(statusCode, true, info, fun)
	{
	}
	
	public NetStatusItemHandler(int statusCode, bool isInfo, string info, CallbackFun fun)
	{
		statusCode_ = statusCode;
		info_ = info;
		fun_ = fun;
		isInfo_ = isInfo;
	}
	
	public int GetStatusCode()
	{
		return statusCode_;
	}
	
	public void Execute(MiniJson.JsonValue json)
	{
		// Kept in a field because the panel reports back later through OnInfoFinish, which passes
		// the reply on and then clears it.
		json_ = json;
		if(isInfo_)
		{
			GUIHelpManager.GetInstance().CreateRootConfirmPanel(OnInfoFinish, info_, 1000);
		}
		else
		{
			OnInfoFinish(null);
		}
	}
	
	public void SetFunction(SystemDelegate.NetDelegate func)
	{
		fun_ = new CSharpCallbackFun(func);
	}
	
	void OnInfoFinish(GameObject go)
	{
		fun_.Call(json_);
		json_ = null;
	}
	
}
