/*
 * Builds one row of the skill UI that shows a sailor linked to a skill. The row gets a label, an
 * icon, a name, a prompt text and a star graphic. Each factory method creates the prefab from
 * Resources, parents it under the given object, and then calls the matching Init. Init(label,
 * sailor) reads the star count from the player's current ship. Init(label, sailor, skillLevel)
 * takes the star count from the caller.
 */
using UnityEngine;

public class SkillSailorItemController : MonoBehaviour 
{
	private const string GUI_PATH = "GUI/Skill/SkillSailorItem";
	/// <summary>
	/// For example, a label of "Need" becomes "Need:".
	/// </summary>
	private const string LABEL_FORMAT = "{0}:";
	public Transform labelTrans;
	public Transform iconTrans;
	public Transform nameTrans;
	public GameObject StarPoint;
	public Transform propTrans;

	/// <summary>
	/// The star graphic that is showing now, kept so that AddStar can replace it.
	/// </summary>
	private GameObject startObj;
	
	public static SkillSailorItemController Create(string label, SailorInfo sailor, GameObject parent)
	{
		GameObject skillSailorObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(skillSailorObject, parent);
		
		var skillSailorController = skillSailorObject.GetComponent<SkillSailorItemController>();
		skillSailorController.Init(label, sailor);
		return skillSailorController;
	}
	// 显示被动技能加星级需要的伙伴
	public static SkillSailorItemController CreateByLevel(string label, SailorInfo sailor, GameObject parent, int skillLevel)
	{
		GameObject skillSailorObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(skillSailorObject, parent);
		
		var skillSailorController = skillSailorObject.GetComponent<SkillSailorItemController>();
		skillSailorController.Init(label, sailor, skillLevel);

		return skillSailorController;
	}

	public void Init(string label, SailorInfo sailor)
	{
		// This is null-safe only because it is used just in the else branch, where the ship is
		// known to have this sailor.
		SailorInfo	curShipSailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailor.GetID());
		SailorInfo needSailorInfo = SailorTokenManager.GetInstance().GetSailorByID(sailor.GetID());
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);
		// If the sailor is not on the ship, the row shows a gray icon, the "get" prompt and the
		// star count from the token data. Otherwise it shows a colored icon, the "up star" prompt
		// and the star count the ship's copy currently has.
		if (!PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(needSailorInfo.GetID()))
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_skill_sailor_get"), propTrans);
			
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(needSailorInfo.GetName()), nameTrans);
			AddStar(needSailorInfo.GetStar());
			NGUIUtility.SetPlayerIconGray(iconTrans, needSailorInfo.GetIcon(), false);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_skill_sailor_up_star"), propTrans);
			
			NGUIUtility.SetPlayerIcon(iconTrans, needSailorInfo.GetIcon(), false);

            NameIconHelper nameHelper = new NameIconHelper();
            // The name style follows the star count of the ship's copy, not the star count from
            // the token data.
            nameHelper.SetName(needSailorInfo.GetName(), curShipSailor.GetStar(), nameTrans, true);
			AddStar(curShipSailor.GetStar());
		}
	}

	public void Init(string label, SailorInfo sailor, int skillLevel)
	{
		SailorInfo	needSailorInfo = SailorTokenManager.GetInstance().GetSailorByID(sailor.GetID());
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);
		NGUIUtility.SetPlayerIcon(iconTrans, needSailorInfo.GetIcon(), false);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_skill_sailor_up_star"), propTrans);

        NameIconHelper nameHelper = new NameIconHelper();
        // The skill level sets both the name style and the star prefab, in place of the sailor's
        // own star count.
        nameHelper.SetName(needSailorInfo.GetName(), skillLevel, nameTrans, true);
		AddStar(skillLevel);
	}

	private void AddStar(int star)
	{
		if(startObj!=null)
		{
			// Destroy only takes effect at the end of the frame, so the old star is detached
			// first. That way it no longer counts as a child of StarPoint while the new one is
			// added.
			startObj.transform.parent = null;
			GameObject.Destroy(startObj);
			startObj = null;	
		}
		// The prefab path depends on the star count, so each call can load a different graphic.
		startObj = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
		NGUIUtility.SetParent(startObj, StarPoint.gameObject);
	}
}
