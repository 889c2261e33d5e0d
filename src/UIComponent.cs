// Base of the panels that UIManager stacks: on Awake the panel is pushed (one pushed on an empty stack becomes the base
// panel; the others get a mask layer under them), on End it fades out and is popped and destroyed; one that moves itself
// to the top layer (a banner) leaves the stack. Each step of its life is also raised as a GUIEvent (PostStart, NextFrame,
// NextSecFrame, OnResume, End, DestroyImpl) for listeners.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIComponent : MonoBehaviour
{
	public string id;
	public bool isWith3D = false;
	public bool isSetDepth = false;
	public int depth = 0;
	public bool isWithMask = true;
	public Transform[] Model3DObjs = new Transform[0];

	protected GUIEvent eventCache_ = new GUIEvent();

	private UIPanel uiPanel_;
	private UIPanel maskPanel_;
	private UIAniAction openAction_;
	private UIAniAction closeAction_;
	private NoDataController noDataController_;
	private List<Collider> offColliders_;
	private bool isAwake_;
	private bool isOpenAnim_ = true;
	private bool isCloseAnim_ = true;
	private bool isEnding_;
	private bool isDestroyed_;
	private int stackDepth_;

	public virtual void Awake()
	{
		Setup();
	}

	// Runs once: from Awake, or from Start when a subclass's Awake did not call the base. NextFrame follows a frame later
	// even when a subclass's Start does not call the base.
	private void Setup()
	{
		if (isAwake_) return;
		isAwake_ = true;
		eventCache_.SetGameObject(gameObject);
		GetPanel();
		openAction_ = UIPanelFadeAniAction.Add(gameObject, false);
		closeAction_ = UIPanelFadeAniAction.Add(gameObject, true);
		StartCoroutine(NextFrameStep());
		if (!UIManager.HasInstance()) return;
		UIManager ui = UIManager.GetInstance();
		if (ui.GetUICount() == 0)
		{
			ui.basePanel_ = this;
		}
		ui.PushUIComponent(this);
		stackDepth_ = GetPanel().depth;
		if (isWithMask && ui.GetBasePanel() != this)
		{
			maskPanel_ = ui.CreateMaskLayer(GetPanel());
		}
	}

	public virtual void Start()
	{
		Setup();
		if (isOpenAnim_)
		{
			openAction_.OnPanelStart();
			StartCoroutine(openAction_.Execute());
		}
		PostStart();
	}

	IEnumerator NextFrameStep()
	{
		yield return null;
		// The top layer is outside the stack: a component that moved itself there (a banner) leaves the stack and its
		// mask, and steps its own frames.
		if (GetPanel().depth == UIManager.TOP_DEPTH)
		{
			LeaveStack();
			yield break;
		}
		NextFrame();
		yield return null;
		NextSecFrame();
	}

	public virtual void PostStart()
	{
		eventCache_.TrigerEvent(GUIEvent.POST_START);
	}

	public virtual void NextFrame()
	{
		eventCache_.TrigerEvent(GUIEvent.NEXT_FRAME);
	}

	public virtual void NextSecFrame()
	{
		eventCache_.TrigerEvent(GUIEvent.NEXT_SEC_FRAME);
	}

	// UIManager calls this when the panel above it is closed.
	public virtual void OnResume()
	{
		eventCache_.TrigerEvent(GUIEvent.ON_RESUME);
	}

	// The back key.
	public virtual void BackEnd()
	{
		End();
	}

	// Closes the panel: the close animation plays (unless turned off), then the panel is popped and destroyed.
	public virtual void End()
	{
		if (isEnding_) return;
		isEnding_ = true;
		eventCache_.TrigerEvent(GUIEvent.END);
		if (isCloseAnim_ && gameObject.activeInHierarchy)
		{
			StartCoroutine(CloseImpl());
		}
		else
		{
			Close();
		}
	}

	// As End, but the mask layer goes at once, so the mask of the panel below shows while this one closes.
	public void EndWithMask()
	{
		RemoveMask();
		End();
	}

	IEnumerator CloseImpl()
	{
		yield return StartCoroutine(closeAction_.Execute());
		Close();
	}

	private void Close()
	{
		DestroyImpl();
		transform.parent = null;
		Destroy(gameObject);
	}

	protected virtual void DestroyImpl()
	{
		isDestroyed_ = true;
		RemoveNoDataPanel();
		RemoveMask();
		if (UIManager.HasInstance())
		{
			UIManager ui = UIManager.GetInstance();
			ui.PopUIComponent(this);
			if (ui.GetBasePanel() == this) ui.basePanel_ = null;
		}
		eventCache_.TrigerEvent(GUIEvent.DESTROY_IMPL);
		eventCache_.RemoveAllListener();
	}

	void OnDestroy()
	{
		if (!isDestroyed_) DestroyImpl();
	}

	// The stack knows a component by the depth that it was pushed at.
	private void LeaveStack()
	{
		RemoveMask();
		if (!UIManager.HasInstance()) return;
		GetPanel().depth = stackDepth_;
		UIManager.GetInstance().PopUIComponent(this);
		GetPanel().depth = UIManager.TOP_DEPTH;
	}

	private void RemoveMask()
	{
		if (maskPanel_ != null && UIManager.HasInstance() && UIManager.GetInstance().maskSortMap_.ContainsValue(maskPanel_))
		{
			UIManager.GetInstance().DestroyMaskLayer(maskPanel_);
		}
		maskPanel_ = null;
	}

	public void CloseOpenAnim()
	{
		isOpenAnim_ = false;
	}

	public void CloseCloseAnim()
	{
		isCloseAnim_ = false;
	}

	public UIPanel GetPanel()
	{
		if (uiPanel_ == null)
		{
			uiPanel_ = GetComponent<UIPanel>();
			if (uiPanel_ == null) uiPanel_ = gameObject.AddComponent<UIPanel>();
		}
		return uiPanel_;
	}

	public UIPanel GetMaskPanel()
	{
		return maskPanel_;
	}

	public bool IsSetDepth()
	{
		return isSetDepth;
	}

	public int GetDepth()
	{
		return depth;
	}

	public void SetDepth(int panelDepth)
	{
		GetPanel().depth = panelDepth;
	}

	public bool IsWith3D()
	{
		return isWith3D;
	}

	// Turns off the colliders under the panel (while another panel is over it); EnableTouch turns them on again, rows made
	// meanwhile included, all but those that were already off.
	public void DisableTouch()
	{
		if (offColliders_ != null) return;
		offColliders_ = new List<Collider>();
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
		{
			if (!c.enabled) offColliders_.Add(c);
			c.enabled = false;
		}
	}

	public void EnableTouch()
	{
		if (offColliders_ == null) return;
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
		{
			if (!offColliders_.Contains(c)) c.enabled = true;
		}
		offColliders_ = null;
	}

	protected void SetIsMaskInput(bool isMask)
	{
		if (UIManager.HasInstance()) UIManager.GetInstance().SetIsMaskInput(isMask);
	}

	public void AddEventListener(string eventName, GUIEvent.FrameDelegate func, string ID)
	{
		eventCache_.AddEventListener(eventName, func, ID);
	}

	public void RemoveEventListener(string eventName, string ID)
	{
		eventCache_.RemoveEventListener(eventName, ID);
	}

	// At most one no-data panel; repeated calls keep the first.
	public void AddNoDataPanel()
	{
		if (noDataController_ != null) return;
		noDataController_ = NoDataController.Create(gameObject);
	}

	public void RemoveNoDataPanel()
	{
		if (noDataController_ != null) noDataController_.End();
		noDataController_ = null;
	}
}
