/*
 * Confirmation panel for buying what a RequireConfig describes. Init starts it transparent, picks
 * one of two localized templates by type, and formats it with the currency icon, an amount and a
 * product name. NextFrame fades it in one frame later, and OnClose fades it out and ends it.
 * Subclasses supply the amount and name through GetCurrencyCount and GetProductName.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;

public class RequireBuyPanel : UIComponent {
	public BJLabel htmlObject;
	public UILabel requireLabel_;
	public UILabel buyLabel_;
	public UILabel closeLabel_;
	
	protected RequireConfig requireConfig_;
	protected UIPanel panel_;
	
	public virtual void Init(RequireConfig requireConfig, int type){
		panel_ = gameObject.GetComponent<UIPanel>();
		panel_.alpha = 0;
		
		requireConfig_ = requireConfig;
		string description = String.Empty;
		
		// Type 1 selects "dialog_product_buy_confirm"; any other value selects the outline
		// variant.
		if(type == 1){
			description = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm");
			
		}
		else{
			
			description = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm_outline");
		}
	
			
		string moneyIconStr = MoneyTypeHelper.GetCurrencyIconState(requireConfig_.moneyType_);
		
		// The template's slots {0}, {1} and {2} take icon, amount and name. For MoneyType.Design
		// the amount is costMoney_; otherwise it is GetCurrencyCount, which defaults to
		// moneyCount_.
		if(requireConfig_.moneyType_ != MoneyType.Design){
			
			description = String.Format(description, moneyIconStr,  this.GetCurrencyCount().ToString(), this.GetProductName());
		}
		else{
			description = String.Format(description, moneyIconStr,  requireConfig_.costMoney_.ToString(), this.GetProductName());
		}
		
		htmlObject.text =  description;
		
		buyLabel_.text = LanguageManager.GetInstance().GetText("dialog_suit_button_buy");
		closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
	}
	
	public override void NextFrame()
	{
		//元素加载完毕后播放进入动画
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		yield return 1;
		HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
	}
	
	protected virtual int GetCurrencyCount(){
		return requireConfig_.moneyCount_;
	}
	
	protected virtual string GetProductName(){
		return String.Empty;
	}
	
	public virtual void OnClose(){
		// End runs only after the 0.3 second fade completes.
		HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
	}
}
