/*
 * Sweeps a shader mask across a sprite by writing a moving _MovePosX value each frame. The sweep
 * jumps over a gap and stops once it passes an end point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaskMoveAnim : MonoBehaviour
{
	public float moveSpeed_;
	/// <summary>
	/// x and y bound the gap the sweep jumps over, and z is the position where the sweep ends.
	/// </summary>
	public Vector3 nullRange_;

	public float startPos_ = -0.2f;
	public float curPos_;
	
	private UISprite uiSprite_;
	private Material mat_;
	
	private bool isStartAnim_;
	
	public void Start()
	{
		uiSprite_ = transform.GetComponent<UISprite>();
		uiSprite_.alpha = 0;
	}
	
	public void PlayAnimation()
	{
		isStartAnim_ = true;
		ResetAnim();
	}

	public void StopAnim()
	{
		// StopAnim can run before Start, so the sprite is fetched here if needed.
		if(uiSprite_ == null)
		{
			uiSprite_ = transform.GetComponent<UISprite>();
		}
		ResetAnim();
		uiSprite_.alpha = 0;
		isStartAnim_ = false;
	}

	public void ResetAnim()
	{	
		uiSprite_.alpha = 1;
		curPos_ = startPos_;
		SetMaskPos(); 
	}

	public void Update()
	{
		if(!isStartAnim_)
		{
			return ;
		}
		curPos_ += moveSpeed_*Time.deltaTime;
		// Example: with a gap from 0.1 to 0.5, a position of 0.12 jumps straight to 0.5.
		if(curPos_ > nullRange_.x && curPos_ < nullRange_.y)
		{
			curPos_ = nullRange_.y;
		}
		SetMaskPos();
		if(curPos_ > nullRange_.z)
		{
			//reset
			curPos_ = startPos_;  
			uiSprite_.alpha = 0;
			SetMaskPos();
			isStartAnim_ = false;
		}
	}

	/// <summary>
	/// The value goes to the material of the panel draw call that actually renders the sprite,
	/// falling back to the sprite's own material when no draw call matches. Without a panel nothing
	/// is written.
	/// </summary>
	public void SetMaskPos()
	{
		UIDrawCall dc = null;
		if(uiSprite_.panel == null)
		{
			return ;
		}
		List<UIDrawCall> dcs = uiSprite_.panel.drawCalls;
		for(int i = 0 , length = dcs.Count; i < length; i++)
		{
			UIDrawCall tmpdc = dcs[i];
			if(tmpdc.baseMaterial == uiSprite_.material)
			{
				dc = tmpdc;
				break;
			}
		}
		if(dc == null)
		{
			mat_ = uiSprite_.material;
		}
		else
		{
			MeshRenderer ren = dc.gameObject.GetComponent<MeshRenderer>();
			mat_ = ren.sharedMaterial;
		}
		mat_.SetFloat("_MovePosX",curPos_);
	}
	
	public bool IsFinish()
	{
		return !isStartAnim_;
	}
}
