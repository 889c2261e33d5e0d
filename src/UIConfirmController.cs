/*
 * Builds a confirm or info dialog and routes its buttons to callbacks supplied by the caller.
 * Every Create variant ends in the six-argument Create. That method instantiates the prefab and
 * stores the callbacks. For info dialogs it also hides the close button and centres the enter
 * button. It then runs Init to fill the title, button labels and body text. OnConfirm and OnCancel
 * call their callback, if any, with the dialog's GameObject, and then End the dialog.
 */
using UnityEngine;

public class UIConfirmController : UIMaskComponent
{
	/// <summary>
	/// 路径
	/// </summary>
	const string PANELPATH = "GUI/UIConfirmPanel";

	// 标题，对话框
	public Transform titleTrans;
	public Transform enterTrans;
	public Transform cancelTrans;
	public Transform mountTrans;

	public GameObject enterButtonObj;
	public GameObject closeButtonObj;

	public UILabel nullLabel;

	/// <summary>
	/// Each is invoked with this dialog's GameObject; a null callback means that button only closes
	/// the dialog.
	/// </summary>
	protected SystemDelegate.GoDelegate confirmFun_;
	protected SystemDelegate.GoDelegate cancelFun_;

	/// <summary>
	/// 显示对话框界面
	/// </summary>
	public static UIConfirmController Create(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text, bool isInfo)
	{
		// Empty button labels make Init fall back to the localized enter and close texts.
		return Create(confirmFun, cancelFun, text, string.Empty, string.Empty, isInfo);
	}

	public static UIConfirmController Create(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text, string enterLabel, string cancelLabel, bool isInfo)
	{
		GameObject obj = Instantiate(Resources.Load(PANELPATH) as GameObject) as GameObject;
		UIConfirmController confrim = obj.GetComponent<UIConfirmController>();
		confrim.confirmFun_ = confirmFun;
		confrim.cancelFun_ = cancelFun;
		if (isInfo)
		{
			// Info mode leaves a single button, so its x is set to 0 to centre it, while y and z
			// stay as they are in the prefab.
			NGUITools.SetActive(confrim.closeButtonObj, false);
			// 将confirm移到中间
			Vector3 temp = confrim.enterButtonObj.transform.localPosition;
			temp.x = 0f;
			confrim.enterButtonObj.transform.localPosition = temp;
		}
		confrim.Init(enterLabel, cancelLabel, text);
		return confrim;
	}
	
	public static UIConfirmController CreateInfoPanel(SystemDelegate.GoDelegate confirmFun, string text)
	{
		return Create(confirmFun, null, text, true);
	}
	
	
	
	public static UIConfirmController CreateRootPanel(SystemDelegate.GoDelegate confirmFun, string text)
	{
		UIConfirmController confirm = CreateInfoPanel(confirmFun, text);
		return confirm;
	}
	
	public static UIConfirmController CreateWithText(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun,  string text)
	{
		bool isInfo = false;
		// 默认按钮
		if (confirmFun == null && cancelFun == null)
		{
			isInfo = true;
		}
		return Create(confirmFun, cancelFun, text, isInfo);
	}
	
	public static UIConfirmController CreateRootText(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun,  string text)
	{
		UIConfirmController confirm = CreateWithText(confirmFun, cancelFun, text);
		return confirm;
	}

	public static UIConfirmController CreateAppRate(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun,  string text)
	{
		bool isInfo = false;
		// 默认按钮
		if (confirmFun == null && cancelFun == null)
		{
			isInfo = true;
		}
		return Create(confirmFun, cancelFun, text, 
		             LanguageManager.GetInstance().GetText("dialog_button_rate_app"),
		             LanguageManager.GetInstance().GetText("dialog_button_rate_app_cancel"),
		             isInfo);
	}

	public void Init(string enterLabel, string cancelLabel, string text)
	{
		// 设置按钮文字
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
		// Each button uses the caller's text when it is non-empty, and the localized default
		// otherwise.
		if (string.IsNullOrEmpty(enterLabel))
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(enterLabel, enterTrans);
		}

		if (string.IsNullOrEmpty(cancelLabel))
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(cancelLabel, cancelTrans);
		}

		// The message label is forced active before its text is set, because it carries the dialog
		// body.
		NGUITools.SetActive(nullLabel.gameObject, true);
		nullLabel.text = MiniJson.JsonUtility.UnEscapeJavascriptString(text);
	}

	void InitText(string text)
	{
		nullLabel.text = MiniJson.JsonUtility.UnEscapeJavascriptString(text);
	}

	public void OnConfirm()
	{
		// The callback receives the dialog's GameObject and runs before End.
		if (confirmFun_ != null)
		{
			confirmFun_(gameObject);
		}

		End();
	}

	public void OnCancel()
	{
		// Cancel follows the same order as confirm: the optional callback first, then End.
		if (cancelFun_ != null)
		{
			cancelFun_(gameObject);
		}

		End();
	}
}
