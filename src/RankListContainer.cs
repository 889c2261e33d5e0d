/*
 * Holds a rank list with three podium entries and a grid of cloned rows below them. Init records
 * the rank type and hides the podium entries and the row template. FetchRanks then shows a podium
 * entry for each of the first three ranks and clones the template into the grid for each later
 * rank, passing the type along.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankListContainer : TabItemController {
	
	public UIGrid					container_;
	public GameObject				preRankListItem;
	public RankListItemController[]	podiumRankListItems;
	
	RobIntroController				introController_;
	RankType						type_;
	
	
	List<RankListItemController>	rankInfoList_ = new List<RankListItemController>();
	
	public static RankListContainer Create( GameObject preRankListContainer, GameObject parent, RankType type ) {
		GameObject obj = (GameObject)Instantiate(preRankListContainer);
		NGUIUtility.SetParent( obj, parent );
		
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
		RankListContainer container = obj.GetComponent< RankListContainer >();
		container.Init(type, preRankListContainer);
		
		return container;
	}
	
	/// <summary>
	/// On start the panel is drawn four depth levels above the UI manager's current depth.
	/// </summary>
	void Start() {
		int depth = UIManager.GetInstance().curDepth;
		GetComponent< UIPanel >().depth = depth + 4;
	}
	
	public void Init( RankType type, GameObject parent ) {
		type_ = type;
		// podiumRankListItems must hold at least three entries.
		for (int i = 0; i < 3; i++) {
			podiumRankListItems[i].gameObject.SetActive(false);	
		}
		preRankListItem.SetActive(false);
	}
	
	/// <summary>
	/// With fewer than three ranks, the unused podium entries stay hidden from Init, so 2 ranks
	/// show two podium entries and no grid rows. Rows added by an earlier call stay in the grid,
	/// and only the list that tracks them is cleared.
	/// </summary>
	public void FetchRanks( MiniJson.JsonValue ranksJson ) {
		rankInfoList_.Clear();
		
		for(int i = 0; i < 3; i++) {
			if (ranksJson.GetLength() <= i) {
				break;	
			}
			MiniJson.JsonValue json = ranksJson.Get (i);
			podiumRankListItems[i].gameObject.SetActive(true);	
			
			ArenaRankData rankData = new ArenaRankData();
			rankData.Init( json );
			podiumRankListItems[i].Init( rankData, type_ );
		}
		
		
		for ( int i = 3; i < ranksJson.GetLength(); i++ ) {
			if (ranksJson.GetLength() <= i) {
				break;	
			}
			MiniJson.JsonValue json = ranksJson.Get( i );
			ArenaRankData rankData = new ArenaRankData();
			rankData.Init( json );
			
			RankListItemController	itemCtrler = RankListItemController.Create(preRankListItem, rankData, container_.gameObject, type_);
				
			
			rankInfoList_.Add( itemCtrler );
		}
		
		container_.Reposition();
	}
	
	public RankType GetRankType(){
		return type_;
	}
	
	public GameObject GetContainerObj() {
		return container_.gameObject;
	}
	
	public override void ActiveTab ()
	{
		gameObject.SetActive( true );
		base.ActiveTab ();
	}
	
	
	public override void InActiveTab ()
	{
		base.InActiveTab ();
		gameObject.SetActive( false );
	}
}
