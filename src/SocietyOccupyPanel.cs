/*
 * Drives a territory-occupation tab for a society (guild): it polls the server about a chapter's
 * occupation room, caches the lord society and the occupying society with their member lists, and
 * redraws player slots, countdowns and a progress bar for holding the territory fully. Awake
 * builds the slots and the rewards, then the tab's "PostStart" event sends a first poll, whose
 * reply picks an InnerState and the action bound to a single button (fight, quit territory or
 * speed up). Update keeps polling while the state is built or joined, counts down the freeze time,
 * and ticks the progress bar. RefreshSocieties is the single place that parses a reply into the
 * caches, so every reply handler calls it before reading canOccupy_ or the society caches.
 */
using System;
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
class SocietyOccupyPanel : MonoBehaviour
{
	/// <summary>
	/// Chapter number, then the localized chapter name; Awake fills it as chapterId / 100, so
	/// chapter 305 reads "3-" followed by its name.
	/// </summary>
	private const string STORY_NAME_FORMAT = "{0}-{1}";
	/// <summary>
	/// Remaining time over the total span, both formatted by ConvertIntDateTime, for example
	/// "15:00/30:00".
	/// </summary>
	private const string OCCUPY_TIME_FORMAT = "{0}/{1}";

	/// <summary>
	/// Lord society members from the latest reply, rebuilt only when the reply carries
	/// "lordMembers"; otherwise the previous list is kept.
	/// </summary>
	private List<SocietyLordInfo> lordsCache_ = new List<SocietyLordInfo>();
	/// <summary>
	/// Members of the occupying society, replaced under the same rule as lordsCache_ with the
	/// "occupyMembers" key.
	/// </summary>
	private List<SocietyLordInfo> occupyPlayersCache_ = new List<SocietyLordInfo>();
	/// <summary>
	/// One UI item per entry of lordPlayersSlots_, rebuilt by InitMembers(true); RefreshMembers
	/// fills them by index from lordsCache_.
	/// </summary>
	private List<SocietyOccupyPlayerItem> lordPlayerItemCache_ = new List<SocietyOccupyPlayerItem>();
	/// <summary>
	/// One UI item per entry of occupyPlayersSlots_, rebuilt by InitMembers(false) and filled from
	/// occupyPlayersCache_.
	/// </summary>
	private List<SocietyOccupyPlayerItem> occupyMemberItemCache_ = new List<SocietyOccupyPlayerItem>();

	public GameObject preEnemyObject;
	public GameObject prePlayerObject;
	// 填假的玩家信息，测试用
	public FakePollInfo pollInfo;
	/// <summary>
	/// The slot count also caps how many lord entries GetSelfInLordMembers searches.
	/// </summary>
	public GameObject[] lordPlayersSlots_;
	/// <summary>
	/// Its length is the room capacity: the first poll treats the room as full when
	/// occupyPlayersCache_ has at least this many entries.
	/// </summary>
	public GameObject[] occupyPlayersSlots_;

	public RightSide right;

	/// <summary>
	/// Update polls only in built or joined, counts down only in freeze; PreSwitchTab and OnClose
	/// block leaving only in built or joined.
	/// </summary>
	private enum InnerState
	{
		invalid,
		built,
		joined,
		disable,
		freeze,
	}

	public UILabel societyName;
	public UILabel occupyName;

	public UITable uiTable;
	public GameObject preObj;

	private TabItemController root_;
	// UI显示相关的私有变量
	private string roomId_;
	/// <summary>
	/// Parsed from "canOccupy" on every reply; it gates the progress bar ticking, quitting the
	/// territory and several branches of the first poll.
	/// </summary>
	private bool canOccupy_;
	private InnerState state_;
	/// <summary>
	/// Server clock time of the last poll sent; Update compares it with OccupyPollTimeInterval to
	/// pace polling.
	/// </summary>
	private long lastPollTime_;
	/// <summary>
	/// Set while a request or a blocking dialog is pending; Update sends no poll and no timeout
	/// re-poll while it is true.
	/// </summary>
	private bool isReqest_;
	/// <summary>
	/// Room end time from the latest reply; Update polls again once the current time passes it, and
	/// RefreshTimes counts down to it.
	/// </summary>
	private long endTime_;

	// 社团信息cache
	private SocietyInfo lordSocietyCache_;
	private SocietyInfo occupySocietyCache_;
	private MiniJson.JsonValue fightCache_;
	/// <summary>
	/// Cleared after the first occupation tip is shown and set nowhere else, so those tips appear
	/// once per panel instance.
	/// </summary>
	private bool isOnceTip_ = true;

	//定义进度条需要用到的私有变量
	private int fullyOccupyTime_;
	/// <summary>
	/// Deadline in seconds: occupyTime_ plus the span in seconds, set by GetFullyOccupyTime.
	/// </summary>
	private long fullyOccupyTimeUNIX_;
	/// <summary>
	/// Seconds left until the deadline, recomputed each frame by RefreshFullyOccupyTime.
	/// </summary>
	private long difffullyOccupyTimeUNIX_;
	/// <summary>
	/// Time occupation started, from the reply's "occupyTime", raised by ShowProgress to no earlier
	/// than today's opening hour.
	/// </summary>
	private long occupyTime_;
	/// <summary>
	/// While true, Update ticks the progress bar or, once the deadline passes or occupation is no
	/// longer possible, polls again; ShowProgress sets it and HideProgress clears it.
	/// </summary>
	private bool isKeepRefreshFullyOccupyTime_;
	/// <summary>
	/// Set when Update re-polls because the deadline passed, so the first poll handler takes its
	/// timeout branch for the lord's own members.
	/// </summary>
	private bool isTimeOutFullyOccupy_;

