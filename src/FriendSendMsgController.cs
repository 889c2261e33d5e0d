/*
 * Runs the send-message dialog for one friend. Create loads and instantiates the prefab and calls
 * Init, which sets the receiver title and puts a localized hint into the input label at 0.8 alpha.
 * Init also caps the input length and starts a half-second polling loop for the
 * remaining-character tip. OnSend refuses while the hint is still shown or the text is too long,
 * then sends the friend's ID, name and escaped text. Success, one failure code and close all
 * dismiss the dialog the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class FriendSendMsgController : UIMaskComponent 
{
	private static string GUI_PATH = "GUI/Friend/FriendSendMsgPanel";
	
	public Transform titleTrans;
	public Transform sendLabelTrans;
	public UIInput contentUIInput;
	public Transform tipLabelTrans;
	
	private FriendInfo friend_;

	private static string RECEIVER_FORMAT = "{0}: {1}";

	public static FriendSendMsgController Create(FriendInfo friend)
	{
		GameObject obj = Resources.Load(GUI_PATH) as GameObject;
		obj = Instantiate(obj) as GameObject;
		FriendSendMsgController contrl = obj.GetComponent<FriendSendMsgController>();
		contrl.Init(friend);
		return contrl;
	}
	
	private void Init(FriendInfo friend)
	{
		friend_ = friend;
		NGUIUtility.SetLabelText(
			string.Format(RECEIVER_FORMAT,
		  	              LanguageManager.GetInstance().GetText("dialog_label_receiver"),friend_.GetName()),titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_send"),sendLabelTrans);
		contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify");

		Color color = contentUIInput.label.color;
		// The reduced alpha marks the hint text; OnTouchInput restores full alpha once the input
		// is touched.
		color.a = 0.8f;
		contentUIInput.label.color = color;
		contentUIInput.characterLimit = GlobalConfigManager.MsgContentMaxCount;
		NGUIUtility.SetLabelText(string.Empty,tipLabelTrans);

		JudgeWordCount();
	}

	public override void Start ()
	{
		base.Start ();
	}

	public void JudgeWordCount()
	{
		StartCoroutine(JudgeWordCountStep());
	}

	/// <summary>
	/// Each pass waits 0.5 s, updates the tip, then starts a new pass through JudgeWordCount, so
	/// the loop repeats for as long as the component runs coroutines. While the hint shows, the tip
	/// gives the full limit; otherwise it gives the limit minus the text length. For example, a
	/// limit of 100 with 30 typed characters gives 70.
	/// </summary>
	public IEnumerator JudgeWordCountStep()
	{
		yield return new WaitForSeconds(0.5f);

		if(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"),GlobalConfigManager.MsgContentMaxCount),tipLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"),GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length),tipLabelTrans);
		}

		JudgeWordCount();
	}


	public void OnSend()
	{
		if(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
		{
			return;
		}

		// A negative remainder means the text is longer than the limit. This check stands beside
		// the characterLimit set in Init.
		if(GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length < 0)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"),GlobalConfigManager.MsgContentMaxCount));
			return;
		}


		SocketNetCommand command = new SocketNetCommand(this,NetProtocol.ON_FRIEND_SEND_MSG,SendMsgSuccess,SendMsgFail);
		command.AddField("toGpId", friend_.GetGpID());
		command.AddField("toName", friend_.GetName());
		// The input's value is sent. It is escaped so quotes and backslashes survive inside the
		// JSON field.
		command.AddField("content", MiniJson.JsonUtility.EscapeJavascriptString(contentUIInput.text));
		
		SocketManager.GetInstance().Send(command);
	}
	
	private void SendMsgSuccess(JsonValue jsonData)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_notify"));
		// More than two open UIs close the dialog with EndWithMask, otherwise with End;
		// SendMsgFail and OnClose make the same choice.
		if(UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			End();
		}
	}
	
	private void SendMsgFail(JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);

		
		if(statusCode == NetStatusCode.MSG_CONTAIN_SENSITIVE)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_sensitive_notify"));

		}
		else if(statusCode == 2014)
		{
			// For this status code the success tip is shown, a locally built system message is
			// added to FriendManager, and the dialog closes as on success. Status codes other than
			// these two show nothing.
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_notify"));

			FriendMsgInfo info = new FriendMsgInfo();
			JsonValue json = info.SystemMsg();
			FriendManager.GetInstance().AddMsgs(json,true);

			if(UIManager.GetInstance().GetUICount() > 2)
			{
				EndWithMask();
			}
			else
			{
				End();
			}

		}

	}
	
	public void OnTouchInput()
	{
		Color color = contentUIInput.label.color;
		color.a = 1f;
		contentUIInput.label.color = color;
	}
	
	public void OnClose()
	{
		if(UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			End();
		}
		
	
	}
	
}
