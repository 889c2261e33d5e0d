/*
 * Plays the attached AudioSource once, either at Start or after delayTime seconds. It keeps the
 * source muted whenever the session's sound setting is off. A VarDetect built in Awake is updated
 * every frame with DetectSound as its source and CheckAndClose as its handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectAudioPlayer : MonoBehaviour {

	public float delayTime = 0;

	//声音是否播放
	private bool isStart = false;
	
	private VarDetect varDetect;

	void Awake() 
	{
		varDetect = new VarDetect(new SystemDelegate.VoidBoolDelegate(DetectSound), new SystemDelegate.BoolDelegate(CheckAndClose));
		varDetect.Update();
	}
	void Update() 
	{
		varDetect.Update();		
	}
	
	private void CheckAndClose(bool state)
	{
		// Unmuted only when sound is on and PlayImpl has already run, so a delayed sound stays
		// silent until its delay ends.
		audio.mute = !(state && isStart);
	}
	
	private bool DetectSound()
	{
		return SessionManager.GetInstance().IsSoundOn();
	}
	
	// Use this for initialization
	void Start () 
	{
		if (delayTime <= 0)
		{
			PlayImpl();
		}
		else
		{
			// Muted for the length of the delay; PlayImpl unmutes it if sound is on.
			audio.mute = true;	//先关闭
			StartCoroutine(WaitToPlay());
		}
	}
		
	public IEnumerator WaitToPlay()
	{
        yield return new WaitForSeconds(delayTime);
		PlayImpl();
	}
	
	public void PlayImpl()
	{
		isStart = true;
		//声音打开
		if (SessionManager.GetInstance().IsSoundOn()) 
		{
			audio.mute = false;
			audio.Play();
		}
	}
}
