// Server status codes named by the bar, story and treasure battle screens (the same values as NetStatusCode).
public enum StatusCode
{
	NO_ENOUGH_SPACE_IN_PRISON = NetStatusCode.FULL_OF_JAIL,
	CHAPTER_MISS_FIRST = NetStatusCode.DIALOG_STORY_NEED_3_STAR,
	BarCdTime = NetStatusCode.BAR_COOL_NOT_DONE,
	STATUS_CODE_SERVER_TIMEOUT_8100 = NetStatusCode.BATTLE_TIME_OUT,
}
