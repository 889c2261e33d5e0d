/*
 * Fills a character info panel from an AbilityInfo. CreateFromJson stores the info and the sailor
 * flag, then RefreshUI writes the localized captions, the name with its star, the icon, the level,
 * the skill sprites and the numeric stats. The hp, armor, motion and attack labels are written
 * directly. The dodge, hit, crit and tenacity labels go through TestAndAssign, so a panel that
 * leaves those unassigned still fills the rest.
 */
using System;
using UnityEngine;

[Serializable]
public class UserInfoTransContent : BaseUserInfoTransContent
{
	/// <summary>
	/// Appends a colon to a localized caption: text "X" becomes "X:".
	/// </summary>
	protected const string LABEL_FORMAT = "{0}:";
	
	private const string ATLAS_SAILOR_ICON = "Atlas/SailorIconAtlas";
	private const string ATLAS_PLAYER_ICON = "Atlas/PlayerIconAtlas";
	
	public Transform iconTrans;				
	public Transform levelTrans;
	public Transform nameTrans;
	public Transform[] skillsTrans;
	
	public UILabel hpLabel;
	public UILabel hpText;
	public UILabel armorLabel;
	public UILabel armorText;
	public UILabel motionLabel;
	public UILabel motionText;
	public UILabel attackLabel;
	public UILabel attackText;
	
	public UILabel dodgeLabel;
	public UILabel dodgeTxt_;
	public UILabel hitLabel;
	public UILabel hitTxt_;
	public UILabel critLabel;
	public UILabel critTxt_;
	public UILabel tenacityLabel;
	public UILabel tenacityTxt_;
	
	//test
	public int iconTest;
	
	/// <summary>
	/// Passed to the name and icon helpers to choose the sailor or player variant. The one-argument
	/// overload sets false.
	/// </summary>
	private bool isSailor_;
	private AbilityInfo userAbilityInfo_; 
	

	public void CreateFromPlayerInfo()
	{
		
	}
	
	public override void CreateFromJson(AbilityInfo userAbilityInfo)
	{
		// The one-argument overload treats the character as a non-sailor.
		CreateFromJson(userAbilityInfo, false);
	}
	
	public override void CreateFromJson(AbilityInfo userAbilityInfo, bool isSailor)
	{
		userAbilityInfo_ = userAbilityInfo;
		isSailor_ = isSailor;
		
		RefreshUI();
	}
	
	private void RefreshUI()
	{
		hpLabel.text = string.Format(LABEL_FORMAT, 
						LanguageManager.GetInstance().GetText("user_attr_hp"));
		armorLabel.text = string.Format(LABEL_FORMAT, 
						LanguageManager.GetInstance().GetText("user_attr_armor"));
		motionLabel.text = string.Format(LABEL_FORMAT, 
						LanguageManager.GetInstance().GetText("user_attr_motion"));
		attackLabel.text = string.Format(LABEL_FORMAT, 
						LanguageManager.GetInstance().GetText("user_attr_attack"));
		
		BJDebug.Log("username:"+userAbilityInfo_.GetName());
		GUIHelpManager.GetInstance().SetName(userAbilityInfo_.GetName(),
										 	 userAbilityInfo_.GetStar(),
										 	 nameTrans, isSailor_);
		
		GUIHelpManager.GetInstance().SetIcon(userAbilityInfo_.GetIcon(), 
											iconTrans,
											isSailor_);
		
		NGUIUtility.SetLabelText(userAbilityInfo_.GetLevel().ToString(),
								levelTrans);
		
		// Skills fill the slots in order and stop at whichever runs out first. With 5 skills and 3
		// slots, only the first 3 are shown. Slots beyond the skill count keep whatever sprite
		// they already had.
		if(null != skillsTrans && 0 != skillsTrans.Length)
		{		
			int skillIndex = 0;
			foreach(SkillPair skillItem in userAbilityInfo_.GetSkills())
			{
				if(skillIndex >= skillsTrans.Length)
				{
					break;
				}
				NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillItem.id_), 
									skillsTrans[skillIndex], true);			
				skillIndex++;
			}
		}
		
		hpText.text = userAbilityInfo_.GetHp().ToString();
		armorText.text = userAbilityInfo_.GetArmor().ToString();
		motionText.text = userAbilityInfo_.GetMotion().ToString();
		attackText.text = userAbilityInfo_.GetAttack().ToString();
		
		
		string str = string.Format(LABEL_FORMAT, 
			LanguageManager.GetInstance().GetText("user_attr_dodge"));
		TestAndAssign(dodgeLabel, str);
		
		str = string.Format(LABEL_FORMAT, 
			LanguageManager.GetInstance().GetText("user_attr_tenacity"));
		TestAndAssign(tenacityLabel, str);
		
		str = string.Format(LABEL_FORMAT, 
			LanguageManager.GetInstance().GetText("user_attr_crit"));
		TestAndAssign(critLabel, str);
		
		str = string.Format(LABEL_FORMAT, 
			LanguageManager.GetInstance().GetText("user_attr_hit"));
		TestAndAssign(hitLabel, str);
		
		TestAndAssign(dodgeTxt_, userAbilityInfo_.GetDodge().ToString());
		TestAndAssign(hitTxt_, userAbilityInfo_.GetHit().ToString());
		TestAndAssign(critTxt_, userAbilityInfo_.GetCritical().ToString());
		TestAndAssign(tenacityTxt_, userAbilityInfo_.GetTenacity().ToString());
	}
	
	private void TestAndAssign(UILabel trans, string value)
	{
		// Missing optional labels are skipped silently.
		if(null == trans)
		{
			return;
		}
		
		trans.text = value.ToString();
	}
}
