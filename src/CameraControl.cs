using UnityEngine;

/// <summary>
/// Free camera cycling through preset positions on double click, with decaying touch drag.
/// </summary>
public class CameraControl : MonoBehaviour {
	public enum Camera_State { wait, move, scale }

	public Vector3[] originPosition;
	public Vector3[] moveBound;
	public float turning_smooth_ = 100f;

	private int posIndex_;
	private Vector2 lastTouchPos_;
	private Vector3 moveVector = Vector3.zero;
	private Camera_State state_;

	private void Awake()
	{
		// With no preset positions, posIndex_ and state_ are left at their defaults.
		if (originPosition.Length <= 0)
		{
			BJDebug.LogWarning("no camera controller OriginPosition");
			return;
		}

		posIndex_ = 0;
		transform.position = originPosition[posIndex_];

		state_ = Camera_State.wait;
	}

	private void Update()
	{
		// move initial position and looking right, when camera goes to origin
		if (posIndex_ == 0)
		{
			// Only the first preset keeps looking at the world origin every frame.
			transform.LookAt(Vector3.zero);
		}

		transform.Translate(moveVector * Time.deltaTime);
		// Once squared speed reaches 100 or less (speed 10), it snaps to zero to end the drift.
		moveVector *= 0.9f;
		if (moveVector.sqrMagnitude <= 100.0f) {
			moveVector = Vector3.zero;
		}
	}

	/// <summary>
	/// Use PageUp/PageDown or W/S to move forward and back, Left/Right or A/D to move sideways,
	/// Up/Down arrows to move up and down
	/// </summary>
	public void DownAndUpRotation()
	{
		if (Input.GetKey(KeyCode.PageUp) || Input.GetKey(KeyCode.W)) // 向前
		{
			transform.Translate(Vector3.forward * turning_smooth_ * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.PageDown) || Input.GetKey(KeyCode.S)) // 向后
		{
			transform.Translate(Vector3.forward * -turning_smooth_ * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) // 向左
		{
			transform.Translate(Vector3.right * -turning_smooth_ * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) // 向右
		{
			transform.Translate(Vector3.right * turning_smooth_ * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.UpArrow))
		{
			transform.Translate(Vector3.up * turning_smooth_ * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			transform.Translate(Vector3.up * -turning_smooth_ * Time.deltaTime);
		}
	}

	/// <summary>
	/// get camera control position one by one
	/// </summary>
	public void OnDoubleClick(Vector2 pos)
	{
		if (originPosition.Length <= 0)
		{
			BJDebug.Log("double click failed because of no enough position");
			return;
		}

		posIndex_++;
		// Wraps back to the first preset after the last one.
		if (posIndex_ == originPosition.Length)
			posIndex_ = 0;

		// 直接移动摄影机
		transform.position = originPosition[posIndex_];

		// everytime clicked double tap, camera always ok
		transform.LookAt(Vector3.zero);

		// 清空移动
		moveVector = Vector3.zero;
	}

	/// <summary>
	/// Mobi touch begin at one invoked
	/// </summary>
	public void OnTouchBegan(Vector2 pos)
	{
		lastTouchPos_ = pos;
	}

	/// <summary>
	/// Moving camera
	/// </summary>
	public void OnTouchMoved(Vector2 pos)
	{
		Vector2 delta = pos - lastTouchPos_;

		moveVector.x -= delta.x/2;
		moveVector.y -= delta.y/2;

		lastTouchPos_ = pos;
		state_ = Camera_State.move;
	}

	/// <summary>
	/// Mobi touch end single touch invoked.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void OnTouchEnded(Vector2 pos) {
		// A release with no movement since the last one counts as a tap; a release after a drag
		// just resets to wait.
		switch(state_) {
			case Camera_State.wait:
				this.SendMessage("GameSelect", pos);
				break;

			default:
				state_ = Camera_State.wait;
				break;
		}
	}

	public void MoveForward()
	{
		BJDebug.Log("camera in");
		transform.Translate(Vector3.forward * Time.deltaTime * turning_smooth_);
	}

	public void MoveBackward()
	{
		BJDebug.Log("camera out");
		transform.Translate(Vector3.forward * -Time.deltaTime * turning_smooth_);
	}

	public void MoveUp()
	{
		BJDebug.Log("camera up");
		transform.Translate(Vector3.up * Time.deltaTime * turning_smooth_);
	}

	public void MoveDown()
	{
		BJDebug.Log("camera down");
		transform.Translate(Vector3.up * -Time.deltaTime * turning_smooth_);
	}

	public void MoveRight()
	{
		BJDebug.Log("camera right");
		transform.Translate(Vector3.right * Time.deltaTime * turning_smooth_);
	}

	public void MoveLeft()
	{
		BJDebug.Log("camera left");
		transform.Translate(Vector3.right * -Time.deltaTime * turning_smooth_);
	}
}
