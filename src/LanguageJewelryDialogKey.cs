/// <summary>
/// Language keys of the friendship store dialogs; the name is the key (ToString).
/// </summary>
[System.Serializable]
public enum LanguageJewelryDialogKey
{
	null_key,
	dialog_button_bar_refresh,
	dialog_button_buy,
	dialog_discount_ribbon_intro,
	dialog_store_already_buy_notify,
	dialog_store_refresh_buy_fail_notify,
}