	/// <summary>
	/// 右侧的显示部分
	/// </summary>
	[System.Serializable]
	public class RightSide
	{
		public UILabel storyNameLabel;
		public LanguageSocietyTextPair coundownLabel;
		public LanguageSocietyTextPair produceIntroLabel;
		public LanguageSocietyTextPair fightBtnLabel;
		public GameObject btnObj;
		public GameObject[] rewardSlotObjs;
		public LanguageSocietyTextPair freezeIntroLabel;
		public LanguageSocietyTextPair freezewithProgressIntroLabel;
		public LanguageSocietyTextPair lordingLabel;
		public LanguageSocietyTextPair lordThisLabel;
		public LanguageSocietyTextPair fullLabel;
		public LanguageSocietyTextPair notInOccupyLabel;
		//定义阶段二的进度条属性
		public LanguageSocietyTextPair fullyOccupyProgressLabel;
		public LanguageSocietyTextPair fullyOccupyLabel;
		public LanguageSocietyTextPair fullyOccupyAllreadyLabel;
		public UISlider fullyOccupyProgress;
		public UILabel fullyOccupyTimeLabel;
		public UILabel fullyOccupySocietyNameLabel;
		public UITexture fullyOccupySocietyLogo;

		public LanguageSocietyTextPair speedupBtnLabel;
		public LanguageSocietyTextPair quitBtnLabel;
	} 

	/// <summary>
	/// 如果不加真实的信息要创建的时候,测试所用
	/// </summary>
	[System.Serializable]
	public class FakePollInfo
	{
		public string roomId = string.Empty;
		public bool canOccupy;
		public bool isMySocietyLord;
		public SocietyStoryOccupyNode.FakeSocietyInfo fakeSocietyInfo;
		public int myOrder;
		public bool isStop;
		public long endTime;
	}

	/// <summary>
	/// Runs before any poll: both slot rows are built first so that RefreshMembers always has items
	/// to fill, and every right-side part that depends on poll data starts hidden or empty.
	/// </summary>
	public void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();

		InitMembers(true);
		InitMembers(false);

		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();

