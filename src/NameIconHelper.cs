/*
 * Sets or builds a character's display name and icon for either a sailor or a non-sailor entry.
 * Sailor names are localization keys colored by sailor quality, while other names are used as
 * given and colored by nobility level. Icons go through NGUIUtility, which either keeps the
 * widget's current atlas or forces the normal or gray player icon atlas.
 */
using UnityEngine;


public class NameIconHelper
{
    private const string ATLAS_GRAY_NAME = "Atlas/PlayerIconGrayAtlas";
    private const string ATLAS_NAME = "Atlas/PlayerIconAtlas";

    public NameIconHelper()
    {
    }

    /// <summary>
    /// A fresh instance is returned on each call; the class has no instance fields, so instances
    /// are interchangeable.
    /// </summary>
    public static NameIconHelper GetInstance()
    {
        return new NameIconHelper();
    }

    public void SetName(string name, int colorVar, Transform nameTrans,bool isSailor = false)
    {
        // For sailors, colorVar indexes sailorQualityColors directly and must be within that
        // array's range; otherwise it is passed to GetNobilityColor.
        if (isSailor)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(name), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[colorVar], nameTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(name.ToString(), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetNobilityColor(colorVar), nameTrans);
        }
    }

    public string GetName(string name, int colorVar, bool isSailor = false)
    {
        string returnText;
        Color color;

        // The same text and color choice as SetName, but the result is returned as NGUI
        // color-tagged text instead of being written to a label.
        if (isSailor)
        {
            returnText = LanguageManager.GetInstance().GetText(name);
            color = ColorsFactory.GetInstance().sailorQualityColors[colorVar];
        }
        else
        {
            returnText = name.ToString();
            color = ColorsFactory.GetInstance().GetNobilityColor(colorVar);
        }

        return NGUIUtility.GetTextWithColor(color, returnText);
    }

    public void SetIcon(int icon, Transform iconTrans, bool isSailor)
    {
        // Only the sprite name changes, so the widget's current atlas must already hold the icon.
        if (isSailor)
        {
            NGUIUtility.SetSprite(GlobalConfig.GetSailorIconNameById(icon), iconTrans);
        }
        else
        {
            NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(icon), iconTrans);
        }
    }

    public void SetNormalIcon(int icon, Transform iconTrans, bool isSailor)
    {
        if (isSailor)
        {
            NGUIUtility.SetAtlas(ATLAS_NAME, iconTrans, GlobalConfig.GetSailorIconNameById(icon), false);
        }
        else
        {
            NGUIUtility.SetAtlas(ATLAS_NAME, iconTrans, GlobalConfig.GetPhotoNameById(icon), false);
        }
    }

    public void SetGrayIcon(int icon, Transform iconTrans, bool isSailor)
    {
        // The same lookups as SetNormalIcon, but the gray atlas is loaded and replaces whatever
        // atlas the sprite had.
        if (isSailor)
        {
            NGUIUtility.SetAtlas(ATLAS_GRAY_NAME, iconTrans, GlobalConfig.GetSailorIconNameById(icon), false);
        }
        else
        {
            NGUIUtility.SetAtlas(ATLAS_GRAY_NAME, iconTrans, GlobalConfig.GetPhotoNameById(icon), false);
        }
    }
}
