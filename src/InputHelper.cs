/*
 * Slides this object toward upTrans when OnImeEvent reports that input is selected, and tweens it
 * back when selection ends, using HOTween over moveTime seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class InputHelper : MonoBehaviour 
{
	public UIInput uiInput;
	public Transform upTrans; // 键盘上到的位置
	public float moveTime = 0.5f;

	public bool isIgnorePc = false;
	public Vector3 mask = new Vector3(0f, 1f, 0f);

	private Vector3 originPos_;
	private bool isMoved_;
	private bool isFetchOrigin_;

	// Use this for initialization
	public void Start () 
	{
		isMoved_ = false;
	}

	public void OnImeEvent(bool isSelected)
	{
		// Repeated calls with the same state do nothing, so only a change of state starts a tween.
		if(isMoved_ == isSelected)
			return;
		
		if(isIgnorePc)
		{
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WP8Player)
				return;
		}

		// The origin is captured once, at the first call that gets this far, and is reused for
		// every return tween.
		if(!isFetchOrigin_)
		{
			originPos_ = this.transform.position;
			isFetchOrigin_ = true;
		}

		if(isSelected)
		{
			Vector3 movePos = originPos_;
			// Each mask component that is exactly 1 takes that axis from upTrans; with the default
			// (0,1,0) only y moves.
			if(mask.x == 1f)
				movePos.x = upTrans.position.x;
			if(mask.y == 1f)
				movePos.y = upTrans.position.y;
			if(mask.z == 1f)
				movePos.z = upTrans.position.z;
				
			HOTween.To(this.transform, moveTime, new TweenParms().Prop("position", movePos)).Play();
		}
		else
		{
			HOTween.To(this.transform, moveTime, new TweenParms().Prop("position", originPos_)).Play();
		}
		
		isMoved_ = isSelected;
	}
}
