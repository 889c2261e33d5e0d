/*
 * Lets a scene object act as a selectable star node. Each frame, Update turns device touches or
 * the left mouse button into begin and end events. A begin event raycasts from the UI camera, and
 * the touch is taken only when the nearest hit is this GameObject. A taken touch sets state_ to
 * touching, and the same Update then calls OnSelectNode once and resets state_. OnSelectNode uses
 * a flag on DivineManager so that only one star opens at a time.
 */
using UnityEngine;
public class TouchHandler : MonoBehaviour {
  public enum StarState {
    none,
    touching,
  };
  
  private GameObject selectObject_ = null;
  private Vector2 position_;
  public StarState state_;
  
  private TouchPosition touch_;
  private MapStarController mapStarController_;

  public GameObject GetSelectBall()
  {
    return selectObject_;
  }
  private void Update()
  {
    if (Application.platform == RuntimePlatform.IPhonePlayer
      || Application.platform == RuntimePlatform.Android) {
      // iPhone and Android read real touches by finger id; every other platform treats mouse
      // button 0 as finger id 0.
      for (int i = 0; i < Input.touchCount; ++i) {
        Touch touch = Input.GetTouch(i);
        switch (touch.phase) {
        case TouchPhase.Began:
          OnTouchSelfBegan(new TouchPosition(touch.fingerId, touch.position));
          break;
        case TouchPhase.Ended:
          OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
          break;
        case TouchPhase.Canceled:
          OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
          break;
        }
      }
    } else {

      if (Input.GetMouseButtonDown(0)) {
        position_.x = Input.mousePosition.x;
        position_.y = Input.mousePosition.y;
        OnTouchSelfBegan(new TouchPosition(0, position_));
      }
      else if (Input.GetMouseButtonUp(0)) {
        position_.x = Input.mousePosition.x;
        position_.y = Input.mousePosition.y;
        OnTouchSelfEnded(new TouchPosition(0, position_));
      }
      else if (Input.GetMouseButton(0)) {
        position_.x = Input.mousePosition.x;
        position_.y = Input.mousePosition.y;
      }
    }
    //点击选中页面操作
    if (state_ == StarState.touching)
    {
      OnSelectNode(selectObject_);
      state_ = StarState.none;
    }
  }

  private GameObject SelectObject(Vector3 pos) {
    Ray ray = UIManager.GetInstance().GetUICamera().camera.ScreenPointToRay(pos);
    RaycastHit hit;
    if(Physics.Raycast(ray,out hit,Mathf.Infinity)){
      GameObject clickObj = hit.transform.gameObject;
      return clickObj;
    }
    return null;
  }

  private void OnTouchSelfBegan(TouchPosition touch) {
    // A new touch is ignored while another is being tracked, so only one finger can claim the node
    // at a time.
    if (touch_ != null) return;

    selectObject_ = SelectObject(touch.pos);

    // Touches whose nearest hit is another object are dropped, even though selectObject_ still
    // keeps that object.
    if (selectObject_ == null || selectObject_ != gameObject) return;
    
    touch_ = touch;
    state_ = StarState.touching;
  }

  private void OnTouchSelfEnded(TouchPosition touch) {
    // Only the end of the tracked finger clears it; ends from other fingers are ignored.
    if (touch_ == null || touch_.touchID != touch.touchID) return;
    touch_ = null;
  }

  /// <summary>
  /// Looks up the star config by the GameObject's name. It shows a lock tip when the star id is
  /// higher than the player's star id, and otherwise opens the boss panel or the general panel by
  /// level type.
  /// </summary>
  public void OnSelectNode(GameObject levelNode)
  {
    if (DivineManager.GetInstance().GetIsTouchStar())
    {
      return;
    }
    // Set before any checks. Paths that open no panel clear it again; after a panel opens, it
    // stays set and is not cleared here.
    DivineManager.GetInstance().SetTouchStar(true); //屏蔽连续点击

    StarConfig starConfig = DivineManager.GetInstance().GetStarWithGameObjectId(levelNode.name);
    if (starConfig == null)
    {
      DivineManager.GetInstance().SetTouchStar(false);
      return;
    }
    if (starConfig.GetStarId() > PlayerInfo.GetInstance().GetStarId())
    {
      WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_level.ToString()));
      DivineManager.GetInstance().SetTouchStar(false);
      return;
    }

    LevelType type = starConfig.GetLevelType();
    if (type != LevelType.boss)
    {
      StarPublicController.Create(starConfig,type);
    }
    else
    {
      BossStarController.Create(starConfig);
    }
  }
}
