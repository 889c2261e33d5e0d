/*
 * A confirmation dialog before spending, which can be bypassed per key. Create asks SessionManager
 * whether the key needs a prompt. If not, it shows a not-enough-money tip or calls the confirm
 * callback with null, and returns null without building a dialog. Otherwise it instantiates the
 * panel, and Init fills the labels. If the checkbox toggled by OnChoose is set when confirming,
 * the current time is stored for the key and saved. Both buttons close the dialog with
 * EndWithMask.
 */
using System;
using UnityEngine;
public class UIPromotionConfirmController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/UIPromotionConfirmPanel";
	
	public Transform titleTrans;
	public Transform enterTrans;
	public Transform cancelTrans;
	
	public GameObject moneyNotifyObj; 
	public Transform choiceTrans;
	public Transform choiceContentTrans;
	public Transform contentTrans;
	
	protected SystemDelegate.GoDelegate confirmFun_;
	protected SystemDelegate.GoDelegate cancelFun_;
	protected string key_;
	
	private const string CHOICE_NORMAL = "choice_normal";
	private const string CHOICE_SELECTED = "choice_selected";
	
	private bool isChoose_;
	
	protected int money_;
	
	public static UIPromotionConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, 
													SystemDelegate.GoDelegate cancelFun, string content)
	{
		// Money 0 skips every money check, since those run only for money > 0.
		return Create(key, confirmFun, cancelFun, content, 0);
	}
	
	public static UIPromotionConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, 
													SystemDelegate.GoDelegate cancelFun, string content, int money)
	{
		// Callers must handle a null return. The confirm callback receives null here instead of
		// the dialog's GameObject.
		if(false == SessionManager.GetInstance().IsPromotionNotify(key))
		{
			if(money > 0 && (false == PlayerInfo.GetInstance().IsMoneyEnough(money)) )
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			}
			else if(null != confirmFun)
			{
				confirmFun(null);
			}
			return null;
		}
		
		GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH)) as GameObject;
		UIPromotionConfirmController uiController = go.GetComponent<UIPromotionConfirmController>();
		
		uiController.Init(key, confirmFun, cancelFun, content, money);
		
		return uiController;
	}
	
	public void Init(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content, int money)
	{
		confirmFun_ = confirmFun;
		cancelFun_ = cancelFun;
		key_ = key;
		money_ = money;
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);
		
		// The checkbox starts unchecked on every Init.
		isChoose_ = false;
		
		//PromotionDialog的REFRESH之後載入，無法在Start做這個動作。
		if(false == SessionManager.GetInstance().IsPromotionNotify(key_))
		{
			NGUITools.SetActive(moneyNotifyObj, false);
		}
		
		// SessionManager.LIMIT_MONEY_NOTIFY_HOUR fills the placeholder in the localized text.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_promotion_consume_notify"),
											   SessionManager.LIMIT_MONEY_NOTIFY_HOUR), 
											   choiceContentTrans);
		NGUIUtility.SetLabelText(content, contentTrans);

	}
	
	public void OnChoose()
	{
		if(isChoose_)
		{
			isChoose_ = false;
			
			NGUIUtility.SetSprite(CHOICE_NORMAL, choiceTrans);
		}
		else
		{
			isChoose_ = true;
			
			NGUIUtility.SetSprite(CHOICE_SELECTED, choiceTrans);
		}
	}
	
	public void OnConfirm()
	{
		//選取後為"上限時通知".
		if(isChoose_)
		{
			// The choice is saved before the money check, so it is recorded even when the purchase
			// is then refused.
			SessionManager.GetInstance().SetPromotionNotifyTime(key_, GameManager.GetInstance().GetCurrentTime());
			SessionManager.GetInstance().Save();
		}
		
		//如果有money需檢查
		if(money_ > 0 && (false == PlayerInfo.GetInstance().IsMoneyEnough(money_)) )
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
		}
		else if(null != confirmFun_)
		{
			confirmFun_(this.gameObject);
		}

		EndWithMask();
	}
	
	public void OnCancel()
	{
		// The cancel callback receives the dialog's GameObject, unlike the skipped-dialog path in
		// Create.
		if(null != cancelFun_)
		{
			cancelFun_(this.gameObject);
		}

		EndWithMask();
	}
}
