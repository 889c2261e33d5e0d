/*
 * Shows one elite story chapter: title, cost, coin and exp rewards, reward slots, enemy line-up
 * and three fleet slots. It lets the player page to unlocked neighbouring chapters, whose ids
 * differ by 100, pick companions and start the battle. Init fills the static texts, looks the
 * chapter up in EliteStoryManager, redraws through RefreshEliteStoryInfo and requests candidate
 * members. The candidate list memberInfos_ and the three-slot selection selectMemberInfos_ are
 * shared with EliteStoryMemberController, which edits the selection through Exist, AssignNullPlace
 * and UncheckMember. OnFight checks the remaining count and physical power, then sends the battle
 * request whose reply loads a BattleScene.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class EliteStoryController : UIRootComponent 
{

	#region class
	/// <summary>
	/// Inspector-assigned widgets of the right-hand info column; the Label fields get localized
	/// captions in Init and the Txt fields get per-chapter values in RefreshEliteStoryInfo.
	/// </summary>
	[System.Serializable]
	public class RightSide
	{
		public UILabel eliteStoryIdLabel;
		public UILabel ppLabel;
		public UILabel ppTxt;
		
		public UILabel coinLabel;
		public UILabel coinTxt;
		public UILabel expLabel;
		public UILabel expTxt;
		
		public UILabel storyRewardTxt;
		/// <summary>
		/// Reward slot objects, each carrying a StoryRewardController that is initialised with one
		/// reward item.
		/// </summary>
		public GameObject[] slotObjs;
	}
	#endregion
	
	#region const
	private const string ELITE_STORY_PATH = "GUI/Transcript/ElitePanel";
	/// <summary>
	/// Appends a colon to a localized caption, for example a caption "Cost" becomes "Cost:".
	/// </summary>
	private const string LABEL_FORMAT = "{0}:";
	/// <summary>
	/// Key of the candidate array in the member reply handled by OnRequireMembersSuccess.
	/// </summary>
	private const string MEMBERS_KEY = "members";
    /// <summary>
    /// Field name under which BuildMembersJson's user id array is sent with the battle request.
    /// </summary>
    private const string SELECTED_MEMBERS_KEY = "gpIds";
	
	/// <summary>
	/// Exp value followed by a multiplier wrapped in an NGUI colour tag; used only when the exp
	/// discount is not 100.
	/// </summary>
	private const string LABEL_ADD_EXP_FORMAT = "{0}[8ec562] x{1}[-]";
	#endregion
	
	#region static
	/// <summary>
	/// Instantiates the panel prefab from Resources and runs Init on its component, so the returned
	/// controller already shows the chapter and has its member request under way.
	/// </summary>
	public static EliteStoryController Create(int chapterId)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(ELITE_STORY_PATH));
		EliteStoryController controller = go.GetComponent<EliteStoryController>();
		controller.Init(chapterId);
		
		return controller;
	}
	#endregion

	#region member variable
	public GameObject prePlayerObject;
	public GameObject preEnemiesObj;
	public GameObject preAddPlayerObject;
	
	public UILabel titleLabel_;
	public UILabel closeButtonLabel_;
	public UILabel startButtonLabel_;
	
	public RightSide right_;
	
	public UILabel remainFightTimeLabel;

	//对方
	public UILabel enemyFleetLabel_;
	public UILabel myFleetLabel_;
	public UIGrid enemyGrid_;
	public UISprite enemyBg;
	public GameObject[] playerSlots_;
	
	public GameObject preAnchorLight_;
	public GameObject nextAnchorLight_;
	
	/// <summary>
	/// Chapter currently shown; replaced when paging, and every refresh, request and fight reads
	/// it.
	/// </summary>
	private EliteStory eliteStory_;
	
	/// <summary>
	/// Enemy items built for the current chapter, kept so they can be destroyed before the next
	/// chapter's enemies are built.
	/// </summary>
	private List<ElitePlayerItem> eliteEnemies_ = new List<ElitePlayerItem>();
	/// <summary>
	/// Candidate companions from the server, filled by OnRequireMembersSuccess; empty until that
	/// reply arrives.
	/// </summary>
	private List<PlayerAbilityInfo> memberInfos_ = new List<PlayerAbilityInfo>();
	
	/// <summary>
	/// Three fleet slots; slot 0 holds the player's own info after each refresh, and null marks a
	/// free slot.
	/// </summary>
	private PlayerAbilityInfo[] selectMemberInfos_ = new PlayerAbilityInfo[3];
	/// <summary>
	/// Item shown in each fleet slot, parallel to selectMemberInfos_, destroyed and rebuilt by
	/// RefreshSelectPlayers.
	/// </summary>
	private ListItemController[] playerItems_ = new ListItemController[3];
	#endregion
	
	#region public method
	public void Init(int chapterId)
	{
		closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
		startButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn");
		
		enemyFleetLabel_.text = LanguageManager.GetInstance().GetText("enemy_ship_group");
		myFleetLabel_.text = LanguageManager.GetInstance().GetText("elite_story_our_ship_name");
		
		right_.ppLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_spend_pp"));
		right_.coinLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_coin"));
		right_.expLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_exp"));
		
		right_.storyRewardTxt.text = LanguageManager.GetInstance().GetText("elite_story_reward_intro");
											
		// The story must be looked up before RefreshEliteStoryInfo and RequireMembers, which both
		// read eliteStory_.
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(chapterId);
		RefreshEliteStoryInfo();
		
		// The member request is sent once here for the opening chapter; paging calls only
		// RefreshEliteStoryInfo.
		RequireMembers();
		
		PlayAnchorAction();
	}
	
	void RefreshEliteStoryInfo()
	{
		string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(eliteStory_.GetChapterId()));
		string formatTxt = LanguageManager.GetInstance().GetText("dialog_two_parms_with_point");
		
		// Chapter ids carry the chapter number above the hundreds, so 305 gives 3 and 1203 gives
		// 12; numbers below 10 use the format key ending in _zero.
		int chapterIdNum = eliteStory_.GetChapterId() / 100;
		if(chapterIdNum < 10)
		{
			formatTxt = LanguageManager.GetInstance().GetText("dialog_two_parms_with_point_zero");
		}
		
		titleLabel_.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.elite_story_title.ToString());
		right_.eliteStoryIdLabel.text = string.Format(formatTxt, chapterIdNum, chapterName);
		
		right_.ppTxt.text = eliteStory_.GetCostPhysicalPower().ToString();
		right_.coinTxt.text = eliteStory_.GetRewardCoin().ToString();
		
		// A discount other than 100 is shown as a multiplier of discount/10 after the exp value,
		// for example 150 shows x15.
		int discount = SessionManager.GetInstance().GetDiscount((int)DiscountType.StoryExp);
		if(discount != 100)
		{
			right_.expTxt.text = string.Format(LABEL_ADD_EXP_FORMAT, eliteStory_.GetRewardExp().ToString(), discount/10f);
		}
		else
		{
			right_.expTxt.text = eliteStory_.GetRewardExp().ToString();
		}
		
		int checkCount = 0;
		// Reward slots are switched on in order, one per reward item. The slotObjs array must be
		// at least as long as the item list. Slots left over from a previously shown chapter are
		// switched off first.
		foreach(GameObject slotObj in right_.slotObjs)
		{
			slotObj.active = false;
		}
		// checkCount counts the slots filled so far and doubles as the index of the next slot.
		foreach(var item in eliteStory_.GetRewardInfo().GetItems())
		{
			Debug.Log("curIndex----:"+checkCount);
			if(checkCount == eliteStory_.GetRewardInfo().GetItems().Count)
			{
				break;
			}
			else
			{
				right_.slotObjs[checkCount].gameObject.active = true;
				right_.slotObjs[checkCount].GetComponent<StoryRewardController>().Init(item);
				checkCount++;
			}
		}
		
		List<StoryEnemy> enemies = eliteStory_.GetEnemies();
		// DestroyImmediate removes the previous chapter's enemy items at once, before the grid is
		// refilled and repositioned in this same call.
		foreach(var item in eliteEnemies_)
		{
			Object.DestroyImmediate(item.gameObject);
		}
		
		eliteEnemies_.Clear();
		int enemyIndex = 0;
		foreach(StoryEnemy item in enemies)
		{
			ElitePlayerItem enemyItem = ElitePlayerItem.Create(preEnemiesObj, this, enemyGrid_.transform, enemyIndex, item);
			eliteEnemies_.Add(enemyItem);
			enemyIndex++;
		}
		
		enemyGrid_.Reposition();
		// The background grows 180 per enemy less 10, so 3 enemies give a width of 530.
		enemyBg.width = -10 + enemies.Count * 180;
		
		PlayerAbilityInfo myselfInfo = new PlayerAbilityInfo();
		myselfInfo.InitMySelf();

		// A fresh array means paging to another chapter drops any chosen companions; only the
		// player stays, in slot 0.
		selectMemberInfos_ = new PlayerAbilityInfo[3];		
		selectMemberInfos_[0] = myselfInfo;
		
		RefreshSelectPlayers();
		
		RefreshFightTime();
		
		HandlePageAnchor(eliteStory_.GetChapterId());
	}
	
	/// <summary>
	/// Lights the previous and next arrows when the chapter 100 below or above is unlocked, the
	/// same test OnPrePage and OnNextPage use.
	/// </summary>
	private void HandlePageAnchor(int chapterId)
	{
		int preId = chapterId - 100;
		int nextId = chapterId + 100;
		
		preAnchorLight_.SetActive(EliteStoryManager.GetInstance().IsEliteStoryUnlock(preId));
		nextAnchorLight_.SetActive(EliteStoryManager.GetInstance().IsEliteStoryUnlock(nextId));
	}
	
	/// <summary>
	/// Shows the chapter 100 above if it is unlocked; otherwise the tap does nothing.
	/// </summary>
	public void OnNextPage(GameObject btnObject)
	{
		int nextChapterId = eliteStory_.GetChapterId() + 100;
		if(!EliteStoryManager.GetInstance().IsEliteStoryUnlock(nextChapterId))
		{
			return;
		}
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(nextChapterId);
		RefreshEliteStoryInfo();
	}
	
	/// <summary>
	/// Same as OnNextPage, for the chapter 100 below.
	/// </summary>
	public void OnPrePage(GameObject btnObject)
	{
		int preChapterId = eliteStory_.GetChapterId() - 100;
		if(!EliteStoryManager.GetInstance().IsEliteStoryUnlock(preChapterId))
		{
			return;
		}
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(preChapterId);
		RefreshEliteStoryInfo();
	}
	
	private void RefreshFightTime()
	{
		// The localized text takes the story's remaining fight count as its single format
		// argument.
		string remainText = LanguageManager.GetInstance().GetText("elite_story_remain_fight_time");
		
		remainText = string.Format(remainText, eliteStory_.GetAvailableCount().ToString());
		remainFightTimeLabel.text = remainText;
	}
	
	/// <summary>
	/// Asks the server for candidate companions of the current chapter; OnRequireMembersSuccess
	/// receives the reply.
	/// </summary>
	private void RequireMembers()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ELITESTORY_MEMBER, OnRequireMembersSuccess);
		cmd.AddField("chapterId", eliteStory_.GetChapterId());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void OnRequireMembersSuccess(JsonValue json)
	{
		// Cleared first so a repeated reply replaces the candidates instead of appending to them.
		memberInfos_.Clear();
		
		PlayerManager.GetInstance().CalSkillLevel();
		
		JsonValue obj = json.Get(MEMBERS_KEY);
		
		for(int i = 0 ;i < obj.GetLength(); i++)
		{
			JsonValue itemJSON = obj.Get(i);
			
			PlayerAbilityInfo info = new PlayerAbilityInfo();
			info.Init(itemJSON);
			memberInfos_.Add(info);
		}
	}
	
	private void OnRequireMembersFail(JsonValue json)
	{
		
	}
	
	/// <summary>
	/// When a map controller exists, reopens the map story panel at this chapter's preceding elite
	/// node before this panel closes.
	/// </summary>
	public void OnClose()
	{
		MapController map = GUIHelpManager.GetInstance().GetMapController();
		if(map != null)
		{
			MapStoryController.Create(eliteStory_.GetChapterId(), map.GetPreEliteNode(eliteStory_.GetChapterId()));
		}
		
		EndWithMask();
	}
	
	public void SelectEnemy(ListItemController itemContoller)
	{

	}
	
	/// <summary>
	/// Callback of free slots and companion slots; opens the member picker only once at least one
	/// candidate has arrived, otherwise shows a tip.
	/// </summary>
	public void OnAddMemeber(ListItemController itemContoller)
	{
		if(memberInfos_ == null || memberInfos_.Count <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_members_candidates"));
			return;
		}		
		EliteStoryMemberController.Create(this);
	}
	
	/// <summary>
	/// Redraws the fleet slots when the panel resumes, picking up changes the member picker made to
	/// selectMemberInfos_.
	/// </summary>
	public override void OnResume ()
	{
		base.OnResume ();
		RefreshSelectPlayers();
	}
	
	/// <summary>
	/// Rebuilds every slot: an add button for a free slot, a player item without callback for the
	/// player's own slot, and a player item that reopens the picker for a companion.
	/// </summary>
	public void RefreshSelectPlayers()
	{
		for(int i = 0 ;i < selectMemberInfos_.Length; i++)
		{
			if(playerItems_[i] != null)
			{
				Object.DestroyImmediate(playerItems_[i].gameObject);
			}
			
			if (selectMemberInfos_[i] == null)
			{
				EliteAddItem eai = EliteAddItem.Create(preAddPlayerObject, playerSlots_[i].transform);
				eai.SetCallback(OnAddMemeber);
				playerItems_[i] = eai;
			}
			else if(selectMemberInfos_[i].GetUserId() == PlayerInfo.GetInstance().GetUserId())
			{
				// The template is switched on only while the item is built from it and switched
				// off again afterwards.
				prePlayerObject.SetActive(true);
				ElitePlayerItem epi = ElitePlayerItem.Create(prePlayerObject, this, playerSlots_[i].transform, i, selectMemberInfos_[i]);
				prePlayerObject.SetActive(false);
				playerItems_[i] = epi;
			}
			else
			{
				prePlayerObject.SetActive(true);
				ElitePlayerItem epi = ElitePlayerItem.Create(prePlayerObject, this, playerSlots_[i].transform, i, selectMemberInfos_[i]);
				prePlayerObject.SetActive(false);
				epi.SetCallback(OnAddMemeber);
				playerItems_[i] = epi;
			}
		}
	}
	
	public List<PlayerAbilityInfo> GetMemberInfos()
	{
		return memberInfos_;
	}
	
	/// <summary>
	/// The index must lie within memberInfos_, as List indexing throws otherwise.
	/// </summary>
	public PlayerAbilityInfo GetMemberInfosByIndex(int index)
	{
		return memberInfos_[index];
	}
	
	public PlayerAbilityInfo[] GetSelectMemberInfos()
	{
		return selectMemberInfos_;
	}
	
	/// <summary>
	/// Checks run in order: remaining fight count, then physical power (offering the purchase
	/// dialog), then party size.
	/// </summary>
	public void OnFight(GameObject fightObject)
	{
		if(!eliteStory_.CouldFight())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_count"));
			return;
		}

		if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(eliteStory_.GetCostPhysicalPower()))
        {
            GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
            return;
        }

		// A count of 1 means only the player is in the fleet, so the request waits for the
		// confirmation dialog, which calls OnRequestFight.
		if(GetSelectMembersLength() == 1)
		{
			UIConfirmController cfc = UIConfirmController.CreateWithText(OnRequestFight, null, LanguageManager.GetInstance().GetText("elite_story_members_lack_confirm"));
		}
		else 
		{
			// To avoid BattleScene nexted
			if (HTSceneManager.GetInstance().IsLoadingScene()) return;
			
			OnRequestFight(this.gameObject);
		}
	}
	
	/// <summary>
	/// Sends the selected user ids and the wrapped battle info for this chapter; OnFightSuccess
	/// handles the reply.
	/// </summary>
	public void OnRequestFight(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnFightSuccess);
		cmd.AddField(SELECTED_MEMBERS_KEY, BuildMembersJson());
		cmd.AddField("battleInfo", BattleSceneResultController.WrapBattleInfo(BattleFightId.eliteStory, "enemyId", eliteStory_.GetChapterId(), 0));
		SocketManager.GetInstance().Send(cmd);
	}
	
	public void OnFightSuccess(JsonValue json)
	{
		// Marks this story's index as selected in the manager, which highlights the matching elite
		// button.
		EliteStoryManager.GetInstance().SetSelectIndex(eliteStory_.GetIndex());
		
		List<PlayerAbilityInfo> wingmanInfos = new List<PlayerAbilityInfo> ();
		AbilityInfo wingmanInfo = null;
		// Wingman candidates are selected companions that are neither the player nor a friend; one
		// is picked with Random.Range, whose int upper bound is exclusive.
		foreach (PlayerAbilityInfo info in this.selectMemberInfos_)
		{
			if (info == null) continue;
			if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId()) continue;
			if (info.IsFriend()) continue;
			wingmanInfos.Add (info);
		}
		if (wingmanInfos.Count > 0){
			wingmanInfo = wingmanInfos[Random.Range(0, wingmanInfos.Count)];
		} 

		// The battle root is wrapped with the chapter id and its battleInfo gets the story's scene
		// before the BattleScene is built and loaded.
		JsonValue root = BattleEliteChapterController.Wrap (json.Get ("root"), eliteStory_.GetChapterId ());
		string sceneName = BattleSceneFactory.GetSceneName(eliteStory_.GetScene());
		root.Get ("battleInfo").Add ("scene", eliteStory_.GetScene());
		BattleScene scene = new BattleScene(root, sceneName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
	
	/// <summary>
	/// Compares by reference, so only the same PlayerAbilityInfo instance counts as selected.
	/// </summary>
	public bool Exist(PlayerAbilityInfo memberInfo)
	{
		foreach(PlayerAbilityInfo item in selectMemberInfos_)
		{
			if(item == memberInfo)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Fills the first free slot; with slot 0 holding the player, new companions land in slot 1
	/// then 2, and false means all three are taken.
	/// </summary>
	public bool AssignNullPlace(PlayerAbilityInfo memberInfo)
	{
		for(int i = 0; i < selectMemberInfos_.Length; i++)
		{
			if(selectMemberInfos_[i] == null)
			{
				selectMemberInfos_[i] = memberInfo;
				
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears every slot holding this instance, leaving free slots that AssignNullPlace can reuse.
	/// </summary>
	public void UncheckMember(PlayerAbilityInfo memberInfo)
	{
		for(int i = 0; i < selectMemberInfos_.Length; i++)
		{
			if(memberInfo == selectMemberInfos_[i])
			{
				selectMemberInfos_[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Swaps the positions of two selected members found by reference; an argument not found keeps
	/// index 0.
	/// </summary>
	public void ExchangeMember(PlayerAbilityInfo memberInfo1, PlayerAbilityInfo memberInfo2)
	{
		int index1 = 0;
		int index2 = 0;
		
		for(int i = 0; i< selectMemberInfos_.Length; i++)
		{
			if(memberInfo1 == selectMemberInfos_[i])
			{
				index1 = i;
			}
			else if(memberInfo2 == selectMemberInfos_[i])
			{
				index2 = i;
			}
		}
		
		selectMemberInfos_[index2] = memberInfo1;
		selectMemberInfos_[index1] = memberInfo2;
	}
	#endregion
	
	#region private method
	/// <summary>
	/// Builds a JSON array of user ids from the filled slots in slot order, including the player's
	/// own id.
	/// </summary>
	private JsonValue BuildMembersJson()
    {
        JsonValue array = JsonValue.Array();

        for (int i = 0; i < selectMemberInfos_.Length; i++)
        {
            if(selectMemberInfos_[i] == null) continue;
            array.Add(selectMemberInfos_[i].GetUserId());
        }
        return array;
    }
	
	/// <summary>
	/// Counts filled slots including the player, so after a refresh the result is 1 to 3 and is 1
	/// when no companion is chosen.
	/// </summary>
	public int GetSelectMembersLength()
	{
		int count = 0;
		for(int i = 0; i < selectMemberInfos_.Length; i++)
		{
			if(selectMemberInfos_[i] == null)
			{
				continue;
			}
			count++;
		}
		return count;
	}
	
	#endregion
}
