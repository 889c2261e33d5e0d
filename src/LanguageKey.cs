/// <summary>
/// Language keys used directly as strings.
/// </summary>
public static class LanguageKey
{
	public const string dialog_discount_ribbon_intro = "dialog_discount_ribbon_intro";
	public const string dialog_knapsack_already_have = "dialog_knapsack_already_have";
}
