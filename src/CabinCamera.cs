/*
 * Drives the cabin view camera: gesture, pinch and wheel input add to pan and zoom speeds, and
 * Update applies and damps those speeds each frame. It then clamps the position to bounds that
 * widen as the view narrows. The camera pans along world z and y, and world x carries the zoom. A
 * small state machine tracks whether the camera is moving, has just stopped, or has rested longer
 * than stopWhileLimitTime_. A tap that lands neither on the "gui" layer nor during a drag selects
 * cabins or event objects on the "3dui" layer.
 */
using UnityEngine;

public class CabinCamera : MonoBehaviour {

        public enum CameraInnerState {
                moving,
                stop,
                stopWhile
        };

        private TapDetector tapDetect_;
        /// <summary>
        /// Offset added to originPos_.x to give the camera's x; kept within minZoom_..maxZoom_
        /// (-35..5) and starts at maxZoom_.
        /// </summary>
        private float zoom_;
        private Vector3 originPos_;
        private Vector3 lastFramePos_;
	private float lastStopTime_;
	/// <summary>
	/// Starts as stopWhile; moving while drift is detected, stop right after, stopWhile once
	/// stopped longer than stopWhileLimitTime_.
	/// </summary>
	private CameraInnerState moveState_;

	public float movingSmooth_ = 0.5f;
	private float movingMinModifier = 0.5f;
	public float zoomSmooth_ = 0.5f;
	public float leftLimitX_;
	public float rightLimitX_;
	public float stopWhileLimitTime_;
	private bool isIgnoreTouch_ = false;
	private bool isTouch_ = false;
	private bool canMoving_ = false;
	private float moveSpeedX_;
	private float moveSpeedY_;
	public float upperX_;
	public float upperY_;
	public float lowerX_;
	public float lowerY_;
	private float zoomSpeed_;
	private float standardLenY_;
	private float standardLenX_;
	private float maxDistance_;
	private float maxZoom_ = 5;
	private float minZoom_ = -35;
	private float tanFov_;
	private int lastFingerId_;

        public void Awake() {
                zoom_ = maxZoom_;

                // originPos_ keeps the start position with the start zoom taken off x, so
                // originPos_.x + zoom_ in Update reproduces the starting x.
                originPos_ = transform.position;
                lastFramePos_ = transform.position;

                // set globle pos (original pos)
                originPos_.x -= zoom_;

                // tangent of half the field of view
                tanFov_ = Mathf.Tan(camera.fieldOfView / 2 * Mathf.Deg2Rad);

                // maxDistance_ equals the starting x; the standard half height and half width are
                // the view extents at that distance, and the bound getters measure against them.
                maxDistance_ = maxZoom_ + originPos_.x;
                standardLenY_ = maxDistance_ * tanFov_;
                standardLenX_ = standardLenY_ * gameObject.camera.aspect;

		moveState_ = CameraInnerState.stopWhile;
        }

	public void Start() {

	}

