/*
 * Builds a detail panel for one society member. Create loads and instantiates the panel prefab.
 * Init then fills the localized captions, measures the skill grid spacing from three sample slots,
 * hides those samples and calls RefreshUI. RefreshUI writes the member's stats from the stored
 * SocietyLordInfo and spawns one skill cell for each skill with a nonzero id. The info object is
 * kept in ability_ between Init and RefreshUI.
 */
using UnityEngine;

class SocietyMemberDetailController : UIComponent {

	private static string GUI_PATH = "Society/SocietyMemberDetailPanel";
	/// <summary>
	/// Appends a colon to each localized caption, so a caption text of "Level" becomes "Level:".
	/// </summary>
	protected static string LABEL_FORMAT = "{0}:";


	public UILabel nameLabel;
	public Transform nameTran;
	public UILabel levelLabel;
	public UILabel levelText;
	public UILabel vipLabel;
	public UILabel vipText;
	public UILabel fameLabel;
	public UILabel fameText;

	public UILabel hpLabel;
	public UILabel hpText;
	public UILabel armorLabel;
	public UILabel armorText;
	public UILabel motionLabel;
	public UILabel motionText;
	public UILabel attackLabel;
	public UILabel attackText;
	public UILabel hitLabel;
	public UILabel hitText;
	public UILabel dodgeLabel;
	public UILabel dodgeText;
	public UILabel criLabel;
	public UILabel criText;
	public UILabel tenacityLabel;
	public UILabel tenacityText;

	public UILabel skillLabel;
	public GameObject[] skillsTrans;
	public GameObject skillPreObj_;
	public GameObject skillSample1_;
	public GameObject skillSample2_;
	public GameObject skillSample3_;
	/// <summary>
	/// Horizontal step between skill columns, computed in Init as sample 2's x minus sample 1's x.
	/// </summary>
	private float skillInterval_;
	/// <summary>
	/// Vertical step between skill rows, computed in Init as sample 3's y minus sample 1's y.
	/// </summary>
	private float skillIntervalY_;

	private SocietyLordInfo ability_;

	/// <summary>
	/// Init runs on the instantiated copy, so the serialized labels and sample slots it reads are
	/// the ones from the prefab at GUI_PATH.
	/// </summary>
	public static SocietyMemberDetailController Create(SocietyLordInfo ability ){
		GameObject originalObj = (GameObject)MonoBehaviour.Instantiate(Resources.Load( GUI_PATH ));
		SocietyMemberDetailController controller = originalObj.GetComponent<SocietyMemberDetailController>();
		controller.Init(ability);
		return controller;
	}

	private void Init(SocietyLordInfo ability){
		ability_ = ability;
		nameLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("society_light_member_name"));
		levelLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("society_light_member_level"));
		vipLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("society_light_member_vip"));
		fameLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("society_light_member_fame"));

		skillLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("society_light_member_skill"));
		
		hpLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_hp"));
		armorLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_armor"));
		motionLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_motion"));
		attackLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_attack"));
		hitLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_hit"));
		dodgeLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_dodge"));
		criLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_crit"));
		tenacityLabel.text = string.Format(LABEL_FORMAT ,LanguageManager.GetInstance().GetText("user_attr_tenacity"));

		// The spacing must be measured before the samples are hidden. The samples stay in the
		// hierarchy, and sample 1 is the origin and parent source for every spawned cell.
		skillInterval_ = skillSample2_.transform.localPosition.x - skillSample1_.transform.localPosition.x;
		skillIntervalY_ = skillSample3_.transform.localPosition.y - skillSample1_.transform.localPosition.y;
		skillSample3_.SetActive( false );
		skillSample2_.SetActive( false );
		skillSample1_.SetActive( false );
		RefreshUI();
	}
	
	private void RefreshUI(){


		// Name and star value go to GUIHelpManager with nameTran as the target transform.
		GUIHelpManager.GetInstance().SetName(ability_.GetName(),ability_.GetStar(),nameTran,false);

		levelText.text = ability_.GetLevel().ToString();
		vipText.text = ability_.GetVip().ToString();
		fameText.text = ability_.GetSocietyFame().ToString();

		hpText.text = ability_.GetHp().ToString();
		armorText.text = ability_.GetArmor().ToString();
		motionText.text = ability_.GetMotion().ToString();
		attackText.text = ability_.GetAttack().ToString();
		hitText.text = ability_.GetHit().ToString();
		dodgeText.text = ability_.GetDodge().ToString();
		criText.text = ability_.GetCritical().ToString();
		tenacityText.text = ability_.GetTenacity().ToString();

		SkillPair[] skills = ability_.GetSkills();
		// Cells form a grid of countSkill / 2 = 3 columns, with column index % 3 and row index /
		// 3. For example, index 4 lands at (1 * skillInterval_, 1 * skillIntervalY_). Indexes past
		// 5 keep adding rows below.
		int countSkill = 6;
		if(skillsTrans != null && skills != null){
			for (int index = 0; index < skills.Length; index++) {
				// An id of 0 marks an empty slot. It is skipped but still holds its grid position,
				// so later skills do not shift left.
				if(skills[index].id_ != 0){
					SocietyMemberSkillsContent leadTrans = SocietyMemberSkillsContent.Create(skillPreObj_,skillSample1_,gameObject, skillInterval_ * (index % (countSkill / 2)), skillIntervalY_ * (index / (countSkill / 2)), skills[index].id_, skills[index].level_);
				}
			}
		}

	}


	/// <summary>
	/// Closing the panel is handed entirely to End from the UIComponent base.
	/// </summary>
	void OnClose(GameObject target) {
		End();
	}
}
