/*
 * Turns touch input on Android and iOS, or left-mouse input elsewhere, into began, moved and ended
 * messages. These are sent with SendMessage to this GameObject, and each carries a TouchInfo with
 * a finger id and a screen position. Presses that land on the GUI are filtered out by
 * CheckUIEvents. On touch devices the finger ids of those presses are remembered, so their later
 * moves and ends are dropped too. The mouse path emulates a single finger with id 0 and tracks
 * whether a press is active, and while isMask_ is set no input is forwarded.
 */
using UnityEngine;
using System.Collections.Generic;

public class HTInput : MonoBehaviour
{
	/// <summary>
	/// The message names are public so a receiving script can use different method names;
	/// DontRequireReceiver means a missing handler is not an error.
	/// </summary>
	public string touchBeganName = "OnTouchBegan";
	public string touchMovedName = "OnTouchMoved";
	public string touchEndedName = "OnTouchEnded";
	
    public bool isNeedCheck = true;
	public bool isMask_ = false;

	/// <summary>
	/// Finger ids of touches that began over the GUI. An id stays here until that touch ends or is
	/// canceled, so a later touch that reuses the id is not ignored.
	/// </summary>
	private List<int> ignoreTouchList_ = new List<int>();
	
	private Vector2 position_ = new Vector2();
	private bool isDown_ = false;
	public void Start()
	{
	}
	
	public void Update()
	{
		// Masking also clears the mouse press flag, so the next press starts fresh.
		if(isMask_)
		{
			isDown_ = false;
			return;
		}
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			int i = 0;
			for(i = 0; i < Input.touchCount; ++i) 
			{
				Touch touch = Input.GetTouch(i);
				// Stationary touches match no case and send no message.
				switch (touch.phase) 
				{
				case TouchPhase.Began :
					if (this.CheckUIEvents(touch.position))
					{
						ignoreTouchList_.Add(touch.fingerId);
						break;
					}
					this.gameObject.SendMessage(this.touchBeganName, new TouchInfo(touch.fingerId, touch.position), SendMessageOptions.DontRequireReceiver);
					break;
				case TouchPhase.Moved :
					if (ignoreTouchList_.Contains(touch.fingerId))
					{
						break;
					}
					this.gameObject.SendMessage(this.touchMovedName, new TouchInfo(touch.fingerId, touch.position), SendMessageOptions.DontRequireReceiver);

					break;
				case TouchPhase.Ended :
					if (!ignoreTouchList_.Contains(touch.fingerId))
					{
						this.gameObject.SendMessage(this.touchEndedName, new TouchInfo(touch.fingerId, touch.position), SendMessageOptions.DontRequireReceiver);

					}
					else
					{
						ignoreTouchList_.Remove(touch.fingerId);
					}
					break;
					
				case TouchPhase.Canceled :
					if (!ignoreTouchList_.Contains(touch.fingerId))
					{
						this.gameObject.SendMessage(this.touchEndedName, new TouchInfo(touch.fingerId, touch.position), SendMessageOptions.DontRequireReceiver);

					}
					else
					{
						ignoreTouchList_.Remove(touch.fingerId);
					}	
					break;
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0) && !isDown_)
			{
				position_.x = Input.mousePosition.x;
				position_.y = Input.mousePosition.y;
				if (!this.CheckUIEvents(position_))
				{
					isDown_ = true;
					this.gameObject.SendMessage(this.touchBeganName, new TouchInfo(0, position_), SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (Input.GetMouseButton(0) && isDown_)
			{
				// Moved is only sent when the cursor position changed since the last message.
				if(position_.x != Input.mousePosition.x || position_.y != Input.mousePosition.y)
				{
					position_.x = Input.mousePosition.x;
					position_.y = Input.mousePosition.y;
					this.gameObject.SendMessage(this.touchMovedName, new TouchInfo(0, position_), SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (Input.GetMouseButtonUp(0) && isDown_)
			{
				position_.x = Input.mousePosition.x;
				position_.y = Input.mousePosition.y;
				this.gameObject.SendMessage(this.touchEndedName, new TouchInfo(0, position_), SendMessageOptions.DontRequireReceiver);
				isDown_ = false;
			}
		}
	}


	/// <summary>
	/// Returns true when a screen point should be left to the GUI. It never does while isNeedCheck
	/// is off and always does while UIManager masks input. Otherwise it does only when a ray from
	/// the gui-layer camera hits a collider on the gui layer, and with no such camera it returns
	/// false.
	/// </summary>
	public bool CheckUIEvents(Vector2 pos)
	{
        if (!isNeedCheck)
        {
            return false;
        }
        if (UIManager.GetInstance().GetIsMaskInput())
        {
            return true;
        }
        Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("gui"));
        if (camera)
        {
            Ray cameraRay = camera.ScreenPointToRay(pos);
            RaycastHit cameraHit;
            if (Physics.Raycast(cameraRay.origin, cameraRay.direction, out cameraHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui")))
            {
                return true;
            }
        }
		return false;
	}
}
