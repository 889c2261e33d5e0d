/*
 * Wraps a parameterless delegate as an EventCallback: Call invokes it if it is set and does
 * nothing when it is null.
 */
using MiniJson;

public class CSharpEventCallback : EventCallback
{
	private SystemDelegate.VoidDelegate voidDelegate_ = null;
	
	public CSharpEventCallback (SystemDelegate.VoidDelegate voidDelegate)
	{
		voidDelegate_ = voidDelegate;
	}
	
	public override void Call ()
	{
		if (null != voidDelegate_)
		{
			voidDelegate_ .Invoke();
		}
	}
	
}
