/*
 * Drives one recommended-player row. Init reads a member JSON object into ability info, ranks and
 * localized labels, and decides whether the add-friend button shows. The button sends an
 * add-friend request and hides itself on success, or when a request was already sent. The visit
 * action records a return page and asks the owning panel to cache its data with every row's button
 * state. It then fetches the player's data, loading the friend list first when that has not been
 * loaded.
 */
using UnityEngine;
using MiniJson;

public class FriendRecommendItem  : MonoBehaviour {
	protected const string LABEL_FORMAT = "{0}: ";
	public FriendRecommendPanel paretContr;
	public Transform nameTrans;
	public AbilityView abilityView;
	public Transform addFriendBtnTrans;
	
	public UILabel introLevelLabel;
	public UILabel arenaRankLabel;
	public UILabel arenaRankTxt;
	public UILabel pillageRankLabel;
	public UILabel pillageRankTxt;
	public UIButton addFriendBtn;
	
	public LanguageFriendSocialTextPair peepLabel;
	
	private AbilityInfo abilityInfo_;
	private string fGpId_;
	private int arenaRank_;
	private int pillageRank_;
	/// <summary>
	/// Whether the add button is visible. The panel reads it through GetAddBtnState when caching
	/// its data, so a hidden button stays hidden when the panel is rebuilt from that cache.
	/// </summary>
	private bool bAddBtn_ = true;

	
	public string GetUserId()
	{
		return fGpId_;
	}
	public bool GetAddBtnState()
	{
		return bAddBtn_;
	}
	
	public static FriendRecommendItem Create(GameObject preItemObj,GameObject parent)
	{
		GameObject obj = Instantiate(preItemObj) as GameObject;
		obj.SetActive(true);
		NGUIUtility.SetParent(obj,parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition,Vector3Flag.z , -1f);
		
		FriendRecommendItem contrl = obj.GetComponent<FriendRecommendItem>();
		
		return contrl;	
	}

	public void Init(MiniJson.JsonValue json, MiniJson.JsonValue addBtnStateJson = null)
	{
		fGpId_ = json.Get("gpId").GetString();
		arenaRank_ = json.Get("arenaRank").GetInt();
		pillageRank_ = json.Get("pillageRank").GetInt();
		
		int nobilityLevel = json.Get("nobilityLevel").GetInt();
		
		
		abilityInfo_ = new AbilityInfo();
		abilityInfo_.Init(json);
		abilityView.RefreshContent(abilityInfo_);

		GUIHelpManager.GetInstance().SetName(abilityInfo_.GetName(),nobilityLevel,nameTrans);
		
		peepLabel.Refresh();
		introLevelLabel.text = LanguageManager.GetInstance ().GetText ("dialog_label_level");
		arenaRankLabel.text = string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("arena_rank_name"));
		pillageRankLabel.text = string.Format (LABEL_FORMAT, LanguageManager.GetInstance ().GetText ("rob_rank_name"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_add_friend"),addFriendBtnTrans);

		string noRank = LanguageManager.GetInstance ().GetText ("budo_mygame_no_reward");
		// A rank of zero or less shows the localized no-rank text. For example, rank 0 shows that
		// text and rank 7 shows "7".
		arenaRankTxt.text = arenaRank_ > 0 ? ("" + arenaRank_) : noRank;
		pillageRankTxt.text = pillageRank_ > 0 ? ("" + pillageRank_) : noRank;

		// A missing or JSON-null state makes the button show; only an explicit false hides it.
		if ((addBtnStateJson != null) && (!addBtnStateJson.IsNull()) )
		{
			bAddBtn_ = addBtnStateJson.GetBoolean();
		} else {
			bAddBtn_ = true;
		}
		SetAddBtnActive();
	}
	private void SetAddBtnActive() {
		if (bAddBtn_) {
			addFriendBtn.gameObject.SetActive(true);
		} else {
			addFriendBtn.gameObject.SetActive(false);
		}
	}
	public void OnAddBtn()
	{
		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_ADD_FRIEND,AddFriendSuccess,AddFriendFail);

		command.AddField("fGpId", fGpId_);
		
		SocketManager.GetInstance().Send(command);
	}
	
	private void AddFriendSuccess(MiniJson.JsonValue jsonData)
	{
		WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"),
		                                       abilityInfo_.GetName()));
		bAddBtn_ = false;
		SetAddBtnActive();
	}
	
	private void AddFriendFail(MiniJson.JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);
		
		// An already-sent request is handled as a success, so the notify tip appears and the
		// button hides just as after a new request.
		if(statusCode == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
		{
			AddFriendSuccess(jsonData);
		}
		else if (statusCode == NetStatusCode.HAS_BEEN_FRIEND)
		{
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"),
			                                       abilityInfo_.GetName()));

		}
		else if(statusCode == NetStatusCode.PLAYER_ISNT_EXIST)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"),
			                                       abilityInfo_.GetName()));
		}
		else if(statusCode == NetStatusCode.FRIEND_COUNT_LIMIT)
		{
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
		}	
		
	}

	public void OnPeep()
	{
		// Outside the guide, the return page is set and the panel's data is cached before
		// visiting. This happens even when the visit is then refused because the ID is the
		// player's own.
		if(!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new FriendRecommendPage());
			paretContr.SaveDataJsonCache();
		}

        //屏蔽自己
        if (fGpId_ == PlayerInfo.GetInstance().GetUserId())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_self_visit_warning.ToString()));

            return;
        }

		// When friends are not loaded yet, the fetch is deferred to LoadFriendsSuccess, which
		// FriendFetchHelper calls after loading.
		if(!FriendManager.GetInstance().IsLoadFriendData())
		{
			FriendFetchHelper.LoadFriends(this,LoadFriendsSuccess);
		}
		else
		{
			FriendManager.GetInstance().FetchFriendData(fGpId_);//拜访好友
		}
	}

	public void LoadFriendsSuccess()
	{
		FriendManager.GetInstance().FetchFriendData(fGpId_);//拜访好友
	}

	public AbilityInfo GetAbilityInfo()
	{
		return abilityInfo_;
	}
}
