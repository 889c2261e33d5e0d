/*
 * Scrolls an NGUI scroll view so a chosen row ends up centred, kept within the first and last
 * page. It tweens the MoveTo value of the UIScrollViewMoveHelper on the same object with HOTween.
 */
using UnityEngine;
using Holoville.HOTween;
[RequireComponent (typeof (UIScrollViewMoveHelper))]
public class UIMoveToItemAction : MonoBehaviour {
	
	public GameObject container;
	/// <summary>
	/// When true, itemSize and listCount_ keep their inspector values and only the per-page count
	/// is recomputed.
	/// </summary>
	public bool isUseItemSize = false;
	public float itemSize;
	public float pageItemCount_;
	public int listCount_;
	UIScrollViewMoveHelper moveHelper_;
	
	public float time = 0.5f;
		
	void Init(){
		if(isUseItemSize)
		{
			InitPageItemCount();
			return;
		}
		
		if(container == null){
			container = transform.GetChild(0).gameObject;
		}
		itemSize = NGUIUtility.GetItemSize(container);
		listCount_ = NGUIUtility.GetListRowCount(container);
		BJDebug.Log("list Count is " + listCount_);
		InitPageItemCount();
		
	}
	
	void InitPageItemCount(){
		moveHelper_ = gameObject.GetComponent<UIScrollViewMoveHelper>();
		moveHelper_.Init();
	    // This is fractional on purpose: a 450-unit view with 100-unit rows gives 4.5 rows per
	    // page.
	    pageItemCount_ = moveHelper_.GetScrollViewSize()/itemSize; 
		
	}
	
	public void MoveToIndex(int itemIndex){
		BJDebug.Log("MoveToIndex: " + itemIndex);
		Init();
		float moveToPosValue = 0;
		// Rows inside the first half page cannot be centred without scrolling past the top, so
		// they scroll to 0.
		if(itemIndex < pageItemCount_/2f)
		{
			
			moveToPosValue = 0; 
		}
		else
		{
			// Items near the end are clamped so the scroll stops at the last page; with 20 rows
			// and 5 per page, the scroll stops at row 15.
			float maxPosValue = itemSize * Mathf.Max(0f, listCount_ - pageItemCount_);
			if(itemIndex > (listCount_-pageItemCount_/2))
			{
				moveToPosValue = maxPosValue; 
			}
			else
			{
				// This puts the row's middle at the view's middle. With 100-unit rows, 5 per page
				// and row 8: 100 × (8.5 − 2.5) = 600.
				moveToPosValue = Mathf.Min(itemSize * (itemIndex + 0.5f - pageItemCount_/2f), maxPosValue);
			}
		}
		
		HOTween.To(moveHelper_, time, new TweenParms().Prop("MoveTo", moveToPosValue)).Play();
	}
}
