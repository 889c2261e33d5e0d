/*
 * Runs a rank tab that lists players by rank: the top three go into fixed podium entries and the
 * rest are cloned into a grid. Init sets the localized column titles, and OnRefreshRank requests
 * the list from the server. OnFetchRanks then destroys the old grid rows, fills the entries from
 * the infos array and hands the whole reply to the intro panel. round_ is shared between the
 * request and the intro update, and it flips between 0 and -1 on each reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalRankListController : TabItemController {
	const short			FETCH_RANKS_COMMAND = 21903;
	
	public Transform	rankTitle;
	public Transform	nameTitle;
	public Transform	levelTitle;
	public Transform	reputationTitle;
	
	public UIGrid		container_;
	public GameObject	preRankListItem;
	public RobIntroController	robIntroController_;
	
	/// <summary>
	/// The pirate rank 
	/// </summary>
	public LocalRankItemController[]			podiumRankListItems;
	public UILabel								rewardLabel;

	RobIntroController		introController_;
	RankType				type_;
	int						round_;

	List<LocalRankItemController>	rankInfoList_ = new List<LocalRankItemController>();
	
	/// <summary>
	/// Number of entries asked for in each request, counted from the first rank.
	/// </summary>
	static int REQUEST_RANK_COUNT = 15;
	public static LocalRankListController CreateRobRankList( GameObject preRankList, GameObject parent, RankType type ) {
		GameObject obj = (GameObject)GameObject.Instantiate(preRankList);
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
		
		LocalRankListController rankListCtrler = obj.GetComponent< LocalRankListController >();
		rankListCtrler.Init(type);
		
		return rankListCtrler;
	}
	
	public void Init( RankType type ) {
		type_ = type;
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("rob_rank_text"), rankTitle );
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("rank_player_name_title"), nameTitle );
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("rank_level_title"), levelTitle );
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("rank_reputation_title"), reputationTitle );
		
		rewardLabel.text = LanguageManager.GetInstance().GetText( "rank_reward_info_title" );
		
		robIntroController_.Init ();
	}
	
	/// <summary>
	/// The intro panel is refreshed with the round used for this reply, and only then does round_
	/// flip: 0 becomes -1 and -1 becomes 0, so the next request sends the other value.
	/// </summary>
	public void InitIntro( MiniJson.JsonValue json ) {
		robIntroController_.RefreshRankValue( json , round_);
		round_ = (round_ == 0) ? -1 : 0;
	}
	
	/// <summary>
	/// Entries 0 to 2 fill the podium controllers, which must hold at least three items; with fewer
	/// entries, the unused podium items keep their current active state. Entries from index 3 on
	/// are cloned from preRankListItem into the grid, so 15 entries give 3 podium items and 12 grid
	/// rows. Old grid rows are not removed here, so OnFetchRanks destroys them first.
	/// </summary>
	public void FetchRanks( MiniJson.JsonValue json ) {
		rankInfoList_.Clear();
		
		for(int i = 0; i < 3; i++) {
			if (json.GetLength() <= i) {
				break;
			}
			
			MiniJson.JsonValue item = json.Get (i);
			podiumRankListItems [i].gameObject.SetActive (true);
			
			ArenaRankData rankData = new ArenaRankData();
			rankData.Init( item );
			podiumRankListItems[i].Init( rankData, type_ );
		}
		
		for ( int i = 3; i < json.GetLength(); i++ ) {
			if (json.GetLength() <= i) {
				break;
			}
			
			MiniJson.JsonValue item = json.Get( i );
			ArenaRankData rankData = new ArenaRankData();
			rankData.Init( item );
			LocalRankItemController itemCtrler = LocalRankItemController.Create( preRankListItem, rankData, container_.gameObject, type_ );
			rankInfoList_.Add( itemCtrler );
		}
		container_.Reposition();
	}
	
	
	public override void ActiveTab ()
	{
		gameObject.SetActive( true );
		base.ActiveTab ();
	}
	 
	
	/// <summary>
	/// Hiding the tab also destroys every grid row, so the next fetch rebuilds the list from
	/// scratch.
	/// </summary>
	public override void InActiveTab ()
	{
		base.InActiveTab ();
		gameObject.SetActive( false );
		DestroySailorItem();
	}
	
	void DestroySailorItem(){
		// DestroyImmediate makes childCount drop on each pass. With Destroy the child would stay
		// until the end of the frame and this loop would not end.
		while (container_.transform.childCount > 0) {
  	      DestroyImmediate(container_.transform.GetChild(0).gameObject);
   	   }
	}
	
	public void SetRankViewActive(bool isShow){
		
		foreach (LocalRankItemController singleRankItem in podiumRankListItems) {
			singleRankItem.gameObject.SetActive(isShow);
		}
	}
	
	
	/// <summary>
	/// Sends round_ as the round field; the reply goes to OnFetchRanks.
	/// </summary>
	void OnRefreshRank() {
		SocketNetCommand command = new SocketNetCommand( this, FETCH_RANKS_COMMAND, OnFetchRanks );
		command.AddField( "start", 0 );
		command.AddField( "num", REQUEST_RANK_COUNT );
		command.AddField( "round", round_ );
		
		SocketManager.GetInstance().Send( command );
	}
	
	void OnFetchRanks( MiniJson.JsonValue json ) {
		DestroySailorItem();
		
		MiniJson.JsonValue json1 = json.Get( "infos" );
		FetchRanks( json1 );
		
		robIntroController_.Init ();
		InitIntro( json );
	}
	
}
