/*
 * Shows one player's entry in a rank list and handles tapping it. Create clones the item prefab
 * under a parent and calls Init, which stores the rank data and type and fills the labels. OnPeep
 * later uses the type to pick which rank page to switch to, and the player id to load that
 * player's friend data.
 */
using UnityEngine;

public class LocalRankItemController : MonoBehaviour {
	const string GUI_PATH = "GUI/Warfare/Pirate"; 
	// 标记
	public LanguageFriendSocialTextPair				peepLabel_;
	
	public UILabel									rankText;
	public UILabel									nameText;
	public UILabel									levelText;
	public UILabel									reputationText;
	public UILabel									serverText;
	
	RankType										type_;
	ArenaRankData									rankData_;
	
	public static LocalRankItemController Create( GameObject preItem, ArenaRankData rankData, GameObject parent, RankType type ) {
		GameObject obj = (GameObject)Instantiate(preItem);
		NGUIUtility.SetParent(obj, parent);
		
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
		LocalRankItemController pirateRankCtrler = obj.GetComponent< LocalRankItemController >();
		pirateRankCtrler.Init( rankData, type );
		
		return pirateRankCtrler;
	}
	
	public void Init( ArenaRankData rankData, RankType type ) {
		type_ = type;
		rankData_ = rankData;
		RefreshInfo();
		
		// 标记
		peepLabel_.Refresh(); 
	}
	
	/// <summary>
	/// The name label is set through NameIconHelper together with the nobility value. The rank and
	/// server labels are optional, but the level and reputation labels must be assigned. The
	/// reputation column shows fame_.
	/// </summary>
	public void RefreshInfo()
	{
		NameIconHelper iconHelper = new NameIconHelper ();
		iconHelper.SetName (rankData_.name_, rankData_.nobility_, nameText.transform, false);

		if (null != rankText) {
			rankText.text = rankData_.rank_.ToString();
		}
		levelText.text = rankData_.level_.ToString();
		reputationText.text = rankData_.fame_.ToString();
		if ( null != serverText ) {
			serverText.text = rankData_.area_;
		}
	}
	
	/// <summary>
	/// Unless the guide is running, switches the steps page by rank type. The rank tab types open
	/// RanksTabStepsPage at indices 0, 1, 3 and 4, and any type not listed switches nothing.
	/// </summary>
	public void OnPeep() {
		if(!GuideManager.GetInstance().IsWorking()){
			if(type_ == RankType.arena){
				SessionManager.GetInstance().SetStepsPage( new ArenaRankPage() );
			}
			if(type_ == RankType.rob){
				SessionManager.GetInstance().SetStepsPage( new RobRankPage() );
			}
			if(type_ == RankType.sailor){
				SessionManager.GetInstance().SetStepsPage( new SailorRankPage() );
			}
			if(type_ == RankType.devote){
				SessionManager.GetInstance().SetStepsPage( new DevoteRankPage() );
			}
			
			if (type_ == RankType.rankArena) {
				SessionManager.GetInstance().SetStepsPage( new RanksTabStepsPage(0) );
			}

			if (type_ == RankType.rankPirate) {
				SessionManager.GetInstance().SetStepsPage( new RanksTabStepsPage(1) );
			}

			if (type_ == RankType.rankFame) {
				SessionManager.GetInstance().SetStepsPage( new RanksTabStepsPage(3) );
			}

			if (type_ == RankType.rankGood) {
				SessionManager.GetInstance().SetStepsPage( new RanksTabStepsPage(4) );
			}

			if (type_ == RankType.endSea) {
				SessionManager.GetInstance().SetStepsPage( new EndlessSeaPage() );
			}
		} // IsWorking
		
		// The page switch above runs before this check, so tapping one's own entry still changes
		// the page and then only shows the warning.
		if (rankData_.id_ == PlayerInfo.GetInstance().GetUserId()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText( LanguageFriendSocialKey.friend_social_self_visit_warning.ToString() ) );
			return;
		}

		// When the friend list is already loaded, this player's friend data is fetched directly.
		// Otherwise the list is loaded first and LoadFriendsSuccess does the fetch.
		if ( ! FriendManager.GetInstance().IsLoadFriendData()) {
			FriendFetchHelper.LoadFriends(
				this,
				LoadFriendsSuccess);
		}else{
			FriendManager.GetInstance().FetchFriendData( rankData_.id_ );
		}
	}
	
	public void LoadFriendsSuccess(){
		FriendManager.GetInstance().FetchFriendData( rankData_.id_ );
	}
}
