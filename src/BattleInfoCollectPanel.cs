/*
 * Builds the battle-stat breakdown panel. It shows a highlighted total row followed by one row per
 * stat source, such as base, cabin, sailors, equipment, crystals, society, warship, ship atlas,
 * artifacts and pets. On Awake it refreshes the localized column headers and then builds every row
 * at once from PlayerManager data. Some rows appear only once the player reaches a configured
 * level, and the artifact row also needs a minimum client version. Closing goes through the
 * required UIRootComponent on the same object.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(UIRootComponent))]
public class BattleInfoCollectPanel : MonoBehaviour {
	
	public GameObject preItem;
	public UIGrid container;
	public LanguageTitlesTextPair panelNameLabel;
	public LanguageBasicTextPair nameIntroLabel;
	public LanguagePropTextPair hpIntroLabel;
	public LanguagePropTextPair attackIntroLabel;
	public LanguagePropTextPair armorIntroLabel;
	public LanguagePropTextPair motionIntroLabel;
	public LanguagePropTextPair hitIntroLabel;
	public LanguagePropTextPair dodgeIntroLabel;
	public LanguagePropTextPair criticalIntroLabel;
	public LanguagePropTextPair tenacityIntroLabel;
	private UIRootComponent root_;
	
	void Awake()
	{
		ReGUI();
		AddItems();
		// The root is cached after the rows are built, so OnBtnDown depends on Awake having
		// already run.
		root_ = gameObject.GetComponent<UIRootComponent>();
	}

	/// <summary>
	/// Rows are created in the same order their types are added to the list, so the position of
	/// each block below sets the display order.
	/// </summary>
	private void AddItems()
	{
		List<BattleInfoCollectType> types = new List<BattleInfoCollectType>();
		BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo();
		// Several source getters below take this value snapshot as input, so it is read once and
		// shared between them to keep those rows consistent with each other.
		BattleInfo valueBattleInfo = PlayerManager.GetInstance().GetValueBattleInfo();
		BattleInfo shipBattleInfo = PlayerManager.GetInstance().GetShipRateBattleInfo(valueBattleInfo);
		BattleInfo bossSailorInfo = PlayerManager.GetInstance().GetBossSailorBattleInfo(valueBattleInfo);
		BattleInfo shipAtlasInfo = PlayerManager.GetInstance().GetShipAtlasBattleInfo(valueBattleInfo);

		// Clone comes first so that the chained Sub calls work on a copy and leave the total shown
		// in the first row untouched.
		BattleInfo otherInfo = battleInfo.Clone().Sub(valueBattleInfo).
							Sub(bossSailorInfo).Sub(shipBattleInfo).Sub(shipAtlasInfo);

		BattleInfoCollectType type;

		// The total row is the only one flagged for special colour, which makes it stand out from
		// the per-source rows.
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_total_intro.ToString(),
			battleInfo,false);
		type.SetIsSpecailColor(true);
		types.Add(type);


		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_base_intro.ToString(),
			PlayerManager.GetInstance().GetBasicBattleInfo(),false);
		types.Add(type);
		
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_cabin_intro.ToString(),
			PlayerManager.GetInstance().GetCabinBattleInfo(),false);
		types.Add(type);
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_sailor_ability_intro.ToString(),
			PlayerManager.GetInstance().GetSailorNormalBattleInfo(),false);
		types.Add(type);
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_sailor_dream_intro.ToString(),
			PlayerManager.GetInstance().GetSailorDreamBattleInfo(),false);
		types.Add(type);
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_sailor_train_intro.ToString(),
			PlayerManager.GetInstance().GetSailorTrainBattleInfo(),false);
		types.Add(type);
		
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_sailor_token_intro.ToString(),
			bossSailorInfo,false);
		types.Add(type);
		
		// Each gate compares the player's current level with its own config threshold, so a row
		// appears only once the player reaches that level.
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoEquipIntro)
		{
			Debug.Log("..........."+PlayerInfo.GetInstance().GetLevel());
			Debug.Log("///////////"+GlobalConfigManager.ShowBattleInfoEquipIntro);
			type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_equip_intro.ToString(),
			PlayerManager.GetInstance().GetArmamentBattleInfo(),false);
			types.Add(type);
		}
		
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoSparIntro)
		{
			type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_spar_intro.ToString(),
			PlayerManager.GetInstance().GetCrystalBattleInfo(),false);
			types.Add(type);
		}
		
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoSocietySkillIntro)
		{
			type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_society_skill_intro.ToString(),
				PlayerManager.GetInstance().GetSocietyBattleInfo(valueBattleInfo),false);
			types.Add(type);
		}
		
		// When the selected ship is a warship, its own value info is shown; otherwise the row
		// falls back to the ship rate info derived from the shared snapshot.
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoWarshipIntro)
		{
			if(WarShipManager.GetInstance().GetSelectedShipInfo().IsWarShip())
			{
				type = new BattleInfoCollectType(
				LanguageBasicKey.battle_info_warship_intro.ToString(),
				PlayerManager.GetInstance().GetShipValueBattleInfo(),false);
			}
			else
			{
				type = new BattleInfoCollectType(
				LanguageBasicKey.battle_info_warship_intro.ToString(),
					shipBattleInfo,false);
			}
			types.Add(type);
		}
		
		// The ship atlas row reuses the warship level threshold, so both rows appear at the same
		// level.
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoWarshipIntro)
		{
			type = new BattleInfoCollectType(
				LanguageBasicKey.battle_info_ship_atlas_intro.ToString(),
				shipAtlasInfo,false);
			types.Add(type);
		}
		
		// Both the level threshold and the client cut-version check must pass before the artifact
		// row is shown.
		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.ShowBattleInfoArtifactIntro && SessionManager.GetInstance().GetCutVersion () >= GlobalConfig.VERSION_CODE_23)
		{
			type = new BattleInfoCollectType(
				LanguageBasicKey.battle_info_artifact_intro.ToString(),
				PlayerManager.GetInstance().GetArtifactsBattleInfo(),false);
			types.Add(type);
		}
		// The pet row has no gate and is always added last.
		type = new BattleInfoCollectType(
			LanguageBasicKey.battle_info_pet_intro.ToString(),
			PlayerManager.GetInstance().GetPetsBattleInfo(),false);
		types.Add(type);
		
		foreach(BattleInfoCollectType tp in types)
		{
			// Each row is instantiated under the grid's object; the grid is not asked to
			// reposition here.
			BattleInfoCollectItem.Create(preItem,container.gameObject,tp);
		}
	}

	private void ReGUI()
	{
		panelNameLabel.Refresh();
		nameIntroLabel.Refresh();
		hpIntroLabel.Refresh();
		attackIntroLabel.Refresh();
		armorIntroLabel.Refresh();
		motionIntroLabel.Refresh();
		hitIntroLabel.Refresh();
		dodgeIntroLabel.Refresh();
		criticalIntroLabel.Refresh();
		tenacityIntroLabel.Refresh();
	}
	
	/// <summary>
	/// Ends the panel through the UIRootComponent cached in Awake.
	/// </summary>
	public void OnBtnDown()
	{
		root_.End();
	}
}
