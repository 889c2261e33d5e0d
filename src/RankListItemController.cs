/*
 * Builds one row of a ranking list from an ArenaRankData entry and a RankType, and handles the
 * row's "peep" action. Create clones a template row, parents it, then calls Init, which stores the
 * data and type before RefreshInfo reads them to fill the labels, icon and peep button. OnPeep
 * uses the same stored fields: it first switches the session's steps page by type, then either
 * warns that the row is the player's own or fetches that player's friend data. The fetch may wait
 * for LoadFriendsSuccess when friend data has not been loaded yet.
 */
using UnityEngine;

public class RankListItemController : MonoBehaviour
{
	public UILabel nameTxt_;
	public UILabel rankTxt_;
	public UILabel levelTxt_;
	public UILabel coinTxt_;
	public Transform iconTrans_;
	public UILabel introLevelLabel_;
	public UILabel introCoinLavel_;
	public LanguageFriendSocialTextPair peepLabel_;
	public WidgetsSequence rankSequence_;
	public GameObject peepObj_;

	private ArenaRankData rankData_;
	private RankType type_;

	public static RankListItemController Create(GameObject preItem, ArenaRankData rankData, 
	                                            GameObject parent ,RankType type)
	{
		// The clone is activated and re-parented before Init, so the row already sits under its
		// list parent when its widgets are filled.
		GameObject obj = (GameObject)Instantiate(preItem);
		obj.SetActive (true);
		NGUIUtility.SetParent (obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec (obj.transform.localPosition, Vector3Flag.z, -1);
		RankListItemController controller = obj.GetComponent<RankListItemController>();
		controller.Init (rankData, type);
		return controller;
	}
	
	public void Init(ArenaRankData rankData, RankType type)
	{
		// Both fields must be set before RefreshInfo, because RefreshInfo and RefreshCountIntro
		// read them.
		type_ = type;
		rankData_ = rankData;
		RefreshInfo ();
		peepLabel_.Refresh();
	}

	public void OnPeep()
	{
		// The page switch is skipped while the guide is running. RankType.fame and RankType.like
		// have no branch, so for them the page stays unchanged. The ranking tabs map to tab
		// indices 0, 1, 2 and 4.
		if (!GuideManager.GetInstance().IsWorking ()) {
			if (type_ == RankType.arena) {
				SessionManager.GetInstance ().SetStepsPage (new ArenaRankPage ());
			} else if (type_ == RankType.rob) {
				SessionManager.GetInstance ().SetStepsPage (new RobRankPage ());
			} else if (type_ == RankType.sailor) {
				SessionManager.GetInstance ().SetStepsPage (new SailorRankPage ());
			} else if (type_ == RankType.devote) {
				SessionManager.GetInstance ().SetStepsPage (new DevoteRankPage ());
			} else if (type_ == RankType.rankArena) {
				SessionManager.GetInstance ().SetStepsPage (new RanksTabStepsPage (0));
			} else if (type_ == RankType.rankPirate) {
				SessionManager.GetInstance ().SetStepsPage (new RanksTabStepsPage (1));
			} else if (type_ == RankType.rankFame) {
				SessionManager.GetInstance ().SetStepsPage (new RanksTabStepsPage (2));
			} else if (type_ == RankType.rankGood) {
				SessionManager.GetInstance ().SetStepsPage (new RanksTabStepsPage (4));
			} else if (type_ == RankType.endSea) {
				SessionManager.GetInstance().SetStepsPage (new EndlessSeaPage ());
			}
		}


		// This check runs after the page switch, so clicking one's own row still changes the page
		// and only then shows the warning.
		if (rankData_.id_ == PlayerInfo.GetInstance ().GetUserId ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageFriendSocialKey.friend_social_self_visit_warning.ToString ()));
			return;
		}
		// If friend data is not loaded yet, FriendFetchHelper loads it and calls back
		// LoadFriendsSuccess, which does the same fetch as the else branch.
		if (!FriendManager.GetInstance ().IsLoadFriendData ()) {
			FriendFetchHelper.LoadFriends (this, LoadFriendsSuccess);
		} else {
			FriendManager.GetInstance().FetchFriendData(rankData_.id_);
		}
	}

	public void LoadFriendsSuccess()
	{
		FriendManager.GetInstance ().FetchFriendData (rankData_.id_);
	}

	private void RefreshCountIntro()
	{
		string intro = string.Empty;
		// Several types share one text key: devote and rankGood use the like key, and rankArena
		// uses the arena key. Types with no case keep the initial value.
		switch (type_) {
		case RankType.arena:
			intro = "arena_rank_reward_diamond_intro";
			break;
		case RankType.sailor:
			intro = "dialog_sailor_rank_value_name";
			break;
		case RankType.rob:
			intro = "rank_list_rob_point_name";
			break;
		case RankType.fame:
			intro = "rank_list_fame_point_name";
			break;
		case RankType.like:
			intro = "rank_list_like_point_name";
			break;
		case RankType.devote:
			intro = "rank_list_like_point_name";
			break;
		case RankType.rankArena:
			intro = "arena_rank_reward_diamond_intro";
			break;
		case RankType.rankPirate:
			intro = "rank_list_rob_point_name";
			break;
		case RankType.rankFame:
			intro = "rank_list_fame_point_name";
			break;
		case RankType.rankGood:
			intro = "rank_list_like_point_name";
			break;
		case RankType.endSea:
			intro = "rank_endless_sea_max_name";
			break;
		}
		introCoinLavel_.text = LanguageManager.GetInstance ().GetText (intro) + ": ";
	}

	private void RefreshInfo()
	{
		RefreshCountIntro ();
		introLevelLabel_.text = LanguageManager.GetInstance ().GetText ("dialog_label_level");
		NameIconHelper nameIconHelper = new NameIconHelper ();
		nameIconHelper.SetName (rankData_.name_, rankData_.nobility_, nameTxt_.transform, false);
		NGUIUtility.SetPlayerIcon (iconTrans_, rankData_.icon_, false);
		// rankTxt_ and peepObj_ may be left unassigned on a row template, so they are
		// null-checked. The other labels are required.
		if(rankTxt_ != null){
			rankTxt_.text = rankData_.rank_.ToString ();
		}

		levelTxt_.text = rankData_.level_.ToString ();
		coinTxt_.text = rankData_.value_.ToString ();
		if (peepObj_ != null) {
			// Any nonzero isRobot_ hides the peep button, so robot entries cannot be visited.
			if (rankData_.isRobot_ != 0) {
				peepObj_.SetActive (false);
			} else {
				peepObj_.SetActive (true);
			}
		}

		// These two widgets are forced active on every refresh, whatever state the template had.
		introCoinLavel_.gameObject.SetActive (true);
		coinTxt_.gameObject.SetActive (true);
		rankSequence_.Refresh ();
	}
}