	public void Update() {
		// While a scene or sub-scene loads, or IsDoCameraAnim reports false, the camera is frozen
		// and lastStopTime_ keeps refreshing, so the stop timer starts over once control returns.
		if( HTSceneManager.GetInstance().IsLoadingScene()
		|| HTSceneManager.GetInstance().IsDoCameraAnim() == false
		|| HTSceneManager.GetInstance().IsLoadingSubScene()) {
			lastStopTime_ = Time.time;
			return;
		}

		// Friend peep mode on the ship deck freezes the camera the same way.
		if(FriendManager.GetInstance().IsFriendPeepMode() && HTSceneManager.GetInstance().GetFriendSubScene() == SubScene.ShipDeck) {
			lastStopTime_ = Time.time;
			return;
		}

		// Pan limits are re-read from the ship interior every frame, so changes there apply on the
		// next frame.
		ShipInsideController ctrl = CabinManager.GetInstance().GetShipInsideController();
		leftLimitX_ = ctrl.GetLeftLimitX();
		rightLimitX_ = ctrl.GetRightLimitX();

		if(Application.platform != RuntimePlatform.IPhonePlayer &&
				Application.platform != RuntimePlatform.Android) {
			UpdateWheel();
		}

		// Speeds are in units per second; x is not integrated but rebuilt from the clamped zoom.
		Vector3 pos = transform.position;
		pos.z += moveSpeedX_ * Time.deltaTime;
		pos.y += moveSpeedY_ * Time.deltaTime;
		zoom_ += zoomSpeed_ * Time.deltaTime;

		zoom_ = Mathf.Clamp(zoom_, minZoom_, maxZoom_);
		pos.x = originPos_.x + zoom_;
		transform.position = pos;

		// Exponential damping: at 60 fps each speed keeps 1 - 6/60 = 0.9 of itself per frame,
		// about 0.9^60 ≈ 0.002 after one second.
		moveSpeedX_ *= (1.0f - Time.deltaTime * 6.0f);
		moveSpeedY_ *= (1.0f - Time.deltaTime * 6.0f);
		zoomSpeed_ *= (1.0f - Time.deltaTime * 6.0f);

		// The bounds are copied into the public fields each frame; UpdateBound calls the getters
		// again itself.
		upperX_ = GetUpperX();
		upperY_ = GetUpperY();
		lowerX_ = GetLowerX();
		lowerY_ = GetLowerY();

		UpdateBound();

		// lastFramePos_ moves only when drift passes the threshold, so slow motion still counts
		// once it adds up to more than one unit.
		if(CheckMove()) {
			moveState_ = CameraInnerState.moving;
			lastFramePos_ = transform.position;
		} else {
			// Leaving moving stamps the stop time; stop becomes stopWhile after
			// stopWhileLimitTime_ seconds; stopWhile lasts until movement or ResetMoveState.
			switch(moveState_) {
				case CameraInnerState.moving:
					lastStopTime_ = Time.time;
					moveState_ = CameraInnerState.stop;
					break;

				case CameraInnerState.stop:
					if(Time.time - lastStopTime_ > stopWhileLimitTime_) {
						moveState_ = CameraInnerState.stopWhile;
					}
					break;
				
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Forcing moving makes the next still frame restamp lastStopTime_, restarting the wait before
	/// stopWhile.
	/// </summary>
	public void ResetMoveState () {
		moveState_ = CameraInnerState.moving;
	}

	/// <summary>
	/// True when any axis has drifted more than one unit from lastFramePos_, the position recorded
	/// at the last detected movement rather than the previous frame.
	/// </summary>
	private bool CheckMove() {
		if(Mathf.Abs(transform.position.x - lastFramePos_.x) > 1) {
			return true;
		}

		if(Mathf.Abs(transform.position.y - lastFramePos_.y) > 1) {
			return true;
		}

		if(Mathf.Abs(transform.position.z - lastFramePos_.z) > 1) {
			return true;
		}

		return false;
	}

        /// <summary>
        /// Each subscription is undone in OnDisable, so a disabled camera receives no gestures.
        /// </summary>
        public void OnEnable() {
                Gesture.onTouchDownE += OnTouchDown;
                Gesture.onTouchE += OnTouch;
                Gesture.onMouse1DownE += OnMouseDown;
		Gesture.onMultiTapE += OnMultiTap;
		Gesture.onPinchE += OnPinch;
		Gesture.onDraggingStartE += OnDraggingStart;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
        }

        public void OnDisable() {
                Gesture.onTouchDownE -= OnTouchDown;
                Gesture.onTouchE -= OnTouch;
                Gesture.onMultiTapE -= OnMultiTap;
                Gesture.onMouse1DownE -= OnMouseDown;
		Gesture.onPinchE -= OnPinch;
		Gesture.onDraggingStartE -= OnDraggingStart;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
        }

	/// <summary>
	/// Returns true when the camera should ignore input at pos: camera animation not allowed, the
	/// UI mask blocking input, or a ray from the NGUI camera hitting the "gui" layer. Without a gui
	/// camera only the first two checks apply.
	/// </summary>
	public bool CheckUIEvents(Vector2 pos) {
		if(SystemConstant.DEVELOP_MODE) {
			BJDebug.Log("[CabinCamera] Guide Touch x,y:" + (pos.x - Screen.width / 2)+ "," + (pos.y - Screen.height / 2));
		}

		// 如果在播放动画中，不处理Camera的移动
		if (HTSceneManager.GetInstance().IsDoCameraAnim() == false) return true;
		
		// 蒙板不允许输入
		if (UIManager.GetInstance().GetIsMaskInput()) return true;
		
		// UICamera
		Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("gui"));
		if (uiCamera) {
			Ray uiRay = uiCamera.ScreenPointToRay(pos);
			RaycastHit uiHit;
			if (Physics.Raycast(uiRay, out uiHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("gui"))) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Records the finger that started the touch; OnTouch clears isTouch_ when another finger
	/// reports, which stops a later multi-tap from selecting.
	/// </summary>
	public void OnTouchDown(Vector2 pos, int fingerId) {
		isIgnoreTouch_ = CheckUIEvents(pos);
                isTouch_ = true;
                lastFingerId_ = fingerId;
	}
	
	/// <summary>
	/// Mouse presses set the same flags but leave lastFingerId_ unchanged.
	/// </summary>
	public void OnMouseDown(Vector2 pos) {
		isIgnoreTouch_ = CheckUIEvents(pos);
		isTouch_ = true;
	}

	public void OnTouch(Vector2 pos, int fingerId) {
                if(lastFingerId_ != fingerId) {
                        isTouch_ = false;
                }
        }

	/// <summary>
	/// Selects only when the press began off UI, no drag is active, and no drag, pinch or second
	/// finger has cleared isTouch_ since.
	/// </summary>
	public void OnMultiTap(Tap tap) {
		if( isIgnoreTouch_  // UI touch
		|| canMoving_       // moving
		|| isTouch_ == false) // not touch
			return;

		BJDebug.Log("[CabinCamera] OnMultiTap 3D Count");

		GameSelect(tap.pos);
	}
	
	/// <summary>
	/// Drags that start on UI never pan; canMoving_ also blocks tap selection until OnDraggingEnd.
	/// </summary>
	public void OnDraggingStart(DragInfo drag) {
		if(CheckUIEvents(drag.pos)) {
			canMoving_ = false;
		} else {
			canMoving_ = true;
		}
	}
	
	public void OnDragging(DragInfo drag) {
		if(!canMoving_) return;
		
		// Pan speed scales with zoom: with the default limits rate = max(0.5, |zoom_ + 35| / 40),
		// so 1 at zoom 5 and 0.5 at zoom -15 and below.
		float cabinDistanceToCameraPosRate = Mathf.Max(movingMinModifier, Mathf.Abs(zoom_ - minZoom_) / Mathf.Abs(minZoom_ - maxZoom_));
		// Speeds oppose the finger delta, and screen x drives world z.
		moveSpeedX_ += -drag.delta.x * movingSmooth_ * cabinDistanceToCameraPosRate;
		moveSpeedY_ += -drag.delta.y * movingSmooth_ * cabinDistanceToCameraPosRate;
		
		isTouch_ = false;
	}
	
	public void OnDraggingEnd(DragInfo drag) {
		canMoving_ = false;
	}

	/// <summary>
	/// A pinch cancels tap selection even when it is ignored because the touch began on UI.
	/// </summary>
	public void OnPinch(float val) {
		isTouch_ = false;
		if(isIgnoreTouch_) {
			return;
		}
		zoomSpeed_ += val * zoomSmooth_;
	}

        /// <summary>
        /// Scroll input is scaled by 20 and fed into the same zoom speed as pinch, so it is damped
        /// and clamped the same way.
        /// </summary>
        private void UpdateWheel() {
                float val = Input.GetAxis("Mouse ScrollWheel") * 20.0f;
		zoomSpeed_ += val;
        }

	/// <summary>
	/// Hits tagged cabin make their parent the active cabin, and the parent receives Select; hits
	/// tagged event receive OnClickEvent themselves. Nothing happens while GameManager blocks
	/// touch.
	/// </summary>
	public void GameSelect(Vector2 pos) {
		if(! GameManager.GetInstance().CanTouch()) {
			BJDebug.Log("GameSelect");
			return;
		}

		GameObject obj = SelectObject(pos);
		if(obj != null && obj.CompareTag("cabin")) {
			CabinManager.GetInstance().activeCabin = obj.transform.parent.gameObject;
			obj.transform.parent.SendMessage("Select");
		}
		if(obj != null && obj.CompareTag("event")) {
			obj.transform.SendMessage("OnClickEvent");
		}
	}
	
	/// <summary>
	/// Casts from this camera against the "3dui" layer only; returns the nearest hit's object, or
	/// null.
	/// </summary>
	public GameObject SelectObject(Vector2 pos) {
		Ray ray = gameObject.camera.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, 1<<LayerMask.NameToLayer("3dui"))) {
			return hitInfo.transform.gameObject;
		}
		return null;
	}

        // get all pos x
        private float GetLowerX() {
                // Horizontal bounds widen as the view narrows: when nowHalfLenX equals
                // standardLenX_ (zoom_ at maxZoom_) they are exactly leftLimitX_ and rightLimitX_;
                // with standardLenX_ 40 and nowHalfLenX 30 they become leftLimitX_ - 10 and
                // rightLimitX_ + 10.
                float nowDistance = zoom_ + originPos_.x;
                float nowHalfLenX = nowDistance * tanFov_ * gameObject.camera.aspect;

                return -standardLenX_ + nowHalfLenX + leftLimitX_;

        }
        private float GetLowerY() {
                float nowDistance = zoom_ + originPos_.x;
                float nowHalfLenY = nowDistance * tanFov_;

                // Vertical bounds are centred on the start height and open by the same shrink of
                // half height.
                return originPos_.y - (standardLenY_ - nowHalfLenY);
        }
        private float GetUpperX() {
                float nowDistance = zoom_ + originPos_.x;
                float nowHalfLenX = nowDistance * tanFov_ * gameObject.camera.aspect;

                return standardLenX_ - nowHalfLenX + rightLimitX_;
        }
        private float GetUpperY() {
                float nowDistance = zoom_ + originPos_.x;
                float nowHalfLenY = nowDistance * tanFov_;
                return originPos_.y + (standardLenY_ - nowHalfLenY);
        }

        // set Camera Bound
        private void UpdateBound() {
                // Clamps z and y and zeroes the speed on a clamped axis, so momentum does not keep
                // pushing against the edge.
                Vector3 position = transform.position;

                if (position.z < GetLowerX())
                {
                        moveSpeedX_ = 0f;
                        position.z = GetLowerX();
                }
                if (position.z > GetUpperX())
                {
                        moveSpeedX_ = 0f;
                        position.z = GetUpperX();
                }
                if (position.y < GetLowerY())
                {
                        moveSpeedY_ = 0f;
                        position.y = GetLowerY();
                }
                if (position.y > GetUpperY())
                {
                        moveSpeedY_ = 0f;
                        position.y = GetUpperY();
                }

                transform.position = position;
        }
}
