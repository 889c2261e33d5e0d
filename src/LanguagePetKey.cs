/// <summary>
/// Serializable enum of pet keys in blocks starting at 0, 20 and 50; unassigned members take the
/// previous value plus one.
/// </summary>
[System.Serializable]
public enum LanguagePetKey
{
	null_key,
	
	pet_attr_name,
	pet_store_food,
	pet_level_up,
	pet_hatch,
	pet_type,
	
	pet_fight_scene,
	pet_free,
	pet_null,
	pet_only_one_fight,
	pet_high_egg,
	
	pet_egg,
	dialog_has_max_pet,
	dialog_is_free_pet,
	dialog_lack_food,
	dialog_egg_not_eat,
	
	dialog_pet_exp_not_enough,

	//技能
	pet_button_skill_study=20,
	pet_button_skill_refresh,
	pet_skill_refresh_cost,
	pet_skill_refresh_after,
	pet_skill_lv_max,
	
	pet_skill_cur_name,
	pet_skill_after_name,
	pet_skill_unlock_notify,
	pet_skill_no_enough_exp,
	pet_fight_in_sea,
	
	pet_fight_in_land,
	pet_type_fly,
	pet_type_climb,
	pet_type_swim,
	pet_cant_upgrade,

	pet_exp_added,
	pet_name_tag,
	pet_type_tag,
	pet_quality_tag,
	pet_lv_tag,

	pet_is_empty,
	pet_container_desc,
	pet_expand_skill_slot,
	pet_slot_cant_contain,

	pet_give_up_learn,
	pet_max_lv,
	pet_climb_limit,
	pet_no_pets_tip,
	/// <summary>
	/// pet_no_pets_tip above is 47, so 48 is free; two new members appended there would reach 49
	/// and duplicate this value.
	/// </summary>
	dialog_is_free_high_pet=49,

	pet_title_info = 50,
	pet_title_train,
	pet_title_star_up,
}
