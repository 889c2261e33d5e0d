/*
 * Keeps one lazily built lookup table that maps game keys to platform identifiers: achievement
 * keys to achievement ID strings, and Adjust event keys for gem purchases and level-ups to Adjust
 * token strings. GetInstance constructs the object and runs Init on first use, and GetMetaData
 * then answers lookups. Achievement and event keys share the one dictionary, so each key string
 * must be distinct across both groups; Init writes 18 achievement entries and then 21 Adjust
 * entries, 39 in all.
 */
using System.Collections.Generic;

public class R2SDK {

    public const string ADJUST_EVENT_PURCHASE_886_GEMS      = "886";
    public const string ADJUST_EVENT_PURCHASE_890_GEMS      = "890";
    public const string ADJUST_EVENT_PURCHASE_894_GEMS      = "894";
    public const string ADJUST_EVENT_PURCHASE_898_GEMS      = "898";
    public const string ADJUST_EVENT_PURCHASE_902_GEMS      = "902";
    public const string ADJUST_EVENT_PURCHASE_906_GEMS      = "906";
    public const string ADJUST_EVENT_PURCHASE_910_GEMS      = "910";
    public const string ADJUST_EVENT_PURCHASE_914_GEMS      = "914";
    public const string ADJUST_EVENT_PURCHASE_918_GEMS      = "918";
    public const string ADJUST_EVENT_PURCHASE_920_GEMS      = "920";
    public const string ADJUST_EVENT_PURCHASE_924_GEMS      = "924";
    public const string ADJUST_EVENT_PURCHASE_926_GEMS      = "926";
    public const string ADJUST_EVENT_PURCHASE_928_GEMS      = "928";
    public const string ADJUST_EVENT_PURCHASE_930_GEMS      = "930";
    public const string ADJUST_EVENT_PURCHASE_932_GEMS      = "932";
    public const string ADJUST_EVENT_PURCHASE_934_GEMS      = "934";
    /// <summary>
    /// Level-up keys are short numeric strings; they stay apart from the chapter achievement keys
    /// only because the strings differ exactly, for instance "10" versus "1000".
    /// </summary>
    public const string ADJUST_EVENT_LEVELUP_1_GEMS         = "1";
    public const string ADJUST_EVENT_LEVELUP_5_GEMS         = "5";
    public const string ADJUST_EVENT_LEVELUP_10_GEMS        = "10";
    public const string ADJUST_EVENT_LEVELUP_20_GEMS        = "20";
    public const string ADJUST_EVENT_LEVELUP_30_GEMS        = "30";
    /// <summary>
    /// Init never adds this key, so GetMetaData returns string.Empty for it.
    /// </summary>
    public const string ADJUST_EVENT_TUTORIAL_COMPLETION    = "ADJUST_EVENT_PURCHASE_3530_GEMS";

    public const string ACHIEVEMENT_FINISH_GUIDE            = "FinishGuide";
    public const string ACHIEVEMENT_FINISH_FIRST_GROUP_CABIN             = "FirstGroup";
    public const string ACHIEVEMENT_FINISH_SECOND_GROUP_CABIN            = "SecondGroup";
    public const string ACHIEVEMENT_FINISH_THIRD_GROUP_CABIN             = "ThirdGroup";
    public const string ACHIEVEMENT_FINISH_FOURTH_GROUP_CABIN            = "FourthGroup";
    /// <summary>
    /// Chapter keys are numeric strings in the same key space as the purchase and level-up keys;
    /// none of "100" through "3200" equals any of those, so no entry overwrites another.
    /// </summary>
    public const string ACHIEVEMENT_FINISH_FIRST_CHAPTER   = "100";
    public const string ACHIEVEMENT_FINISH_FIFTH_CHAPTER   = "500";
    public const string ACHIEVEMENT_FINISH_TEN_CHAPTER     = "1000";
    public const string ACHIEVEMENT_FINISH_FIFTEEN_CHAPTER = "1500";
    public const string ACHIEVEMENT_FINISH_TWENTY_CHAPTER  = "2000";
    public const string ACHIEVEMENT_FINISH_TWENTY_FIVE_CHAPTER = "2500";
    public const string ACHIEVEMENT_FINISH_ALL_CHAPTER     = "3200";
    /// <summary>
    /// The "_sailors" suffix keeps these keys distinct from the numeric level-up keys, so
    /// "5_sailors" never collides with "5".
    /// </summary>
    public const string ACHIEVEMENT_GET_FIVE_SAILOR         = "5_sailors";
    public const string ACHIEVEMENT_GET_TEN_SAILOR          = "10_sailors";
    public const string ACHIEVEMENT_GET_FIFTEEN_SAILOR      = "15_sailors";
    public const string ACHIEVEMENT_GET_TWENTY_SAILOR       = "20_sailors";
    public const string ACHIEVEMENT_GET_TWENTY_FIVE_SAILOR  = "25_sailors";
    public const string ACHIEVEMENT_GET_THIRTY_SAILOR       = "30_sailors";

    private static R2SDK instance;
    /// <summary>
    /// Filled only by Init; indexer assignment means a repeated key replaces the earlier value
    /// instead of throwing.
    /// </summary>
    private Dictionary<string, string> metaData = new Dictionary<string, string>();

    private R2SDK() {}

    /// <summary>
    /// The first call builds and fills the table; later calls reuse the same object, so Init does
    /// not need to be called from outside.
    /// </summary>
    public static R2SDK GetInstance() {
        if (instance == null) {
            instance = new R2SDK();
            instance.Init();
        }
        return instance;
    }

