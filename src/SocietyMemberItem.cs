/*
 * Drives one row of the society member list and the shared popup it opens. UpdateItem copies a
 * SocietyUserInfo into the row's labels, head icon, rank and online status, and keeps the info and
 * the member's id. Awake wires click, select and drag events on the row. Those handlers locate a
 * SocietyPopupDlg named PopupDialog three levels up, fill it with the stored member info, and
 * show, move or hide it. GetTouchPosition lines the popup up with the row inside the scrolling
 * panel.
 */
using UnityEngine;
using System;

public class SocietyMemberItem : MonoBehaviour
{
	/// <summary>
	/// NGUI color markup: the role text is wrapped in a hex color tag and closed by [-].
	/// </summary>
	private const string OWNER_COLOR = "[ffd21e]{0}[-]";
	private const string VICE_COLOR = "[cedbff]{0}[-]";
	private const string MEMBER_COLOR = "[fff9e0]{0}[-]";
	public UILabel labLv;
	public UILabel labFame;
	public UILabel labRank;
	public UILabel labName;
	public UILabel labMemberRank;
	public UILabel labDonate;
	public UILabel labStatus;
	public UILabel lbContribution;
	public UILabel contributionTrans;
	public UISprite texHeadIcon;
	public UISprite texBg;
	public UISprite statusLight;
	public WidgetsSequence sequences;
	private int itemType_ = 0;
	private string memberGpId_;
	private SocietyUserInfo memInfo_;
	/// <summary>
	/// The shared popup, resolved on the first accepted click. Until then, the select and drag
	/// handlers leave any popup alone.
	/// </summary>
	private SocietyPopupDlg lastItem = null;


	public void Awake()
	{		
		UIEventListener.Get(this.gameObject).onClick  	= OnClickEventHandler;
		UIEventListener.Get(this.gameObject).onSelect 	= OnSelectEventHandler;
		UIEventListener.Get(this.gameObject).onDrag		= OnDragEventHandler;
	}

	public void UpdateItem(SocietyUserInfo data)
	{
		memInfo_ = data;
		labLv.text   = data.GetSocietyUserLevel().ToString();
		labFame.text = data.GetSocietyUserFame().ToString();
		contributionTrans.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_donate.ToString()) + ":";
		lbContribution.text = data.GetSocietyUserDonateCount().ToString();
		SetRankLabel(data);
		
		// The donate label is always set to "0"; the member's donate count goes to lbContribution
		// instead.
		labDonate.text = "0";
		labStatus.text = GetLabelStatus( data.GetSocietyUserLastTime(),GameManager.GetInstance().GetCurrentTime());
		NGUIUtility.SetPlayerIcon(texHeadIcon.transform, data.GetSocietyUserIconID(),false);
		
