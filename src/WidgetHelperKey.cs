/// <summary>
/// 弱引导页面Key
/// </summary>
public enum WidgetHelperKey
{
    NULL_KEY = 0,
    /// <summary>
    /// None is an alias of NULL_KEY, so both equal 0.
    /// </summary>
    None = NULL_KEY,
    //挡板左边界
    PAGE_PRISON = 1,
    //挡板右边界
    PAGE_BAR = 2,


    /// <summary>
    /// Members without a value count up from the one before, so PAGE_SKILL is 4 and PAGE_USER_INFO
    /// is 9; no member takes 10.
    /// </summary>
    PAGE_TASK = 3,
    PAGE_SKILL,
    PAGE_SAILOR,
    PAGE_ARENA,
    PAGE_SUIT,
    PAGE_TRANSCRIPT,
    PAGE_USER_INFO,
    PAGE_SAILOR_ILLUSTRATED = 11,
    PAGE_ROB,
    PAGE_FISH,
    PAGE_FRIEND,
    PAGE_ARMAMENT,
    PAGE_STORE,
    PAGE_SLOT,
    PAGE_TREASURE,
    /// <summary>
    /// PAGE_TREASURE ends the run above at 18, and no member takes 19.
    /// </summary>
    PAGE_MILITARY = 20,
    PAGE_MILITARY_INSET,
    PAGE_MILITARY_COMP,


    PAGE_STORY_NOR = 30,
    PAGE_STORY_ELITE,
    PAGE_BUSINESS = 35,
    PAGE_SOCIAL,
    PAGE_OCCUPY,

    //社团
    PAGE_SOCIETY_CREATE = 40,
    PAGE_SOCIETY_MY,
    PAGE_SOCIETY_TERRITORY,
    PAGE_SOCIETY_LOGO,
   

    /// <summary>
    /// Society pages run from 40 to 43, then this key is fixed at 45.
    /// </summary>
    PAGE_ROB_LOG=45,

    /// <summary>
    /// From 46 the keys count up to PAGE_ACHIEVEMENT at 60.
    /// </summary>
    PAGE_DOCK = 46,
    PAGE_PET,
    PAGE_DIVINE,
    PAGE_BUDO_INFO,
    PAGE_BUDO_SIXTEEN,
    PAGE_BUDO_LIVE,
    PAGE_BUDO_MY_GMAE,
    PAGE_BUDO_EXCHANGE,
    PAGE_MAZE_KEY,
    PAGE_METALLURY,
    PAGE_GVG_INFO,
    PAGE_GVG_LIVE,
    PAGE_GVG_SOCIETY_GAME,
    PAGE_ARTIFACT,
    PAGE_ACHIEVEMENT,
    /// <summary>
    /// PAGE_ENDLESSSEA follows as 82.
    /// </summary>
    PAGE_STAR = 81,
    PAGE_ENDLESSSEA,
    PAGE_LEISURE = 85,
    PAGE_HALLOWEEN = 86,
}
