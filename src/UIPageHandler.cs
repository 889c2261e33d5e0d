/*
 * Moves an NGUI scroll view back or forward one whole page per call. Each call recomputes the item
 * size and items per page, works out the current page from the helper's MoveTo value, and tweens
 * MoveTo to the start of the target page.
 */
using UnityEngine;
using Holoville.HOTween;
[RequireComponent (typeof (UIScrollViewMoveHelper))]
public class UIPageHandler: MonoBehaviour {
		
	public GameObject container;
	UIScrollViewMoveHelper moveHelper_;
	int pageItemCount_;
	float itemSize_;	

	public float time = 0.5f;

	void InitPageItemCount(){
		moveHelper_ = gameObject.GetComponent<UIScrollViewMoveHelper>();
		moveHelper_.Init();
		itemSize_ = NGUIUtility.GetItemSize(container);
	    // The cast drops partial rows: a 450-unit view with 100-unit items holds 4 items per page.
	    pageItemCount_ = (int)(moveHelper_.GetScrollViewSize()/itemSize_); 
	}

	public void OnPrePage(){
		InitPageItemCount();
		// An offset of 850 gives 850 / 100 / 4 = 2.125, which truncates to page 2.
		int curPage = (int)(moveHelper_.MoveTo / itemSize_ / pageItemCount_);

		int toPage = curPage - 1;
		
		if(toPage < 0){
			return;
		}
		
		MoveToPage(toPage);

	}
	public void OnNextPage(){
		InitPageItemCount();
		int curPage = (int)(moveHelper_.MoveTo / itemSize_ / pageItemCount_);
		float listRowCount = NGUIUtility.GetListRowCount(container);
		
		int toPage  = curPage + 1;
		
		// With 20 rows of 100 units in a 450-unit view, 2000 / 450 truncates to 4, so page 4 is
		// the last reachable one.
		int maxPage = (int)(listRowCount * itemSize_ / moveHelper_.GetScrollViewSize());

		
		if(toPage > maxPage){
			return;
		}
		
		MoveToPage(toPage);
	}
	
	void MoveToPage(int targetPage){
		float moveToPos = targetPage * pageItemCount_ * itemSize_;
		HOTween.To(moveHelper_, time, new TweenParms().Prop("MoveTo", moveToPos)).Play();
	}
}
