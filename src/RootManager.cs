/*
 * Base for managers that override Init and Clear. InitConfig wraps Init, times it with wall-clock
 * ticks and logs the subclass name with the elapsed seconds.
 */
using UnityEngine;
using System;

public class RootManager{
	
	public RootManager(){}
	
	public virtual void InitConfig(){
		TimeSpan start = new TimeSpan(DateTime.Now.Ticks); 
		Init();
		TimeSpan end = new TimeSpan(DateTime.Now.Ticks);
			
		TimeSpan diff = end.Subtract(start).Duration();
		string timeDiff = diff.TotalSeconds.ToString();
		
		BJDebug.Log(GetType().Name + " : " + timeDiff);
	}
	
	public virtual void Init(){}
	
	public virtual void Clear(){}
}
