/*
 * Turns touch input on iPhone and Android, or left-mouse input elsewhere, into press and click
 * messages for whatever collider lies under the pointer. A press raycasts through camera_ and, on
 * a hit, sends OnPress true and tracks that touch; a move of the same touch beyond the limit drops
 * the target; the release sends OnPress false and OnClick to a target that is still held. Only one
 * touch is tracked at a time, and the mouse is reported as touch id 0.
 */
using UnityEngine;

public class EasierInput : MonoBehaviour
{
    public Transform camera_;

    /// <summary>
    /// This is compared with the squared pixel distance from the previous position, and touch_ is
    /// replaced on each move, so the check applies per step: a value of 4 allows 2 pixels per move.
    /// </summary>
    public float moveMaxOffset_ = 1;

    protected TouchInfo touch_;

    protected Vector2 position_;

    protected GameObject selectObject_;

    public void OnTouchSelfBegan(TouchInfo touch)
    {
        // A second finger pressing while one touch is tracked is ignored.
        if (touch_ != null)
        {
            return;
        }

        GameObject obj = SelectObject(touch.pos);

        // Pressing empty space tracks nothing, so the moves and release of that touch are ignored.
        if (obj != null)
        {
            touch_ = touch;
            selectObject_ = obj;
            selectObject_.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnTouchSelfMoved(TouchInfo touch)
    {
        if (touch_ == null)
        {
            return;
        }

        if (touch_.touchID != touch.touchID)
        {
            return;
        }

        if ((touch.pos - touch_.pos).sqrMagnitude > moveMaxOffset_)
        {
            // Once the target is dropped, the release sends nothing, so the object that got
            // OnPress true receives no OnPress false.
            selectObject_ = null;
        }

        touch_ = touch;
    }

    public void OnTouchSelfEnded(TouchInfo touch)
    {
        if (touch_ == null || touch_.touchID != touch.touchID)
        {
            return;
        }

        touch_ = null;

        if (selectObject_ != null)
        {
            selectObject_.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            selectObject_.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            selectObject_ = null;
        }
    }

    protected GameObject SelectObject(Vector2 pos)
    {
        Ray ray = camera_.camera.ScreenPointToRay(pos);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
        {
            return hitInfo.transform.gameObject;
        }
        return null;
    }

    public void Update()
    {
        // Touches are routed by phase; Canceled is handled like Ended, and Stationary does
        // nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        this.OnTouchSelfBegan(new TouchInfo(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Moved:
                        this.OnTouchSelfMoved(new TouchInfo(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Ended:
                        this.OnTouchSelfEnded(new TouchInfo(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Canceled:
                        this.OnTouchSelfEnded(new TouchInfo(touch.fingerId, touch.position));
                        break;
                    default:
                        break;
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Button-down is checked first, so the press frame only begins a touch; while the
            // button is held, a move is reported every frame even if the pointer is still.
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            this.OnTouchSelfBegan(new TouchInfo(0, position_));
        }
        else if (Input.GetMouseButton(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            this.OnTouchSelfMoved(new TouchInfo(0, position_));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            this.OnTouchSelfEnded(new TouchInfo(0, position_));
        }
    }
}