    /// <summary>
    /// Calling Init again rewrites the same 39 pairs with the same values, since indexer assignment
    /// replaces existing entries. If an achievement key ever matched an event key, the Adjust
    /// value, written later, would be the one kept.
    /// </summary>
    public void Init() {

        metaData[ACHIEVEMENT_FINISH_GUIDE]                = "ACHIEVEMENT_ID_FINISH_GUIDE";
        metaData[ACHIEVEMENT_FINISH_FIRST_GROUP_CABIN]                 = "ACHIEVEMENT_ID_FIRST_GROUP";
        metaData[ACHIEVEMENT_FINISH_SECOND_GROUP_CABIN]                = "ACHIEVEMENT_ID_SECOND_GROUP";
        metaData[ACHIEVEMENT_FINISH_THIRD_GROUP_CABIN]                 = "ACHIEVEMENT_ID_THIRD_GROUP";
        metaData[ACHIEVEMENT_FINISH_FOURTH_GROUP_CABIN]                = "ACHIEVEMENT_ID_FOURTH_GROUP";
        metaData[ACHIEVEMENT_FINISH_FIRST_CHAPTER]       = "ACHIEVEMENT_ID_CHAPTER_100";
        metaData[ACHIEVEMENT_FINISH_FIFTH_CHAPTER]       = "ACHIEVEMENT_ID_CHAPTER_500";
        metaData[ACHIEVEMENT_FINISH_TEN_CHAPTER]         = "ACHIEVEMENT_ID_CHAPTER_1000";
        metaData[ACHIEVEMENT_FINISH_FIFTEEN_CHAPTER]     = "ACHIEVEMENT_ID_CHAPTER_1500";
        metaData[ACHIEVEMENT_FINISH_TWENTY_CHAPTER]      = "ACHIEVEMENT_ID_CHAPTER_2000";
        metaData[ACHIEVEMENT_FINISH_TWENTY_FIVE_CHAPTER] = "ACHIEVEMENT_ID_CHAPTER_2500";
        metaData[ACHIEVEMENT_FINISH_ALL_CHAPTER]         = "ACHIEVEMENT_ID_CHAPTER_3200";
        metaData[ACHIEVEMENT_GET_FIVE_SAILOR]             = "ACHIEVEMENT_ID_5_SAILORS";
        metaData[ACHIEVEMENT_GET_TEN_SAILOR]              = "ACHIEVEMENT_ID_10_SAILORS";
        metaData[ACHIEVEMENT_GET_FIFTEEN_SAILOR]          = "ACHIEVEMENT_ID_15_SAILORS";
        metaData[ACHIEVEMENT_GET_TWENTY_SAILOR]           = "ACHIEVEMENT_ID_20_SAILORS";
        metaData[ACHIEVEMENT_GET_TWENTY_FIVE_SAILOR]      = "ACHIEVEMENT_ID_25_SAILORS";
        metaData[ACHIEVEMENT_GET_THIRTY_SAILOR]           = "ACHIEVEMENT_ID_30_SAILORS";

        // Purchase and level-up keys map to Adjust tokens and are written after all the
        // achievement entries.
        metaData[ADJUST_EVENT_PURCHASE_886_GEMS]            = "ADJUST_TOKEN_886"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_890_GEMS]            = "ADJUST_TOKEN_890"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_894_GEMS]            = "ADJUST_TOKEN_894"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_898_GEMS]            = "ADJUST_TOKEN_898"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_902_GEMS]            = "ADJUST_TOKEN_902"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_906_GEMS]            = "ADJUST_TOKEN_906"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_910_GEMS]            = "ADJUST_TOKEN_910"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_914_GEMS]            = "ADJUST_TOKEN_914"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_918_GEMS]            = "ADJUST_TOKEN_918"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_920_GEMS]            = "ADJUST_TOKEN_920"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_924_GEMS]            = "ADJUST_TOKEN_924"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_926_GEMS]            = "ADJUST_TOKEN_926"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_928_GEMS]            = "ADJUST_TOKEN_928"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_930_GEMS]            = "ADJUST_TOKEN_930"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_932_GEMS]            = "ADJUST_TOKEN_932"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_934_GEMS]            = "ADJUST_TOKEN_934"; // Adjust
        metaData[ADJUST_EVENT_LEVELUP_1_GEMS]               = "ADJUST_TOKEN_LEVELUP_1"; // Adjust
        metaData[ADJUST_EVENT_LEVELUP_5_GEMS]               = "ADJUST_TOKEN_LEVELUP_5"; // Adjust
        metaData[ADJUST_EVENT_LEVELUP_10_GEMS]              = "ADJUST_TOKEN_LEVELUP_10"; // Adjust
        metaData[ADJUST_EVENT_LEVELUP_20_GEMS]              = "ADJUST_TOKEN_LEVELUP_20"; // Adjust
        metaData[ADJUST_EVENT_LEVELUP_30_GEMS]              = "ADJUST_TOKEN_LEVELUP_30"; // Adjust
    }

    /// <summary>
    /// Checks ContainsKey before indexing, so unknown keys return string.Empty instead of throwing
    /// KeyNotFoundException; a null key still makes the dictionary throw ArgumentNullException.
    /// </summary>
    public string GetMetaData(string key) {
        if (metaData.ContainsKey(key)) {
            return metaData[key];
        }
        return string.Empty;
    }
}
