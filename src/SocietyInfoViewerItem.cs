/*
 * Shows one society user as a row. The row holds the user's fame, icon, a level-and-name text
 * coloured by the user's nobility colour, and a role tag. Clicking the view button opens that
 * user's friend data. UpdateItem must run before any click, since it stores the ID that the
 * handler uses.
 */
using UnityEngine;

public class SocietyInfoViewerItem : MonoBehaviour
{
	private const string OWNER_COLOR = "[ffd21e]{0}[-]";
	private const string VICE_COLOR = "[cedbff]{0}[-]";
	private const string MEMBER_COLOR = "[fff9e0]{0}[-]";

	public UILabel labFame;
	public UILabel labName;
	public UISprite texHeadIcon;
	public UISprite texBg;
	public UILabel societyTx;
	
	public GameObject btnView;

	private int itemType_;
	private string memberGpId_;
	public void Awake()
	{
		UIEventListener.Get(btnView).onClick = OnClickEventHandler;
	}

	public void UpdateItem(SocietyUserInfo data)
	{
		labFame.text = data.GetSocietyUserFame().ToString();
		NGUIUtility.SetPlayerIcon(texHeadIcon.transform, data.GetSocietyUserIconID(), false);
		itemType_ = data.GetSocietyUserNobility();
		memberGpId_ = data.GetSocietyUserID();
		
		// Joins the localized level text directly to the level number, then a space and the name.
		string levelTemp = "{0}{1} {2}";
		string lebName = string.Format(levelTemp, LanguageManager.GetInstance().GetText("dialog_label_level"), 
			data.GetSocietyUserLevel(), data.GetSocietyUserName());
		
		lebName = NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().GetNobilityColor(data.GetSocietyUserNobilityColor()), lebName);
		
		// Nobility 0 gets the owner tag, 1 the vice-owner tag, and any other value the member tag,
		// each in its own colour markup.
		if (itemType_ == 0)
		{
			labName.text = lebName;
			societyTx.text = string.Format(OWNER_COLOR, LanguageManager.GetInstance().GetText("society_my_owner_name"));
		}
		else if (itemType_ == 1)
		{
			labName.text = lebName;
			societyTx.text = string.Format(VICE_COLOR, LanguageManager.GetInstance().GetText("society_vice_owner"));
		}
		else
		{
			labName.text = lebName;
			societyTx.text = string.Format(MEMBER_COLOR, LanguageManager.GetInstance().GetText("society_member"));
		}

	}

	private void OnClickEventHandler(GameObject go)
	{	
		// Clicking one's own row only shows a warning and fetches nothing.
		if (memberGpId_ == PlayerInfo.GetInstance().GetUserId())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_self_visit_warning.ToString()));
			return;
		}
		
		// The steps page is set only while no guide is running; the friend data is fetched either
		// way.
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new SocietyViewerStepsPage());
		}
		
		FriendManager.GetInstance().FetchFriendData(memberGpId_);
	}
}
