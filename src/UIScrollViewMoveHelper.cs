/*
 * Maps one float scroll distance onto an NGUI scroll view and its clipped panel, so a tween can
 * drive a single number. The setter moves the view's transform and sets the clip offset to the
 * opposite amount. The getter reads the distance back from that clip offset.
 */
using UnityEngine;
public class UIScrollViewMoveHelper : MonoBehaviour {
	
	public UIScrollView scrollView;
	public UIPanel panel;

	
	public void Init(){
		if(scrollView == null){
			scrollView = gameObject.GetComponent<UIScrollView>();
		}
		
		if(panel == null){
			panel = gameObject.GetComponent<UIPanel>();
		}
	}
	
	//use float to Move ScrollView
	public float MoveTo {
		set {
			Init();
			scrollView.ResetPosition();
			Vector3 newPos = new Vector3();
			if(scrollView.movement == UIScrollView.Movement.Horizontal) {
				// A growing value moves horizontal content left (negative x) and vertical content
				// up (positive y).
				newPos.x = -value;
				newPos.y = 0;
			}
			else if(scrollView.movement == UIScrollView.Movement.Vertical) {
				newPos.y = value;
				newPos.x = 0;
			}
			newPos.z = 0;
			scrollView.transform.localPosition = newPos;

			Vector2 clipOffset = panel.clipOffset;
			// For a horizontal value of 300 the transform x is −300 and clipOffset.x is 300. The
			// getter returns that 300, so setting and getting agree.
			clipOffset.x = -newPos.x;
			clipOffset.y = -newPos.y;
			panel.clipOffset = clipOffset;
			
			scrollView.UpdateScrollbars(false);
		}
		get {
			Init();
			BJDebug.Log("clip offset is " + panel.clipOffset);
			BJDebug.Log(panel.clipOffset.x + "clip offset is " + panel.clipOffset.y);
			if(scrollView.movement == UIScrollView.Movement.Horizontal) {
				return panel.clipOffset.x;
			}
			else {
				return -(panel.clipOffset.y);
			}
		}
	}
	
	
	public float GetScrollViewSize(){
		Vector4 finalClipRegion = panel.finalClipRegion;
		
		if(scrollView.movement == UIScrollView.Movement.Horizontal) {
			// z and w of the clip region are its width and height, so the size follows the scroll
			// axis.
			return finalClipRegion.z;
		}
		else {
			return finalClipRegion.w;
		}
	}
	
}
