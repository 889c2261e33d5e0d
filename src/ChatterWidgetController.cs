/*
 * Pop-up action menu for one chatter row. Create instantiates it for a world-space point with the
 * panel fully transparent. NextFrame moves it to that point, clamps its local y to between -150
 * and 150, and fades alpha to 1 over 0.5 seconds with HOTween. Each action button forwards to the
 * originating ChatterListItemController and closes the menu; a background click also clears the
 * row highlight and re-enables chat refresh.
 */
using UnityEngine;

using Holoville.HOTween;

public class ChatterWidgetController : UIComponent
{
	private const string GUI_PATH = "GUI/Chat/ChatterWidgetPanel";
	private const float maxHeight = 150f;
	private const float minHeight = -150f;
	
	public Transform privateChatTrans;
	public Transform addFriendTrans;
	public Transform visiteTrans;
	public Transform backgroundTrans;
	public Transform targetTrans;
	
	public UIPanel rootPanel;
	
	private ChatterListItemController chatterItem_;
	private Vector3 point_;
	private Camera camera_;
	
	public static ChatterWidgetController Create(ChatterListItemController chatterItem, Vector3 point)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		ChatterWidgetController component = obj.GetComponent<ChatterWidgetController>();
		component.Init(chatterItem, point);
		return component;
	}
	
	public void Init(ChatterListItemController chatterItem, Vector3 point)
	{
		chatterItem_ = chatterItem;
		point_ = point;
		
		camera_ = UIManager.GetInstance().GetUICamera().camera;
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_private_chat"),privateChatTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_add_friend"), addFriendTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_peep_ship"), visiteTrans);
		rootPanel.alpha = 0f;
	}
	
	public override void NextFrame()
	{
		// Only x and y come from the tapped point; z keeps the prefab's depth.
		Vector3 pos = targetTrans.position;
		pos.x = point_.x;
		pos.y = point_.y;
		targetTrans.position = pos;
		
		float w = camera_.pixelWidth / UIManager.GetInstance().GetScale();
		float h = camera_.pixelHeight / UIManager.GetInstance().GetScale();
		
		Vector3 localPos = targetTrans.localPosition;
		// Example: a point that maps to local y 220 is pulled to 150, and one at -200 is pulled to
		// -150.
		if (localPos.y > maxHeight)
		{
			localPos.y = maxHeight;
		}
		if (localPos.y < minHeight)
		{
			localPos.y = minHeight;
		}
		targetTrans.localPosition = localPos;
		
		HOTween.To(rootPanel, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
	}
	
	public void OnPrivateChat()
	{
		// Unlike OnClick, the three action handlers leave the row highlighted and
		// ChatController.canRefrush false.
		chatterItem_.OnPrivateChat();
		End();
	}
	
	public void OnAddFriend()
	{
		chatterItem_.OnAddFriend();
		End();
	}
	
	public void OnVisite()
	{
		chatterItem_.OnVisite();
		End();
	}
	
	public void OnClick()
	{
		chatterItem_.SetSelectedSprite(false);
		ChatController.canRefrush = true;
		End();
	}
}
