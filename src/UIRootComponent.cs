/*
 * A UI screen base that adds one-page scrolling and blinking edge indicators to a UIComponent. The
 * page buttons turn the scroll view's Move offset into a page index and tween Move to the
 * neighbouring page. DetectDragPanelMove starts or stops the indicator loop depending on whether
 * the view can scroll. Destroying the screen asks UIManager to unload unused assets.
 */
using UnityEngine;
using Holoville.HOTween;
public class UIRootComponent : UIComponent {

	public UIScrollView dragPanel;
	
	public UISprite rightAnchor;
	public UISprite leftAnchor;
	
	public int pageItemWidth;
	public int pageItemCount;
	
	public UILabel[] startNullLabels;
	
	private static float TIME_MOVE = .5f;
	
	
	public static UIRootComponent Create(GameObject preObj) {
		GameObject uiRoot = Instantiate(preObj) as GameObject;
		UIRootComponent rs = uiRoot.GetComponent<UIRootComponent>();
		return rs;
	}
	

	public override void Start(){
		
		base.Start();
		foreach(UILabel lb in startNullLabels){
			lb.text = string.Empty;
		}
	}

	public virtual void OnPrePage(){
		
		if(dragPanel == null)
		{
			return;
		}
		
		if(!dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically) {
			return;
		}
		
		Vector3 offsetPos = dragPanel.Move;
				
		// A page spans pageItemWidth × pageItemCount units. With 100 × 4 = 400 and Move.x of −830,
		// the index rounds 2.075 to 2; stepping back gives 1, so the target x is −400.
		int showPageIndex = Mathf.RoundToInt(Mathf.Abs(offsetPos.x)/(pageItemWidth * pageItemCount));
	
		showPageIndex -= 1;
		
		showPageIndex = Mathf.Max(showPageIndex,0);
		HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3((-showPageIndex)*pageItemWidth * pageItemCount, 0, 0))).Play();		
	}
	
	
	public virtual void OnNextPage(){
		if(dragPanel == null)
		{
			return;
		}
		
		if(!dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically) {
			return;
		}
		
		Bounds viewBounds = dragPanel.bounds;
		// This is the last page index. Content 1500 units wide with 400-unit pages gives
		// ceil(3.75) − 1 = 3.
		float maxPageCount = Mathf.Ceil(viewBounds.size.x / (pageItemWidth * pageItemCount)) - 1;
		
		Vector3 offsetPos = dragPanel.Move;
		
		
		
		int showPageIndex = Mathf.RoundToInt(Mathf.Abs(offsetPos.x)/(pageItemWidth * pageItemCount));
		
		showPageIndex += 1;
		
		showPageIndex = (int)Mathf.Min(showPageIndex,maxPageCount);

		HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3((-showPageIndex)*pageItemWidth * pageItemCount, 0, 0))).Play();		
	}
	
	
	protected override void DestroyImpl()
	{
		base.DestroyImpl();
		// That coroutine waits a few frames, unloads assets, runs a GC and re-enables touch on the
		// base panel when the stack holds fewer than two panels.
		UIManager.GetInstance().UnloadUnusedAssets();
	}
	
	
	protected bool isShineAnchor_ = false;
	protected void PlayAnchorAction(){
	
		if(isShineAnchor_){
			return;
		}
		// The flag is set before the null check, so a screen without anchors is still marked as
		// started until StopAnchorAction clears it.
		isShineAnchor_ = true;
		if(rightAnchor == null || leftAnchor == null){
			return;
		}
		
		//set up current alpha
		rightAnchor.alpha = 0;
		leftAnchor.alpha = 0;
		
		// Loops(-1, Yoyo) makes the tween repeat endlessly, going from transparent to white and
		// back. It runs until HOTween.Kill in StopAnchorAction.
		HOTween.To(rightAnchor, 1.5f, new TweenParms().Prop("color", Color.white).Loops(-1, LoopType.Yoyo)).Play();
		HOTween.To(leftAnchor, 1.5f, new TweenParms().Prop("color", Color.white).Loops(-1, LoopType.Yoyo)).Play();
	}
	
	protected void StopAnchorAction(){
		isShineAnchor_ = false;
		if(rightAnchor == null || leftAnchor == null){
			return;
		}
		HOTween.Kill(rightAnchor);
		HOTween.Kill(leftAnchor);
		ResetShineAnchor();
	}
	
	protected void ResetShineAnchor(){
		rightAnchor.alpha = 0;
		leftAnchor.alpha = 0;
	}
	
	protected void DetectDragPanelMove(){
		if(dragPanel.shouldMoveHorizontally || dragPanel.shouldMoveVertically){
			PlayAnchorAction();
		}else{
			StopAnchorAction();
		}
	}

}
