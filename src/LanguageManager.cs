/*
 * Holds the localized text table and decides which language the game uses. The language comes from
 * the session override when that is not empty, otherwise from the platform and the system
 * language. GetLanguageSuffix and GetLanguage apply the same rules, one producing the file suffix
 * and the other the bare code. InitConfig counts the numbered language files for that suffix in
 * the config file list, loads each into a key-to-text dictionary, and sorts name keys into lists
 * used for random names. GetText and its variants read the dictionary with fallbacks, and the
 * single instance is whichever component ran Awake last.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using MiniJson;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// File names are built from this prefix plus a suffix, then an index for the numbered files,
    /// for example GameConfigLanguage_es_1.
    /// </summary>
    public const string LANGUAGE_PREFIX_CONFIG_NAME = "GameConfigLanguage";

    public const string CONFIG_FILE_NAME = "GameConfigConfigFile";

    public const string CONFIG_JSON_ROOT = "root";

    /// <summary>
    /// Each suffix is an underscore followed by the matching LANGUAGE_ code below, so
    /// GetLanguageSuffix and GetLanguage must stay in step.
    /// </summary>
    public const string LANGUAGE_SUFFIX_ZH_CN = "_zh";
    public const string LANGUAGE_SUFFIX_XD_ZH_CN = "_xd_zh";
    public const string LANGUAGE_SUFFIX_TW = "_tw";
    public const string LANGUAGE_SUFFIX_EN = "_en";
	public const string LANGUAGE_SUFFIX_R2_EN = "_r2_en";
	public const string LANGUAGE_SUFFIX_PT = "_pt"; // 葡萄牙
	public const string LANGUAGE_SUFFIX_ES = "_es"; // 西班牙
	public const string LANGUAGE_SUFFIX_DE ="_de"; // 德
	public const string LANGUAGE_SUFFIX_FR = "_fr"; // 法
	public const string LANGUAGE_SUFFIX_TR = "_tr"; // 土耳其
    public const string LANGUAGE_SUFFIX_RU = "_ru"; // 俄罗斯
    public const string LANGUAGE_SUFFIX_TH = "_th"; // 泰国
    public const string LANGUAGE_SUFFIX_VN = "_vn"; // 越南
    public const string LANGUAGE_SUFFIX_GV_EN = "_gv_en"; // GameView英文

    public const string LANGUAGE_ZH = "zh";
    public const string LANGUAGE_XD_ZH = "xd_zh";
    public const string LANGUAGE_TW = "tw";
    public const string LANGUAGE_EN = "en";
	public const string LANGUAGE_R2_EN = "r2_en";
	public const string LANGUAGE_PT = "pt"; // 葡萄牙
	public const string LANGUAGE_ES = "es"; // 西班牙
	public const string LANGUAGE_DE ="de"; // 德
	public const string LANGUAGE_FR = "fr"; // 法
	public const string LANGUAGE_TR = "tr"; // 土耳其
    public const string LANGUAGE_RU = "ru"; // 俄罗斯
    public const string LANGUAGE_TH = "th"; // 泰国
    public const string LANGUAGE_VN = "vn"; // 越南
    public const string LANGUAGE_GV_EN = "gv_en"; // GameView英文
	
	/// <summary>
	/// Turns a session language code into a suffix, for example es into _es.
	/// </summary>
	private const string LANGUAGE_FORMAT = "_{0}";



    protected static LanguageManager instance_;
	
	/// <summary>
	/// Maps a key to its unescaped text. The first entry seen for a key wins, and later duplicates
	/// are skipped.
	/// </summary>
	protected Dictionary<string, string> languageDic_ = new Dictionary<string, string>();

	/// <summary>
	/// Every name key; the three lists below split the same keys by their first character.
	/// </summary>
	protected List<string> namesList_ = new List<string>();

	protected List<string> familyNameList_ = new List<string>();
	protected List<string> firstBoyNameList_ = new List<string>();
	protected List<string> firstGirlNameList_ = new List<string>();
	
	protected JsonValue skillDesJson;
	protected string velneViaOptionSettings_;
    /// <summary>
    /// Number of numbered language files for the current suffix, set by SetLanguageLength or by the
    /// public setter.
    /// </summary>
    protected int LanguageLength_;
	
	public void Awake()
	{
		// A second instance only logs an error; it still replaces the stored one.
		if (instance_)
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
	}
	
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static LanguageManager GetInstance()
	{
		return instance_;
	}
	
	public void Clear()
	{
		languageDic_.Clear();
		namesList_.Clear();
	}

    // 初始化最初语言(繁体)
    public void InitDefault()
    {
        this.Clear();
        JsonValue file = HTUtility.LoadJsonConfig(LANGUAGE_PREFIX_CONFIG_NAME + LanguageManager.LANGUAGE_SUFFIX_TW);
        JsonValue json = file.Get(CONFIG_JSON_ROOT);
        for (int i = 0; i < json.GetLength(); ++i)
        {
            JsonValue item = json.Get(i);

            string key = item.Get("key").GetString();
            if (languageDic_.ContainsKey(item.Get("key").GetString()))
                continue;
            if (key == null || key == string.Empty)
                continue;
            languageDic_.Add(key, JsonUtility.UnEscapeJavascriptString(item.Get("name").GetString()));
            string keyFirstWord = key.Substring(0, 1);
            if (!keyFirstWord.Equals(((int)KeyWordType.KW_FN).ToString()) && !keyFirstWord.Equals(((int)KeyWordType.KW_FB).ToString()) && !keyFirstWord.Equals(((int)KeyWordType.KW_FG).ToString()))
                continue;
            namesList_.Add(key);
            if (keyFirstWord.Equals(((int)KeyWordType.KW_FN).ToString()))
            {
                familyNameList_.Add(key);
            }
            else if (keyFirstWord.Equals(((int)KeyWordType.KW_FB).ToString()))
            {
                firstBoyNameList_.Add(key);
            }
            else
            {
                firstGirlNameList_.Add(key);
            }
        }
    }

	/// <summary>
	/// Counts the files first, then clears, then loads files 1 through LanguageLength_ in order, so
	/// earlier files win on duplicate keys. With a count of 0 nothing loads, and GetText returns
	/// unescaped keys.
	/// </summary>
	public void InitConfig()
	{
        SetLanguageLength();
		Clear();

        for (int i = 1; i <= LanguageLength_; i++)
        {
            JsonValue file = HTUtility.LoadJsonConfig(LANGUAGE_PREFIX_CONFIG_NAME + GetLanguageSuffix() + "_" + i);
            JsonValue json = file.Get(CONFIG_JSON_ROOT);
            for (int j = 0; j < json.GetLength(); ++j)
            {
                JsonValue item = json.Get(j);

                string key = item.Get("key").GetString();
                if (languageDic_.ContainsKey(item.Get("key").GetString()))
                    continue;
                if (key == null || key == string.Empty)
                    continue;
                // Name keys are classified by comparing their first character with the enum values
                // as strings; a first character that matches none of the three marks plain text
                // only.
                string keyFirstWord = key.Substring(0, 1);
                if (keyFirstWord.Equals(((int)KeyWordType.KW_FN).ToString()) || keyFirstWord.Equals(((int)KeyWordType.KW_FB).ToString()) || keyFirstWord.Equals(((int)KeyWordType.KW_FG).ToString()))
                {
                    namesList_.Add(key);
                    if (keyFirstWord.Equals(((int)KeyWordType.KW_FN).ToString()))
                    {
                        familyNameList_.Add(key);
                    }
                    else if (keyFirstWord.Equals(((int)KeyWordType.KW_FB).ToString()))
                    {
                        firstBoyNameList_.Add(key);
                    }
                    else
                    {
                        firstGirlNameList_.Add(key);
                    }
                }

                languageDic_.Add(key, JsonUtility.UnEscapeJavascriptString(item.Get("name").GetString()));

                // The entry whose key is exactly velneViaOptionSettings is also kept in its own
                // field for GetVelneViaOptionSettings.
                string checkWord = "velneViaOptionSettings";
                if (checkWord.Equals(key))
                {
                    velneViaOptionSettings_ = JsonUtility.UnEscapeJavascriptString(item.Get("name").GetString());
                }
            }
        }
	}
	
    /// <summary>
    /// A non-empty session language wins; otherwise the platform decides. R2 maps six languages and
    /// falls back to _r2_en, and GameView maps Chinese, Vietnamese and Thai and falls back to
    /// _gv_en. When IsIxsaVikPlatform is true the result is always _xd_zh. Any other platform
    /// splits Chinese into simplified or traditional, maps five more languages and falls back to
    /// _r2_en. For example, a Thai device gets _r2_en on R2 but _th on GameView.
    /// </summary>
    public string GetLanguageSuffix()
    {
        if (SessionManager.GetInstance().GetCurLanguage() != string.Empty)
        {
            return string.Format(LanguageManager.LANGUAGE_FORMAT,SessionManager.GetInstance().GetCurLanguage()  );
        }

        SystemLanguage systemLanguage = GamePlatform.GetInstance().GetLanguage();
		if (GamePlatform.GetInstance().IsR2GamePlatform())
        {
			// R2SDK
			if (systemLanguage == SystemLanguage.Portuguese) 
			{ // 葡萄牙
				return LANGUAGE_SUFFIX_PT;
			}
			else if (systemLanguage == SystemLanguage.Spanish)
			{ // 西班牙
				return LANGUAGE_SUFFIX_ES;
			}
			else if (systemLanguage == SystemLanguage.French)
			{ // 法
				return LANGUAGE_SUFFIX_FR;
			}
			else if(systemLanguage == SystemLanguage.German)
			{ // 德
				return LANGUAGE_SUFFIX_DE;
			}
			else if (systemLanguage == SystemLanguage.Russian)
			{ // 俄罗斯
				return LANGUAGE_SUFFIX_RU;
			}
			else if (systemLanguage == SystemLanguage.Turkish)
			{ // 土耳其
				return LANGUAGE_SUFFIX_TR;
			}
			else
			{ // others
				return LANGUAGE_SUFFIX_R2_EN;
			}
		}
		else if(GamePlatform.GetInstance().IsGameViewPlatform())
		{
			// GameView
			if (systemLanguage == SystemLanguage.Chinese)
			{ // 中文
				return LANGUAGE_SUFFIX_ZH_CN;
			}
			else if (systemLanguage == SystemLanguage.Vietnamese)
			{ // 越南
				return LANGUAGE_SUFFIX_VN;
			}
			else if (systemLanguage == SystemLanguage.Thai)
			{ // 泰国
				return LANGUAGE_SUFFIX_TH;
			}
			else 
			{ // others
				return LANGUAGE_SUFFIX_GV_EN;
			}
		}
        else if (GamePlatform.GetInstance().IsIxsaVikPlatform())
        {
            return LANGUAGE_SUFFIX_XD_ZH_CN;
        }
		else
		{
			// 点网
			if (systemLanguage == SystemLanguage.Chinese) 
			{
				if (GamePlatform.GetInstance().IsSimpleChinese()) // 简体中文
				{ 
					return LANGUAGE_SUFFIX_ZH_CN;
				}
				else 
				{ // 繁体中文
					return LANGUAGE_SUFFIX_TW;
				}
			}
			else if (systemLanguage == SystemLanguage.Spanish)
			{ // 西班牙
				return LANGUAGE_SUFFIX_ES;
			}
			else if (systemLanguage == SystemLanguage.Portuguese)
			{ // 葡萄牙
				return LANGUAGE_SUFFIX_PT;
			}
			else if(systemLanguage == SystemLanguage.French)
			{ // 法
				return LANGUAGE_SUFFIX_FR;
			}
			else if (systemLanguage == SystemLanguage.German)
			{ // 德
				return LANGUAGE_SUFFIX_DE;
			}
			else if (systemLanguage == SystemLanguage.Russian)
			{ // 俄罗斯
				return LANGUAGE_SUFFIX_RU;
			}
			else if (systemLanguage == SystemLanguage.Turkish)
			{ // 土耳其
				return LANGUAGE_SUFFIX_TR;
			}
			else
			{ // others
				return LANGUAGE_SUFFIX_R2_EN;
			}
		}
    }

	/// <summary>
	/// Resolves the same way as GetText(key): the dictionary lookup is repeated there, and a
	/// missing key comes back unescaped.
	/// </summary>
	public string GetFBShareText(string key)
	{
		string localKey = key;
		
		if (languageDic_.ContainsKey(localKey))
		{
			return languageDic_[localKey];
		}
        return GetText(key);
		
	}

	/// <summary>
	/// True for zh, tw and xd_zh, whether they come from the session or from the platform;
	/// IsChineseLanguage gives the same answer.
	/// </summary>
	public bool IsChinese()
	{
        return GetLanguage() == LANGUAGE_ZH || GetLanguage() == LANGUAGE_TW || GetLanguage() == LANGUAGE_XD_ZH;
	}

    public bool IsChineseLanguage()
    {
        return GetLanguage() == LANGUAGE_ZH || GetLanguage() == LANGUAGE_TW || GetLanguage() == LANGUAGE_XD_ZH;
    }

    /// <summary>
    /// Uses the same branches as GetLanguageSuffix but returns the bare code, so a session value is
    /// returned as it is.
    /// </summary>
    public string GetLanguage()
    {
        if (SessionManager.GetInstance().GetCurLanguage() != string.Empty)
		{
			return SessionManager.GetInstance().GetCurLanguage()  ;
		}

		SystemLanguage systemLanguage = GamePlatform.GetInstance().GetLanguage();
		if (GamePlatform.GetInstance().IsR2GamePlatform())
		{
			// R2SDK
			if (systemLanguage == SystemLanguage.Portuguese) 
			{ // 葡萄牙
				return LANGUAGE_PT;
			}
			else if (systemLanguage == SystemLanguage.Spanish)
			{ // 西班牙
				return LANGUAGE_ES;
			}
			else if (systemLanguage == SystemLanguage.French)
			{ // 法
				return LANGUAGE_FR;
			}
			else if(systemLanguage == SystemLanguage.German)
			{ // 德
				return LANGUAGE_DE;
			}
			else if (systemLanguage == SystemLanguage.Russian)
			{ // 俄罗斯
				return LANGUAGE_RU;
			}
			else if (systemLanguage == SystemLanguage.Turkish)
			{ // 土耳其
				return LANGUAGE_TR;
			}
			else
			{ // others
				return LANGUAGE_R2_EN;
			}
		}
		else if(GamePlatform.GetInstance().IsGameViewPlatform())
		{
			// GameView
			if (systemLanguage == SystemLanguage.Chinese)
			{ // 中文
				return LANGUAGE_ZH;
			}
			else if (systemLanguage == SystemLanguage.Vietnamese)
			{ // 越南
				return LANGUAGE_VN;
			}
			else if (systemLanguage == SystemLanguage.Thai)
			{ // 泰国
				return LANGUAGE_TH;
			}
			else 
			{ // others
				return LANGUAGE_GV_EN;
			}
		}
        else if (GamePlatform.GetInstance().IsIxsaVikPlatform())
        {
            return LANGUAGE_XD_ZH;
        }
		else
		{
			// 点网
			if (systemLanguage == SystemLanguage.Chinese) 
			{
				if (GamePlatform.GetInstance().IsSimpleChinese()) // 简体中文
				{ 
					return LANGUAGE_ZH;
				}
				else 
				{ // 繁体中文
					return LANGUAGE_TW;
				}
			}
			else if (systemLanguage == SystemLanguage.Spanish)
			{ // 西班牙
				return LANGUAGE_ES;
			}
			else if (systemLanguage == SystemLanguage.Portuguese)
			{ // 葡萄牙
				return LANGUAGE_PT;
			}
			else if(systemLanguage == SystemLanguage.French)
			{ // 法
				return LANGUAGE_FR;
			}
			else if (systemLanguage == SystemLanguage.German)
			{ // 德
				return LANGUAGE_DE;
			}
			else if (systemLanguage == SystemLanguage.Russian)
			{ // 俄罗斯
				return LANGUAGE_RU;
			}
			else if (systemLanguage == SystemLanguage.Turkish)
			{ // 土耳其
				return LANGUAGE_TR;
			}
			else
			{ // others
				return LANGUAGE_R2_EN;
			}
		}
    }
	
	public string GetVelneViaOptionSettings()
	{
		return velneViaOptionSettings_;
	}
	
	/// <summary>
	/// Joins a random first name and a random family name with no separator, first name first; both
	/// lists must be non-empty.
	/// </summary>
	public string GetRandomName(bool isBoy)  //角色名
	{
		string name = string.Empty;
		
		if(isBoy)
		{
			name = GetText(GetRandomNameKey(firstBoyNameList_)) + GetText(GetRandomNameKey(familyNameList_));
		}
		else
		{
			name = GetText(GetRandomNameKey(firstGirlNameList_)) + GetText(GetRandomNameKey(familyNameList_));
		}
		
		return name;
	}
	
	/// <summary>
	/// The int Random.Range excludes its upper bound, so a list of 3 yields index 0, 1 or 2.
	/// </summary>
	public string GetRandomNameKey(List<string> nameList)
	{
		
		return nameList[Random.Range(0, nameList.Count)];
	}
	
	/// <summary>
	/// Picks from every name key, so the result is a key, not display text.
	/// </summary>
	public string GetRandomSingleName()  // 乱数字
	{

		return namesList_[Random.Range(0, namesList_.Count)];
	}
	
	/// <summary>
	/// Falls back to the unescaped key itself, so a missing entry shows its key text.
	/// </summary>
	public string GetText(string key)
	{
		if (languageDic_.ContainsKey(key))
		{
			return languageDic_[key];
		}
        return JsonUtility.UnEscapeJavascriptString(key);
	}
	
    /// <summary>
    /// Unlike the one-argument form, a missing key returns defaultText unchanged.
    /// </summary>
    public string GetText(string key, string defaultText)
    {
        if (languageDic_.ContainsKey(key))
        {
            return languageDic_[key];
        }
		return defaultText;
    }
	
	
	/// <summary>
	/// Looks up the key mapped by GlobalConfig.GetDialogLocalName and falls back to the original
	/// key, which is not unescaped.
	/// </summary>
	public string GetDialogText(string key)
	{
		if (languageDic_.ContainsKey(GlobalConfig.GetDialogLocalName(key)))
		{
			return languageDic_[GlobalConfig.GetDialogLocalName(key)];
		}
		return key;
	}
	
    /// <summary>
    /// Overrides the count, but InitConfig recomputes it from the config file list before loading,
    /// so a value set here does not carry into InitConfig.
    /// </summary>
    public void SetLanguageLength(int LanguageLength)
    {
        LanguageLength_ = LanguageLength;
    }

    public int GetLanguageLength()
    {
        return LanguageLength_;
    }

    /// <summary>
    /// Counts entries in the config file list whose configId_ contains the prefix, the current
    /// suffix and an underscore; Contains matches anywhere in the id. InitConfig then loads indices
    /// 1 up to the count, so three matching ids, GameConfigLanguage_es_1 to _3, give a count of 3.
    /// </summary>
    private void SetLanguageLength()
    {
        LanguageLength_ = 0;
        JsonValue file = HTUtility.LoadJsonConfig(CONFIG_FILE_NAME);
        JsonValue jsonData = file.Get(CONFIG_JSON_ROOT);
        for(int i=0;i<jsonData.GetLength();i++)
        {
            ConfigFileItem item = new ConfigFileItem();
            item.Init(jsonData.Get(i));
            if(item.configId_.Contains(LANGUAGE_PREFIX_CONFIG_NAME + GetInstance().GetLanguageSuffix() + "_"))
            {
                
                LanguageLength_++;
            }
        }
        BJDebug.LogCG("LanguageLength_------------"+LanguageLength_);
    }
}
