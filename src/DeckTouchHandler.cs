/*
 * Turns a press and a release on the same deck object into a selection and routes it by tag.
 * Update feeds touch begin, cancel and end on Android and iPhone, or the left mouse button
 * elsewhere, into the begin and end handlers, and only one finger is tracked at a time.
 * SelectObject raycasts from the UI camera first and returns null on any hit, so UI colliders
 * block deck picks. OnSelect ignores input during loading, input masking, guides, or while a level
 * tip is showing.
 */
using UnityEngine;

public class DeckTouchHandler : MonoBehaviour {
    public enum StarState
    {
        none,
        touching,
    }

	private Vector2 position_;
	private TouchPosition touch_;
	private GameObject selectObject_;
    public StarState state_ = StarState.none;
	// Update is called once per frame
	void Update () {
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Moved and stationary phases are ignored; only the press and release positions
			// matter.
			for (int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				switch (touch.phase)
				{
					case TouchPhase.Began:
						OnTouchSelfBegan(new TouchPosition(touch.fingerId, touch.position));
						break;
					case TouchPhase.Canceled:
						OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
						break;
					case TouchPhase.Ended:
						OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
						break;
					default:
						break;
				}
			}
		}else if (Input.GetMouseButtonDown(0)) {
			position_.x = Input.mousePosition.x;
			position_.y = Input.mousePosition.y;
			OnTouchSelfBegan(new TouchPosition(0, position_));
		}else if(Input.GetMouseButtonUp(0))
		{
			position_.x = Input.mousePosition.x;
			position_.y = Input.mousePosition.y;
			OnTouchSelfEnded(new TouchPosition(0, position_));
		}else if(Input.GetMouseButton(0))
		{
			position_.x = Input.mousePosition.x;
			position_.y = Input.mousePosition.y;
		}
	}
	
	private GameObject SelectObject(Vector3 pos)
	{
		Ray camerbray = UIManager.GetInstance().cameraDeck.camera.ScreenPointToRay(pos);
        Ray uibray = UIManager.GetInstance().GetUICamera().camera.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(uibray, out hit, float.PositiveInfinity) && hit.transform.gameObject != null)
        {
        	return null;
        }
        if (Physics.Raycast(camerbray, out hit, float.PositiveInfinity))
		{
			return hit.transform.gameObject;		
		}
		return null;
	}


	private void OnTouchSelfBegan(TouchPosition touch)
	{
		// While one finger is tracked, presses from other fingers are ignored.
		if(touch_ != null)
			return;

		touch_ = touch;
		
		selectObject_ = SelectObject(touch.pos);
	}
	
	private void OnTouchSelfEnded(TouchPosition touch)
	{
		// Only the tracked finger's release is compared against the object picked by its press.
		if(touch_ == null || touch_.touchID != touch.touchID)
			return;
		GameObject obj = SelectObject(touch.pos);
		// The selection fires only when the release hits the same object the press picked.
		if(selectObject_ != null && obj != null && selectObject_ == obj)
		{
			OnSelect(selectObject_);
		}

		if(touch_ != null && touch_.touchID == touch.touchID)
		{
			// Tracking is cleared whether or not anything was selected, so the next press starts
			// fresh.
			touch_ = null;
			selectObject_ = null;
		}
	}
	
	private void OnSelect(GameObject target)
	{
        // A tap is ignored while a level tip is shown; TipAnimFinishCallBack resets this state
        // when the tip's animation finishes.
        if (state_ == StarState.touching)
            return;

		if(HTSceneManager.GetInstance().IsLoadingSubScene() ||
		   UIManager.GetInstance().GetIsMaskInput() ||
		   GuideManager.GetInstance().IsWorking())
		{
			return ;
		}

        // Taps on the player's own ship are accepted but do nothing.
        if (target.CompareTag("Ship"))
        {
        }
        else if (target.CompareTag("otherShip"))
        {
            CabinNamesConfig config = CabinConfigManager.GetInstance().GetCabinNamesConfig(2007);
            // The tip appears only while the player's level is at or below the config level.
            if (PlayerInfo.GetInstance().GetLevel() <= config.level_)
            {
                state_ = StarState.touching;
                TopTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_level_get_warship"), config.level_), TipAnimFinishCallBack);
            }
        }
        else if (target.CompareTag("halloween"))
        {
			// Both Halloween tags check the event time first and then the open level, showing a
			// short tip and stopping at the first check that fails.
			if(!HalloweenManager.GetInstance().IsHalloweenInTime())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
            	return;
			}
			if(!HalloweenManager.GetInstance().IsOpenLevel())
			{
				WeakTipController.Create(string.Format(
							LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_open_level.ToString()),GlobalConfigManager.halloweenOpenLevel));
            	return;
			}
            HalloweenStoryController.Create(null);
        }
        else if (target.CompareTag("halloweenCollect"))
        {
			if(!HalloweenManager.GetInstance().IsHalloweenInTime())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
            	return;
			}
			if(!HalloweenManager.GetInstance().IsOpenLevel())
			{
				WeakTipController.Create(string.Format(
							LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_open_level.ToString()),GlobalConfigManager.halloweenOpenLevel));
            	return;
			}
            HalloweenCollectController.Create();
        }
	}

	public void TipAnimFinishCallBack()
	{
		state_ = StarState.none;
	}
}
