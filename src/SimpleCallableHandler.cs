/// <summary>
/// Passes a network reply to its SocketNetCommand. A matching code delivers the body and span time,
/// while maintenance or failure delivers a locally built NET_ERROR reply.
/// </summary>
public class SimpleCallableHandler : NetCallableHandler
{
	protected SocketNetCommand command_;
	
	public SimpleCallableHandler(SocketNetCommand command)
	{
		command_ = command;
	}
	
	public virtual void SuccessCallback(NetResponse response)
	{
		// A reply with any other code that is not ON_MAINTAIN never reaches the command.
		if(command_.GetCommandCode() == response.Code){
			command_.Response(response.Body);
			command_.SpanTime = response.SpanTime;
		}else if(response.Code == NetProtocol.ON_MAINTAIN){
			Error("server_maintain");
		}
	}
	
	public virtual void FailCallback()
	{
		Error("server_timeout");
	}
	
	public virtual void FinalCallback()
	{
		
	}
	
	protected void Error(string errorStr)
	{
		// Built with NET_ERROR under "sc" so the command handles it through its usual reply
		// parsing.
		MiniJson.JsonValue json = new MiniJson.JsonValue();
		json.Add("errorMsg", LanguageManager.GetInstance().GetText(errorStr));
		json.Add("sc", NetStatusCode.NET_ERROR);
		command_.Response(MiniJson.JsonUtility.ToString(json));
        BJDebug.Log("[SimpleCallableHandler] net has a error: " + errorStr);
	}
}
