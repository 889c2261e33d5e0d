/// <summary>
/// Adds each IsReady call's delta to a running time, returns true once the span is reached and
/// resets to zero. A start time preloads that sum. The callback runs only through RunCallback.
/// </summary>
public class Scheduler 
{
	public Scheduler()
	{
		
	}
	public Scheduler(float startTime)
	{
		time_ = startTime;
	}
	
	public bool IsReady(float deltaTime)
	{
		time_ += deltaTime;
		if(time_>= spanTime_){
			time_ = 0;
			return true;
		}
		
		return false;
	}
	
	public void SetSpanTime(float val)
	{
		spanTime_ = val;
	}
	
	public float GetSpanTime()
	{
		return spanTime_;
	}
	
	public void SetCallback(SystemDelegate.VoidDelegate fun)
	{
		callback_ = fun;
	}
	
	public void RunCallback()
	{
		if(null != callback_){
			callback_();
		}
	}
	
	float  time_;
	float  spanTime_;
	
	SystemDelegate.VoidDelegate callback_;
}
