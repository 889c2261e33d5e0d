/*
 * Base behaviour for one tab page. It is created from a prefab under a parent, announces its
 * lifecycle through a GUIEvent cache that outside code subscribes to, fades its panels, and pages
 * a scroll view with HOTween. Start and ActiveTab both run a coroutine that calls NextFrame one
 * frame later and NextSecFrame one frame after that, which subclasses override to fill the page.
 * OnClose ends the UIComponent given through SetComponent, and End fires the End event before it
 * drops every listener.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TabItemController : MonoBehaviour {
	public UIScrollView dragPanel;
	public UISprite rightAnchor;
	public UISprite leftAnchor;
	public int pageItemWidth;
	public int pageItemCount;
	public UIPanel rootPanel;
	public UIPanel[] extraPanels;

	public float TIME_MOVE = 0.5f;
	public float SWITCH_SPEED = 0.5f;
	
	/// <summary>
	/// Guards PlayAnchorAction so the looping anchor tweens are started only once until
	/// StopAnchorAction clears it.
	/// </summary>
	protected bool isShineAnchor_;
	/// <summary>
	/// True by default, so with no explicit choice UITabsComponent treats the first tab as the
	/// default.
	/// </summary>
	protected bool isDefaultSelect_ = true;
	protected bool isInit_;
	protected GUIEvent eventCache_ = new GUIEvent();
	protected bool isPermitSwitch_ = true;
	protected NoDataController noDataController_;
	
	protected UIComponent component_;
	protected BoolDelegate closeFun_;
	
	public static TabItemController Create(GameObject preTab , GameObject parent)
	{
		// Setting transform.parent keeps the world transform, so the prefab's local position and
		// scale are read first and restored after reparenting, with z forced to -4.
		GameObject go = (GameObject)Instantiate(preTab);
		Vector3 pos = go.transform.localPosition;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = parent.transform;
		pos.z = -4;
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
		TabItemController tab = go.GetComponent<TabItemController>();
		return tab;
	}

	public static TabItemController CreateWithDepth(GameObject preTab , GameObject parent, int depth)
	{
		GameObject go = (GameObject)Instantiate(preTab);
		// The panel depth is set one above the given depth, so this tab draws over that layer.
		// Unlike Create, z is set to 0.
		go.GetComponent<UIPanel>().depth = depth +1;
		Vector3 pos = go.transform.localPosition;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = parent.transform;
		pos.z = 0;
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
		TabItemController tab = go.GetComponent<TabItemController>();
		return tab;
	}
	
	public void Awake () {
		eventCache_.SetGameObject(gameObject);
	}
	
	/// <summary>
	/// Binds the event cache to this object on demand, so listeners can be added straight after
	/// creation even if Awake has not run, for example when the instance starts inactive.
	/// </summary>
	public void AssignGameObject()
	{
		eventCache_.SetGameObject(gameObject);
	}
	
	public virtual  void Start()
	{
		NextFrameCoroutine();
		// isInit_ is set here, so ActiveTab calls made before Start do not start a second
		// NextFrameStep; Start runs it itself.
		isInit_ = true;
		eventCache_.TrigerEvent("PostStart");
	}
	
	public void SetComponent(UIComponent component)
	{
		component_ = component;
	}
	
	public UIComponent GetComponent()
	{
		return component_;
	}
	
	public void SetCloseFun(BoolDelegate closeFun)
	{
		closeFun_ = closeFun;
	}
	
	public virtual  void ActiveTab()
	{
		eventCache_.TrigerEvent("ActiveTab");
		if(isInit_){
			NextFrameCoroutine();
		}
	}

	public virtual  void Unactive () {
		
	}

	public  void  NextFrameCoroutine()
	{
		StartCoroutine(NextFrameStep());
	}
	
	public IEnumerator  NextFrameStep()
	{
		// Yielding a plain value makes Unity resume the coroutine on the next frame, so NextFrame
		// and NextSecFrame run one frame apart.
		yield return 5;
		
		NextFrame();
		
		yield return 5;
		
		NextSecFrame();
	}
	
	public virtual  void NextFrame()
	{
		PlayFadeInPanel();
		eventCache_.TrigerEvent("NextFrame");
	}
	
	public virtual  void NextSecFrame(){
		eventCache_.TrigerEvent("NextSecFrame");
	}

	public virtual  void  InActiveTab()
	{
		// The fade-out is instant, while PlayFadeInPanel tweens the alpha back to 1 over
		// SWITCH_SPEED seconds.
		PlayFadeOutPanel();
		eventCache_.TrigerEvent("InActiveTab");
	}

	public virtual bool  IsNotify()
	{
		return false;
	}
	public  void SetPermiteSwitch(bool isPermitSwitch)
	{
		isPermitSwitch_ = isPermitSwitch;
	}
	
	public virtual bool IsPermiteSwitch()
	{
		// preChangeTab fires before the flag is read, so a listener can call
		// SetPermiteSwitch(false) to block the pending switch.
		eventCache_.TrigerEvent("preChangeTab");
		return isPermitSwitch_;
	}

	public virtual void OnResume()
	{
		eventCache_.TrigerEvent("OnResume");
	}
	
	public virtual void OnConfirm(GameObject btnObject)
	{
		
	}

	public virtual void End () {
		eventCache_.TrigerEvent("End");
		// Listeners are removed after End fires, so End handlers still run once.
		eventCache_.RemoveAllListener();
	}
	
	public virtual void OnPrePage()
	{
		if (dragPanel == null) {
			return;
		}
		if (!dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically) {
			return;
		}
		Vector3 pos = dragPanel.Move;
		// One page is pageItemWidth * pageItemCount wide. Example: width 100, count 4 gives pages
		// of 400; a Move.x of -820 rounds to page 2, so the tween goes to -400.
		int index = Mathf.RoundToInt((Mathf.Abs(pos.x) / (pageItemWidth*pageItemCount)));
		index--;

		// Keeps the target at page 0 or later.
		index = Mathf.Max(index,0);
		HOTween.To(dragPanel,TIME_MOVE,new TweenParms().Prop("Move",new Vector3(-index * pageItemWidth * pageItemCount,0,0))).Play();
	}
	
	public virtual void OnNextPage()
	{
		if (dragPanel == null) {
			return;
		}
		if (!dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically) {
			return;
		}
		Bounds bounds = dragPanel.bounds;
		// total is the index of the last page. Example: content 1000 wide with 400-wide pages
		// gives ceil(2.5) - 1 = 2.
		float total = Mathf.Ceil(float.Parse(bounds.size.x.ToString()) / (pageItemWidth*pageItemCount) ) -1.0f;

		Vector3 pos = dragPanel.Move;
		int index = Mathf.RoundToInt((Mathf.Abs(pos.x) / (pageItemWidth*pageItemCount)));
		index++;
		
		// Example: with total 2, Move.x at -400 becomes page 1, moves to 2 and tweens to -800;
		// from page 2 it stays at 2.
		index = Mathf.Min(index,(int)total);
	
		HOTween.To(dragPanel,TIME_MOVE,new TweenParms().Prop("Move",new Vector3(-index * pageItemWidth * pageItemCount,0,0))).Play();
	}
	
	public void AddEventListener(string eventName , GUIEvent.FrameDelegate func ,string ID)
	{
		eventCache_.AddEventListener(eventName , func, ID);
	}
	
	public void RemoveEventListener(string eventName , string ID)
	{
		eventCache_.RemoveEventListener(eventName , ID);
	}
	
	public bool IsDefaultSelect()
	{
		return isDefaultSelect_;
	}
	
	public void SetDefaultSelect(bool isDefault)
	{
		isDefaultSelect_ = isDefault;
	}

	public void OnClose()
	{
		// With no close function the component always ends. Otherwise it ends only when the
		// function returns true. component_ must already have been set through SetComponent.
		if(null ==closeFun_ || closeFun_() ){
			component_.End();
		}
	}

	public void SetPanelAlpha(float alpha)
	{
		rootPanel.alpha = alpha;
		foreach(UIPanel panel in extraPanels){
			panel.alpha = alpha;
		}
	}

	public void PlayFadeInPanel()
	{
		if (null == rootPanel){
			return;
		}
		HOTween.To(rootPanel,SWITCH_SPEED,new TweenParms().Prop("alpha",1)).Play();
		foreach(UIPanel panel in extraPanels){
			HOTween.To(panel,SWITCH_SPEED,new TweenParms().Prop("alpha",1)).Play();
		}
	}

	public void PlayFadeOutPanel()
	{
		if (null == rootPanel){
			return;
		}
		rootPanel.alpha = 0.0f;
		foreach(UIPanel panel in extraPanels){
			panel.alpha = 0.0f;
		}
	}
	
	protected void PlayAnchorAction()
	{
		if(isShineAnchor_){
			return;
		}
		// The flag is set before the null check, so a tab with no anchors is also marked as
		// shining and is not checked again.
		isShineAnchor_ = true;

		if(null == rightAnchor || null == leftAnchor){
			return;
		}
		
		// Both anchors start transparent and yoyo forever towards opaque white, which makes them
		// pulse.
		rightAnchor.alpha = 0.0f;
		leftAnchor.alpha = 0.0f;
		
		HOTween.To(rightAnchor,1.5f,new TweenParms().Prop("color",Color.white).Loops(-1,LoopType.Yoyo)).Play();
		HOTween.To(leftAnchor,1.5f,new TweenParms().Prop("color",Color.white).Loops(-1,LoopType.Yoyo)).Play();
	}
	
	protected void StopAnchorAction()
	{
		isShineAnchor_ = false;
		
		if(null == rightAnchor || null == leftAnchor){
			return;
		}
		
		HOTween.Kill(rightAnchor);
		HOTween.Kill(leftAnchor);
		
		ResetShineAnchor();
	}
	
	protected void ResetShineAnchor()
	{
		rightAnchor.alpha = 0.0f;
		leftAnchor.alpha = 0.0f;
	}
	
	protected void DetectDragPanelMove()
	{
		// The anchors pulse only while the scroll view's content can move, hinting that more pages
		// exist.
		if(dragPanel.shouldMoveHorizontally || dragPanel.shouldMoveVertically){
			PlayAnchorAction();
		}else{
			StopAnchorAction();
		}
	}
	
	public void AddNoDataPanel()
	{
		// Keeps at most one no-data panel. Repeated calls reuse the existing one.
		if(null != noDataController_){
			return;
		}
		noDataController_ = NoDataController.Create(gameObject);
	}
	
	public void RemoveNoDataPanel()
	{
		if(null != noDataController_){
			noDataController_.End();
		}
		// With no panel present, this only clears the field.
		noDataController_ = null;
	}
	
	public void TrigerEvent(string keyEvent)
	{
		eventCache_.TrigerEvent(keyEvent);
	}
	
	public delegate bool BoolDelegate();
}
