/*
 * Orbits and pans a camera by moving and rotating rootNode_, a pivot node. Touch drags add to a
 * pan velocity that is applied in the pivot's local space and damped each frame. Keys change yaw
 * and pitch angles, which rebuild the pivot rotation from its starting one. A leash pulls the
 * pivot back when it strays further than moveMax_ from its start. A touch that ends without moving
 * goes to CameraSelect, and LockOn stops touch and keyboard input.
 */
using UnityEngine;

public class NodeCamera : MonoBehaviour 
{
	public enum  NodeCameraState
	{ 
		wait, 
		move, 
		locked,
	}
	
	public Transform rootNode_;

	/// <summary>
	/// 控制的临时节点 初始位置
	/// </summary>
	private Vector3 originNodePos_;
	/// <summary>
	/// 控制的临时节点 初始朝向
	/// </summary>
	private Quaternion originNodeRotation_;
	/// <summary>
	/// 摄像机初始位置
	/// </summary>
	private Vector3 originCameraPos_;

	public float turningSmooth_ = 100f;
	public float movingSmooth_ = 1f;
	public float moveMax_ = 100f;
	/// <summary>
	/// Pan velocity in rootNode_ local space, in units per second before moveRate_.
	/// </summary>
	private Vector3 moveVector = Vector3.zero;
	/// <summary>
	/// Accumulated yaw in x (-50..50 degrees) and pitch in y (-30..0 degrees).
	/// </summary>
	private Vector3 rotateVector = Vector3.zero;
	/// <summary>
	/// 相机坐标与主题标准距离
	/// </summary>
	private float standardSpan_;
	/// <summary>
	/// 移动倍数
	/// </summary>
	private float moveRate_;
	private Vector3 lastTouchPos_;
	private NodeCameraState state_;

	private void Awake()
	{
		state_ = NodeCameraState.wait;

		originNodePos_ = rootNode_.position;
		originNodeRotation_ = rootNode_.localRotation;
		originCameraPos_ = transform.localPosition;

		standardSpan_ = Vector3.Distance(originNodePos_, transform.position);
		
		// 1为相机和对象标准距离
		// 大于1，相当于之前距离较长，速度快一些
		// 小于1，相当于之前距离较短，速度慢一些
		moveRate_ = 1.0f;
	}

	private void Update()
	{
		// Decay keeps (1 - dt) * 0.9 per frame, about 0.885 at 60 fps; once the speed drops to 10
		// or below (squared 100) it stops outright.
		rootNode_.Translate(moveVector * Time.deltaTime * moveRate_);
		moveVector *= (1 - Time.deltaTime) * 0.9f;
		if (moveVector.sqrMagnitude <= 100.0f)
		{
			moveVector = Vector3.zero;
		}

		// 围绕中心轴的旋转和主题倾斜
		Quaternion kx = Quaternion.AngleAxis(rotateVector.y, Vector3.left);
		Quaternion ky = Quaternion.AngleAxis(rotateVector.x, Vector3.up);
		// The rotation is rebuilt rather than accumulated, so the clamped angles fully decide the
		// orientation.
		rootNode_.localRotation = originNodeRotation_ * ky * kx;

		UpdateKeyBoard();

		// Overshoot example: moveMax_ 100 and distance 120 scale the offset by 20/120, giving a
		// 20-unit vector that is turned into local space and subtracted from the velocity to pull
		// the pivot back.
		float dis = Vector3.Distance(rootNode_.transform.position, originNodePos_);
		if (dis > moveMax_)
		{
			Vector3 outDis = rootNode_.transform.position - originNodePos_;
			outDis *= (dis - moveMax_) / dis;
			moveVector -= rootNode_.InverseTransformDirection(outDis);
		}
	}

	/// <summary>
	/// Resets position, rotation and both vectors; unlike the touch handlers it runs even when
	/// locked.
	/// </summary>
	public void OnDoubleClick(TouchInfo touch)
	{
		rootNode_.position = originNodePos_;
		rootNode_.localRotation = originNodeRotation_;
		rotateVector = Vector3.zero;
		moveVector = Vector3.zero;
	}

	/// <summary>
	/// 手指按下
	/// </summary>
	public void OnTouchBegan(TouchInfo touch)
	{
		if (state_ == NodeCameraState.locked) return;

		lastTouchPos_ = touch.pos;
	}

	/// <summary>
	/// 手指移动
	/// </summary>
	public void OnTouchMoved(TouchInfo touch)
	{
		if (state_ == NodeCameraState.locked) return;
		
		// Vertical drag pans forward and back, horizontal drag pans sideways, both scaled by
		// movingSmooth_.
		Vector3 delta = touch.pos - lastTouchPos_;

		moveVector += Vector3.forward * delta.y * movingSmooth_;
		moveVector += Vector3.right * delta.x * movingSmooth_;

		lastTouchPos_ = touch.pos;
		state_ = NodeCameraState.move;
	}

	/// <summary>
	/// 手指抬起
	/// </summary>
	public void OnTouchEnded(TouchInfo touch)
	{
		if (state_ == NodeCameraState.locked) return;
		
		// Release in wait state means no move since the last release, so it counts as a tap;
		// otherwise the state only returns to wait.
		switch (state_)
		{
			case NodeCameraState.wait:
                CameraSelect(touch.pos);
				break;
			default:
				state_ = NodeCameraState.wait;
				break;
		}
	}

	/// <summary>
	/// Empty here; overriding classes receive the screen position of each tap.
	/// </summary>
	public virtual void CameraSelect(Vector2 pos)
	{
	}

    // Keyboard manipulation
    public void UpdateKeyBoard() {
		if (state_ == NodeCameraState.locked) return;
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
			rotateVector.y += Time.deltaTime * turningSmooth_;
		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
		{
			rotateVector.y += -Time.deltaTime * turningSmooth_;
		}
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
			rotateVector.x += Time.deltaTime * turningSmooth_;
		}
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
			rotateVector.x += -Time.deltaTime * turningSmooth_;
		}
        
		// Yaw stays within ±50° and pitch between -30° and 0°, so the tilt goes only one way from
		// the start.
		rotateVector.x = Mathf.Clamp(rotateVector.x, -50f, 50f);
		rotateVector.y = Mathf.Clamp(rotateVector.y, -30f, 0f);
	}

	/// <summary>
	/// 根据点击位置，获取选中对象
	/// </summary>
	/// <param name="pos">点击位置</param>
	public GameObject SelectObject(Vector2 pos)
	{
		// Unlike the cabin camera, this ray tests all layers.
		Ray ray = gameObject.camera.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
		{
			return hitInfo.transform.gameObject;
		}
		return null;
	}

	/// <summary>
	/// 锁定
	/// </summary>
	public void LockOn()
	{
		// No method in this class clears the lock; Update still applies leftover velocity and the
		// current rotation.
		state_ = NodeCameraState.locked;
	}
}
