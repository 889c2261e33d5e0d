/*
 * Scrolls the renderer's main texture sideways by moving its X offset each frame at moveSpeed_
 * units per second.
 */
using UnityEngine;

public class MatOffsetAnimation : MonoBehaviour 
{
	float curOffsetX_ = 0.0f;
	public float moveSpeed_ = 0.1f;

	public void Update()
	{
		// The offset set on this frame is the value reached at the end of the previous frame.
		renderer.material.SetTextureOffset("_MainTex",new Vector2(curOffsetX_,0));
		curOffsetX_ += Time.deltaTime * moveSpeed_;
		curOffsetX_ = (curOffsetX_>0)?curOffsetX_:1-curOffsetX_;
	}
}
