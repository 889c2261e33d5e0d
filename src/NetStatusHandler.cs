/*
 * Routes a reply to the handler registered for its "sc" code, with each code mapped to at most one
 * NetStatusItemHandler.
 */
using System.Collections.Generic;

public class NetStatusHandler
{
	private Dictionary<int, NetStatusItemHandler> handlers_ = new Dictionary<int, NetStatusItemHandler>();
	
	public NetStatusHandler()
	{
		
	}
	
	public void AddItemHandler(NetStatusItemHandler itemHandler)
	{
		// Uses indexer assignment, so registering a second handler for the same code silently
		// replaces the first.
		handlers_[itemHandler.GetStatusCode()] = itemHandler;
	}
	
	public bool Response(MiniJson.JsonValue json)
	{
		int sc = json.Get("sc").GetInt();
	
		if (handlers_.ContainsKey(sc))
		{
			NetStatusItemHandler item = handlers_[sc];
			item.Execute(json);
			return true;
		}
		
		return false;
	}
	
	public NetStatusItemHandler GetItemHandler(int statusCode)
	{
		NetStatusItemHandler h = null;
		if(handlers_.TryGetValue(statusCode, out h)){
			return h;
		}		
		return null;
	}
}
