/*
 * Drives a society's territory-occupation panel. When the root component raises "NextFrame", every
 * label is reset, the panel is shown and territory info is requested from the server. The success
 * callback stores ranks, counts and times in fields and builds a territory list with reward
 * configs. OnRefresh then fills both sides, switches between the can-occupy and no-occupy widget
 * groups and rebuilds one item per territory from a template. While no request is pending, Update
 * re-evaluates the freeze countdown and the next-state countdown every frame; when the latter
 * expires, refreshing stops and a dialog leads to closing. hasAvailCount and DecAvailCount read
 * and spend availCount_, which also feeds the produce label and the NoAvailCount message sent to
 * items.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// 领地攻占
/// </summary>
[RequireComponent(typeof(UIRootComponent))]
public class SocietyTerritoryPanel : BaseSocietyTerritoryPage
{
	private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";
	private const int MaxFetchTime = 30;

	public GameObject preTerritoryItem;
	public GameObject panelObject;
	/// <summary>
	/// canOccupyInfos are shown and noOccupyInfos hidden when canOccupy_ is true, and the reverse
	/// otherwise; noOccupySeqs are refreshed in both cases.
	/// </summary>
	public GameObject[] canOccupyInfos;
	public GameObject[] noOccupyInfos;
	public WidgetsSequence[] noOccupySeqs;
	public UITable leftTable;
	public UITable rightTable;
	
	public LanguageSocietyTextPair title;
	public GameObject closeBtnObj;

	[System.Serializable]
	public class UpLeftSide
	{
		public LanguageSocietyTextPair lordLabel;
		public UILabel lordChapterName;
		public GameObject lordObj;
		public LanguageSocietyTextPair noLordLabel;	
		public LanguageSocietyTextPair territoryCountLabel;
		public UILabel territoryCountValue;
		public LanguageSocietyTextPair occupingTimeLabel;
		public LanguageSocietyTextPair occupiedTimeLabel;
		public UILabel occupyTimeValueLabel;
		public LanguageSocietyTextPair occupyCDTimeLabel;
		public UILabel occupyCDTimeValue;
		public GameObject occupyCDTimeObj;
		public LanguageSocietyTextPair speedupBtnLabel;
		public GameObject speedupBtnObj;
		public LanguageSocietyTextPair produceLabel;
		public UILabel produceValue;
		public LanguageSocietyTextPair noPermitProduceLabel;
		public GameObject produceObject;
	}

	[System.Serializable]
	public class UpRightSide
	{
		public LanguageSocietyTextPair baseGetLabel;
		public UILabel baseGetValue;
		public LanguageSocietyTextPair lastSocietyRankLabel;
		public UILabel lastSocietyRankValue;
		public UILabel lbSocietyRankAddValue;

		public LanguageSocietyTextPair lastPersonRankLabel;
		public UILabel lastPersonRankValue;
		public UILabel lbPersonRankAddValue;

		public LanguageSocietyTextPair lastConsumeDevoteLabel;
		public UILabel lastConsumeDevoteValue;

	}

	public UpLeftSide left;
	public UpRightSide right;
	/// <summary>
	/// Hidden by InitData and shown by OnRefresh, so this object appears only after the first
	/// successful reply.
	/// </summary>
	public GameObject initNullObj;
	public UIGrid container;

	public GameObject noDataContainer;
	protected NoDataController noDataController_;
	private UIRootComponent root_;
	private long lastTime_;
	/// <summary>
	/// The ranks stay -1 until the server answers; any value of zero or less is displayed as
	/// "1000+".
	/// </summary>
	private int lastRank_ = -1;
	private int myRank_ = -1;
	private int myDevoteRank_ = -1;
	/// <summary>
	/// Starts true so Update does nothing before the first reply. RequestRefresh and OnStateChange
	/// set it to true, and only RequestRefreshSuccess clears it.
	/// </summary>
	private bool isRequesting_ = true;
	private bool canOccupy_;
	private int availCount_;
	private int totalAvailCount_;
	/// <summary>
	/// Absolute time on the same clock as GameManager.GetCurrentTime; RefreshOccupyOpenTime counts
	/// down to it.
	/// </summary>
	private long nextTime_;
	private int societyRankAdd_;
	private int fameRankAdd_;
	private int devoteRankAdd_;
	private int baseCount_;


	/// <summary>
	/// Rebuilt from scratch on each successful reply; items holds the item objects cloned for it,
	/// which are destroyed before every rebuild.
	/// </summary>
	private List<SocietyTerritoryInfo> territoryCache_ = new List<SocietyTerritoryInfo>();
	private List<GameObject> items = new List<GameObject>();

	/// <summary>
	/// The listener is keyed by this instance's ID, and OnClose removes it with the same key.
	/// </summary>
	private void Awake()
	{
		root_ = gameObject.GetComponent<UIRootComponent>();
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
	}

	/// <summary>
	/// InitData runs before the panel is activated so stale values are never shown, and the request
	/// comes last so its reply finds the labels already reset.
	/// </summary>
	private void NextFrame(GameObject go)
	{
		InitData();
		panelObject.SetActive(true);
		RequestRefresh();
	}

	private void InitData()
	{
		left.lordLabel.Refresh();
		left.lordChapterName.text = string.Empty;
		left.noLordLabel.Refresh();
		left.lordObj.SetActive(true);
		left.noLordLabel.Active(false);
		left.territoryCountLabel.Refresh();
		left.territoryCountValue.text = string.Empty;
		left.occupyTimeValueLabel.text = string.Empty;
		left.occupyCDTimeLabel.Refresh();
		left.occupyCDTimeValue.text = string.Empty;
		left.speedupBtnLabel.Refresh();
		left.occupyCDTimeObj.SetActive(true);
		left.produceLabel.Refresh();
		left.produceValue.text = string.Empty;
		left.noPermitProduceLabel.Refresh();
		left.produceObject.SetActive(true);
		left.noPermitProduceLabel.Active(false);

		right.baseGetLabel.Refresh();
		right.baseGetValue.text = string.Empty;
		right.lastSocietyRankLabel.Refresh();
		right.lastSocietyRankValue.text = string.Empty;
		right.lastPersonRankLabel.Refresh();
		right.lastPersonRankValue.text = string.Empty;
		right.lastConsumeDevoteLabel.Refresh();
		right.lastConsumeDevoteValue.text = string.Empty;
		title.Refresh();

		UIEventListener.Get(closeBtnObj).onClick = OnClose;
		initNullObj.SetActive(false);
	}

	private void RequestRefresh()
	{
		// The reply arrives later through RequestRefreshSuccess or RequestRefreshFail.
		SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_TERRITORY_INFO,
			new CSharpCallbackFun(RequestRefreshSuccess), new CSharpCallbackFun(RequestRefreshFail));

		isRequesting_ = true;
		SocketManager.GetInstance().Send(socketNetCommand);
	}

	private void RequestRefreshSuccess(JsonValue json)
	{
		isRequesting_ = false;

		lastRank_ = json.Get("societyRank").GetInt();
		myRank_ = json.Get("myRank").GetInt();
		// Any positive value counts as true; zero or a negative value counts as false.
		canOccupy_ = json.Get("canOccupy").GetInt() <= 0 ? false : true;
		availCount_ = json.Get("availCount").GetInt();
		totalAvailCount_ = json.Get("totalAvailCount").GetInt();
		myDevoteRank_ = json.Get("myDevoteRank").GetInt();
		nextTime_ = json.Get("nextTime").GetInt();
		societyRankAdd_ = json.Get("societyRankAdd").GetInt();
		fameRankAdd_ = json.Get("fameRankAdd").GetInt();
		devoteRankAdd_ = json.Get("devoteRankAdd").GetInt();
		baseCount_ = json.Get("baseCount").GetInt();

		SocietyInfo selfSocietyInfo = SocietyManager.GetInstance().GetSocietyInfo();
		// Stored on the shared SocietyInfo, where SocietyUtility.GetRemainFreezeTime reads it for
		// the freeze countdown.
		selfSocietyInfo.SetOccupyOpenTime(json.Get("occupyOpenTime").GetInt());
		// With no personal rank (zero or less), both counts are forced to 0, so the produce label
		// reads "0/0" and every item receives NoAvailCount.
		if (myRank_ <= 0)
		{
			availCount_ = 0;
			totalAvailCount_ = 0;
		}

		territoryCache_.Clear();
		JsonValue chapterJson = json.Get("chapterIds");
		// Each chapter entry is parsed into its own SocietyTerritoryInfo and paired with the
		// reward config looked up by its chapter id.
		for (int i = 0; i < chapterJson.GetLength(); i++)
		{
			SocietyTerritoryInfo data = new SocietyTerritoryInfo();
			data.Init(chapterJson.Get(i));
			
			// 关联奖励配置
			int chapterId = data.GetChapterId();
			OccupyRewardConfig rewardConfig = OccupyConfigManager.GetInstance().GetRewardConfig(chapterId);
			data.SetReward(rewardConfig);
			
			territoryCache_.Add(data);
		}
		
		lastTime_ = GameManager.GetInstance().GetCurrentTime();
		OnRefresh();
	}

	private void RequestRefreshFail(JsonValue json)
	{
		int state = NetUtility.GetStatusCode(json);
		// Only status 3026 closes the panel. For any other code nothing changes and isRequesting_
		// stays true, so Update remains idle.
		if(state == 3026)
		{
			OnClose(this.gameObject);
			return;
		}
	}

	private void OnRefresh()
	{
		initNullObj.SetActive(true);
		SocietyInfo selfSocietyInfo = SocietyManager.GetInstance().GetSocietyInfo();
		int chapterId = selfSocietyInfo.GetLordChapter();
		long occupyOpenTime = selfSocietyInfo.GetOccupyOpenTime();
		
		// A lord chapter id of 0 means the society has none, so the "no lord" label replaces the
		// chapter name.
		if (chapterId != 0)
		{
			left.lordObj.SetActive(true);
			left.noLordLabel.Active(false);
			left.lordChapterName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
		}
		else
		{
			left.lordObj.SetActive(false);
			left.noLordLabel.Active(true);
		}

		left.territoryCountValue.text = territoryCache_.Count.ToString();
		RefreshOccupyCDTime();

		// Concatenating the int 1000 with "+" yields the text "1000+".
		right.lastSocietyRankValue.text = lastRank_ <= 0 ? 1000 + "+" : lastRank_.ToString();
		right.lastPersonRankValue.text = myRank_ <= 0 ? 1000 + "+" : myRank_.ToString();
		right.lastConsumeDevoteValue.text = GlobalConfigManager.ConsumeDevoteNumber.ToString();
		right.baseGetValue.text = baseCount_.ToString();

		// When occupation is possible, production is hidden and the rank bonuses use the "maybe
		// add" texts. Otherwise the produce value shows availCount_/totalAvailCount_ and the plain
		// "add" texts are used. A bonus of zero or less leaves its label empty in both cases.
		if (canOccupy_)
		{
			BJDebug.Log("canOccupy_" + canOccupy_);
			left.produceObject.SetActive(false);
			left.noPermitProduceLabel.Active(true);
			left.occupingTimeLabel.Refresh();

			right.lbSocietyRankAddValue.text = societyRankAdd_ <= 0 ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_society_rank_maybe_add.ToString()), societyRankAdd_);
			right.lbPersonRankAddValue.text = fameRankAdd_ <= 0 ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_rank_maybe_add.ToString()), fameRankAdd_);
			
			foreach (GameObject info in noOccupyInfos)
			{
				info.SetActive(false);
			}

			foreach(GameObject info in canOccupyInfos)
			{
				info.SetActive(true);
			}

			foreach(WidgetsSequence seq in noOccupySeqs)
			{
				seq.Refresh();
			}
		}
		else
		{
			BJDebug.Log("canOccupy_" + canOccupy_);
			left.produceValue.text = availCount_ + "/" + totalAvailCount_;
			left.noPermitProduceLabel.Active(false);
			right.lbSocietyRankAddValue.text = societyRankAdd_ <= 0 ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_society_rank_add.ToString()), societyRankAdd_);
			right.lbPersonRankAddValue.text = fameRankAdd_ <= 0 ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_rank_add.ToString()), fameRankAdd_);
			
			left.occupiedTimeLabel.Refresh();

			foreach (GameObject info in canOccupyInfos)
			{
				info.SetActive(false);
			}
			foreach(GameObject info in noOccupyInfos)
			{
				info.SetActive(true);
			}
			foreach(WidgetsSequence seq in noOccupySeqs)
			{
				seq.Refresh();
			}
		}
		// If nextTime_ has already passed, this can trigger OnStateChange right away during the
		// refresh.
		RefreshOccupyOpenTime();

		if (territoryCache_.Count== 0)
		{
			AddNoDataPanel();
		}
		else
		{
			RemoveNoDataPanel();
		}

		// DestroyImmediate removes the old items before new ones are cloned into the container, so
		// Reposition only lays out the current set.
		foreach(GameObject go in items)
		{
			DestroyImmediate(go);
		}
		items.Clear();
		// The template is active only while clones are made and is switched off afterwards, so it
		// never shows as an item itself.
		preTerritoryItem.gameObject.active = true;
		foreach (SocietyTerritoryInfo ele in territoryCache_)
		{
			SocietyTerritoryItem item = SocietyTerritoryItem.Create(preTerritoryItem, container.gameObject, ele, canOccupy_);
			items.Add(item.gameObject);
			item.gameObject.SetActive(true);
			item.SetTerritoryPage(this);
			// With no available count left, each new item is told so; DontRequireReceiver avoids
			// an error if an item has no NoAvailCount handler.
			if (availCount_ <= 0)
			{
				item.gameObject.SendMessage("NoAvailCount", SendMessageOptions.DontRequireReceiver);
			}
		}

		preTerritoryItem.gameObject.active = false;
		container.Reposition();		
	}

	private void Update()
	{
		if (isRequesting_)
		{
			return;
		}

		RefreshOccupyCDTime();
		RefreshOccupyOpenTime();
	}

	/// <summary>
	/// A positive remaining freeze time shows the countdown, and the speed-up button appears only
	/// when canOccupy_ is true; its click handler is reassigned on every call. When the freeze time
	/// is zero or less, the button and both texts are cleared.
	/// </summary>
	private void RefreshOccupyCDTime()
	{
		long time = SocietyUtility.GetRemainFreezeTime();
		if (time > 0)
		{
			left.speedupBtnObj.SetActive(canOccupy_);
			UIEventListener.Get(left.speedupBtnObj).onClick = OnSpeedup;
			left.occupyCDTimeLabel.Refresh();
			left.occupyCDTimeValue.text = SocietyUtility.GetRemainTimeStr();
		}
		else
		{
			left.speedupBtnObj.SetActive(false);
			left.occupyCDTimeLabel.label.text = string.Empty;
			left.occupyCDTimeValue.text = string.Empty;
		}
	}

	private void RefreshOccupyOpenTime()
	{
		// Example: nextTime_ 1000 and current time 940 give 60 seconds, shown as "00:01:00".
		TimeSpan time = TimeSpan.FromSeconds(nextTime_ - (GameManager.GetInstance().GetCurrentTime()));
		if (canOccupy_)
		{
			// Once nextTime_ has passed, OnStateChange sets isRequesting_, which halts Update, so
			// the state-change dialog is created only once.
			if (time.Ticks < 0)
			{
				OnStateChange();
				left.occupyTimeValueLabel.text = string.Empty;
				return;
			}
			left.occupyTimeValueLabel.text = time.ToString();
		}
		else
		{
			if (time.Ticks < 0)
			{
				OnStateChange();
				left.occupyTimeValueLabel.text = string.Empty;
				return;
			}
			left.occupyTimeValueLabel.text = time.ToString();
		}
	}

	/// <summary>
	/// Confirming the dialog runs OnClose.
	/// </summary>
	private void OnStateChange()
	{
		isRequesting_ = true;
		ConfirmDlg.CreateInfo(OnClose, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_state_change.ToString()), true);
	}

	/// <summary>
	/// The listener is removed with the same instance-ID key that Awake used.
	/// </summary>
	private void OnClose(GameObject go)
	{
		root_.RemoveEventListener("NextFrame", GetInstanceID().ToString());
		root_.EndWithMask();
	}

	private void OnSpeedup(GameObject go)
	{
		// A cost of zero or less means the freeze has ended, so no dialog opens.
		int cost = SocietyUtility.GetSpeedupMoneyRequire();
		if (cost <= 0)
		{
			return;
		}
		ConfirmDlg.CreateConfirm(OnConfirmSpeedup, null,
			string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_confirm_speedup.ToString()), cost), true);
	}

	private void OnConfirmSpeedup(GameObject go)
	{
		// The cost is recomputed because time has passed since the dialog opened, and the money
		// check uses that newer value.
		int cost = SocietyUtility.GetSpeedupMoneyRequire();
		if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}

		// Only a success callback is registered.
		SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_OCCUPY_SPEED_UP,
			new CSharpCallbackFun(OnSpeedupSuccess));

		SocketManager.GetInstance().Send(socketNetCommand);
	}

	private void OnSpeedupSuccess(JsonValue json)
	{
		// Setting the open time to 0 makes GetRemainFreezeTime negative, so RefreshOccupyCDTime
		// clears the countdown and hides the button.
		NetUtility.ProcessCurrency(json, true);
		SocietyInfo selfSocietyInfo = SocietyManager.GetInstance().GetSocietyInfo();
		selfSocietyInfo.SetOccupyOpenTime(0);
		RefreshOccupyCDTime();
	}

	#region NoDataPanel INTERFACE

	/// <summary>
	/// Repeated calls create only one controller; RemoveNoDataPanel ends it and clears the
	/// reference so it can be created again.
	/// </summary>
	public void AddNoDataPanel()
	{
		if (noDataController_ != null)
		{
			return;
		}
		noDataController_ = NoDataController.Create(noDataContainer);
	}

	public void RemoveNoDataPanel()
	{
		if (noDataController_ != null)
		{
			noDataController_.End();
		}
		noDataController_ = null;
	}

	#endregion

	public bool hasAvailCount()
	{
		return availCount_ > 0;
	}

	/// <summary>
	/// Each call spends one count and updates the label, for example "1/3" becomes "0/3". Once the
	/// count is zero or less, every existing item is sent NoAvailCount.
	/// </summary>
	public void DecAvailCount()
	{
		availCount_--;
		left.produceValue.text = availCount_ + "/" + totalAvailCount_;
		if (availCount_ <= 0)
		{
			foreach (GameObject item in items)
			{
				item.SendMessage("NoAvailCount", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