		itemType_ = data.GetSocietyUserNobility();
		memberGpId_ =  data.GetSocietyUserID();
		// With a level caption of "Lv", level 35 and a name, this gives "Lv35 " followed by the
		// name. The whole string is then colored by nobility.
		string title = "{0}{1} {2}";
		string levelStr = string.Format(title,LanguageManager.GetInstance().GetText("dialog_label_level"), data.GetSocietyUserLevel(), data.GetSocietyUserName());
		levelStr = NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().GetNobilityColor(data.GetSocietyUserNobilityColor()), levelStr);
		labName.text = levelStr;
		// Nobility picks both the role caption and its color. President and vice president have
		// their own captions; any other value is shown as a plain member.
		if(itemType_ == (int)SocietyNobilityTitle.PRESIDENT)
			labMemberRank.text = string.Format(OWNER_COLOR, LanguageManager.GetInstance().GetText("society_my_owner_name"));
		else if(itemType_ == (int)SocietyNobilityTitle.VICE_PRESIDENT)
			labMemberRank.text = string.Format(VICE_COLOR,LanguageManager.GetInstance().GetText("society_vice_owner"));
		else
			labMemberRank.text = string.Format(MEMBER_COLOR,LanguageManager.GetInstance().GetText("society_member"));
	}

	public string GetGpID()
	{
		return memberGpId_;
	}
	 
	void OnSelectEventHandler(GameObject go, bool selected)
	{
		BJDebug.Log("OnSelectEventHandler");
		// Select events are ignored while the popup is showing.
		if(lastItem && lastItem.gameObject.activeSelf){
			return;
		}
		// If the last touch hit this row or one of its children, the popup is hidden instead of
		// reshown.
		if(UICamera.lastHit.transform != null)
		{
			bool isMe = NGUITools.IsChild(transform, UICamera.lastHit.transform);
			if(isMe && lastItem)
			{
				lastItem.gameObject.SetActive(false);
				return;
			}
		}

		if(lastItem)
		{
			// Otherwise the popup's visibility follows the selected flag, and it is moved and
			// refilled for this row.
			lastItem.gameObject.SetActive(selected);
			lastItem.transform.localPosition = GetTouchPosition(lastItem.transform);
			lastItem.SetItemType(memInfo_);
		}
	}

	private void OnClickEventHandler(GameObject go)
	{
		if(lastItem && lastItem.gameObject.activeSelf){
			return;
		}
		BJDebug.Log("OnClickEventHandler");
		// Clicking the current player's own row never opens the popup, and hides the popup if one
		// is known.
		if(PlayerInfo.GetInstance().GetUserId() == memberGpId_){
			if(lastItem){
				lastItem.gameObject.SetActive(false);
			}
			return ;
		}
		if(lastItem)
		{
			if(lastItem.gameObject == this.gameObject){
				return ;
			}
			lastItem.gameObject.SetActive(false);
		}
		// This depends on the list hierarchy: the row's great-grandparent must have a child named
		// PopupDialog carrying a SocietyPopupDlg, or this line throws.
		lastItem = transform.parent.parent.parent.Find("PopupDialog").GetComponent<SocietyPopupDlg>();
		lastItem.transform.localPosition = GetTouchPosition(lastItem.transform);
		lastItem.SetItemType(memInfo_);
		lastItem.gameObject.SetActive(true);

	}

	void OnDragEventHandler(GameObject go, Vector2 delta)
	{
		if(lastItem && lastItem.gameObject.activeSelf){
			return;
		}
		BJDebug.Log("OnDragEventHandler");
		if(lastItem)
		{
			lastItem.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Keeps the popup's x and z and sets y to the row's local y, minus the panel clip offset y,
	/// plus 150. For example, row y -300 and clip offset y -200 give y 50. The UIPanel is expected
	/// on the row's grandparent.
	/// </summary>
	private Vector3 GetTouchPosition(Transform lastItem)
	{
		Vector3 pos = new Vector3();
		Vector3 lastItemPos = lastItem.transform.localPosition;
		UIPanel panel = transform.parent.parent.GetComponent<UIPanel>();
		float y = panel.clipOffset.y;
		lastItemPos.y = (transform.localPosition.y - y) + 150 ;
		return lastItemPos;
	}
	
	private void SetRankLabel(SocietyUserInfo data){
		string RankStr = string.Empty;
		int socitityContribution = data.GetSocietyUserRank();
		// A negative rank means unranked and shows the localized no-rank text instead of a number.
		if(socitityContribution < 0){
			RankStr = LanguageManager.GetInstance().GetText("society_no_rank_tip");
		}else{
			RankStr = socitityContribution.ToString();
		}
		labRank.text = RankStr;
	}
	private string GetLabelStatus(long createTime, long curTime)
	{
		// Elapsed time since the member's last recorded time, truncated to int and treated as
		// seconds below.
		int diffDate = (int)(curTime - createTime);
		// 120 seconds or more switches the status light to the offline sprite.
		if(diffDate >= 2 * 60)
			statusLight.spriteName = "dian_lixian";
		else{
			statusLight.spriteName = "dian_zaixian";
		}
		// guide_offline_desc is used as a format string: its first slot gets the elapsed-time text
		// and its second gets offDesc.
		string offLabel = LanguageManager.GetInstance().GetText("guide_offline_desc");
		string offDesc = LanguageManager.GetInstance().GetText("offline_desc");
		string inlineDesc = LanguageManager.GetInstance().GetText("inline_desc");
		TimeSpan timespan =TimeSpan.FromSeconds(diffDate);
		// The branches pick the largest unit. For example, 7500 seconds is 2 hours 5 minutes and
		// takes the hour branch with 2. Over 99 days shows the uncounted text. Under 2 minutes
		// falls through and returns the plain inline text.
		if( timespan.Days > 99){
			inlineDesc = string.Format( offLabel ,LanguageManager.GetInstance().GetText("arena_info_time_uncount"), offDesc);
			return inlineDesc;
		}
		if(timespan.Days > 0)
		{
			inlineDesc = string.Format( offLabel ,(string.Format(LanguageManager.GetInstance().GetText("arena_info_time_day"), timespan.Days)), offDesc);
			return inlineDesc;
		}
		else if(timespan.Hours > 0)
		{
			inlineDesc = string.Format( offLabel ,(string.Format(LanguageManager.GetInstance().GetText("arena_info_time_hour"), timespan.Hours)), offDesc);
			return inlineDesc;
		}
		else if(timespan.Minutes >= 2)
		{
			inlineDesc = string.Format( offLabel ,(string.Format(LanguageManager.GetInstance().GetText("arena_info_time_min"), timespan.Minutes)), offDesc);
			return inlineDesc;
		}
		return inlineDesc;
	}

}
