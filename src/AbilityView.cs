/*
 * Fills a character panel from an AbilityInfo: level, name with star rating, icon, and eight
 * combat attributes, each shown as a localized label plus a value. The one-argument RefreshContent
 * forwards to the two-argument form with a rate of 1, so the values are shown unscaled. Both
 * overloads are virtual, so a subclass can replace either one. Attribute rows go through
 * TestAssign, which skips any transform left unassigned. The icon, level, name and star sequence
 * fields are used directly and must be set.
 */
using UnityEngine;
using System;
[System.Serializable]
public class AbilityView
{
	/// <summary>
	/// Appends a colon and a space to each localized attribute name, so a name of "HP" is shown as
	/// "HP: ".
	/// </summary>
	protected const string LABEL_FORMAT = "{0}: ";
	//część dotycząca danych na widoku 
	public Transform iconTrans;//ikonka stworka
	public Transform levelTrans;//lwl
	public Transform nameTrans;
	public Transform nameBigTrans;
	public WidgetsSequence sequence;//gwiazdki
	
	//atrybuty bohatera
	public Transform hpLabelTrans;
	public Transform hpTrans;
	
	public Transform armorLabelTrans;
	public Transform armorTrans;
	
	public Transform motionLabelTrans;
	public Transform motionTrans;
	
	public Transform attackLabelTrans;
	public Transform attackTrans;	
	
	public Transform  hitLabelTrans;
	public Transform hitTrans;
	
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;
	
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;
	
	public Transform criticalLabelTrans;
	public Transform criticleTrans;
	
	public virtual void RefreshContent(AbilityInfo abilityInfo)
	{
		RefreshContent(abilityInfo, 1f);
	}
	
	/// <summary>
	/// addRate scales every numeric attribute before rounding; for example an attack of 150 with
	/// addRate 1.2 is shown as 180.
	/// </summary>
	public virtual void RefreshContent(AbilityInfo abilityInfo, float addRate)
	{
		iconTrans.gameObject.SetActive(true);
			
		// The level number is passed to the language lookup as a key, so the label shows whatever
		// text the language manager returns for that string.
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(abilityInfo.GetLevel().ToString()),levelTrans);
			
		NameIconHelper nameHelper = new NameIconHelper();
		if (nameBigTrans != null) {
			// The big name label is only cleared here; the name itself goes into nameTrans,
			// through NameIconHelper together with the star count.
			NGUIUtility.SetLabelText(string.Empty,nameBigTrans);
		}
		nameHelper.SetName(abilityInfo.GetName(), abilityInfo.GetStar(), nameTrans, false);
		sequence.Refresh();
			
		NGUIUtility.SetPlayerIcon(iconTrans, abilityInfo.GetIcon(), false);

		//attribute label 属性标签显示，根据语言来显示
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);
		//attribute amount
		BJDebug.Log("hpTrans is " + abilityInfo.GetHp() );
		// Convert.ToInt32 rounds to the nearest integer with ties to even, so 10.5 becomes 10 and
		// 11.5 becomes 12, where a plain cast would truncate.
		TestAssign(Convert.ToInt32(abilityInfo.GetHp()*addRate).ToString(), hpTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetArmor()*addRate).ToString(), armorTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetMotion()*addRate).ToString(), motionTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetAttack()*addRate).ToString(), attackTrans);

		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")), criticalLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);
		
		TestAssign(Convert.ToInt32(abilityInfo.GetHit()*addRate).ToString(), hitTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetTenacity()*addRate).ToString(), tenacityTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetDodge()*addRate).ToString(), dodgeTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetCritical()*addRate).ToString(), criticleTrans);
	}
	
	/// <summary>
	/// Writes the text only when the transform is assigned, so a prefab can leave out any attribute
	/// row without an error.
	/// </summary>
	private         void     TestAssign(string text, Transform trans)
	{
		if (trans != null)
		{
			NGUIUtility.SetLabelText(text, trans);
		}
	}

}
