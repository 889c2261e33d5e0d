/*
 * Swaps the localized artwork on the win, lose and level-up screens by pointing three materials,
 * plus the _AlphaTex slot of a fourth, at per-language textures. The component stores itself as a
 * static instance in Awake, and other code reaches it through GetInstance. ChangeLanguageMaterial
 * reads the current language from LanguageManager and the platform from GamePlatform, then picks a
 * matching texture set. Nothing here watches for changes, so it must be called again whenever the
 * language or platform changes. All textures and materials come from serialized public fields
 * assigned on the component.
 */
using UnityEngine;

public class LanguagePngManager : MonoBehaviour
{
    /// <summary>
    /// Win-screen text images, one per language code. The code in each field name is the one
    /// ChangeLanguageMaterial matches, and the en texture is the fallback on every platform.
    /// </summary>
    public Texture2D win_ptText_;
    public Texture2D win_esText_;
    public Texture2D win_zhText_;
    public Texture2D win_twText_;
    public Texture2D win_enText_;
    public Texture2D win_ruText_;
    public Texture2D win_trText_;
    public Texture2D win_frText_;
    public Texture2D win_deText_;
    /// <summary>
    /// winMaterial_ gets the win image as its main texture, and winMaterialX_ gets the same image
    /// in its _AlphaTex slot. Every branch below sets both, so the two always show the same
    /// language.
    /// </summary>
    public Material winMaterial_;
    public Material winMaterialX_;

    /// <summary>
    /// Lose-screen images, picked with the same language code as the win images and applied to
    /// loseMaterial_.
    /// </summary>
    public Texture2D lose_ptText_;
    public Texture2D lose_esText_;
    public Texture2D lose_zhText_;
    public Texture2D lose_twText_;
    public Texture2D lose_enText_;
    public Texture2D lose_ruText_;
    public Texture2D lose_trText_;
    public Texture2D lose_frText_;
    public Texture2D lose_deText_;
    public Material loseMaterial_;

    /// <summary>
    /// Level-up images, applied to levelUpMaterial_ in the same step as the win and lose swap.
    /// </summary>
    public Texture2D levelup_ptText_;
    public Texture2D levelup_esText_;
    public Texture2D levelup_zhText_;
    public Texture2D levelup_twText_;
    public Texture2D levelup_enText_;
    public Texture2D levelup_ruText_;
    public Texture2D levelup_trText_;
    public Texture2D levelup_frText_;
    public Texture2D levelup_deText_;
    public Material levelUpMaterial_;

    /// <summary>
    /// Holds the most recently awakened instance. It stays null until some LanguagePngManager has
    /// run Awake, so callers that run earlier get null from GetInstance.
    /// </summary>
    protected static LanguagePngManager instance_;

    public void Awake()
    {
        // A second instance only logs an error and still replaces the stored one on the next line,
        // so the last component to wake is the one GetInstance returns.
        if (instance_)
            BJDebug.LogError("Constructor twice!!!");
        instance_ = this;
    }

    /// <summary>
    /// Returns whatever Awake last stored and never creates an instance itself.
    /// </summary>
    public static LanguagePngManager GetInstance()
    {
        return instance_;
    }

