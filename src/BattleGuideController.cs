/*
 * Shows the on-screen prompt for one battle guide step. Create instantiates the prefab under the
 * 2D camera, and Init places a touch target over the step's handler with a box collider copied
 * from the handler's size. It shows the drag or click sprite and dialog and hooks NGUI drag and
 * click events. When the player finishes the gesture, it broadcasts BATTLE_GUIDE_EVENT with the
 * step's event id. The matching BattleGuideHandler then reacts to that broadcast.
 */
using UnityEngine;

public class BattleGuideController : MonoBehaviour
{
	public Transform touchObj;

	public UIPanel panel;

	/// <summary>
	/// The threshold is measured against realDragX, the sum of absolute horizontal drag deltas, not
	/// the net distance moved.
	/// </summary>
	public int dragDistance = 200;

	private TBGuideItem item_;

	public int eventId_;

	public GameObject dragSprite;

	public GameObject touchSprite;

	public GameObject dragDialogNode;

	public GameObject touchDialogNode;

	public GameObject dialogOffset;

	public UILabel dialogMsg;

	/// <summary>
	/// Summing absolute values means that dragging back and forth also adds to the total.
	/// </summary>
	protected float realDragX;

	public static BattleGuideController Create(GameObject preObj, int depth, TBGuideItem item)
	{
		Camera cameraForLayer = CameraManager.GetInstance().camera2D;
		GameObject gameObject = NGUITools.AddChild(cameraForLayer.gameObject, preObj);
		BattleGuideController component = gameObject.GetComponent<BattleGuideController>();
		component.Init(depth, item);
		return component;
	}

	public void Init(int depth, TBGuideItem item)
	{
		this.item_ = item;
		this.UISetting(depth);
		this.DataSetting();
	}

	private void UISetting(int depth)
	{
		// A touch type that is neither Drag nor Click hides both sprites and leaves the dialog
		// where it is.
		bool isDrag = this.item_.touchType == GuideTouchType.Drag;
		bool isClick = this.item_.touchType == GuideTouchType.Click;
		this.panel.depth = depth;
		this.touchObj.position = this.item_.handler.transform.position;
		NGUITools.SetActive(this.dragSprite, isDrag);
		NGUITools.SetActive(this.touchSprite, isClick);
		// The handler must carry a BoxCollider, because GetBoxSize reads its size. The collider is
		// added to touchObj on each Init.
		BoxCollider boxCollider = this.touchObj.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = this.item_.handler.GetBoxSize();
		if (isDrag)
		{
			NGUIUtility.SetParent(this.dialogOffset, this.dragDialogNode);
		}
		else if (isClick)
		{
			NGUIUtility.SetParent(this.dialogOffset, this.touchDialogNode);
		}
		NGUIUtility.SafeSetLabelText(this.dialogMsg, LanguageManager.GetInstance().GetText(this.item_.languageKey));
	}

	private void DataSetting()
	{
		UIEventListener.Get(this.touchObj.gameObject).onDrag = new UIEventListener.VectorDelegate(this.OnDrag_Child);
		UIEventListener.Get(this.touchObj.gameObject).onDragEnd = new UIEventListener.VoidDelegate(this.OnDragEnd_Child);
		UIEventListener.Get(this.touchObj.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick_Child);
		this.eventId_ = this.item_.eventId;
	}

	public bool IsDragType()
	{
		return this.item_.touchType == GuideTouchType.Drag;
	}

	public void OnDrag_Child(GameObject obj, Vector2 deltaVec)
	{
		if (this.item_.touchType == GuideTouchType.Drag)
		{
			// Only the horizontal component counts; vertical movement never moves the drag toward
			// the threshold.
			this.realDragX += Mathf.Abs(deltaVec.x);
			BJDebug.Log(string.Concat(new object[]
			{
				"OnDrag_Child : realx ",
				this.realDragX,
				" cur pos ",
				deltaVec
			}));
		}
	}

	public void OnDragEnd_Child(GameObject obj)
	{
		if (this.item_.touchType == GuideTouchType.Drag)
		{
			// For example, deltas of 120 and -90 sum to 210, which meets the default 200 and fires
			// the event. A drag that ends below the threshold resets the sum so that the next try
			// starts from zero.
			if ((int)this.realDragX >= this.dragDistance)
			{
				EventNotificationCenter.GetInstance().Broadcast<int>("BATTLE_GUIDE_EVENT", this.item_.eventId);
			}
			else
			{
				this.realDragX = 0f;
			}
			BJDebug.Log("OnDragEnd_Child : realx " + this.realDragX);
		}
	}

	public void OnClick_Child(GameObject obj)
	{
		if (this.item_.touchType == GuideTouchType.Click)
		{
			// A click on a drag-type step is ignored, so the step can only be completed by
			// dragging.
			EventNotificationCenter.GetInstance().Broadcast<int>("BATTLE_GUIDE_EVENT", this.item_.eventId);
		}
	}
}
