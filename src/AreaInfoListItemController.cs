/// <summary>
/// Builds and fills one row of the arena battle log from an ArenaInfo entry. Create clones a row
/// prefab under a parent and calls Init, which stores the entry and runs RefreshContent to set the
/// localized attack or defend verb, enemy name, elapsed time, win or lose sprite, result text and
/// rank-change text, then refreshes the label sequences. The stored entry is reused by the button
/// handlers: OnPeep fetches the enemy's friend data, loading the friend list first when needed, and
/// OnReplay hands the entry to LogReplayHelper. End detaches and destroys the row.
/// </summary>
public class AreaInfoListItemController : UnityEngine.MonoBehaviour
{
	private const string TIME_FORMAT = ", ";
	private const string WIN_SPRITE_NAME = "gou";
	private const string LOSE_SPRITE_NAME = "cha";


	public UnityEngine.Transform resultSprite;

	public UnityEngine.Transform timeLabel;
	public UnityEngine.Transform verbLabel;
	public UnityEngine.Transform nameLabel;
	public UnityEngine.Transform resultLabel;
	public UnityEngine.Transform rankLabel;
	public UnityEngine.Transform replayBtnLabel;
	
	public UnityEngine.Transform labelTrans;
	public WidgetsSequence labelUpSort;
	public WidgetsSequence labelDownSort;
	
	public LanguageFriendSocialTextPair peepLabel_;
	public UnityEngine.GameObject peepObj_;

	public UIWidget anchorWidget_;

	private ArenaInfo arenaInfo_;

	public static AreaInfoListItemController Create(UnityEngine.GameObject preItemObj, ArenaInfo arenaInfo, UnityEngine.GameObject parent)
    {
		// The prefab must carry an AreaInfoListItemController, because GetComponent returns null
		// otherwise and the Init call below throws.
		UnityEngine.GameObject itemObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate (preItemObj);
		
		NGUIUtility.SetParent(itemObj, parent);
		itemObj.transform.localPosition = NGUIUtility.GetRefineVec(itemObj.transform.localPosition, Vector3Flag.z, -1);
		
		AreaInfoListItemController itemController
			= itemObj.GetComponent<AreaInfoListItemController> ();
		
		itemController.Init (arenaInfo);
		return itemController;
	}

	private void Init(ArenaInfo arenaInfo)
    {
		arenaInfo_ = arenaInfo;
		RefreshContent ();
		
		// These run after RefreshContent so the sequences work on the label texts that were just
		// set.
		labelUpSort.Refresh();
		labelDownSort.Refresh();
		
		peepLabel_.Refresh();
	}

	public void OnPeep()
    {
		// The step page is recorded only outside the guide, but friend data is fetched in either
		// case.
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new ArenaInfoPage());
		}
		
		// Both branches end in FetchFriendData for the enemy. When the friend list is not loaded
		// yet, the fetch waits for LoadFriendsSuccess.
		if (!FriendManager.GetInstance().IsLoadFriendData())
		{
			FriendFetchHelper.LoadFriends(this, LoadFriendsSuccess);
		}
		else
		{
			FriendManager.GetInstance().FetchFriendData(arenaInfo_.GetEnemyId());
		}
	}
	
	public void LoadFriendsSuccess()
	{
		FriendManager.GetInstance().FetchFriendData(arenaInfo_.GetEnemyId());
	}

	public void OnReplay(UnityEngine.GameObject btnObject)
    {
		LogReplayHelper helper = new LogReplayHelper(arenaInfo_, false);

		helper.OnReplay ();
	}

	void RefreshContent()
	{
		// replayBtnLabel, peepObj_, timeLabel and rankLabel are skipped when unassigned, while the
		// other fields are used without a check.
		if (replayBtnLabel != null)
		{
			SetLabelText("arena_info_btn_replay", replayBtnLabel);
		}
		 
		if (arenaInfo_.IsAttack())
		{
			SetLabelText("arena_info_attack", verbLabel);
		}
		else
		{
			SetLabelText("arena_info_defend", verbLabel);
		}
        if (peepObj_ != null)
        {
        	// Robot opponents get no peep button.
        	if (arenaInfo_.IsRobot())
			{
				peepObj_.SetActive(false);
			}
			else
			{
				peepObj_.SetActive(true);
			}
        }

		SetLabelText (arenaInfo_.GetEnemyName (), nameLabel);
		
		if (timeLabel != null)
		{
			// TIME_FORMAT is appended as a trailing separator after the relative time text.
			string timeInfoTxt = TimeUtility.GetTimeInfoText(arenaInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime()) + TIME_FORMAT;
			NGUIUtility.SetLabelText(timeInfoTxt, timeLabel);
		}
		NGUIUtility.SetSprite(arenaInfo_.IsWinForMe () ? WIN_SPRITE_NAME : LOSE_SPRITE_NAME, resultSprite);
		
		// result
		string resultTxt = arenaInfo_.IsWinForMe () ? "basic_success" : "basic_fail";
		resultTxt = LanguageManager.GetInstance().GetText(resultTxt);
		
		string rankTxt = LanguageManager.GetInstance().GetText("arena_info_rank_nochange");
		// The rank-change widget stays hidden and the no-change text stays in place unless one of
		// the two cases below applies.
		anchorWidget_.alpha = 0f;
		
		// Lower rank numbers are better. An attack win counts only if the rank improved: last 50
		// and final 30 shows arena_info_rank with the widget upright, with a positive y scale.
		if(arenaInfo_.IsAttack() && arenaInfo_.IsWinForMe())
		{
			if(arenaInfo_.GetFinalRank() < arenaInfo_.GetLastRank())
			{
				rankTxt = LanguageManager.GetInstance().GetText("arena_info_rank");
				rankTxt = string.Format(rankTxt, arenaInfo_.GetFinalRankStr());
				anchorWidget_.alpha = 1f;
				anchorWidget_.transform.localScale = NGUIUtility.GetRefineVec(anchorWidget_.transform.localScale, Vector3Flag.y,
					UnityEngine.Mathf.Abs(anchorWidget_.transform.localScale.y));
			}
		}
		else if(!arenaInfo_.IsAttack() && !arenaInfo_.IsWinForMe() && arenaInfo_.GetFinalRank() > arenaInfo_.GetLastRank())
		{
			rankTxt = LanguageManager.GetInstance().GetText("arena_info_rank_down");
			rankTxt = string.Format(rankTxt, arenaInfo_.GetFinalRankStr());
			anchorWidget_.alpha = 1f;
			anchorWidget_.transform.localScale = NGUIUtility.GetRefineVec(anchorWidget_.transform.localScale, Vector3Flag.y,
					-UnityEngine.Mathf.Abs(anchorWidget_.transform.localScale.y));
		}
		
		NGUIUtility.SetLabelText (resultTxt, resultLabel);
		
		if (rankLabel != null)
		{
			if (rankTxt != string.Empty)
			{
				NGUIUtility.SetLabelText(rankTxt, rankLabel);
			}
			else
			{
				NGUIUtility.SetLabelText(rankTxt, rankLabel);
			}
		}
	}

	void SetLabelText(string key, UnityEngine.Transform label)
	{
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText (key), label);
	}

	public void End()
    {
		// Detaching first removes the row from its parent at once, because Object.Destroy only
		// takes effect at the end of the frame.
		transform.parent = null;
		UnityEngine.Object.Destroy (gameObject);
	}
}
