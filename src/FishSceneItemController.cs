/*
 * Drives one fishing-scene entry in the fishing panel. It fills the left, center and right widget
 * groups from a FishSceneConfig, then redraws them whenever rank data arrives, and decides what a
 * press of the start button does. Create instantiates the prefab and calls Init, which stores the
 * config and callback. RefreshRank must run before any button handler, because Handle,
 * HaveFreeTime, HaveTicket and GetAvailText all read rankData_. The cached fishInfo_ decides
 * whether a press hands control back to the panel through callback_ or submits a finished run with
 * FishCommitHelper, whose reply lands in FinishCommit; lastWeekRank_ feeds the right column and
 * the reward replies.
 */
using UnityEngine;
using MiniJson;

public class FishSceneItemController : MonoBehaviour {
	/// <summary>
	/// Serializable so its widget references can be wired in the inspector; InitNull only blanks
	/// the availability line, which RefreshRank fills later.
	/// </summary>
	[System.Serializable]
	public class LeftSide{
		public UILabel sceneNameTxt;
		
		public UILabel rewardIntroLabel;
		public RewardNumIntro rewardNumIntro;
		
		public UILabel availableLabel;
		
		public GameObject DropCheckObj;

        public void InitNull()
        {
            availableLabel.text = string.Empty;
        }
	}
	
	/// <summary>
	/// Center column: the best-score holder, the player's own score, and the start label with its
	/// ticket icon. InitNull shows nullIcon in place of the best player's icon and clears all score
	/// text; it runs at setup and again when the rank data has no icon.
	/// </summary>
	[System.Serializable]
	public class CenterSide{
		public UILabel bestScoreLabel;
		public UILabel myScoreLabel;
		public UILabel myScoreValue;
		public UILabel startFishLabel;
		
		public UISprite iconTicket;
		
		public UISprite bestIcon;
		public UILabel bestNameTxt;
		public UILabel bestScoreTxt;
		public GameObject nullIcon;

        public void InitNull()
        {
            nullIcon.SetActive(true);
            bestIcon.gameObject.SetActive(false);
            bestNameTxt.text = string.Empty;
            bestScoreTxt.text = string.Empty;
            myScoreLabel.text = string.Empty;
            myScoreValue.text = string.Empty;
        }
	}
	
	/// <summary>
	/// Right column for last week's champion; bestScoreObj stays as the prefab has it until
	/// OnShowBestScore activates it once lastWeekRank_ is known.
	/// </summary>
	[System.Serializable]
	public class RightSide{
		public UILabel rewardLabel;
		public RewardNumIntro rewardNumIntro;
		
		public GameObject bestScoreObj;
		public UILabel bestScoreLabel;
		public UILabel bestNameTxt;

        public RobBtnAnimation rewardBtnAnim;

        public void InitNull() {
            rewardLabel.text = string.Empty;
            bestNameTxt.text = string.Empty;
            bestScoreLabel.text = string.Empty;
        }
	}
	
	[System.Serializable]
	public class RewardNumIntro{
		public GameObject rewardObj;
		
		public UILabel diamondTxt;
		public UILabel coinTxt;
		
		/// <summary>
		/// Coins are shortened through CurrencyUtility.CutDownNum, while diamonds are shown as the
		/// plain integer.
		/// </summary>
		public void Refresh(int coin, int diamond){
			coinTxt.text = CurrencyUtility.CutDownNum(coin);
			diamondTxt.text = diamond.ToString();
		}
	}
	
	private static string GUI_PATH = "GUI/WidgetHelper/ContentWidgetHelperPanel";
	
	/// <summary>
	/// The center format ends after the title because the value goes into the separate myScoreValue
	/// label; the second format puts title and score in one label for the right column.
	/// </summary>
	private static string MY_SCORE_FORMATE_CENTER = "{0}: ";
	private static string MY_SCORE_FORMATE = "{0}: {1}";

	public LeftSide leftSide;
	public CenterSide center;
	public RightSide rightSide;
	
	private FishSceneConfig fishSceneConfig_;
	
	private FishRankData rankData_;
	private FishLastWeekRank lastWeekRank_;
	
