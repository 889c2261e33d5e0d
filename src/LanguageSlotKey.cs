/// <summary>
/// Serializable enum of slot machine keys valued 0 to 10; dialog_knapsack_already_have is 9 here
/// and 47 in LanguageBudoKey.
/// </summary>
[System.Serializable]
public enum LanguageSlotKey
{
	null_key,
	slot_exchange_btn_name,
	slot_exchange_title,
	slot_exchange_no_enough_score,
	slot_panel_exchange_btn_name,
	
	slot_reward_List_name,
	slot_machine_title,
	slot_dialog_play_fee,
	slot_dialog_no_reward,
	dialog_knapsack_already_have,
	
	slot_skill_expanded_have,
}
