/*
 * Drives the society management panel: it fills in the header labels from the cached SocietyInfo,
 * switches between the member, notice, activity, territory and log tabs, and keeps the member list
 * in step with server results. Awake wires the button clicks and registers SocietyManager event
 * listeners under this component's instance ID, and OnDestroy removes them under that same key.
 * Server replies come back as events whose handlers call InitUI or edit single member items, so
 * most updates run event first, then redraw. The member grid is built by cloning the
 * societyMemberItem template into its parent UIGrid, and the clones are tracked in memberList.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietyManagerController : MonoBehaviour {
	public UILabel societyName;
	public UILabel societyOwnerName;
	public UILabel societyCounter;
	public UILabel labFame;
	public UILabel labRank;
	public UILabel labTerriory;
	public UILabel noticeTitle;
	public UILabel noticeContent;
	public UILabel noticeEditText;

	public LanguageSocietyTextPair tagSocietyOwner;
	public LanguageSocietyTextPair tagSocietyCounter;
	public LanguageSocietyTextPair tagSocietyTerriory;
	public LanguageSocietyTextPair tagSocietyMember;
	public LanguageSocietyTextPair tagSocietyNotice;
	public UILabel tagSocietyTerriory2;
	public LanguageSocietyTextPair tagSocietyActivity;
	public LanguageSocietyTextPair tagSocietyLog;
	public LanguageSocietyTextPair tagSocietyManager;
	public LanguageSocietyTextPair tagSocietySender;
	public LanguageSocietyTextPair tagSocietyQuit;
	public LanguageSocietyTextPair tagSocietyDonate;
	public LanguageSocietyTextPair tagSocietyTerritoryTitle;
	public LanguageSocietyTextPair tagSocietyTerritoryContent;
	public LanguageSocietyTextPair tagSocietyTerritorySee;
	public LanguageSocietyTextPair tagSocietyGVGTitle;
	public LanguageSocietyTextPair tagSocietyGVGContent;
	public LanguageSocietyTextPair tagSocietyGVGEnter;

	public UITexture societyLogo;

	public GameObject kingView;

	public GameObject btnClose;
	public GameObject btnQuit;
	public GameObject btnEdit;
	public GameObject bntSend;
	public GameObject btnMemberPage;
	public GameObject btnNoticePage;
	public GameObject btnActivityPage;
	public GameObject btnTerritoryPage;
	public GameObject btnLogPage;
	public GameObject btnSocietyLogo;
	public GameObject btnNoticeEdit;
	public GameObject btnGVGEnter;
	public GameObject btnTerritorySee;

	/// <summary>
	/// Set by ShowPage to the page that matched the requested object; it is left unchanged when no
	/// entry of pages matches.
	/// </summary>
	public GameObject curPage;
	public GameObject memberPage;
	public GameObject noticePage;
	public GameObject activityPage;
	public GameObject territoryPage;
	public GameObject preTerritoryPage;
	public GameObject preSocietySkillPage;
	public GameObject logPage;
	/// <summary>
	/// ShowPage reads the first pageLength entries, so pages must hold at least pageLength objects
	/// or indexing throws.
	/// </summary>
	public GameObject[] pages;
	public int pageLength = 5;

	public SocietyMemberItem societyMemberItem;
	public SocietyActivityItem societyActivityItem;

	public UITable leaderTable;
	public UITable countTable;
	public UITable territoryTable;
	public GameObject gvgObj;
	public GameObject redTipObj;

	private SocietyManager societyManager;
	private SocietyInfo societyInfo;

	/// <summary>
	/// Set again by the create, open/info and buy-logo events, and cleared at the end of
	/// UpdateMemberPage.
	/// </summary>
	private bool memberPageDirty = true;
	private bool activityPageDirty = true;

	/// <summary>
	/// Every member clone made by UpdateMemberPage is added here, and PurgeChildren destroys and
	/// clears them. The template item is never added, so it survives a purge.
	/// </summary>
	private List<GameObject> memberList = new List<GameObject>();

	public TabButtonController[] tabButtons;
	/// <summary>
	/// Starts as btnMemberPage. OnSelectedEventHandler returns early when asked to select this same
	/// button again.
	/// </summary>
	private GameObject lastSelectedBtn;

	private BaseSocietyTerritoryPage territoryPageItem;
	
	public void Awake() {
		OnAwakeEventHandler();
	}

	/// <summary>
	/// Registers this panel object with RedTipManager, then resets the society red tips. OnDestroy
	/// undoes this only when a panel object is still registered.
	/// </summary>
	void Start() {
		
		RedTipManager.GetInstance().SetCurPanelObj(this.gameObject);
		RedTipManager.GetInstance().ResetSocietyRed();
	}

	public void OnDestroy() {
		// Each removal uses the same instance ID string that OnAwakeEventHandler passed when
		// adding, which is what ties the pair together.
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_CREATE_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_OPEN_OR_INFO_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_QUIT_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_KICK_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_INFO_EDIT_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_UPGRADE_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_DEMOTION_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_UPDATE_LOG_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_FETCH_LOG_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_APPLY_LOGO, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_TRANSFER_SUCCESS_EVENT, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_BUY_LOGO, GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener(SocietyManager.GVG_STATUE_SUCCESS_EVENT, GetInstanceID().ToString());
		
		if(RedTipManager.GetInstance().GetCurPanelObj() != null){
			RedTipManager.GetInstance().SetCurPanelObj(null);
			RedTipManager.GetInstance().ResetSocietyRed();
			RedTipManager.GetInstance().ResetNavigationRed();
		}
	}

	/// <summary>
	/// Caches the manager and its current SocietyInfo, then binds the buttons and event listeners.
	/// The logo button is optional, so it is bound only when assigned.
	/// </summary>
	private void OnAwakeEventHandler() {
		societyManager = SocietyManager.GetInstance();
		societyInfo = societyManager.GetSocietyInfo();

		UIEventListener.Get(btnQuit).onClick = OnQuitEventHandler;
		UIEventListener.Get(btnEdit).onClick = OnEditEventHandler;
		UIEventListener.Get(bntSend).onClick = OnSendMsgEventHandler;

		UIEventListener.Get(btnMemberPage).onClick = OnMemberPageEventHandler;
		UIEventListener.Get(btnNoticePage).onClick = OnNoticePageEventHandler;
		UIEventListener.Get(btnActivityPage).onClick = OnActiveityPageEventHandler;
		UIEventListener.Get(btnTerritoryPage).onClick = OnTerritoryPageEventHandler;
		UIEventListener.Get(btnLogPage).onClick = OnLogPageEventHandler;

		UIEventListener.Get(btnTerritorySee).onClick = OnSeeTerritoryEventHandler;

		UIEventListener.Get(btnGVGEnter).onClick = OnEnterGVGEventHandler;

		if (btnSocietyLogo != null) {
			UIEventListener.Get(btnSocietyLogo).onClick = OnOpenSocietyLogoEventHandler;
		}

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_CREATE_SUCCESS_EVENT, () => {
			memberPageDirty = true;
			InitUI();
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_OPEN_OR_INFO_EVENT, () => {
			memberPageDirty = true;
			InitUI();
		}, GetInstanceID().ToString());

		// The member page is selected and rebuilt first, then every tracked clone is destroyed, so
		// the grid ends up empty after a quit.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_QUIT_SUCCESS_EVENT, () => {
			OnMemberPageEventHandler(btnMemberPage);
			PurgeChildren(societyMemberItem.gameObject.transform.parent.gameObject);
		}, GetInstanceID().ToString());

		// Kick, upgrade, demotion and transfer all read the affected member from GetCurTargetId at
		// the moment the event fires.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_KICK_SUCCESS_EVENT, () => {
			RemoveMemberItem (SocietyManager.GetInstance().GetCurTargetId());
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_UPGRADE_SUCCESS_EVENT, () => {
			UpgradeMemberItem(SocietyManager.GetInstance().GetCurTargetId());
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_DEMOTION_SUCCESS_EVENT, () => {
			DemotionMemberItem(SocietyManager.GetInstance().GetCurTargetId());
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_TRANSFER_SUCCESS_EVENT, () => {
			TransferMemberItem(SocietyManager.GetInstance().GetCurTargetId());
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_INFO_EDIT_EVENT, () => {
			InitUI();
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_UPDATE_LOG_SUCCESS_EVENT, () => {
			noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_FETCH_LOG_SUCCESS_EVENT, () => {
			noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
		}, GetInstanceID().ToString());

		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_APPLY_LOGO, () => {
			SetSocietyLogo();
		}, GetInstanceID().ToString());

		// Only marks the member page dirty unless that page is currently shown, in which case it
		// is rebuilt at once.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_BUY_LOGO, () => {
			memberPageDirty = true;
			if (memberPage && memberPage.activeSelf) {
				UpdateMemberPage(ShowPage(memberPage));
			}
		}, GetInstanceID().ToString());

		// The status is cast to GvgStateType. The GVG entry stays hidden for blank, cancel or a
		// raw value of 0, and any other status shows it.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.GVG_STATUE_SUCCESS_EVENT, (() => {
			GvgStateType status = (GvgStateType)SocietyManager.GetInstance().GetCurGVGStatus();
			if (status == GvgStateType.blank || (int)status == 0 || status == GvgStateType.cancel) {
				gvgObj.SetActive(false);
			}else {
				gvgObj.SetActive(true);
			}
		}), GetInstanceID().ToString());

		tagSocietyOwner.Refresh();
		tagSocietyCounter.Refresh();
		tagSocietyTerriory.Refresh();
		tagSocietyMember.Refresh();
		tagSocietyNotice.Refresh();
		tagSocietyActivity.Refresh();
		tagSocietyLog.Refresh();
		tagSocietyManager.Refresh();
		tagSocietySender.Refresh();
		tagSocietyQuit.Refresh();
		tagSocietyDonate.Refresh();
		tagSocietyTerritoryTitle.Refresh();
		tagSocietyTerritoryContent.Refresh();
		tagSocietyTerritorySee.Refresh();
		tagSocietyGVGTitle.Refresh();
		tagSocietyGVGContent.Refresh();
		tagSocietyGVGEnter.Refresh();

		// On versions below VERSION_CODE_22, the second territory label shows the territory-page
		// text. From that version on, it shows the activity-page text.
		if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_22) {
			tagSocietyTerriory2.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_terriory_page.ToString());
		}else {
			tagSocietyTerriory2.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_activity_page.ToString());
		}

		// The ": " suffix is added after the Refresh calls above, so it follows whatever localized
		// text Refresh put in the label.
		tagSocietyOwner.label.text = tagSocietyOwner.label.text + ": ";
		tagSocietyCounter.label.text = tagSocietyCounter.label.text + ": ";
		tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ": ";
		tagSocietyDonate.label.text = tagSocietyDonate.label.text + ": ";

		if (btnSocietyLogo != null) {
			btnSocietyLogo.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_society_tile");
		}

		// Seeds the tab selection so the first OnSelectedEventHandler call has a previous button
		// to compare against.
		lastSelectedBtn = btnMemberPage;
	}

	/// <summary>
	/// Re-reads SocietyInfo from the manager before any label is set, so every setter below works
	/// on the same fresh snapshot. It ends by opening the member tab.
	/// </summary>
	public void InitUI() {
		societyInfo = societyManager.GetSocietyInfo();

		SetFameLabel();
		SetRankLabel();
		SetSocietyName();
		SetScoietyOwnerName();
		SetSocietyCounter();
		SetSocietyLogo();
		SetSocietyTorriotry();

		SetEditBtn();
		SetSocietyNotice();
		// Must run before OnMemberPageEventHandler. Its last call leaves lastSelectedBtn set to
		// the member button, so the following selection returns early and the member tab stays
		// highlighted.
		SetSocietyDefaultSelected();

		OnMemberPageEventHandler(btnMemberPage);
	}

	private void SetFameLabel() {
		int fame = societyInfo.GetSocietyFame();
		labFame.text = fame.ToString();
	}

	/// <summary>
	/// A negative rank is shown as the localized no-rank text. Zero and above are shown as the
	/// plain number, so rank 0 displays "0".
	/// </summary>
	private void SetRankLabel() {
		string strRank = string.Empty;
		int rank = societyInfo.GetSocietyRank();
		if (rank < 0) {
			strRank = LanguageManager.GetInstance().GetText("society_no_rank_tip");
		} else {
			strRank = rank.ToString();
		}
		labRank.text = strRank;
	}

	private void SetSocietyName() {
		string name = societyInfo.GetSocietyName();
		societyName.text = name;
	}

	private void SetScoietyOwnerName() {
		// Cleared first so a society without an owner shows an empty name rather than the previous
		// one.
		societyOwnerName.text = string.Empty; 
		if (societyInfo.GetSocietyOwner() != null) {
			string name = societyInfo.GetSocietyOwner().GetSocietyUserName();
			societyOwnerName.text = name;
		}

		leaderTable.repositionNow = true;
	}

	private void SetSocietyCounter() {
		// Shown as count/limit; for example 12 members with a limit of 30 gives "12/30". The table
		// is repositioned because the label width can change.
		string memberInfo = "" + societyInfo.GetSocietyMemberCount() + "/" + societyInfo.GetSocietyMemberLimit();
		societyCounter.text = memberInfo;

		countTable.repositionNow = true;
	}

	private void SetSocietyTorriotry() {
		int count = societyInfo.GetTerrioryNum();
		labTerriory.text = count.ToString();

		territoryTable.repositionNow = true;
	}

	/// <summary>
	/// When no badge part exists for the logo ID, both the texture and the king marker keep their
	/// previous state.
	/// </summary>
	private void SetSocietyLogo() {
		int logoId = societyInfo.GetSocietyLogoID();
		SailPartType part = SailFactory.GetInstance().GetBadgePart(logoId);
		if(part!=null){
			societyLogo.mainTexture = (Texture2D)Resources.Load(part.texturePath_);
			if (societyInfo.IsKing()) {
				kingView.SetActive(true);
			}else {
				kingView.SetActive(false);
			}
		}
	}

	private void SetSocietyNotice() {
		noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
	}

	/// <summary>
	/// Each false call clears every tab's highlight and moves lastSelectedBtn on: notice, member,
	/// activity, territory, log. The final member call then passes the same-button check and
	/// highlights the member tab alone.
	/// </summary>
	private void SetSocietyDefaultSelected() {
		OnSelectedEventHandler(btnNoticePage, false);
		OnSelectedEventHandler(btnMemberPage, false);
		OnSelectedEventHandler(btnActivityPage, false);
		OnSelectedEventHandler(btnTerritoryPage, false);
		OnSelectedEventHandler(btnLogPage, false);
		OnSelectedEventHandler(btnMemberPage, true);
	}

	/// <summary>
	/// Plain members lose the notice edit button. Any other duty shows it and binds its click
	/// handler.
	/// </summary>
	private void SetEditBtn() {
		if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)GrandpaDutyConstant.Member) {
			btnNoticeEdit.SetActive(false);
		}else {
			btnNoticeEdit.SetActive(true);
			UIEventListener.Get(btnNoticeEdit).onClick = OnNoticeEditHandler;
		}
	}

	private void OnQuitEventHandler(GameObject go) {
		// The quit request is sent only from the confirm callback. The cancel action is null.
		UIConfirmController.CreateWithText(name=> {
			SocietyManager.GetInstance().PullSocietyQuit();
		}, null, LanguageManager.GetInstance().GetText("society_quit_tip_text"));
	}

	private void OnEditEventHandler(GameObject go) {
		// Plain members get a short tip instead of the edit panel. The server is not contacted in
		// either branch.
		if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)(GrandpaDutyConstant.Member)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_member_cant_manager"));
		}else {
			SocietyEditController.Create();
		}
	}


	private void OnSendMsgEventHandler(GameObject go) {
		if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)(GrandpaDutyConstant.Member)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_member_cant_send_msg"));
		}else {
			// The info is re-read so the send panel gets the manager's current SocietyInfo rather
			// than the older cached one.
			societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
			SocietySendMsgController.Create(societyInfo);
		}
	}

	private void OnMemberPageEventHandler(GameObject go) {
		OnSelectedEventHandler(go, true);
		UpdateMemberPage(ShowPage(memberPage));
	}

	private void OnNoticePageEventHandler(GameObject go) {
		OnSelectedEventHandler(go, true);
		UpdateNoticePage(ShowPage(noticePage));
	}
	
	private void OnActiveityPageEventHandler(GameObject go) {
		OnSelectedEventHandler(go, true);
		ShowPage(activityPage);
	}

	/// <summary>
	/// Below VERSION_CODE_22 the territory tab does not switch pages; it opens preTerritoryPage as
	/// a separate UI and leaves the tab selection unchanged. From that version on, it asks for the
	/// GVG status before showing the page, and the GVG status event then toggles gvgObj.
	/// </summary>
	private void OnTerritoryPageEventHandler(GameObject go) {
		if (GamePlatform.GetInstance().GetVersionCode() < GlobalConfig.VERSION_CODE_22) {
			UIRootComponent.Create(preTerritoryPage);
		}else {
			SocietyManager.GetInstance().PullGVGStatue();
			OnSelectedEventHandler(go, true);
			ShowPage(territoryPage);
		} 
	}

	private void OnLogPageEventHandler(GameObject go) {
		OnSelectedEventHandler(go, true);
		UpdateLogPage(ShowPage(logPage));
	}

	private void OnNoticeEditHandler(GameObject go) {
		societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
		SocietyEditNoticeController.Create(societyInfo);
	}

	private void OnOpenSocietyLogoEventHandler(GameObject go) {
		// A one-shot listener: it is registered before the logo request is sent and removes itself
		// when it fires, then opens the logo panel. The removal uses this instance's ID key for
		// that event.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_GET_LOGO, () => {
			SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_GET_LOGO, GetInstanceID().ToString());
			SocietyLogoPanelController.Create();
		}, GetInstanceID().ToString());
		SocietyManager.GetInstance().PullSocietyLogo();
	}
	
	/// <summary>
	/// Activates the matching entry of pages and deactivates all the others. It returns the
	/// argument unchanged, so callers can chain a page update onto the switch.
	/// </summary>
	private	GameObject ShowPage(GameObject go) {
		for (int i = 0; i < pageLength; i++) {
			if (go == pages[i]) {
				go.SetActive(true);
				curPage = go;
			} else {
				pages[i].SetActive(false);
			}
		}
		return go;
	}
	
	/// <summary>
	/// Rebuilds the grid from scratch on each call. Old clones are destroyed, and items are then
	/// added in the order owner, vice owners, then members. The send button is shown only for
	/// managers.
	/// </summary>
	private void UpdateMemberPage(GameObject go) {
			societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
			int memberCount = societyInfo.GetSocietyMemberCount();

			GameObject childPrefab = societyMemberItem.gameObject;
			UIGrid gird = childPrefab.transform.parent.gameObject.GetComponent<UIGrid>();
			PurgeChildren(gird.gameObject);
			SocietyUserInfo myInfo = societyInfo.GetMyInfo();
			bool isManager = myInfo.IsSocietyManager();
			bntSend.SetActive(isManager);

			GameObject memberObj = null;
			SocietyUserInfo owner = societyInfo.GetSocietyOwner();
			List<SocietyUserInfo> viewOwners = societyInfo.GetSocietyViceOwners();
			List<SocietyUserInfo> members = societyInfo.GetSocietyMembers();

			List<SocietyUserInfo> allInfos = new List<SocietyUserInfo>();
			allInfos.Add(owner);
			allInfos.AddRange(viewOwners);
			allInfos.AddRange(members);

			for (int i = 0; i < allInfos.Count; i++) {
				// Null entries, such as a missing owner, are skipped, but i still advances. Clone
				// names can therefore have gaps; with no owner, the names start at "1".
				if (allInfos[i] == null) continue;
				memberObj = NGUITools.AddChild(gird.gameObject, childPrefab);
				memberObj.SetActive(true);
				memberObj.GetComponent<SocietyMemberItem>().UpdateItem(allInfos[i]);

				memberList.Add(memberObj);
				// The index name is how the upgrade, demotion and transfer handlers find each item
				// again with Find.
				memberObj.name = "" + i;
			}

			gird.repositionNow = true;

			memberPageDirty = false;
	}

	/// <summary>
	/// Destroys the first grid item whose ID matches, then updates the cached totals locally
	/// without a rebuild. An empty or null ID does nothing.
	/// </summary>
	private void RemoveMemberItem(string gpId) {
		if (string.IsNullOrEmpty(gpId)) return;

		GameObject childPrefab = societyMemberItem.gameObject;
		Transform gird = childPrefab.transform.parent;
		
		SocietyMemberItem[] members = gird.GetComponentsInChildren<SocietyMemberItem>();
		foreach (SocietyMemberItem member in members) {
			if (member.GetGpID() == gpId) {
				Destroy(member.gameObject);
				break;
			}
		}
		gird.gameObject.GetComponent<UIGrid>().repositionNow = true;

		societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
		SocietyUserInfo owner = societyInfo.GetSocietyOwner();
		List<SocietyUserInfo> viewOwners = societyInfo.GetSocietyViceOwners();
		List<SocietyUserInfo> members1 = societyInfo.GetSocietyMembers();
		
		List<SocietyUserInfo> allInfos = new List<SocietyUserInfo>();
		allInfos.Add(owner);
		allInfos.AddRange(viewOwners);
		allInfos.AddRange(members1);
		
		// Subtracts the removed member's fame from the society total. For example, a total of 1200
		// with a kicked member holding 300 becomes 900.
		for (int i = 0; i < allInfos.Count; i++) {
			if (allInfos[i] == null) continue;
			if (allInfos[i].GetSocietyUserID() == gpId) {
				societyInfo.SetSocietyFame(societyInfo.GetSocietyFame() - allInfos[i].GetSocietyUserFame());
				SetFameLabel();
			}
		}
		societyInfo = societyManager.GetSocietyInfo();
		// The count drops by one even if no item or entry matched; for example, 20/30 becomes
		// 19/30 before TickMember updates the lists.
		societyInfo.SetSocietyMemberCount(societyInfo.GetSocietyMemberCount() - 1);
		societyInfo.TickMember(gpId);
		SetSocietyCounter();
	}

	private void RemoveAllMemberItem() {
		GameObject childPrefab = societyMemberItem.gameObject;
		Transform gird = childPrefab.transform.parent;
		
		SocietyMemberItem[] members = gird.GetComponentsInChildren<SocietyMemberItem>();
		foreach (SocietyMemberItem member in members) {
			if (member.gameObject.active) {
				Destroy(member.gameObject);
			}
		}
		gird.gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// The duty change is applied only when an active grid item carries the ID. The existing clones
	/// are then refreshed in place instead of being rebuilt.
	/// </summary>
	private void UpgradeMemberItem(string gpId) {
		if (string.IsNullOrEmpty(gpId)) return;

		GameObject childPrefab = societyMemberItem.gameObject;
		Transform gird = childPrefab.transform.parent;
		
		SocietyMemberItem[] members = gird.GetComponentsInChildren<SocietyMemberItem>();
		foreach (SocietyMemberItem member in members) {
			if (member.gameObject.active) {
				if (member.GetGpID() == gpId) {
					SocietyManager.GetInstance().GetSocietyInfo().UpgradeDuty(gpId);
					break;
				}
			}
		}
		
		SocietyUserInfo owner = societyInfo.GetSocietyOwner();
		List<SocietyUserInfo> viewOwners = societyInfo.GetSocietyViceOwners();
		List<SocietyUserInfo> members1 = societyInfo.GetSocietyMembers();
		
		List<SocietyUserInfo> allInfos = new List<SocietyUserInfo>();
		allInfos.Add(owner);
		allInfos.AddRange(viewOwners);
		allInfos.AddRange(members1);

		Transform childTransform;
		int index = 0;
		// Walks the clone names "0", "1" and so on, and gives each one found the next entry of the
		// combined list. It stops when the entries run out or the names pass Count plus
		// memberList.Count, which leaves room for gaps in the names.
		for (int i = 0; index < allInfos.Count && i < allInfos.Count + memberList.Count; i++) {
			childTransform = gird.Find(i.ToString());
			if (childTransform) {
				childTransform.GetComponent<SocietyMemberItem>().UpdateItem(allInfos[index]);
				index++;
			}
		}

		societyInfo = societyManager.GetSocietyInfo();

		gird.gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Works like the upgrade handler but applies DemotionDuty before the in-place refresh.
	/// </summary>
	private void DemotionMemberItem(string gpId) {
		if (string.IsNullOrEmpty(gpId)) return;

		GameObject childPrefab = societyMemberItem.gameObject;
		Transform gird = childPrefab.transform.parent;
		
		SocietyMemberItem[] members = gird.GetComponentsInChildren<SocietyMemberItem>();
		
		foreach (SocietyMemberItem member in members) {
			if (member.gameObject.active) {
				if (member.GetGpID() == gpId) {
					SocietyManager.GetInstance().GetSocietyInfo().DemotionDuty(gpId);
					break;
				}
			}
		}
		
		SocietyUserInfo owner = societyInfo.GetSocietyOwner();
		List<SocietyUserInfo> viewOwners = societyInfo.GetSocietyViceOwners();
		List<SocietyUserInfo> members1 = societyInfo.GetSocietyMembers();
		
		List<SocietyUserInfo> allInfos = new List<SocietyUserInfo>();
		allInfos.Add(owner);
		allInfos.AddRange(viewOwners);
		allInfos.AddRange(members1);

		Transform childTransform;
		int index = 0;
		// Same name walk as in the upgrade handler: found clones take the combined-list entries in
		// order.
		for (int i = 0; index < allInfos.Count && i < allInfos.Count + memberList.Count; i++) {
			childTransform = gird.Find(i.ToString());
			if (childTransform) {
				childTransform.GetComponent<SocietyMemberItem>().UpdateItem(allInfos[index]);
				index++;
			}
		}
		
		societyInfo = societyManager.GetSocietyInfo();
		
		gird.gameObject.GetComponent<UIGrid>().repositionNow = true;
		
	}

	/// <summary>
	/// Works like the upgrade handler but applies TransferDuty, which can change who is listed as
	/// owner, before the refresh.
	/// </summary>
	private void TransferMemberItem(string gpId) {
		if (string.IsNullOrEmpty(gpId)) return;

		GameObject childPrefab = societyMemberItem.gameObject;
		Transform gird = childPrefab.transform.parent;
		
		SocietyMemberItem[] members = gird.GetComponentsInChildren<SocietyMemberItem>();
		
		foreach (SocietyMemberItem member in members) {
			if (member.gameObject.active) {
				if (member.GetGpID() == gpId) {
					SocietyManager.GetInstance().GetSocietyInfo().TransferDuty(gpId);
					break;
				}
			}
		}

		SocietyUserInfo owner = societyInfo.GetSocietyOwner();
		List<SocietyUserInfo> viewOwners = societyInfo.GetSocietyViceOwners();
		List<SocietyUserInfo> members1 = societyInfo.GetSocietyMembers();
		
		List<SocietyUserInfo> allInfos = new List<SocietyUserInfo>();
		allInfos.Add(owner);
		allInfos.AddRange(viewOwners);
		allInfos.AddRange(members1);

		Transform childTransform;
		int index = 0;
		// Refreshes the clones in place with the reordered owner, vice-owner and member lists.
		for (int i = 0; index < allInfos.Count && i < allInfos.Count + memberList.Count; i++) {
			childTransform = gird.Find(i.ToString());
			if (childTransform) {
				childTransform.GetComponent<SocietyMemberItem>().UpdateItem(allInfos[index]);
				index++;
			}
		}
		
		societyInfo = societyManager.GetSocietyInfo();
		
		gird.gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Sets the static texts and sends the fetch request. The notice text itself arrives later
	/// through the SOCIETY_FETCH_LOG_SUCCESS_EVENT listener.
	/// </summary>
	private void UpdateNoticePage(GameObject go) {
		noticeTitle.text = LanguageManager.GetInstance().GetText("dialog_society_notice_board_title");
		noticeEditText.text = LanguageManager.GetInstance().GetText("dialog_society_edit_notice_btn");
		SocietyManager.GetInstance().PullSocietyFecthLog(SocietyManager.GetInstance().GetSocietyInfo().GetSocietyID());
	}

	private void UpdateActivityPage(GameObject go) {
		if (activityPageDirty) {
			int memberCount = societyManager.GetSocietyInfo().GetSocietyMemberCount();
			
			GameObject childPrefab = societyActivityItem.gameObject;
			UIGrid gird = childPrefab.transform.parent.gameObject.GetComponent<UIGrid>();
			
			for (int i = 0; i < memberCount; i++) {
				GameObject memberObj = NGUITools.AddChild(gird.gameObject, childPrefab);
				memberObj.SetActive(true);
			}
			
			gird.repositionNow = true;
			activityPageDirty = false;
		}
	}

	private void UpdateTerritoryPage(GameObject go) {
		territoryPageItem.OnOpenPage(go);
	}
	
	/// <summary>
	/// Sends a log request with the manager's last log time and 100 as arguments. Nothing on the
	/// page changes here directly.
	/// </summary>
	private void UpdateLogPage(GameObject go) {
		SocietyManager.GetInstance().PullSocietyLog(SocietyManager.GetInstance().GetLastLogTime(), 100);
	}

	/// <summary>
	/// Destroys only the clones tracked in memberList; the object passed in is not searched.
	/// Entries already destroyed elsewhere fail the Unity null check and are skipped.
	/// </summary>
	private	  void PurgeChildren(GameObject go) {
		GameObject memberObj;
		for (int i = 0; i < memberList.Count; i++) {
			memberObj = memberList[i];
			if(memberObj){
				Destroy(memberObj);
			}
		}
		memberList.Clear();
	}

	/// <summary>
	/// Returns early when the button is already the last one selected. Otherwise it clears every
	/// tab's highlight, sets the clicked tab to the given state, and records it as the last
	/// selected button.
	/// </summary>
	private void OnSelectedEventHandler(GameObject go, bool selected) {
		if (lastSelectedBtn.GetInstanceID() == go.GetInstanceID()) {
			return;
		}

		foreach (TabButtonController tabButton in tabButtons) {
			tabButton.IsSelect = false;
		}
		
		TabButtonController selectButton = go.GetComponent<TabButtonController>();
		selectButton.IsSelect = selected;

		lastSelectedBtn = go;
	}

	private void OnSeeTerritoryEventHandler(GameObject go) {
		UIRootComponent.Create(preTerritoryPage);
	}

	private void OnEnterGVGEventHandler(GameObject go) {
		// Opens the GVG tab panel from its resource path. The returned panel is not used
		// afterwards.
		SocietyGVGTabController panel = SocietyGVGTabController.Create("Society/SocietyGVGTabPanel");
	}

	private void DoShowSocietyApply(bool newState) {
		NGUITools.SetActive(redTipObj.gameObject, newState);
	}
}
