/*
 * Shows a panel for editing a society's notice and sending it through SocietyManager. Create
 * instantiates the prefab and calls Init. Init subscribes to the update-success event under this
 * instance's ID, fills the input with the current notice or a placeholder, and starts a
 * half-second loop that keeps the remaining-character tip current. OnSend checks the text and
 * passes the escaped value to SocietyManager. The panel closes only when the success event fires,
 * and OnDestroy removes that listener using the same ID key.
 */
using UnityEngine;
using System.Collections;

public class SocietyEditNoticeController : UIMaskComponent
{
	private static string GUI_PATH  = "Society/SocietyEditNoticePanel";
	private static string RECEIVER_FORMAT = "{0}: {1}";

	public Transform titleTrans;
	public Transform sendLabelTrans;
	public UIInput contentUIInput;
	public Transform tipLabelTrans;

	public static SocietyEditNoticeController Create(SocietyInfo society) 
	{
		GameObject prefab = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
		SocietyEditNoticeController controller = prefab.GetComponent<SocietyEditNoticeController>();
		// Init must run before the panel is used, since it registers the event listener and fills
		// every label.
		controller.Init(society);
		return controller;
	}

	public void OnDestroy()
	{
		// Uses the same event name and instance-ID key as the listener added in Init, so only this
		// panel's listener is removed.
		SocietyManager.GetInstance().RemoveEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", GetInstanceID().ToString());
	}

	private SocietyInfo society_;
	/// <summary>
	/// Set once the saved notice has been copied into the input on the first touch, so later
	/// touches do not overwrite what the user typed.
	/// </summary>
	private bool noticeRestored_;
	public void Init(SocietyInfo society)
	{
		SocietyManager.GetInstance().AddEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", delegate(){
			// With more than two UIs open the panel closes through EndWithMask, otherwise through
			// End; OnClose makes the same choice.
			if (UIManager.GetInstance().GetUICount() > 2) {
				EndWithMask();
			}else {
				End();
			}
		},GetInstanceID().ToString());
		society_ = society;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_edit_update_btn"), sendLabelTrans);
		// With no saved notice, the label shows the placeholder text dimmed to 0.8 alpha, the
		// character limit is applied, and the tip starts blank.
		if (string.IsNullOrEmpty(SocietyManager.GetInstance ().GetCurNotice())) 
		{
			contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not");
			Color c = contentUIInput.label.color;
			c.a = 0.8f;
			contentUIInput.label.color = c;
			
			contentUIInput.characterLimit = GlobalConfigManager.MsgContentMaxCount;
			
			NGUIUtility.SetLabelText(string.Empty, tipLabelTrans);
		} else {
			contentUIInput.label.text = SocietyManager.GetInstance ().GetCurNotice();
			contentUIInput.text = SocietyManager.GetInstance ().GetCurNotice();
			
			// The tip shows the characters left; for example, a limit of 100 and a 30-character
			// notice gives 70.
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
		}
		
		JudgeWordCount();
	}

	// Use this for initialization
	public override void Start () 
	{
		base.Start ();
	}

	public void JudgeWordCount()
	{
		StartCoroutine (JudgeWordCountStep());
	}

	public IEnumerator JudgeWordCountStep()
	{
		// Each pass ends by calling JudgeWordCount, which starts the next pass, so the tip
		// refreshes every half second for as long as the component keeps running coroutines.
		yield return new WaitForSeconds(0.5f);
		if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals (contentUIInput.label.text)) 
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount), tipLabelTrans);
		} else {
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
		}
		JudgeWordCount ();
	}

	public void OnSend()
	{
		// Three checks run in order: the label still shows the placeholder, the text is empty
		// after escaping, or it is longer than the limit. Each shows a short tip and sends
		// nothing.
		if (LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not").Equals(contentUIInput.label.text))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not"));
			return;
		}
		
		if (string.IsNullOrEmpty(HTUtility.EscapeSpecialString(contentUIInput.label.text)))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not"));
			return;
		}
		
		if (GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length < 0) {
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"), GlobalConfigManager.MsgContentMaxCount));
			return;
		}
		
		// Sends the escaped input value; success comes back through the event registered in Init,
		// which closes the panel.
		SocietyManager.GetInstance().PullSocietyUpdateLog(HTUtility.EscapeSpecialString(contentUIInput.value));
	}

	public void OnTouchInput() 
	{
		// Restores full opacity on touch, undoing the 0.8 alpha set for the placeholder.
		Color c = contentUIInput.label.color;
		c.a = 1f;
		contentUIInput.label.color = c;
		
		if (string.IsNullOrEmpty(SocietyManager.GetInstance().GetCurNotice())) 
		{
		} else if (!noticeRestored_) {
			noticeRestored_ = true;
			contentUIInput.text = SocietyManager.GetInstance().GetCurNotice();
		}
	}

	public void OnClose()
	{
		if (UIManager.GetInstance().GetUICount() > 2) {
			EndWithMask();
		}
		else {
			End();
		}
	}
}