    /// <summary>
    /// Picks one texture set for the current platform and language and writes it into all four
    /// materials together. The materials are shared references, so every renderer using them
    /// changes at once. The platform checks run in order and the first match wins, so a build that
    /// reported several platforms would take the SytaLia branch.
    /// </summary>
    public void ChangeLanguageMaterial()
    {
        BJDebug.LogCG("ChangeLanguageMaterial----------------begin");
        // The language string is compared exactly, with case and any suffix counted. For example,
        // "ZH" or "zh-CN" match none of the tests and show English.
        string strLanguage = LanguageManager.GetInstance().GetLanguage();
        // This platform has its own art only for pt, es, ru, tr, fr and de. For example,
        // strLanguage "zh" fails every test here and lands in the final else, which shows English.
        if (GamePlatform.GetInstance().IsSytaLiaPlatform())
        {
            BJDebug.LogCG("ChangeLanguageMaterial----------------SytaLiaPlatform");
            if (strLanguage == "pt")
            {
                loseMaterial_.mainTexture = lose_ptText_;
                levelUpMaterial_.mainTexture = levelup_ptText_;
                winMaterial_.mainTexture = win_ptText_;
                winMaterialX_.SetTexture("_AlphaTex", win_ptText_);
            }
            else if (strLanguage == "es")
            {
                loseMaterial_.mainTexture = lose_esText_;
                levelUpMaterial_.mainTexture = levelup_esText_;
                winMaterial_.mainTexture = win_esText_;
                winMaterialX_.SetTexture("_AlphaTex", win_esText_);
            }
            else if (strLanguage == "ru")
            {
                loseMaterial_.mainTexture = lose_ruText_;
                levelUpMaterial_.mainTexture = levelup_ruText_;
                winMaterial_.mainTexture = win_ruText_;
                winMaterialX_.SetTexture("_AlphaTex", win_ruText_);
            }
            else if (strLanguage == "tr")
            {
                loseMaterial_.mainTexture = lose_trText_;
                levelUpMaterial_.mainTexture = levelup_trText_;
                winMaterial_.mainTexture = win_trText_;
                winMaterialX_.SetTexture("_AlphaTex", win_trText_);
            }
            else if (strLanguage == "fr")
            {
                loseMaterial_.mainTexture = lose_frText_;
                levelUpMaterial_.mainTexture = levelup_frText_;
                winMaterial_.mainTexture = win_frText_;
                winMaterialX_.SetTexture("_AlphaTex", win_frText_);
            }
            else if (strLanguage == "de")
            {
                loseMaterial_.mainTexture = lose_deText_;
                levelUpMaterial_.mainTexture = levelup_deText_;
                winMaterial_.mainTexture = win_deText_;
                winMaterialX_.SetTexture("_AlphaTex", win_deText_);
            }
            else
            {
                loseMaterial_.mainTexture = lose_enText_;
                levelUpMaterial_.mainTexture = levelup_enText_;
                winMaterial_.mainTexture = win_enText_;
                winMaterialX_.SetTexture("_AlphaTex", win_enText_);
            }
        }
        else if (GamePlatform.GetInstance().IsGameViewPlatform())
        {
            BJDebug.LogCG("ChangeLanguageMaterial----------------GameViewPlatform");
            if (strLanguage == "zh")
            {
                loseMaterial_.mainTexture = lose_zhText_;
                levelUpMaterial_.mainTexture = levelup_zhText_;
                winMaterial_.mainTexture = win_zhText_;
                winMaterialX_.SetTexture("_AlphaTex", win_zhText_);
            }
            else
            {
                loseMaterial_.mainTexture = lose_enText_;
                levelUpMaterial_.mainTexture = levelup_enText_;
                winMaterial_.mainTexture = win_enText_;
                winMaterialX_.SetTexture("_AlphaTex", win_enText_);
            }
        }
        else if (GamePlatform.GetInstance().IsIxsaVikPlatform())
        {
            BJDebug.LogCG("ChangeLanguageMaterial----------------IxsaVikPlatform");
            // Here the Chinese art is chosen by the code "xd_zh", not "zh", so a plain "zh" on
            // this platform falls through to English.
            if (strLanguage == "xd_zh")
            {
                loseMaterial_.mainTexture = lose_zhText_;
                levelUpMaterial_.mainTexture = levelup_zhText_;
                winMaterial_.mainTexture = win_zhText_;
                winMaterialX_.SetTexture("_AlphaTex", win_zhText_);
            }
            else
            {
                loseMaterial_.mainTexture = lose_enText_;
                levelUpMaterial_.mainTexture = levelup_enText_;
                winMaterial_.mainTexture = win_enText_;
                winMaterialX_.SetTexture("_AlphaTex", win_enText_);
            }
        }
        else
        {
            BJDebug.LogCG("ChangeLanguageMaterial----------------elsePlatform");
            if (strLanguage == "pt")
            {
                loseMaterial_.mainTexture = lose_ptText_;
                levelUpMaterial_.mainTexture = levelup_ptText_;
                winMaterial_.mainTexture = win_ptText_;
                winMaterialX_.SetTexture("_AlphaTex", win_ptText_);
            }
            else if (strLanguage == "es")
            {
                loseMaterial_.mainTexture = lose_esText_;
                levelUpMaterial_.mainTexture = levelup_esText_;
                winMaterial_.mainTexture = win_esText_;
                winMaterialX_.SetTexture("_AlphaTex", win_esText_);
            }
            else if (strLanguage == "tw")
            {
                loseMaterial_.mainTexture = lose_twText_;
                levelUpMaterial_.mainTexture = levelup_twText_;
                winMaterial_.mainTexture = win_twText_;
                winMaterialX_.SetTexture("_AlphaTex", win_twText_);
            }
            else if (strLanguage == "zh")
            {
                loseMaterial_.mainTexture = lose_zhText_;
                levelUpMaterial_.mainTexture = levelup_zhText_;
                winMaterial_.mainTexture = win_zhText_;
                winMaterialX_.SetTexture("_AlphaTex", win_zhText_);
            }
            else if (strLanguage == "ru")
            {
                loseMaterial_.mainTexture = lose_ruText_;
                levelUpMaterial_.mainTexture = levelup_ruText_;
                winMaterial_.mainTexture = win_ruText_;
                winMaterialX_.SetTexture("_AlphaTex", win_ruText_);
            }
            else if (strLanguage == "tr")
            {
                loseMaterial_.mainTexture = lose_trText_;
                levelUpMaterial_.mainTexture = levelup_trText_;
                winMaterial_.mainTexture = win_trText_;
                winMaterialX_.SetTexture("_AlphaTex", win_trText_);
            }
            else if (strLanguage == "fr")
            {
                loseMaterial_.mainTexture = lose_frText_;
                levelUpMaterial_.mainTexture = levelup_frText_;
                winMaterial_.mainTexture = win_frText_;
                winMaterialX_.SetTexture("_AlphaTex", win_frText_);
            }
            else if (strLanguage == "de")
            {
                loseMaterial_.mainTexture = lose_deText_;
                levelUpMaterial_.mainTexture = levelup_deText_;
                winMaterial_.mainTexture = win_deText_;
                winMaterialX_.SetTexture("_AlphaTex", win_deText_);
            }
            else
            {
                loseMaterial_.mainTexture = lose_enText_;
                levelUpMaterial_.mainTexture = levelup_enText_;
                winMaterial_.mainTexture = win_enText_;
                winMaterialX_.SetTexture("_AlphaTex", win_enText_);
            }
        }
        BJDebug.LogCG("ChangeLanguageMaterial----------------end");
    }
}
