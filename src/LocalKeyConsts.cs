// Language table keys used by the arena screens; each constant is its own key.
public static class LocalKeyConsts
{
	/// <summary>
	/// Each value is spelled exactly as its constant's name, so a constant can stand wherever the
	/// raw key text is expected; a renamed constant must keep its string.
	/// </summary>
	public const string arena_btn_attack = "arena_btn_attack";
	public const string dialog_arena_info_title = "dialog_arena_info_title";
	public const string dialog_arena_rank_name = "dialog_arena_rank_name";
	public const string dialog_arena_rank_title = "dialog_arena_rank_title";
	/// <summary>
	/// The four reminder keys are separate literals; nothing here builds a key from a number.
	/// </summary>
	public const string dialog_arena_reward_remind1 = "dialog_arena_reward_remind1";
	public const string dialog_arena_reward_remind2 = "dialog_arena_reward_remind2";
	public const string dialog_arena_reward_remind3 = "dialog_arena_reward_remind3";
	public const string dialog_arena_reward_remind4 = "dialog_arena_reward_remind4";
	public const string dialog_arena_stat_running = "dialog_arena_stat_running";
	public const string dialog_button_close = "dialog_button_close";
	public const string rank_rob_fame_name = "rank_rob_fame_name";
	public const string rank_rob_no_times = "rank_rob_no_times";
}
