/*
 * Runs the battle tutorial as a scene singleton. On INIT_USER_INTERFACE it decides whether a guide
 * applies, meaning a guide battle outside the dragon scene, and clears the registered steps; steps
 * are then added through AddItem. CallHandlerById opens a BattleGuideController for a registered
 * step and pauses the battle. While that overlay is open, Update disables every collider under
 * basePanel and camera dragging each frame. ReceiveEvent closes the overlay and, unless continuity
 * is set, resumes play and restores input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleGuideManager : MonoBehaviour
{
	public const int SkillStartID = 100000;

	public GameObject basePanel;

	public GameObject preGuidePanel;

	public TBMagellanPlayer battlePlayer;

	private bool isWorking_;

	private bool isNeedWork_;

	private bool iscontinuity_;

	protected bool isOndestroy_;

	protected Camera camera2d_;

	private List<TBGuideItem> itemList_ = new List<TBGuideItem>();

	protected BattleGuideController curController_;

	/// <summary>
	/// Set in Awake, so GetInstance returns null before any manager awakes, and the most recently
	/// awakened manager replaces an earlier one.
	/// </summary>
	private static BattleGuideManager instance_;

	public static BattleGuideManager GetInstance()
	{
		return BattleGuideManager.instance_;
	}

	public void Awake()
	{
		BattleGuideManager.instance_ = this;
		this.isWorking_ = false;
		this.iscontinuity_ = false;
		EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", new EventNotificationCenter.Callback(this.Init));
	}

	public void OnDestroy()
	{
		this.isWorking_ = false;
		this.iscontinuity_ = false;
		this.isOndestroy_ = true;
		EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", new EventNotificationCenter.Callback(this.Init));
	}

	public void Init()
	{
		// When this is false, Init returns after clearing, and CallHandlerById and Update do
		// nothing.
		this.isNeedWork_ = (TBBattleContext.GetInstance().IsGuide() && !HTSceneManager.GetInstance().IsDragonScene());
		this.Clear();
		if (!this.isNeedWork_)
		{
			return;
		}
		this.ParmsSetting();
		this.LoadConfig();
	}

	public void DebugInformation()
	{
		BJDebug.LogCG("[BattleGuideManager] debug info");
		BJDebug.LogCG("[BattleGuideManager] isWorking_ " + this.isWorking_.ToString());
		BJDebug.LogCG("[BattleGuideManager] isNeedWork_ " + this.isNeedWork_.ToString());
		BJDebug.LogCG("[BattleGuideManager] itemList_.Count " + this.itemList_.Count.ToString());
		BJDebug.LogCG("[BattleGuideManager] curController_ is " + ((this.curController_ != null) ? this.curController_.gameObject.name : "null"));
	}

	public void Clear()
	{
		this.itemList_.Clear();
	}

	protected void LoadConfig()
	{
	}

	public void AddItem(TBGuideItem item)
	{
		this.itemList_.Add(item);
	}

	public void BoxEnabled(bool val)
	{
		// GetComponentsInChildren without arguments skips inactive children, so their colliders
		// keep their current state.
		BoxCollider[] componentsInChildren = this.basePanel.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			BoxCollider boxCollider = componentsInChildren[i];
			boxCollider.enabled = val;
		}
		this.battlePlayer.cameraObj.SetDragEnabled(val);
	}

	protected void ParmsSetting()
	{
		this.isOndestroy_ = false;
		this.camera2d_ = CameraManager.GetInstance().camera2D;
		this.BoxEnabled(true);
	}

	public bool IsWorking()
	{
		return this.isWorking_;
	}

	/// <summary>
	/// This returns the first step with a matching id, so a later duplicate id is never found.
	/// </summary>
	public TBGuideItem GetItemById(int eventId)
	{
		foreach (TBGuideItem current in this.itemList_)
		{
			if (current.eventId == eventId)
			{
				return current;
			}
		}
		return null;
	}

	public void ReceiveEvent(int eventId)
	{
		// An id that is not registered leaves every flag and the overlay untouched.
		if (this.GetItemById(eventId) == null)
		{
			return;
		}
		this.isWorking_ = false;
		if (this.curController_ != null)
		{
			UnityEngine.Object.DestroyImmediate(this.curController_.gameObject);
			this.curController_ = null;
		}
		// With continuity on, the game stays paused and input stays blocked, so the next step can
		// open without play resuming in between.
		if (!this.iscontinuity_)
		{
			this.battlePlayer.RecoveryGame();
			this.BoxEnabled(true);
		}
	}

	public void SetContinuty(bool val)
	{
		this.iscontinuity_ = val;
	}

	public bool IsContinuity()
	{
		return this.iscontinuity_;
	}

	/// <summary>
	/// Returns false without changing state when no guide applies or another overlay is still open.
	/// It also returns false when the manager is destroyed, the camera or base panel is missing,
	/// the id is unknown, or no top panel is found.
	/// </summary>
	public bool CallHandlerById(int eventID)
	{
		if (!this.isNeedWork_)
		{
			return false;
		}
		if (this.curController_ != null)
		{
			BJDebug.Log("current guide no end yet");
			return false;
		}
		if (this.isOndestroy_ || this.camera2d_ == null || this.basePanel == null)
		{
			return false;
		}
		TBGuideItem itemById = this.GetItemById(eventID);
		if (itemById == null)
		{
			return false;
		}
		UIPanel uIPanel = NGUIUtility.FindTopPanelInChildren(this.basePanel.transform);
		if (uIPanel == null)
		{
			return false;
		}
		this.isWorking_ = true;
		// The overlay panel takes the depth of the top panel found under basePanel.
		this.curController_ = BattleGuideController.Create(this.preGuidePanel, uIPanel.depth, itemById);
		this.battlePlayer.PauseGame();
		return true;
	}

	public bool IsDragType()
	{
		return this.curController_ != null && this.curController_.IsDragType();
	}

	public void Update()
	{
		if (!this.isNeedWork_)
		{
			return;
		}
		// This is reapplied every frame so that colliders enabled by other code are switched off
		// again while a step is showing.
		if (this.isWorking_ && this.curController_ != null)
		{
			this.BoxEnabled(false);
		}
	}
}
