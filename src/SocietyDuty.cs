/// <summary>
/// The player's guild duty as SocietyInfo reads it from "societyDuty": 0 is the president.
/// </summary>
public enum SocietyDuty
{
	SD_PRESIDENT = 0,
}