	private bool isOpen_;
	
	private FishInfo fishInfo_;
	/// <summary>
	/// Availability text last computed by RefreshRank outside the level-locked case; FinishCommit
	/// puts it back on the label after a finished run is submitted, replacing the running text.
	/// </summary>
	private string availableTxt_;
	
	public delegate void FishSceneDelegate(FishSceneItemController item);
	
	/// <summary>
	/// Supplied by the panel; StartFish invokes it to request a new or continued run, and a null
	/// callback makes that path return without effect.
	/// </summary>
	private FishSceneDelegate callback_;
	
	/// <summary>
	/// Instantiates the prefab under parent and keeps the resulting x and y but forces local z to
	/// -1; the prefab must carry this component, since Init is called on it directly.
	/// </summary>
	public static FishSceneItemController Create(GameObject preItemObj,FishSceneConfig fishSceneConfig,
		FishSceneItemController.FishSceneDelegate callback,GameObject parent){

		GameObject obj = (GameObject)GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent(obj, parent);
		Vector3 localPos = obj.transform.localPosition;
		
		localPos.z = -1f;
		obj.transform.localPosition = localPos;
		
		FishSceneItemController itemController = obj.GetComponent<FishSceneItemController>();
		itemController.Init(fishSceneConfig,callback);
		
		return itemController;
	}
	
	public void Init(FishSceneConfig fishSceneConfig,FishSceneItemController.FishSceneDelegate callback){
		this.callback_ = callback;
		this.fishSceneConfig_ = fishSceneConfig;
		InitItems();
	}
	
	/// <summary>
	/// Sets the item's state from the config alone: the scene name is the localized scene name
	/// followed by the localized intro, both reward panels show the config's coin and diamond
	/// amounts, and rank-dependent text stays blank until RefreshRank runs.
	/// </summary>
	public void InitItems(){
		leftSide.InitNull ();

		leftSide.sceneNameTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneName(fishSceneConfig_.id_)) +LanguageManager. GetInstance().GetText(GlobalConfig.GetItemIntro(fishSceneConfig_.id_));
		leftSide.rewardIntroLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_reward_intro");
		leftSide.rewardNumIntro.Refresh(fishSceneConfig_.addCoin_,fishSceneConfig_.addMoney_);
		leftSide.availableLabel.text = string.Empty;
		
		center.InitNull ();

		center.bestScoreLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_week_high_score");
		center.startFishLabel.text = string.Empty;

        int currentScene = fishSceneConfig_.id_;
		// The ticket sprite is named by the enum's integer value: scene 1 shows the coin ticket,
		// scene 2 the material ticket, and any other id leaves the icon as the prefab has it.
		switch (currentScene) {
		case 1:
			NGUIUtility.SetSprite (((int)KnapsackType.FishCoinTicket).ToString (), center.iconTicket.transform);
			break;
		case 2:
			NGUIUtility.SetSprite (((int)KnapsackType.FishMaterialTicket).ToString (), center.iconTicket.transform);
			break;
		default:
			break;
		}
		
