/*
 * Swaps UI fonts per language. Scene-assigned arrays hold the base fonts and one replacement set
 * for each language. Awake registers the singleton, and ChangeFontObj points each base UIFont's
 * replacement at the matching font for the current language.
 */
using UnityEngine;

public class FontChangeManager : MonoBehaviour {
  #region public var
  /// <summary>
  /// Each language array is read by the same index as this array, so every array must be at least
  /// as long as this one and in the same order.
  /// </summary>
  public GameObject[] resourceFont;
  public GameObject[] zhFont;
  public GameObject[] ptFont;
  public GameObject[] twFont;
  public GameObject[] ruFont;
  public GameObject[] trFont;
  public GameObject[] vnFont;
  #endregion

  #region underlying var
  protected static FontChangeManager instance_;
  #endregion

  public FontChangeManager ()
  {
  }

  public void Awake()
  {
    // A second instance only logs an error; the newest one still becomes instance_.
    if (instance_)
    {
      BJDebug.LogError ("Constructor twice!!!");
    }

    instance_ = this;
  }

  public static FontChangeManager GetInstance()
  {
    return instance_;
  }

  #region change font by language
  /// <summary>
  /// 改变字体
  /// </summary>
  public void ChangeFontObj()
  {
    #region cache
    string curLanguage = LanguageManager.GetInstance().GetLanguage();
    // "zh" and "xd_zh" share the zh fonts; any language without its own branch falls through to
    // the ptFont set.
    if (curLanguage == "zh" || curLanguage == "xd_zh")
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = zhFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    else if (curLanguage == "tw")
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = twFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    else if (curLanguage == "ru")
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = ruFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    else if (curLanguage == "tr")
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = trFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    else if (curLanguage == "vn")
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = vnFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    else
    {
      for (int i = 0; i < resourceFont.Length; i++)
      {
        UIFont currFont = resourceFont[i].GetComponent<UIFont>();
        UIFont differentFont = ptFont[i].GetComponent<UIFont>();
        currFont.replacement = differentFont;
      }
    }
    #endregion
  }
  #endregion

}
