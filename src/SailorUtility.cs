/*
 * Fills sailor prefab children from a SailorInfo. Assemble hands the sailor to the
 * SailorDetailController on the "SailorDetail" child, which is how the list rows use it.
 * AssembleItem writes the name and icon, then any of a fixed set of optional stat children it
 * finds. That lets one call serve prefabs that hold different subsets.
 */
using UnityEngine;

public class SailorUtility
{
	public static void Assemble(Transform transform, SailorInfo sailor)
	{
		// The "SailorDetail" child must exist. Otherwise FindChild returns null and the next line
		// throws.
		Transform sailorDetailTrans = transform.FindChild("SailorDetail");
		SailorDetailController detailController = sailorDetailTrans.gameObject.GetComponent<SailorDetailController>();
		detailController.Init (sailor);
	}
	
	public static void AssembleItem(Transform transform, SailorInfo sailor)
	{
		Transform nameTrans = transform.FindChild("Name").FindChild("Value");

		NGUIUtility.SetLabelText(sailor.GetLocalName(), nameTrans);
		
		GameObject sailorNameObj = nameTrans.gameObject;
		
		// GetStar is used as an index into sailorQualityColors, so it must lie within that array.
		sailorNameObj.GetComponent<UILabel>().color = ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()];
		
		NGUIUtility.SetSprite(sailor.GetIconImage(), transform.FindChild("Icon").FindChild("Value"));

		// Each optional child is filled only when present. Numbers become text by concatenating
		// them with an empty string.
		Transform tmpTransform;
		tmpTransform = transform.FindChild("Military");
		if(tmpTransform != null) {
			NGUIUtility.SetLabelText(sailor.GetMilitary() + "", tmpTransform.FindChild("Value"));
		}
		tmpTransform = transform.FindChild("Business");
		if(tmpTransform != null) {
			NGUIUtility.SetLabelText(sailor.GetBusiness() + "", tmpTransform.FindChild("Value"));
		}
		tmpTransform = transform.FindChild("DreamWork");
		if(tmpTransform != null) {
			NGUIUtility.SetLabelText(sailor.GetDreamWorkText(), tmpTransform.FindChild("Value"));
		}
		Transform skillTransform;
		skillTransform = transform.FindChild("Skill");
		if(skillTransform != null) {
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(sailor.GetSkillId()), skillTransform.FindChild("Value"));
		}
		tmpTransform = transform.FindChild("CurrentWork");
		if(tmpTransform != null) {
			string showStr = sailor.GetCurrentWorkText();
			NGUIUtility.SetLabelText(showStr, tmpTransform.FindChild("Value"));
		}
		tmpTransform = transform.FindChild("Coin");
		if(tmpTransform != null) {
			NGUIUtility.SetLabelText(sailor.GetCostCoin() + "", tmpTransform.FindChild("Value"));
		}
	}
}
