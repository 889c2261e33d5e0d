/*
 * Describes the languages the game knows and the serializable key-to-text entries used for
 * localized strings. LanguageType.GetLangByType turns a Language enum value into a small record
 * holding the game's own code, an enable flag and the code used for translation. Each text-pair
 * class holds one category's key enum and gives the base LanguageTextPair a null-key check and the
 * key's name as a string.
 */
using UnityEngine;

public class LanguageType
{
    public string gameLang_;
    public bool   enable_;
    public string tranlateLang_;

    public LanguageType(string gameLang, bool enable, string tranlateLang)
    {
        gameLang_ = gameLang;
        enable_ = enable;
        tranlateLang_ = tranlateLang;
    }

    /// <summary>
    /// Builds a new record on every call, so two results for the same language are equal only by
    /// value, not by reference. Any Language value not listed here returns null, and callers have
    /// to check for that.
    /// </summary>
    public static LanguageType GetLangByType(Language type)
    {
        LanguageType langType = null;
        switch(type)
        {
            // The Chinese codes differ from their translation codes: "zh" becomes "zh-CN" and "tw"
            // becomes "zh-TW". Apart from the English entries, the rest reuse the game code
            // unchanged.
            case Language.ZH:
                langType = new LanguageType("zh", true, "zh-CN");
                break;
            case Language.TW:
                langType = new LanguageType("tw", true, "zh-TW");
                break;
            // R2_EN and GV_EN share the translation code "en" but keep different game codes, so a
            // lookup by game code can still tell them apart.
            case Language.R2_EN:
                langType = new LanguageType("r2_en", true, "en");
                break;
            // GV_EN and TH are the only entries created with enable set to false.
            case Language.GV_EN:
                langType = new LanguageType("gv_en", false, "en");
                break;
            case Language.RU:
                langType = new LanguageType("ru", true, "ru");
                break;
            case Language.TR:
                langType = new LanguageType("tr", true, "tr");
                break;
            case Language.FR:
                langType = new LanguageType("fr", true, "fr");
                break;
            case Language.DE:
                langType = new LanguageType("de", true, "de");
                break;
            case Language.TH:
                langType = new LanguageType("th", false, "th");
                break;
            case Language.PT:
                langType = new LanguageType("pt", true, "pt");
                break;
            case Language.ES:
                langType = new LanguageType("es", true, "es");
                break;
        }
        return langType;
    }

    public string GetGameLang()
    {
        return gameLang_;
    }

    public string GetTranlateLang()
    {
        return tranlateLang_;
    }

    public bool GetEnable()
    {
        return enable_;
    }
}

/// <summary>
/// Serializable so Unity can store these pairs in fields and lists edited in the inspector.
/// </summary>
[System.Serializable]
public class LanguageBasicTextPair : LanguageTextPair
{
    public LanguageBasicKey basicKey;

    /// <summary>
    /// Treats the null_key member as the sign that no key has been chosen for this entry.
    /// </summary>
    protected override bool CheckNull()
    {
        if( basicKey == LanguageBasicKey.null_key)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Enum ToString gives the member name, so null_key yields "null_key". Renaming a
    /// LanguageBasicKey member changes the string this pair produces.
    /// </summary>
    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
[System.Serializable]
public class LanguageFriendSocialTextPair : LanguageTextPair
{
    public LanguageFriendSocialKey friendSocialKey;

    protected override bool CheckNull()
    {
        if (friendSocialKey == LanguageFriendSocialKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return friendSocialKey.ToString();
    }
}
[System.Serializable]
public class LanguageMazeTextPair : LanguageTextPair
{
    public LanguageMazeKey mazeKey;

    protected override bool CheckNull()
    {
        if (mazeKey == LanguageMazeKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return mazeKey.ToString();
    }
}
[System.Serializable]
public class LanguageSlotTextPair : LanguageTextPair
{
    public LanguageSlotKey slotKey;

    protected override bool CheckNull()
    {
        if (slotKey == LanguageSlotKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return slotKey.ToString();
    }
}
[System.Serializable]
public class LanguageSocietyTextPair : LanguageTextPair
{
    public LanguageSocietyKey societyKey;

    protected override bool CheckNull()
    {
        if (societyKey == LanguageSocietyKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return societyKey.ToString();
    }
}

[System.Serializable]
public class LanguagePetTextPair : LanguageTextPair
{
    public LanguagePetKey petKey;

    protected override bool CheckNull()
    {
        if (petKey == LanguagePetKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return petKey.ToString();
    }
}

[System.Serializable]
public class LanguageTitlesTextPair : LanguageTextPair
{
    /// <summary>
    /// The field is named societyKey but holds a LanguageTitlesKey. Renaming it would drop any
    /// values Unity has already serialized under that name.
    /// </summary>
    public LanguageTitlesKey societyKey;

    protected override bool CheckNull()
    {
        if (societyKey == LanguageTitlesKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return societyKey.ToString();
    }
}


[System.Serializable]
public class LanguagePropTextPair : LanguageTextPair
{
    public LanguagePropKey propKey;

    protected override bool CheckNull()
    {
        if (propKey == LanguagePropKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return propKey.ToString();
    }
}

/// <summary>
/// Gift keys follow the same pattern: null_key counts as empty, and the member name is the key
/// string.
/// </summary>
[System.Serializable]
public class LanguageGiftTextPair : LanguageTextPair
{
    public LanguageGiftKey giftKey;

    protected override bool CheckNull()
    {
        if (giftKey == LanguageGiftKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return giftKey.ToString();
    }
}
