/*
 * Builds one line of the chat list. Create instantiates the item prefab from Resources under the
 * parent, moves it to local z -1, names it and calls Init. Init joins the colored time, the
 * bracketed localized channel name, a sender prefix and the colored content into one label text.
 * It strips line breaks so each message stays on one line. End detaches and destroys the item.
 */
using System;
using UnityEngine;

/// <summary>
/// 世界频道里的聊天信息Item
/// </summary>
public class ChatContentListItemController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Chat/ChatContentListItem";
	
	private const string CHAT_TYPE_FORMAT = "[{0}]";
	private const string CHATTER_FORMAT = " {0} : ";

	public Transform contentTrans;
	
	private ChatInfo chat_;

	public static ChatContentListItemController Create(ChatInfo chat, string name, GameObject parent)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH) as GameObject) as
			GameObject;
		NGUIUtility.SetParent(obj, parent);
		Vector3 pos = obj.transform.localPosition;
		pos.z = -1f;
		obj.transform.localPosition = pos;
		obj.transform.name = name;
		ChatContentListItemController ctrl = obj.GetComponent<ChatContentListItemController>();
		ctrl.Init(chat);
		
		return ctrl;
	}
	
	private void Init(ChatInfo chat)
	{
		chat_ = chat;

		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		// The numeric chat type selects both the color and the localization key suffix.
		int chatType = (int)chat.GetChatType();
		Color colorChat = ColorsFactory.GetInstance().GetChatColor(chatType);

		// 时间
		builder.Append(NGUIUtility.GetTextWithColor(colorChat, chat_.GetTimeStr()));

		// 聊天类型
		builder.Append(NGUIUtility.GetTextWithColor(colorChat, string.Format(CHAT_TYPE_FORMAT, LanguageManager.GetInstance().GetText(string.Format("dialog_label_chat_type_{0}", chatType)))));
		
		// World, Society and PrivateChat get a " name : " sender prefix; other types show no
		// sender.
		switch (chat.GetChatType())
		{
			case ChatType.World:
			case ChatType.Society:
				builder.Append(string.Format(CHATTER_FORMAT, chat_.GetFromName()));
				break;
				
			case ChatType.PrivateChat:
				string toName = string.Format(LanguageManager.GetInstance().GetText("dialog_chat_private_chat_format_notify"),
				                              chat_.GetFromName(), chat_.GetToName());
				builder.Append(string.Format(CHATTER_FORMAT, chat_.GetFromName()));
				break;
			default:
				break;
		}
		
		builder.Append(NGUIUtility.GetTextWithColor(colorChat, chat_.GetContent()));

		builder.Replace("\n", string.Empty);
		builder.Replace("\r", string.Empty);
		
		NGUIUtility.SetLabelText(builder.ToString(), contentTrans);
	}
	
	public void End()
	{
		// Detaching first takes the item out of its parent's children at once, since Destroy only
		// takes effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
	}
}
