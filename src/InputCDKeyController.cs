/*
 * Dialog for redeeming a key code. The player types it in, OnConfirm checks it locally and sends
 * it to the server, and the reply either closes the dialog with a success tip or shows a tip that
 * matches the error status.
 */
using UnityEngine;

public class InputCDKeyController : UIComponent {
	
	private static string GUI_PATH = "GUI/InputCDKeyPanel";

	public UILabel titleLabel;
	public UILabel enterLabel;
	
	public UIInput nameUIInput;
	
	public static InputCDKeyController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
		InputCDKeyController controller = go.GetComponent<InputCDKeyController> ();
		controller.Init ();
		return controller;
	}

	private void Init()
	{
		titleLabel.text = LanguageManager.GetInstance().GetText("dialog_cd_key_title");
		enterLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
		// The prompt is written into the input's own label, so until the player types, the label
		// text equals the prompt; OnConfirm checks for that.
		nameUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_cd_key_tip");
		nameUIInput.characterLimit = 25;
	}
	
	/// <summary>
	/// Accepts lengths from 2 to 25 inclusive, as measured by HTUtility.CalStandardLength on the
	/// unescaped label text.
	/// </summary>
	private bool CheckTextLength()
	{
		string name = nameUIInput.label.text;
		BJDebug.LogCG("CheckTextLength---"+ name );
		int nameLength = HTUtility.CalStandardLength(name);
		if(nameLength > 25)
		{
			return false;
		}
		if(nameLength < 2)
		{
			return false;
		}
		return true;
	}

	public void OnConfirm()
	{
		BJDebug.LogCG("OnConfirm---"+ nameUIInput.label.text );
		
		// Checks run in order: an empty escaped value, then the length rule, then text still equal
		// to the prompt. Only input that passes all three is sent, with the escaped text as the
		// code field.
		if(string.IsNullOrEmpty(GetEscapeName(nameUIInput.label.text)))
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_input_cd_key_tip") );
		}
		else if(!CheckTextLength())
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_name_length_check") );
		}
		else if(LanguageManager.GetInstance().GetText("dialog_input_cd_key_tip").Equals (nameUIInput.label.text))
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_input_cd_key_tip") );
		}
		else
		{
			SocketNetCommand cmd = new SocketNetCommand( NetProtocol.ON_CD_KEY, new SystemDelegate.NetDelegate(RequestSuccess), new SystemDelegate.NetDelegate(ResetNameFail));
			cmd.AddField("code", GetEscapeName(nameUIInput.label.text));
			SocketManager.GetInstance().Send( cmd );
		}
	}
	
	private void RequestSuccess( MiniJson.JsonValue jsonData )
	{
		WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_cd_key_exchange_success") );
		End();
	}
	
	/// <summary>
	/// Only the three key-related status codes get a tip here; any other status shows nothing from
	/// this handler, and the dialog stays open.
	/// </summary>
	private void ResetNameFail( MiniJson.JsonValue jsonData )
	{
		int code = NetUtility.GetStatusCode(jsonData);
		if(code == NetStatusCode.CD_KEY_INVALID) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_cd_key_invalid") );
		} else if(code == NetStatusCode.CD_KEY_USED) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialong_cd_key_used") );
		} else if(code == NetStatusCode.CD_KEY_LIMIT) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_cd_key_limit") );
		}
	}

	public void OnTouchInput()
	{
		// Restores full opacity on the label when the input is touched.
		nameUIInput.label.alpha = 1.0f;
	}
	
	public void OnCancel()
	{
		End();
	}

	private string GetEscapeName(string name) 
	{
		 return HTUtility.EscapeSpecialString(name);
	}
}