		rightSide.InitNull ();
		rightSide.rewardNumIntro.Refresh(fishSceneConfig_.addCoin_,fishSceneConfig_.addMoney_);
	}
	
	/// <summary>
	/// Stores the rank data, then writes the availability label in steps where later steps
	/// overwrite earlier ones: level gate or remaining count first, then the running or open-day
	/// text when a stored run exists for this scene.
	/// </summary>
	public void RefreshRank(FishRankData rankData,FishLastWeekRank lastWeekRank){
		this.lastWeekRank_ = lastWeekRank;
		this.rankData_ = rankData;

		// Scene 2 below FishMaterialOpenLevel gets the locked text only; availableTxt_ is not
		// updated in this case.
		if (PlayerInfo.GetInstance ().GetLevel () < GlobalConfigManager.FishMaterialOpenLevel && fishSceneConfig_.GetSceneID () == 2) {
			leftSide.availableLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_open_on_40level");
		} else {
			// The remaining count fills the localized template; GetAvailText then swaps in the
			// open-day text if fishing is currently closed.
			string text = string.Format(LanguageManager.GetInstance ().GetText ("dialog_fish_remain"), rankData.availableCount_);
			string content = GetAvailText (text);
			
			leftSide.availableLabel.text = content;
			availableTxt_ = content;
		}

		center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_start_btn");
		
		SetResetButtonNotify();

		int currentScene = fishSceneConfig_.id_;
		fishInfo_ = FishRankManager.GetInstance ().GetFishInfoById (currentScene);
		// An unfinished stored run can be continued, so the button reads continue; a finished one
		// still has to be sent, so the scene shows as running and the button reads send result.
		if (fishInfo_ != null) {
			if (!fishInfo_.IsFinish ()) {
                if (rankData_.fishStatus_)
                {
                    leftSide.availableLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_running");
                }
                else {
                    leftSide.availableLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetOpenDayTxt(rankData_.sceneId_));
                }
				center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_continue_btn");
			} else {
				leftSide.availableLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_running");
				center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_send_result_btn_name");
			}
		}

		// An icon id of 0 means no best player is shown, so the placeholder appears and center
		// text is cleared; the name and icon calls below still run with the given values.
		if (rankData.icon_ != 0) {
			center.nullIcon.SetActive(false);
			center.bestIcon.gameObject.SetActive(true);
		} else {
			center.InitNull();
		}

		NameIconHelper helper = new NameIconHelper();
		helper.SetName (rankData.name_, rankData.nobility_, center.bestNameTxt.transform, false);
		NGUIUtility.SetPlayerIcon (center.bestIcon.transform, rankData.icon_, false);

		center.myScoreLabel.text = string.Format(MY_SCORE_FORMATE_CENTER,LanguageManager.GetInstance().GetText("dialog_fish_get_score_title"));
		// A score of 0 or less shows the not-available text rather than a number.
		if(rankData.myScore_<=0){
			center.myScoreValue.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString());
		}else{
			center.myScoreValue.text = rankData.myScore_.ToString();
		}

		center.bestScoreTxt.text = rankData.fishScore_.ToString();
		// Runs again here because fishInfo_ was refetched above; this call sets the ticket icon
		// and label offset for the current run.
		SetResetButtonNotify();
		
		// Without last-week data the right column keeps the blanks set by InitItems.
		if(lastWeekRank == null){
			return;
		}

		OnShowBestScore();
		
		// The reward wording depends on whether the current player is last week's champion.
		if(lastWeekRank.id_ == PlayerInfo.GetInstance().GetUserId()){
			rightSide.rewardLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_champion_reward");
		}else{
			rightSide.rewardLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_champion_intro");
		}
	}
	
	/// <summary>
	/// Returns txt unchanged while fishing is open (fishStatus_ true); otherwise returns the
	/// localized open-day text for the rank data's scene.
	/// </summary>
	public string GetAvailText(string txt){
		string result = txt;

		int id = fishSceneConfig_.GetSceneID ();
		long time = GameManager.GetInstance ().GetCurrentTime ();
		int weekIndex = CaculateWeekDay (time);

		BJDebug.Log ("weekIndex____-----" + weekIndex);

		if (!rankData_.fishStatus_) {
			result = LanguageManager.GetInstance().GetText(GlobalConfig.GetOpenDayTxt(rankData_.sceneId_));
		}
		return result;
	}

	/// <summary>
	/// Converts Unix seconds to a local day of week with Sunday as 0, per System.DayOfWeek: the
	/// epoch is moved to local time, the seconds are added, and the result is formatted and
	/// re-parsed to the minute. Example: 0 seconds gives 1 January 1970, a Thursday, so 4 when the
	/// local offset keeps that date.
	/// </summary>
	public int CaculateWeekDay(long time_) {
		System.DateTime date = System.DateTime.MinValue; 
		System.DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));  
		date = dt.AddSeconds(time_);  
		string str = date.ToShortDateString() + " " + date.ToShortTimeString();  
		System.DateTime a = System.DateTime.Parse(str);  
		int weekday = (int)a.DayOfWeek;  
		return weekday;  
	}  

	/// <summary>
	/// Scene 1 always goes to Handle; scene 2 only at or above FishMaterialOpenLevel, otherwise a
	/// tip; other ids do nothing.
	/// </summary>
	public void OnButtonDown(GameObject sender){
		int id = fishSceneConfig_.GetSceneID ();
		if (id == 1) {
			Handle();
		} else if (id == 2) {
			if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.FishMaterialOpenLevel){
				Handle();
			}else{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_fish_open_on_40level"));
			}
		}
	}
	
	/// <summary>
	/// Fishing must be open first. A free run or a finished run waiting to be sent starts at once;
	/// otherwise a ticket is required, and the player must confirm its use in a dialog before
	/// StartFish runs.
	/// </summary>
	private void Handle(){
		if (rankData_.fishStatus_) {
			if (HaveFreeTime ()) {
				StartFish ();
			} else if (fishInfo_ != null && fishInfo_.IsFinish ()) {
				StartFish ();
			} else {
				if(HaveTicket ()){

					UIEventListener.VoidDelegate action = (GameObject go) => 
					{
						StartFish ();
					};
					ConfirmDlg confirmDlg = ConfirmDlg.CreateConfirm (action, null, LanguageManager.GetInstance ().GetText ("dialog_fish_isuse_ticket"), true);
				}else{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_fish_not_ticket"));
				}
			}
		} else {
			WeakTipController.Create (LanguageManager.GetInstance().GetText(GlobalConfig.GetOpenDayTxt(rankData_.sceneId_)));
		}
	}
	
	/// <summary>
	/// Reply to a finished-run submission. On status 0, a non-null score is added to the json as
	/// addCoin before the json goes to NetUtility.ProcessCurrency. Whatever the status, the run is
	/// dropped and the button, availability text and ticket icon return to the start state.
	/// </summary>
	private void FinishCommit(JsonValue json){
		int retcode = NetUtility.GetStatusCode (json);
		if (retcode == 0) {
			if(!json.Get("score").IsNull()){
                int add = json.Get("score").GetInt();
                json.Add("addCoin", add);
                // The shown value comes from rankData_.myScore_, which is raised here when the
                // returned score is higher.
                if (rankData_.myScore_ < add) {
					rankData_.myScore_ = add;
					center.myScoreLabel.text = string.Format(MY_SCORE_FORMATE_CENTER,LanguageManager.GetInstance().GetText("dialog_fish_get_score_title"));
					if(rankData_.myScore_<=0){
						center.myScoreValue.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString());
					}else{
						center.myScoreValue.text = rankData_.myScore_.ToString();
					}
								
				}
			}


			NetUtility.ProcessCurrency(json, true);
		}
		
		// With fishInfo_ cleared, HaveFreeTime and SetResetButtonNotify fall back to the remaining
		// count alone.
		fishInfo_ = null;
		
		center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_start_btn");
		
		leftSide.availableLabel.text = availableTxt_;
		
		SetResetButtonNotify();
	}

	/// <summary>
	/// Uses the same checks as Handle so the icon matches what a press will cost: when no ticket is
	/// needed the icon hides and the label sits at x 0, otherwise the icon shows and the label
	/// shifts to x -13 beside it.
	/// </summary>
	private void SetResetButtonNotify(){
		if (HaveFreeTime()) {
			NGUITools.SetActive(center.iconTicket.gameObject,false);
			center.startFishLabel.transform.localPosition = NGUIUtility.GetRefineVec (center.startFishLabel.transform.localPosition, Vector3Flag.x, 0);
		}else if(fishInfo_ != null && fishInfo_.IsFinish ()) {
			NGUITools.SetActive(center.iconTicket.gameObject,false);
			center.startFishLabel.transform.localPosition = NGUIUtility.GetRefineVec (center.startFishLabel.transform.localPosition, Vector3Flag.x, 0);
		}else{
			NGUITools.SetActive(center.iconTicket.gameObject,true);
			center.startFishLabel.transform.localPosition = NGUIUtility.GetRefineVec (center.startFishLabel.transform.localPosition, Vector3Flag.x, -13);
		}
	}
	
	/// <summary>
	/// Returns early unless the player is last week's champion and has not yet received the reward,
	/// and shows a tip when coins are already full.
	/// </summary>
	public void OnRequstReward(){
		if(lastWeekRank_.id_ != PlayerInfo.GetInstance().GetUserId() || lastWeekRank_.isReceived_)
			return;

		if(PlayerInfo.GetInstance().IsCoinFull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}
	}

	public int GetSceneId(){
		return fishSceneConfig_.id_;
	}
	
	public FishSceneConfig GetSceneConfig(){
		return fishSceneConfig_;
	}
	
	/// <summary>
	/// Success reply for the champion reward: applies currency, runs the button's revert animation
	/// as a coroutine, and marks the reward received so OnRequstReward returns early on later
	/// presses.
	/// </summary>
	public void OnReward(JsonValue json){
		NetUtility.ProcessCurrency(json, true);
		StartCoroutine (rightSide.rewardBtnAnim.PlayRevertAnimation ());
		isOpen_ = false;
		lastWeekRank_.isReceived_ = true;
		
		OnShowBestScore ();
	}
	
	/// <summary>
	/// Only the no-reward and already-collected codes are treated as received; any other error code
	/// leaves state and animation unchanged.
	/// </summary>
	public void OnRewardFail(JsonValue json){
		int errorCode = NetUtility.GetStatusCode (json);
		if( errorCode==NetStatusCode.NO_ARENA_REWARD||
			errorCode== NetStatusCode.FISH_REWARD_ALREADY_GET){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_reward_info"));
			StartCoroutine (rightSide.rewardBtnAnim.PlayRevertAnimation ());
			lastWeekRank_.isReceived_ = true;
			isOpen_ = false;
			
			OnShowBestScore();
		}
	}
	
	private void OnShowBestScore(){
		NameIconHelper helper = new NameIconHelper ();
		rightSide.bestScoreObj.SetActive(true);
		helper.SetName (lastWeekRank_.name_, lastWeekRank_.nobility_, rightSide.bestNameTxt.transform, false);
		rightSide.bestScoreLabel.text = string.Format(MY_SCORE_FORMATE,LanguageManager.GetInstance().GetText("dialog_fish_get_score_title"),lastWeekRank_.fishScore_.ToString());
	}

	/// <summary>
	/// Scene 2 opens the material-tools knapsack; scene 1 and any other id do nothing.
	/// </summary>
	public void OnDropDown(GameObject target){
		int sceneId = fishSceneConfig_.GetSceneID ();
		if (sceneId == 1) {
		
		} else if (sceneId == 2) {
			KnapsackDetailController.Create(KnapsackGroupType.FishMaterialTools ,true);
		}
	}
	
	/// <summary>
	/// A finished stored run is submitted and answered in FinishCommit; otherwise the panel's
	/// callback starts or continues a run.
	/// </summary>
	private void StartFish(){
		if (fishInfo_ != null && fishInfo_.IsFinish ()) {
			FishCommitHelper helper = new FishCommitHelper(fishInfo_,PlayerInfo.GetInstance().GetUserId());
			helper.SetFinishCallback(FinishCommit);
			helper.Send(null);
		} else {
			if(callback_ == null)
				return;
			callback_(this);
		}
	}
		
	/// <summary>
	/// True when the remaining count is above 0, or when an unfinished run exists, because
	/// continuing it needs no ticket. Example: availableCount_ 0 with an unfinished run gives true.
	/// </summary>
	private bool HaveFreeTime(){
		bool result = false;
		if (rankData_.availableCount_ > 0) {
			result = true;
		} else if(fishInfo_!=null && !fishInfo_.IsFinish()){
			result = true;
		}
		return result;
	}

	private bool HaveTicket(){
		bool result = false;
		if (rankData_.ticketCount_ > 0) {
			result = true;
		} else {
			result = false;
		}
		return result;
	}

	private void ReqSuccess(JsonValue json){
		StartFish ();
	}
	
	private void ReqFail(JsonValue json){
		BJDebug.Log ("request fail!");
	}

	/// <summary>
	/// Detaching first removes the item from its parent at once, because Destroy only takes effect
	/// at the end of the frame.
	/// </summary>
	public void End(){
		transform.parent = null;
		Destroy(gameObject);
	}
}
