/*
 * Shows a unit's eight battle stats as labelled text rows, each with a name label, a value label
 * and a counting effect. Awake gives every name label the colon and sets each value text to the
 * prefix alone. Refresh then writes the prefix plus the current values. AddCurrency starts each
 * effect from the current value with a per-mille bonus. Awake and Refresh are virtual, so
 * subclasses may override them.
 */
using UnityEngine;

public class PropView : MonoBehaviour
{
	public LanguagePropTextPair hpLabel;
	public UILabel hpTxt;
	public CurrencyAnimEffect hpAnimEffect;
	
	public LanguagePropTextPair attackLabel;
	public UILabel attackTxt;
	public CurrencyAnimEffect attackAnimEffect;
	
	public LanguagePropTextPair armorLabel;
	public UILabel armorTxt;
	public CurrencyAnimEffect armorAnimEffect;
	
	public LanguagePropTextPair motionLabel;
	public UILabel motionTxt;
	public CurrencyAnimEffect motionAnimEffect;
	
	public LanguagePropTextPair hitLabel;
	public UILabel hitTxt;
	public CurrencyAnimEffect hitAnimEffect;
	
	public LanguagePropTextPair dodgeLabel;
	public UILabel dodgeTxt;
	public CurrencyAnimEffect dodgeAnimEffect;
	
	public LanguagePropTextPair critLabel;
	public UILabel critTxt;
	public CurrencyAnimEffect critAnimEffect;
	
	
	public LanguagePropTextPair tenacityLabel;
	public UILabel tenacityTxt;
	public CurrencyAnimEffect tenacityAnimEffect;
	
	/// <summary>
	/// Put in front of every value text, both at Awake and on each Refresh. It is empty by default,
	/// so the numbers show bare.
	/// </summary>
	public string prefix = string.Empty;
	
	private string colon = ":";
	
	public virtual void Awake()
	{
		hpLabel.AddStr(colon);
		attackLabel.AddStr(colon);
		armorLabel.AddStr(colon);
		motionLabel.AddStr(colon);
		hitLabel.AddStr(colon);
		dodgeLabel.AddStr(colon);
		critLabel.AddStr(colon);
		tenacityLabel.AddStr(colon);
		
		hpTxt.text = prefix;
		attackTxt.text = prefix;
		armorTxt.text = prefix;
		motionTxt.text = prefix;
		hitTxt.text = prefix;
		dodgeTxt.text = prefix;
		critTxt.text = prefix;
		tenacityTxt.text = prefix;
	}
	
	public virtual void Refresh(BattleInfo info)
	{
		hpTxt.text = prefix + info.hp_;
		attackTxt.text = prefix + info.attack_;
		armorTxt.text = prefix + info.armor_;
		motionTxt.text = prefix + info.motion_;
		hitTxt.text = prefix + info.hit_;
		dodgeTxt.text = prefix + info.dodge_;
		critTxt.text = prefix + info.critical_;
		tenacityTxt.text = prefix + info.tenacity_;
	}
	
	public void AddCurrency(BattleInfo info, int addRate)
	{
		// The bonus is per mille and uses integer math, with the product taken before the
		// division. For example, hp 2000 with addRate 150 gives 2000*150/1000 = 300, while a value
		// of 5 gives 750/1000 = 0.
		hpAnimEffect.Play(info.hp_, info.hp_*addRate/1000);
		attackAnimEffect.Play(info.attack_, info.attack_*addRate/1000);
		armorAnimEffect.Play(info.armor_, info.armor_*addRate/1000);
		motionAnimEffect.Play(info.motion_, info.motion_*addRate/1000);
		hitAnimEffect.Play(info.hit_, info.hit_*addRate/1000);
		dodgeAnimEffect.Play(info.dodge_, info.dodge_*addRate/1000);
		critAnimEffect.Play(info.critical_, info.critical_*addRate/1000);
		tenacityAnimEffect.Play(info.tenacity_, info.tenacity_*addRate/1000);
	}
}