		right.storyNameLabel.text = string.Format(STORY_NAME_FORMAT, chapterId / 100, LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId)));

		right.produceIntroLabel.Refresh();
		right.coundownLabel.Active(true);
		right.freezeIntroLabel.Active(false);
		right.freezewithProgressIntroLabel.Active(false);
		right.coundownLabel.label.text = string.Empty;
		right.fightBtnLabel.Refresh();
		right.btnObj.SetActive(false);
		societyName.text = string.Empty;
		occupyName.text = string.Empty;
		right.fullyOccupyProgressLabel.Active(false);
		right.fullyOccupyLabel.Active(false);
		right.fullyOccupyProgress.active = false;
		right.fullyOccupyTimeLabel.active = false;
		right.fullyOccupyAllreadyLabel.Active(false);
		right.fullyOccupySocietyNameLabel.active = false;
		right.fullyOccupySocietyLogo.active = false;

		// reward
		OccupyRewardConfig rewardConfig = OccupyConfigManager.GetInstance().GetRewardConfig(chapterId);
		RewardInfo info = new RewardInfo();
		info.InitWithConfig(rewardConfig.GetRewardInfoJson());
		// The reward template is turned on only while copies are made from it, then hidden again
		// so that only the copies show in the table.
		preObj.active = true;
		foreach (var item in info.GetItems())
		{
			StoryRewardController con = StoryRewardController.CreateByPrefab(preObj, item, true);
			NGUIUtility.SetParent(con.gameObject, uiTable.gameObject);
		}
		preObj.active = false;
		uiTable.Reposition();

		// Both listeners are keyed by this instance's id; the first poll waits for the tab's
		// "PostStart" event instead of going out from Awake.
		root_.AddEventListener("PostStart", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
		// OnClose can refuse the close while a room is active.
		root_.SetCloseFun(OnClose);
	}

	/// <summary>
	/// Handler for the tab's "PostStart" event; it only starts the first poll.
	/// </summary>
	public void NextFrame(GameObject go)
	{
		RequestFirstPoll();
	}

	public void Update()
	{
		// Only active room states poll; a poll already in flight blocks another, and a poll goes
		// out when the interval has passed or the room's end time has passed.
		if (state_ == InnerState.built || state_ == InnerState.joined)
		{
			if (!isReqest_)
			{
				if (GameManager.GetInstance().GetCurrentTime() - lastPollTime_ > GlobalConfigManager.OccupyPollTimeInterval)
				{
					RequestPoll();
				}
				else if (GameManager.GetInstance().GetCurrentTime() > endTime_)
				{
					RequestPoll();
				}
			}

			RefreshTimes();
		}
		else if (state_ == InnerState.freeze)
		{
			RefreshOccupyTime();
			long remain = SocietyUtility.GetRemainFreezeTime();
			if (remain < 0)
			{
				RestartPollForOpen();
			}
		}
		//定义进度条的数值刷新
		//当还在可占领状态的时候执行
		if (isKeepRefreshFullyOccupyTime_)
		{
			// The bar ticks only while the deadline is ahead and occupation is still allowed;
			// otherwise, with no request pending, it flags a timeout and sends a full first poll.
			if (fullyOccupyTimeUNIX_ > GameManager.GetInstance().GetCurrentTime() && canOccupy_)
			{
				RefreshFullyOccupyTime();
			}
			else if (!isReqest_ && (fullyOccupyTimeUNIX_ < GameManager.GetInstance().GetCurrentTime() || canOccupy_ == false))
			{
				isTimeOutFullyOccupy_ = true;
				RequestFirstPoll();
			}
		}
	}

	/// <summary>
	/// Refuses a tab switch with a tip while in built or joined, and allows it in every other
	/// state.
	/// </summary>
	public void PreSwitchTab(GameObject go)
	{
		if (state_ == InnerState.built || state_ == InnerState.joined)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupying_switch_tab.ToString()));
			root_.SetPermiteSwitch(false);
			return;
		}
		root_.SetPermiteSwitch(true);
	}

	/// <summary>
	/// Resets the panel after a freeze ends or is sped up: it hides whichever freeze label was
	/// active, brings back an empty countdown, rebuilds both slot rows and sends a new first poll.
	/// </summary>
	private void RestartPollForOpen()
	{
		if (right.freezeIntroLabel.GetActive())
		{
			right.freezeIntroLabel.Active(false);
		}
		else
		{
			right.freezewithProgressIntroLabel.Active(false);
		}
		right.coundownLabel.Active(true);
		right.coundownLabel.label.text =  string.Empty;

		state_ = InnerState.invalid;
		InitMembers(false);
		InitMembers(true);
		right.btnObj.SetActive(false);

		RequestFirstPoll();
	}

	/// <summary>
	/// Only one of the two freeze labels is active at a time, so the remaining time goes into
	/// whichever one is showing.
	/// </summary>
	private void RefreshOccupyTime()
	{
		if (right.freezeIntroLabel.GetActive())
		{
			right.freezeIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
		}
		else
		{
			right.freezewithProgressIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
		}
	}

	/// <summary>
	/// Writes test data from pollInfo into a reply: the player's own society always becomes the
	/// occupying society and also the lord when isMySocietyLord is set, and the reply's "members"
	/// array is copied into both member lists.
	/// </summary>
	private void FakePollInfoOp(MiniJson.JsonValue json) 
	{
		 // fake json.
		json.Add("canOccupy", pollInfo.canOccupy ? 1 : 0);
		// lord society
		MiniJson.JsonValue lordSocietyJson = MiniJson.JsonValue.Object();
		MiniJson.JsonValue occupySocietyJson = MiniJson.JsonValue.Object();
		SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
		occupySocietyJson.Add("id", info.GetSocietyID());
		occupySocietyJson.Add("name", info.GetSocietyName());
		occupySocietyJson.Add("logo", info.GetSocietyLogoID());
		occupySocietyJson.Add("logoColor", info.GetSocietyLogoColorID());
		occupySocietyJson.Add("desc", info.GetSocietyDesc());
		if (pollInfo.isMySocietyLord)
		{
			lordSocietyJson = occupySocietyJson;
		}
		else 
		{
			lordSocietyJson.Add("id", pollInfo.fakeSocietyInfo.societyID);
			lordSocietyJson.Add("name", pollInfo.fakeSocietyInfo.name);
			lordSocietyJson.Add("logo", pollInfo.fakeSocietyInfo.logo);
			lordSocietyJson.Add("logoColor", pollInfo.fakeSocietyInfo.logoColor);
			lordSocietyJson.Add("desc", pollInfo.fakeSocietyInfo.desc);
		}
		json.Add("lordSociety", lordSocietyJson);
		json.Add("lordMembers", json.Get("members"));
		json.Add("occupySociety", occupySocietyJson);
		json.Add("occupyMembers", json.Get("members"));

		if (pollInfo.roomId != string.Empty)
		{
			json.Add("roomId", pollInfo.roomId);
		}

		// An end time of zero is replaced with now plus LimitOccupyTime and written back to
		// pollInfo, so later calls reuse the same end time.
		if (pollInfo.endTime == 0)
		{
			pollInfo.endTime = GlobalConfigManager.LimitOccupyTime + GameManager.GetInstance().GetCurrentTime();
		}
		json.Add("endTime", pollInfo.endTime);
	}

	/// <summary>
	/// For the non-lord list, the entry at pollInfo.myOrder takes the current player's id and name
	/// so that the player appears in the room; every entry gets its index as its order.
	/// </summary>
	private void FakeOrderOp(SocietyLordInfo lordInfo, int index, bool isLord) 
	{
		if (!isLord && index == pollInfo.myOrder)
		{
			lordInfo.SetUserId(PlayerInfo.GetInstance().GetUserId());
			lordInfo.SetName(PlayerInfo.GetInstance().GetUserName());
			BJDebug.Log("id is " + lordInfo.GetUserId());
		}
		lordInfo.SetOrder(index);
	}

	/// <summary>
	/// Sends the full status request with the player's id and the chapter; the reply decides the
	/// state through RequestFirstPollSuccess or RequestFirstPollFail.
	/// </summary>
	private void RequestFirstPoll()
	{
		BJDebug.Log("first poll");
		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCIETY_OCCUPY_POLL_FIRST,
			new CSharpCallbackFun(RequestFirstPollSuccess), new CSharpCallbackFun(RequestFirstPollFail));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("chapterId", SocietyManager.GetInstance().GetOccupyChapterId());
		SocketManager.GetInstance().Send(cmd);

		// Marks the request as pending and stamps the poll time, so Update waits a full interval
		// before polling again.
		isReqest_ = true;
		lastPollTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	/// <summary>
	/// Periodic poll for the current room: it sends no player id, signs the command and does not
	/// block the UI; roomId_ must come from an earlier first poll.
	/// </summary>
	private void RequestPoll()
	{
		BJDebug.Log("polling");
		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCEITY_OCCUPY_POLL,
			new CSharpCallbackFun(RequestPollSuccess), new CSharpCallbackFun(RequestPollFail));
		cmd.UseSign();
		cmd.SetIsBlock(false);
		cmd.AddField("chapterId", SocietyManager.GetInstance().GetOccupyChapterId());
		cmd.AddField("roomId", roomId_);
		SocketManager.GetInstance().Send(cmd);

		isReqest_ = true;
		lastPollTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	/// <summary>
	/// A failed first poll still carries society data; the status code picks one of three display
	/// modes, and the panel stays disabled unless the freeze branch sets freeze.
	/// </summary>
	private void RequestFirstPollFail(MiniJson.JsonValue json)
	{
		BJDebug.Log("[RequestFirstPollFail]");
		BJDebug.Log("[RequestFirstPollFail] : " + MiniJson.JsonUtility.ToString(json));
		RefreshSocieties(json);
		ShowLordInfo();

		RefreshMembers(true);
		state_ = InnerState.disable;
		int status = NetUtility.GetStatusCode(json);
		if (status == NetCommand.STATUS.SOCIETY_OCCUPY_NOT_JOINED)
		{
			WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_please_join_society_first.ToString()));

			// The "isFullyOccupy" key may be missing; only when present does the panel choose
			// between the full-hold notice and the progress bar.
			if (!json.Get("isFullyOccupy").IsNull())
			{
				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					HideProgress();
					right.fullyOccupyLabel.Active(false);
					right.fullyOccupyAllreadyLabel.Active(true);
					right.fullyOccupyAllreadyLabel.Refresh();
				}
				else 
				{
					HideLordInfo();
					ShowProgress(json);
					right.fullyOccupyLabel.Active(false);
					right.fullyOccupyLabel.Refresh();
				}
			}
		}
		else if (status == NetCommand.STATUS.SOCIETY_OCCUPIED) 
		{
			// When the player's own society is lord and the player is among the listed lords, the
			// button becomes quit territory, and a present "isFullyOccupy" ends the handling here.
			if (lordSocietyCache_ != null && SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
			{
				SocietyLordInfo info = GetSelfInLordMembers();
				if (info != null)
				{
					right.btnObj.SetActive(true);
					right.quitBtnLabel.Refresh();
					UIEventListener.Get(right.btnObj).onClick = OnQuitTerritory;

					if (isOnceTip_)
					{
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
						isOnceTip_ = false;
					}

					if (!json.Get("isFullyOccupy").IsNull())
					{
						if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
						{
							HideProgress();
							right.fullyOccupyLabel.Active(false);
							right.fullyOccupyAllreadyLabel.Active(true);
							right.fullyOccupyAllreadyLabel.Refresh();
						}
						else 
						{
							HideLordInfo();
							ShowProgress(json);
							right.fullyOccupyLabel.Active(true);
							right.fullyOccupyLabel.Refresh();
						}
						return;
					}
				}
			}
			if (!json.Get("isFullyOccupy").IsNull())
			{
				if (isOnceTip_)
				{
					WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lording.ToString()));
					isOnceTip_ = false;
				}

				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					HideProgress();
					right.fullyOccupyLabel.Active(false);
					right.fullyOccupyAllreadyLabel.Active(true);
					right.fullyOccupyAllreadyLabel.Refresh();
				}
				else 
				{
					HideLordInfo();
					ShowProgress(json);
					right.fullyOccupyLabel.Active(true);
					right.fullyOccupyLabel.Refresh();
				}
			}
			else 
			{
				WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lording.ToString()));
			}
		}
		else if (status == NetCommand.STATUS.SOCIETY_OCCUPY_IN_FREEZE)
		{
			if (!json.Get("isFullyOccupy").IsNull())
			{
				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					HideProgress();
					right.coundownLabel.Active(false);
					right.freezewithProgressIntroLabel.Active(false);
					right.btnObj.SetActive(false);
					if (SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
					{
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
					}
					else 
					{
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
					}
				}
				else 
				{
					HideLordInfo();
					ShowProgress(json);

					if (isOnceTip_)
					{
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_in_freeze_time.ToString()));
						isOnceTip_ = false;
					}
					long openTime = json.Get("occupyOpenTime").GetLong();
					SocietyManager.GetInstance().GetSocietyInfo().SetOccupyOpenTime(openTime);

					right.coundownLabel.Active(false);
					right.freezewithProgressIntroLabel.Active(true);
					right.freezewithProgressIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
					right.btnObj.SetActive(true);
					right.speedupBtnLabel.Refresh();
					UIEventListener.Get(right.btnObj).onClick = OnSpeedup;

					state_ = InnerState.freeze;
				}
			}
			else 
			{
				WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_in_freeze_time.ToString()));
				HideLordInfo();

				long openTime = json.Get("occupyOpenTime").GetLong();
				SocietyManager.GetInstance().GetSocietyInfo().SetOccupyOpenTime(openTime);

				right.coundownLabel.Active(false);
				right.freezeIntroLabel.Active(true);
				right.freezeIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
				right.btnObj.SetActive(true);
				right.speedupBtnLabel.Refresh();
				UIEventListener.Get(right.btnObj).onClick = OnSpeedup;

				state_ = InnerState.freeze;
			}
		}
	}

	/// <summary>
	/// Resolves the first successful poll into one of five numbered cases, each setting the state
	/// and the button; only the last case can enter built or joined and so start periodic polling.
	/// </summary>
	private void RequestFirstPollSuccess(MiniJson.JsonValue json)
	{
		BJDebug.Log("[RequestFirstPollSuccess]");
		BJDebug.Log("[RequestFirstPollSuccess] : " + MiniJson.JsonUtility.ToString(json));
		RefreshSocieties(json);
		ShowLordInfo();

		// The pending flag is cleared before branching, so the progress timeout check in Update
		// can re-poll once the deadline passes.
		isReqest_ = false;
		// 第一种情况，自己对应的社团信息不存在
		if (!SocietyManager.GetInstance().IsJoinSociety())
		{
			// 如果城池没占领
			if (json.Get("occupySociety").IsNull())
			{
				state_ = InnerState.disable;
				RefreshMembers(true);
				WeakTipController.Create(
					LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_please_join_society_first.ToString()));

				if (!json.Get("isFullyOccupy").IsNull())
				{
					if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
					{
						HideProgress();
						right.fullyOccupyLabel.Active(false);
						right.fullyOccupyAllreadyLabel.Active(true);
						right.fullyOccupyAllreadyLabel.Refresh();
					}
					else 
					{
						HideLordInfo();
						ShowProgress(json);
						right.fullyOccupyLabel.Active(false);
						right.fullyOccupyLabel.Refresh();
					}
				}
				return;
			}
			else // 这里是占领者拉取自己缓存没加载好
			{
				// The player has no society loaded locally but the reply names an occupying
				// society, so it is loaded into the manager before the identity checks below.
				SocietyManager.GetInstance().FlushSocietyInfoCache(json.Get("occupySociety"));
			}
		}

		// 第二种情况，自己属于占领者 
		if (lordSocietyCache_ != null && SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
		{
			// As lord the panel never polls; it only shows members, the progress and the quit
			// button.
			state_ = InnerState.disable;

			SocietyLordInfo info = GetSelfInLordMembers();
			if (info != null)
			{
				right.btnObj.SetActive(true);
				right.quitBtnLabel.Refresh();
				UIEventListener.Get(right.btnObj).onClick = OnQuitTerritory;

				//返回的占领状态，区分是否已经是最高领导状态了
				if (canOccupy_)
				{
					if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
					{
						HideProgress();
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
					}
					else
					{
						if (json.Get("occupyTime").GetLong() > 0)
						{
							HideLordInfo();
							ShowProgress(json);
							right.fullyOccupyLabel.Active(true);
							right.fullyOccupyLabel.Refresh();
						}
						RefreshMembers(true);
					}
					return;
				}
				else 
				{
					// After a progress-bar timeout re-poll, or when "occupyNow" is positive, the
					// success tip is shown and handling stops before the generic lord notice
					// below.
					if (isTimeOutFullyOccupy_)
					{
						if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
						{
							HideProgress();
							WeakTipController.Create(
							LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
						}
						RefreshMembers(true);
						return;
					}
					//判断是不是第一次占领即拿了第一次领导奖励
					else if (!json.Get("occupyNow").IsNull() && json.Get("occupyNow").GetInt() > 0)
					{
						RefreshMembers(true);
						WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
						return;
					}
				}
			}

			RefreshMembers(true);
			WeakTipController.Create(
					LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
			if (!json.Get("isFullyOccupy").IsNull())
			{
				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					HideProgress();
					right.fullyOccupyLabel.Active(false);
					right.fullyOccupyAllreadyLabel.Active(true);
					right.fullyOccupyAllreadyLabel.Refresh();
				}
				else 
				{
					HideLordInfo();
					ShowProgress(json);
					right.fullyOccupyLabel.Active(true);
					right.fullyOccupyLabel.Refresh();
				}
			}
			return;
		}

		// 第三种情况，根本就不可占领状态，可能是冷冻状态，可能是连接已经断开。
		if (!canOccupy_)
		{
			state_ = InnerState.disable;
			RefreshMembers(true);
			WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_can_not_intro.ToString()));
			right.fullyOccupyAllreadyLabel.Active(false);
			right.notInOccupyLabel.Active(true);
			right.notInOccupyLabel.Refresh();
			return;
		}

		// 第四种情况，可占领状态，自己也是加入了社团，但自己所在社团不是真的正确社团
		if (occupySocietyCache_ == null || !SocietyManager.GetInstance().GetSocietyInfo().IsEqual(occupySocietyCache_))
		{
			state_ = InnerState.disable;
			RefreshMembers(true);
			BJDebug.Log("[error] no occupy society or others");
			return;
		}
		// 第五种情况，可占领状态，自己加入了社团，缓存社团信息没问题，占领人和当前才是我的社团，但成员列表里没自己
		SocietyLordInfo occupyInfo = GetSelfInOccupyMembers();
		if (occupyInfo == null)
		{
			state_ = InnerState.disable;
			RefreshMembers(true);

			// The player's society is occupying but the player is not in the visible list; when
			// the list already fills every slot, the panel shows the full-room tip and both member
			// rows.
			if (occupyPlayersCache_.Count >= occupyPlayersSlots_.Length)
			{
				WeakTipController.Create(
					LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_full_of_members.ToString()));
				//Hide占领时间时间Progress
				HideLordInfo();
				ShowProgress(json);
				RefreshMembers(false);
			}
			else 
			{
				BJDebug.Log("[error] it is not full but no self");
			}
			return;
		}

		// The room id is kept for later polls, fight, and exit requests.
		roomId_ = json.Get("roomId").GetString();
		// The member whose order is 0 gets the fight button and the built state; all others wait
		// in joined without a button.
		if (occupyInfo.GetOrder() == 0)
		{
			if (canOccupy_)
			{
				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					RefreshMembers(true);
					HideProgress();
					right.btnObj.SetActive(false);
					right.fightBtnLabel.Active(false);
					right.coundownLabel.Active(false);
					WeakTipController.Create(
					LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
				}
				else
				{
					RefreshNormal();
					state_ = InnerState.built;
					right.btnObj.SetActive(true);
					right.coundownLabel.Active(true);
					right.fightBtnLabel.Refresh();
					//Hide占领时间时间Progress
					HideLordInfo();
					ShowProgress(json);
					UIEventListener.Get(right.btnObj).onClick = OnFight;
				}
			}
		}
		else
		{
			state_ = InnerState.joined;
			right.btnObj.SetActive(false);
			if (canOccupy_)
			{
				if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
				{
					HideProgress();
					WeakTipController.Create(
					LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
				}
				else
				{
					HideLordInfo();
					ShowProgress(json);
				}
			}
		}
	}

	/// <summary>
	/// Periodic poll reply: it refreshes the caches, reports a change of lord, switches between the
	/// full-hold notice and the progress bar, then redraws members and countdown.
	/// </summary>
	private void RequestPollSuccess(MiniJson.JsonValue json)
	{
		BJDebug.Log("[RequestPollSuccess]");
		BJDebug.Log("[RequestPollSuccess] : " + MiniJson.JsonUtility.ToString(json));

		// The previous lord is kept so a change can be detected after RefreshSocieties replaces
		// the cache.
		SocietyInfo old = lordSocietyCache_;
		RefreshSocieties(json);
		ShowLordInfo();

		// A battle log while joined means the fight has started: polling stops (disable and the
		// pending flag stay set), and the log is cached for OnReplayFight to replay after the
		// player confirms.
		if (state_ == InnerState.joined && !json.Get("battleLog").IsNull())
		{
			state_ = InnerState.disable;
			fightCache_ = json.Get("battleLog");
			ConfirmDlg.CreateInfo(OnReplayFight, 
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fight_start.ToString()), true);
			isReqest_ = true;
			return;
		}

		// Going from no lord to a lord counts as a change; otherwise SocietyInfo.IsEqual decides.
		if (old == null ? lordSocietyCache_ != null : !old.IsEqual(lordSocietyCache_)) 
		{
			WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lord_changed.ToString()));
		}
		//Update占领时间时间Progress
		if ((json.Get("isFullyOccupy").GetInt() > 0 ? true : false))
		{
			HideProgress();
			right.btnObj.SetActive(false);
			WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
		}
		else
		{
			HideLordInfo();
			ShowProgress(json);
		}
		RefreshNormal();
		isReqest_ = false;
	}

	/// <summary>
	/// Replays the cached battle log as a local video, first setting the page to return to unless a
	/// guide is running.
	/// </summary>
	private void OnReplayFight(GameObject obj)
	{
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
		}
		MiniJson.JsonValue log = BattleArenaController.Wrap(fightCache_.Get("log"), 0);
		log.Add("isLocalVideo", 1);
		string screenName = BattleSceneFactory.GetSceneName(log.Get("battleInfo").Get("scene").GetInt());
		BattleScene scene = new BattleScene(log, screenName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	/// <summary>
	/// Failed polls share the handling in UnitedFail.
	/// </summary>
	private void RequestPollFail(MiniJson.JsonValue json)
	{
		BJDebug.Log("[RequestPollFail]");
		BJDebug.Log("[RequestPollFail] : " + MiniJson.JsonUtility.ToString(json));
		UnitedFail(json);
	}

	/// <summary>
	/// Shows a root confirm panel whose confirmation closes the whole tab through OnQuit.
	/// </summary>
	private void PopupRoomRemoved(LanguageSocietyKey key)
	{
		GUIHelpManager.GetInstance().CreateRootConfirmPanel(new CSharpGameObjectCallbackFun(OnQuit), LanguageManager.GetInstance().GetText(key.ToString()), false);
	}

	private void OnQuit(GameObject go)
	{
		root_.GetComponent().End();
	}

	/// <summary>
	/// Ignored unless the state is built, so only the member with order 0 can start a fight; the
	/// lord society id is sent only when a lord is known.
	/// </summary>
	private void OnFight(GameObject go)
	{
		if (state_ != InnerState.built)
		{
			return;
		}
		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCEITY_OCCUPY_FIGHT, 
			new CSharpCallbackFun(RequestFightSuccess), new CSharpCallbackFun(RequestFihgtFail));
		cmd.AddField("roomId", roomId_);
		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
		cmd.AddField("chapterId", chapterId);
		if (lordSocietyCache_ != null)
		{
			cmd.AddField("societyId", lordSocietyCache_.GetSocietyID());
		}
		SocketManager.GetInstance().Send(cmd);

		isReqest_ = true;
	}

	/// <summary>
	/// Loads the battle scene straight from the returned log; unlike OnReplayFight, it does not
	/// mark the log as a local video.
	/// </summary>
	private void RequestFightSuccess(MiniJson.JsonValue json)
	{
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
		}
		MiniJson.JsonValue log = BattleArenaController.Wrap(json.Get("battleLog"), 0);
		string screenName = BattleSceneFactory.GetSceneName(log.Get("battleInfo").Get("scene").GetInt());
		BattleScene scene = new BattleScene(log, screenName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	/// <summary>
	/// Shows a tip for a lord change (and polls again) or for a full hold, then always passes to
	/// UnitedFail for the room-removed checks.
	/// </summary>
	private void RequestFihgtFail(MiniJson.JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);

		if (status == NetCommand.STATUS.SOCIETY_OCCUPY_LORD_CHANGED)
		{
			WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lord_changed.ToString()));
			RequestPoll();
		}
		if (status == NetCommand.STATUS.SOCIETY_OCCUPY_IS_FULLYOCCUPY)
		{
			WeakTipController.Create(
						LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
		}

		UnitedFail(json);
	}

	/// <summary>
	/// Both room-removed codes disable the panel and offer a dialog that closes the tab; every
	/// failure clears the pending flag.
	/// </summary>
	private void UnitedFail(MiniJson.JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);
		if (status == NetCommand.STATUS.SOCIETY_OCCUPY_ROOM_REMOVED_1)
		{
			state_ = InnerState.disable;
			PopupRoomRemoved(LanguageSocietyKey.society_occupy_prepare_overtime);
		}
		else if (status == NetCommand.STATUS.SOCIETY_OCCUPY_ROOM_REMOVED_2)
		{
			state_ = InnerState.disable;
			PopupRoomRemoved(LanguageSocietyKey.society_occupy_closed_intro);
		}
		isReqest_ = false;
		BJDebug.Log("[occupy ]fail " + status);
	}

	/// <summary>
	/// Destroys the current items and creates one per slot parented under it, with no player data;
	/// RefreshMembers fills them later.
	/// </summary>
	private void InitMembers(bool isLord)
	{	
		if (isLord)
		{
			List<SocietyOccupyPlayerItem> cache = lordPlayerItemCache_;
			GameObject[] slots = lordPlayersSlots_;
			foreach (var item in cache)
			{
				DestroyImmediate(item.gameObject);
			}
			cache.Clear();
			foreach (var item in slots)
			{
				SocietyOccupyPlayerItem player = SocietyOccupyPlayerItem.Create(preEnemyObject, null, item.transform, isLord);
				cache.Add(player);
			}
		}
		else
		{
			List<SocietyOccupyPlayerItem> cache = occupyMemberItemCache_;
			GameObject[] slots = occupyPlayersSlots_;
			foreach (var item in cache)
			{
				DestroyImmediate(item.gameObject);
			}
			cache.Clear();
			foreach (var item in slots)
			{
				// The player template is turned on only for the copy and then hidden again; the
				// enemy template is used as it is.
				prePlayerObject.SetActive(true);
				SocietyOccupyPlayerItem player = SocietyOccupyPlayerItem.Create(prePlayerObject, null, item.transform, isLord);
				prePlayerObject.SetActive(false);
				cache.Add(player);
			}
		}
	}

	/// <summary>
	/// Redraws both member rows and the room countdown.
	/// </summary>
	private void RefreshNormal()
	{
		RefreshMembers(true);
		RefreshMembers(false);
		RefreshTimes();
	}

	/// <summary>
	/// Remaining seconds until endTime_, passed as plain text; it goes negative once the end time
	/// has passed.
	/// </summary>
	private void RefreshTimes()
	{
		long elapse = endTime_ - GameManager.GetInstance().GetCurrentTime();
		right.coundownLabel.Refresh(elapse.ToString());
	}

	/// <summary>
	/// Slot i shows entry i of the cache, or nothing when the cache is shorter; with no society
	/// cached, every slot shows its waiting label and the name is cleared.
	/// </summary>
	private void RefreshMembers(bool isLord)
	{
		UILabel label = societyName;
		List<SocietyOccupyPlayerItem> items = lordPlayerItemCache_;
		List<SocietyLordInfo> lordInfoCache = lordsCache_;
		SocietyInfo info = lordSocietyCache_;

		if (!isLord)
		{
			label = occupyName;
			items = occupyMemberItemCache_;
			lordInfoCache = occupyPlayersCache_;
			info = occupySocietyCache_;
		}
		for (int i = 0; i < items.Count; ++ i)
		{
			SocietyOccupyPlayerItem item = items[i];
			SocietyLordInfo lordInfo = null;
			if (i < lordInfoCache.Count)
			{
				lordInfo = lordInfoCache[i];
			}
			item.Refresh(lordInfo, isLord);
			if ( info == null)
			{
				item.SetWaitingLabel(true);
			}
		}
		label.text = info == null ? string.Empty : info.GetSocietyName();
	}

	/// <summary>
	/// Parses a reply into all caches: the two societies are always replaced (null when absent),
	/// the member lists only when their keys are present, and endTime_ is read every time.
	/// </summary>
	private void RefreshSocieties(MiniJson.JsonValue json)
	{
		BJDebug.Log(MiniJson.JsonUtility.ToString(json));
		// can occupy
		canOccupy_ = json.Get("canOccupy").GetInt() > 0 ? true : false;
		// lord society
		lordSocietyCache_ = null;
		if (!json.Get("lordSociety").IsNull())
		{
			lordSocietyCache_ = new SocietyInfo();
			lordSocietyCache_.Init(json.Get("lordSociety"));
		}
		// occupy society
		if (!json.Get("occupySociety").IsNull())
		{
			occupySocietyCache_ = new SocietyInfo();
			occupySocietyCache_.Init(json.Get("occupySociety"));
		}
		else 
		{
			occupySocietyCache_ = null;
		}

		// lord info
		if (!json.Get("lordMembers").IsNull())
		{
			lordsCache_.Clear();
			MiniJson.JsonValue mjson = json.Get("lordMembers");
			for (int i = 0; i < mjson.GetLength(); ++ i)
			{
				SocietyLordInfo info = new SocietyLordInfo();
				info.Init(mjson.Get(i));
				lordsCache_.Add(info);
				// The order is the server's array index, set before Sort, so SocietyLordInfo's own
				// comparison decides the final list order.
				info.SetOrder(i);
			}
			lordsCache_.Sort();
		}

		if (!json.Get("occupyMembers").IsNull())
		{
			occupyPlayersCache_.Clear();
			MiniJson.JsonValue mjson = json.Get("occupyMembers");
			for (int i = 0; i < mjson.GetLength(); ++ i)
			{
				SocietyLordInfo info = new SocietyLordInfo();
				info.Init(mjson.Get(i));
				occupyPlayersCache_.Add(info);
				info.SetOrder(i);
			}
			occupyPlayersCache_.Sort();
		}

		endTime_ = json.Get("endTime").GetLong();
	}

	// 夺城战成员表
	private SocietyLordInfo GetSelfInOccupyMembers()
	{
		// Only entries that have a visible slot are searched; a player listed beyond the slot
		// count is not found.
		int count = Mathf.Min(occupyPlayersSlots_.Length, occupyPlayersCache_.Count);
		for(int i = 0;  i < count; ++ i)
		{
			SocietyLordInfo info = occupyPlayersCache_[i];
			BJDebug.Log(info.GetOrder() + " lordInfo is " + info.GetUserId());
			if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId())
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Same bounded search as GetSelfInOccupyMembers, over the lord members and lord slots.
	/// </summary>
	private SocietyLordInfo GetSelfInLordMembers()
	{
		int count = Mathf.Min(lordPlayersSlots_.Length, lordsCache_.Count);
		for (int i = 0; i < count; ++i)
		{
			SocietyLordInfo info = lordsCache_[i];
			BJDebug.Log(info.GetOrder() + " lordInfo is " + info.GetUserId());
			if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId())
			{
				return info;
			}
		}
		return null;
	}

	// 放弃夺城战
	private void OnQuitTerritory(GameObject go)
	{
		// Quitting the territory is refused while occupation is still possible; otherwise a
		// confirm dialog leads to OnConfirmQuitTerritory.
		if (canOccupy_)
		{
			WeakTipController.Create(
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_not_quit.ToString()));
			
			return;
		}

		ConfirmDlg.CreateConfirm(OnConfirmQuitTerritory, null, 
			LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_quit_confirm_intro.ToString()), true);


	}

	/// <summary>
	/// Sends the give-up request with no failure callback and marks a request pending, which pauses
	/// polling.
	/// </summary>
	private void OnConfirmQuitTerritory(GameObject go) 
	{
		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCEITY_OCCUPY_GIVEUP, 
		                                            new CSharpCallbackFun(RequestQuitSuccess));
		SocketManager.GetInstance().Send(cmd);
		isReqest_ = true;
	}

	/// <summary>
	/// Applies the currency change in the reply, then closes the tab.
	/// </summary>
	private void RequestQuitSuccess(MiniJson.JsonValue json)
	{
        NetUtility.ProcessCurrency(json, true);
		root_.GetComponent().End();
	}

	/// <summary>
	/// Returning false keeps the tab open: in an active room the player must confirm leaving first,
	/// and polling pauses while the dialog is up.
	/// </summary>
	private bool OnClose()
	{		
		BJDebug.Log("close it ");
		if (state_ == InnerState.built || state_ == InnerState.joined)
		{
			ConfirmDlg.CreateConfirm(OnConfirmQuitRoom, OnCloseQuitRoom, 
				LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_boss_close_win_intro.ToString()), true);

			isReqest_ = true;

			return false;
		}

		return true;
	}

	/// <summary>
	/// Leaves the room on the server; only a successful reply closes the tab.
	/// </summary>
	private void OnConfirmQuitRoom(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCIETY_OCCUPY_EXIT, new CSharpCallbackFun(OnQuitRoomSuccess));
		cmd.AddField("roomId", roomId_);
		cmd.AddField("chapterId",  SocietyManager.GetInstance().GetOccupyChapterId());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Cancelling the leave dialog clears the pending flag so polling resumes.
	/// </summary>
	private void OnCloseQuitRoom(GameObject go) 
	{
		isReqest_ = false;
	}

	private void OnQuitRoomSuccess(MiniJson.JsonValue json)
	{
		root_.GetComponent().EndWithMask();
	}

	/// <summary>
	/// Refreshes the society info, then asks for confirmation only when the speed-up cost is
	/// positive.
	/// </summary>
	private void OnSpeedup(GameObject go)
	{
		SocietyManager.GetInstance().PullMySocietyInfo();
		int require = SocietyUtility.GetSpeedupMoneyRequire();
		if (require <= 0)
		{
			return;
		}
		ConfirmDlg.CreateConfirm(OnConfirmSpeedup, null, 
			string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_confirm_speedup.ToString()), require), true);
	}

	/// <summary>
	/// The cost is read again at confirm time and checked against the player's money before the
	/// request goes out.
	/// </summary>
	private void OnConfirmSpeedup(GameObject go)
	{
		int require = SocietyUtility.GetSpeedupMoneyRequire();
        if (!PlayerInfo.GetInstance().IsMoneyEnough(require))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}

		SocketNetCommand cmd = new SocketNetCommand(this, (short)NetCommand.CODE_PROCESS.SOCEITY_OCCUPY_SPEEDUP, new CSharpCallbackFun(OnSpeedupSuccess));
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Clearing the stored open time ends the freeze locally before the panel resets and polls
	/// again.
	/// </summary>
	private void OnSpeedupSuccess(MiniJson.JsonValue json)
	{
        NetUtility.ProcessCurrency(json, true);
		SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
		info.SetOccupyOpenTime(0);
		RestartPollForOpen();
	}

	/// <summary>
	/// Formats seconds as two-digit fields, dropping hours when they are zero: 3725 gives
	/// "01:02:05", 125 gives "02:05". Only the 0 to 23 hours component of the TimeSpan is used.
	/// </summary>
	private string ConvertIntDateTime(long UNIXTime)
	{
		TimeSpan time = TimeSpan.FromSeconds(UNIXTime);
		string HH = time.Hours.ToString();
		string mm = time.Minutes.ToString();
		string ss = time.Seconds.ToString();
		if (time.Hours < 10)
		{
			HH = "0" + HH;
		}
		if (time.Minutes < 10)
		{
			mm = "0" + mm;
		}
		if (time.Seconds < 10)
		{
			ss = "0" + ss;
		}
		if (time.Hours > 0)
		{
			return HH + ":" + mm + ":" + ss;
		}
		else 
		{
			return mm + ":" + ss;
		}
	}

	/// <summary>
	/// Seconds from the Unix epoch, converted to local time, up to the given local time, so local
	/// midnight results line up with server seconds.
	/// </summary>
	public double ConvertDateTimeInt(System.DateTime time)
	{
		double intResult = 0;
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		intResult = (time - startTime).TotalSeconds;
		return intResult;
	}
	
	/// <summary>
	/// The bar shows the share of the span still left: with a 30-minute span (1800 s) and 900 s
	/// left, the value is 1/1800 × 900 = 0.5 and the label reads "15:00/30:00".
	/// </summary>
	private void RefreshFullyOccupyTime()
	{
		difffullyOccupyTimeUNIX_ = fullyOccupyTimeUNIX_ - GameManager.GetInstance().GetCurrentTime();
		right.fullyOccupyProgress.sliderValue = 1.0f / (fullyOccupyTime_ * 60) * difffullyOccupyTimeUNIX_;
		right.fullyOccupyTimeLabel.text = string.Format(OCCUPY_TIME_FORMAT, ConvertIntDateTime(difffullyOccupyTimeUNIX_), ConvertIntDateTime(fullyOccupyTime_ * 60));
	}

	/// <summary>
	/// Converts the configured span from minutes to seconds to get the deadline; occupyTime_ must
	/// be set first, as ShowProgress does.
	/// </summary>
	private void GetFullyOccupyTime()
	{
		BJDebug.Log("[GetFullyOccupyTime]");
		fullyOccupyTime_ = GlobalConfigManager.FullyOccupyTimeMinSpan;
		fullyOccupyTimeUNIX_ = occupyTime_ + fullyOccupyTime_ * 60;
	}

	/// <summary>
	/// Takes an hour of the day and returns that hour today in seconds: today's local midnight plus
	/// opentime × 3600, through ConvertDateTimeInt. For 20 it gives today at 20:00.
	/// </summary>
	private long GetOccupyOpenTime(int opentime)
	{
		System.DateTime entryDate = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");

		long occupyTime = (long)ConvertDateTimeInt(entryDate.AddSeconds(opentime * 60 * 60));
		return occupyTime;
	}

	/// <summary>
	/// Only acts when a lord is cached; it shows the lord's name and badge texture, and leaves the
	/// logo unchanged when no badge part matches the id.
	/// </summary>
	private void ShowLordInfo()
	{
		if (lordSocietyCache_ != null)
		{
			right.fullyOccupyAllreadyLabel.Active(true);
			right.fullyOccupyAllreadyLabel.Refresh();
			right.fullyOccupySocietyNameLabel.active = true;
			right.fullyOccupySocietyLogo.active = true;
			SailPartType foo = SailFactory.GetInstance().GetBadgePart(lordSocietyCache_.GetSocietyLogoID());
			if (foo != null)
			{
				right.fullyOccupySocietyLogo.mainTexture = Resources.Load(foo.texturePath_) as Texture2D;
			}
			right.fullyOccupySocietyNameLabel.text = lordSocietyCache_.GetSocietyName();
		}
	}

	/// <summary>
	/// Hides the lord panel; the reply handlers call it before ShowProgress so the lord panel and
	/// the progress bar do not show together.
	/// </summary>
	private void HideLordInfo()
	{
		right.fullyOccupyAllreadyLabel.Active(false);
		right.fullyOccupySocietyNameLabel.active = false;
		right.fullyOccupySocietyLogo.active = false;
	}

	/// <summary>
	/// An occupation that started before today's opening hour counts from that hour; for example,
	/// with an opening hour of 20 and an occupyTime of 19:00 today, the count starts at 20:00, and
	/// the deadline is then that start plus the span.
	/// </summary>
	private void ShowProgress(JsonValue json)
	{
		occupyTime_ = json.Get("occupyTime").GetLong();
		if (GetOccupyOpenTime(GlobalConfigManager.BeginHourOfDay4OccupyStory) > occupyTime_)
		{
			occupyTime_ = GetOccupyOpenTime(GlobalConfigManager.BeginHourOfDay4OccupyStory);
		}
		GetFullyOccupyTime();
		isKeepRefreshFullyOccupyTime_ = true;
		right.fullyOccupyProgressLabel.Active(true);
		right.fullyOccupyProgress.active = true;
		right.fullyOccupyTimeLabel.active = true;
		right.fullyOccupyProgressLabel.Refresh();
	}

	/// <summary>
	/// Stops the per-frame ticking in Update as well as hiding the bar, so no timeout re-poll
	/// follows.
	/// </summary>
	private void HideProgress()
	{
		isKeepRefreshFullyOccupyTime_ = false;
		right.fullyOccupyProgressLabel.Active(false);
		right.fullyOccupyProgress.active = false;
		right.fullyOccupyTimeLabel.active = false;
	}
}
