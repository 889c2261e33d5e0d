/*
 * Fills the pet star-up page. On each Refresh it either shows the max-star panel or shows, for the
 * next star, the special bonus, the training-limit gain per attribute and the cost of the star-up.
 * Labels are localized once in Awake. The page listens for PET_UP_STAR_EVENT from Awake until
 * OnDestroy. OnGoStarUpPage hides the pet and opens the star-up dialog for the current pet.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 宠物升星页面控制类
/// </summary>
public class PetStarUpPageController : PetBasicPage 
{
	public const string PET_UP_STAR_EVENT = "PET_UP_STAR_EVENT";
	public GameObject maxStarOffset;
	public GameObject normalOffset;
	// 大标题
	public UILabel titleLabel;
	// 去升星按钮的声明
	public UILabel goStarUpLabel;
	// 升星消耗标题
	public UILabel costTitle;
	public UILabel costDesc;
	public UILabel maxStarDesc;
	// 因为是描述属性加成的容器结构，所以采用收集器来集中组织
	public AbilityLabelComb[] labelCombs;
	// 特殊属性加成: 所部属性增加具有独特性
	public AbilityLabelComb specialComb;

	[Serializable]
	public class AbilityLabelComb
	{
		protected const string FORMAT = "{0} :";
		public UILabel ability;
		public UILabel abilityImpl;
		
		public void Init(string ability_s, string implLang)
		{
			NGUIUtility.SafeSetLabelText(ability, string.Format(FORMAT, ability_s));
			NGUIUtility.SafeSetLabelText(abilityImpl, implLang);
		}
		public void SetActive(bool state)
		{
			NGUITools.SetActive(ability.gameObject, state);
			NGUITools.SetActive(abilityImpl.gameObject, state);
		}
		public void Clean()
		{
			NGUIUtility.SafeSetLabelText(ability, string.Empty);
			NGUIUtility.SafeSetLabelText(abilityImpl, string.Empty);
		}
	}

	public override void Awake()
	{
		PetInfoPageController.ResetLabel(gameObject.GetComponentsInChildren<UILabel>(true));
		base.Awake (); 
		EventNotificationCenter.GetInstance().AddListener(PET_UP_STAR_EVENT, ExecuteParentCall);
		RefreshLocalText();
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
		EventNotificationCenter.GetInstance().RemoveListener(PET_UP_STAR_EVENT, ExecuteParentCall);
	}

	public override void Refresh(MyPetInfo info)
	{
		base.Refresh(info);
		int star_ = info.GetStar();
		int maxStar = PetManager.GetInstance().GetMaxStar();
		int petId = info.GetPetID();

		// A star at or above the configured maximum switches the page to the max-star panel and
		// skips every step below.
		bool isMaxStar = star_ >= maxStar;

		NGUITools.SetActive(maxStarOffset, isMaxStar);
		NGUITools.SetActive(normalOffset, !isMaxStar);

		if(!isMaxStar)
		{
			// 道具名称格式
			string itemDescFormat  = "{0}%" ;
			// 道具增量格式
			string itemAddDescFormat  = "+" + itemDescFormat;


			
			int nextStar = star_ + 1;
			// The clamp keeps nextStar within the stars for which GetPetStarInfo is asked.
			nextStar = Mathf.Min(nextStar, maxStar);

			// 属性增量的升级来源
			PetStarInfo info_before = PetManager.GetInstance().GetPetStarInfo(petId, star_);
			// 放置下一级星级属性加成
			PetStarInfo starInfo = PetManager.GetInstance().GetPetStarInfo(petId, nextStar);

			// The special bonus depends on the next star. Stars 1-3 show a flat addProp value at
			// index nextStar-1 (keys 0-2), and stars 4-5 show an addPropRate value at keys 3-4.
			// Star 6 shows the all-property rate, and the max star shows the all-skill level.
			if(nextStar<=3 )
			{
				// 得到下个星级宠物增加的属性
				PetAttribute pA = starInfo.GetAttByIndex(nextStar-1);
				// 得到下个星级宠物增加的属性数值
				int addNum = starInfo.GetPropByType(pA);
				// 得到属性的本地化描述
				string attName = PetInfoPageController.GetAttrName(pA);
				specialComb.Init(attName, "+"+addNum.ToString());
			}
			else if(nextStar>=4 && nextStar <= 5)
			{
				// 得到下个星级宠物增加的属性加成
				PetAttribute pA = starInfo.GetAttRateByIndex(nextStar-1);
				// 得到下个星级宠物增加的属性加成数值
				int addNum = starInfo.GetPropRateByAtt(pA);
				// 得到属性的本地化描述
				string attName = PetInfoPageController.GetAttrName(pA);
				// Rates are stored in tenths of a percent, so a stored 25 shows as +2.5%.
				specialComb.Init(attName, "+"+(addNum/10f).ToString() + "%");
			}
			else if(nextStar==6)
			{
				specialComb.Init(LanguageManager.GetInstance().GetText("dialog_pet_all_prop_rate_add"), 
				                 string.Format(itemAddDescFormat, (starInfo.GetAllPropRate() / 10f)));
			}
			else if(nextStar>= maxStar)
			{
				specialComb.Init(LanguageManager.GetInstance().GetText("dialog_pet_all_skill_prop_rate_add"), starInfo.GetAllSkillLevel().ToString());
			}


			// 排除特殊属性之后的增加属性需要读表
			foreach(var comb in labelCombs)
			{
				// Clearing first blanks any slots that the new star does not fill.
				comb.Clean();
			}
			int pos_labelComb = 0;
			// Each attribute the next star adds takes the next label slot in dictionary order, so
			// labelCombs needs at least as many entries as that dictionary.
			foreach(var k in starInfo.GetPropDictionay())
			{

				int before = PetManager.GetInstance().GetPetTrainInfo(star_, k.Key).GetCanAddAttrMax();
				int after = PetManager.GetInstance().GetPetTrainInfo(nextStar, k.Key).GetCanAddAttrMax();
				string name = PetInfoPageController.GetAttrName(k.Key);
				string attDesc = string.Format(LanguageManager.GetInstance().GetText("pet_attribute_train_limit_format"), name);
				// The shown gain is the difference between the two training caps: a cap of 50
				// before and 80 after gives +30.
				labelCombs[pos_labelComb].Init(attDesc, "+"+(after - before).ToString());
				pos_labelComb++;
			}

			// The cost is read from info_before, the current star's row, not from the next star's
			// row.
			NGUIUtility.SafeSetLabelText(costDesc, string.Format(LanguageManager.GetInstance().GetText("star_up_cost_desc"), info_before.GetCostNum(), info_before.GetCostStar()));
		}

	}

	public void OnGoStarUpPage()
	{
		SetPetActive(false);
		PetUpStarController.Create(petInfo_);
	}
	public void RefreshLocalText()
	{
		NGUIUtility.SafeSetLabelText(goStarUpLabel, LanguageManager.GetInstance().GetText("go_star_up"));
		NGUIUtility.SafeSetLabelText(titleLabel, LanguageManager.GetInstance().GetText("star_up_power_up"));
		NGUIUtility.SafeSetLabelText(costTitle, LanguageManager.GetInstance().GetText("star_up_cost"));
		NGUIUtility.SafeSetLabelText(maxStarDesc, LanguageManager.GetInstance().GetText("pet_max_star"));
	}
}
