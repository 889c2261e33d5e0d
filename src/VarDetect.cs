/*
 * Polls a condition about every half second and reports it through a change function. The first
 * poll always reports. Later polls report only when the value differs from the last one seen.
 * Update must be called every frame for the timing to advance.
 */
using UnityEngine;
using Holoville.HOTween;

public class VarDetect 
{
	public VarDetect(SystemDelegate.VoidBoolDelegate detectFun ,SystemDelegate.BoolDelegate changeFun)
	{
		detectFun_ = detectFun;
		changeFun_ = changeFun;
	}

	public void Update()
	{
		// Time accumulates until it reaches 0.5 s. The poll then happens on the next call, and the
		// timer restarts from 0.
		if(time_ < 0.5f ){
			time_ += Time.deltaTime;
			return;
		}
		time_ = 0;
		bool isOn = detectFun_();

		// The first poll reports the value even though there is nothing to compare it with, so the
		// receiver starts in sync.
		if(!isStart_){
			isStart_ = true;
			changeFun_(isOn);
			isOnState_ = isOn;
			return;
		}

		if(isOnState_ != isOn){
			changeFun_(isOn);
		}
		isOnState_ = isOn;
	}

	bool isStart_;
	bool isOnState_;

	float time_;
	
	SystemDelegate.VoidBoolDelegate detectFun_;
	SystemDelegate.BoolDelegate changeFun_;
}
