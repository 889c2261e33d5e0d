/*
 * Opens a dialog that posts a sailor to the player's Facebook feed through SocialManager. Create
 * loads the panel prefab from Resources and calls Init, which stores the sailor and the two
 * callbacks and shows a dimmed localized hint in the input box. Sending builds a picture URL from
 * the sailor's ID plus a localized title and message, posts the feed, and then closes. Closing
 * without sending runs the cancel callback instead.
 */
using UnityEngine;
public class FbFeedSendMsgController : UIMaskComponent
{
	private static string GUI_PATH = "GUI/User/FbFeedSendMsgPanel";

	public Transform titleTrans;
	public Transform sendLabelTrans;
	public UIInput contentUIInput;
	private SailorInfo sailorInfo_;
	private SystemDelegate.VoidDelegate callback_;
	private SystemDelegate.VoidDelegate cancelback_;
	private UIComponent Model3Dpanel;
	
	private static string RECEIVER_FORMAT = "{0}: {1}";
	
	public static FbFeedSendMsgController Create(SailorInfo sailorInfo,SystemDelegate.VoidDelegate callback,SystemDelegate.VoidDelegate cancelback)
	{
		GameObject g =(GameObject) Instantiate(Resources.Load(GUI_PATH));
		
		FbFeedSendMsgController panel = g.GetComponent<FbFeedSendMsgController>();
		
		panel.Init(sailorInfo,callback,cancelback);
		return panel;
	}
	
	private void Init(SailorInfo sailorInfo,SystemDelegate.VoidDelegate callback,SystemDelegate.VoidDelegate cancelback)
	{
		sailorInfo_ = sailorInfo;
		callback_ = callback;
		cancelback_ = cancelback;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_send"),sendLabelTrans);
		contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_fb_feed_send_msg_input_notify");
		Color color = contentUIInput.label.color;
		// The hint starts at 80% alpha so it reads as placeholder text; OnTouchInput brings it
		// back to full opacity.
		color.a = 0.8f;
		contentUIInput.label.color = color;
        // Limits what the player can type to the configured message length.
        contentUIInput.characterLimit = GlobalConfigManager.MsgContentMaxCount;
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
	public void OnSend()
	{
		string contentEscape_ = MiniJson.JsonUtility.EscapeJavascriptString(contentUIInput.label.text);
		string imgID = sailorInfo_.GetID().ToString();
		// The configured feed URL is a format string whose placeholder receives the sailor ID.
		string pictureUrl = string.Format(GlobalConfig.GetFBFeedSailorUrl(),imgID);
		BJDebug.LogCG("pictureUrl------"+pictureUrl);
		string title = LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_title");

		string sailorName = sailorInfo_.GetLocalName();
		// The localized message template takes the sailor's local name as its argument.
		string message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_message"),sailorName);
		BJDebug.LogCG("message------"+message);
		SocialManager.GetInstance().Feed(title,message,pictureUrl);
		Leave();
	}
	
	public void OnTouchInput()
	{
		Color color = contentUIInput.label.color;
		color.a = 1.0f;
		contentUIInput.label.color = color;
	}
	
	
	/// <summary>
	/// The success callback runs before the panel is closed.
	/// </summary>
	private void Leave()
	{
		if(callback_ != null)
		{
			callback_();
		}
		
		// With more than two UIs open the panel closes through EndWithMask; otherwise it uses End.
		// OnClose applies the same rule.
		if(UIManager.GetInstance().GetUICount()>2)
		{
			EndWithMask();
		}else
		{
			End();
		}
	}
	
	public void OnClose()
	{
		if(cancelback_ != null)
		{
			cancelback_();
		}	
		if(UIManager.GetInstance().GetUICount()>2)
		{
			EndWithMask();
		}else
		{
			End();
		}
	}
}
