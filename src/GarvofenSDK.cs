/*
 * Keeps one lazily built table that maps short event key strings, mostly numeric such as "120", to
 * Adjust token strings. GetInstance creates the object and runs Init on first use, and GetMetaData
 * then reads from it; all seven keys differ, so the table holds seven entries.
 */
using System.Collections.Generic;

public class GarvofenSDK {

    public const string ADJUST_EVENT_PURCHASE_120_GEMS      = "120";
    public const string ADJUST_EVENT_PURCHASE_315_GEMS      = "315";
    public const string ADJUST_EVENT_PURCHASE_560_GEMS      = "560";
    public const string ADJUST_EVENT_PURCHASE_1145_GEMS     = "1145";
    public const string ADJUST_EVENT_PURCHASE_2405_GEMS     = "2405";
    public const string ADJUST_EVENT_PURCHASE_3530_GEMS     = "3530";
    public const string ADJUST_EVENT_TUTORIAL_COMPLETION    = "ADJUST_EVENT_PURCHASE_3530_GEMS";

    private static GarvofenSDK instance;
    private Dictionary<string, string> metaData = new Dictionary<string, string>();

    private GarvofenSDK() {}

    /// <summary>
    /// The first call both constructs the object and fills its table, and every later call returns
    /// that same filled object, so callers need not run Init themselves.
    /// </summary>
    public static GarvofenSDK GetInstance() {
        if (instance == null) {
            instance = new GarvofenSDK();
            instance.Init();
        }
        return instance;
    }

    public void Init() {
        metaData[ADJUST_EVENT_PURCHASE_120_GEMS]    = "ADJUST_TOKEN_120"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_315_GEMS]    = "ADJUST_TOKEN_315"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_560_GEMS]    = "ADJUST_TOKEN_560"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_1145_GEMS]   = "ADJUST_TOKEN_1145"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_2405_GEMS]   = "ADJUST_TOKEN_2405"; // Adjust
        metaData[ADJUST_EVENT_PURCHASE_3530_GEMS]   = "ADJUST_TOKEN_3530"; // Adjust
        metaData[ADJUST_EVENT_TUTORIAL_COMPLETION]  = "ADJUST_TOKEN_TUTORIAL_COMPLETION"; // Adjust
    }

    /// <summary>
    /// Unknown keys give string.Empty rather than null, so callers test for an empty result; a null
    /// key makes the dictionary throw ArgumentNullException.
    /// </summary>
    public string GetMetaData(string key) {
        if (metaData.ContainsKey(key)) {
            return metaData[key];
        }
        return string.Empty;
    }
}
