/*
 * Puts a player's or sailor's name and portrait onto NGUI widgets under a given Transform, or
 * builds the coloured name as markup text. Every method takes an isSailor flag that picks between
 * two lookups: sailors get a translated name, a colour from the sailor quality colour table and a
 * sailor icon name, while others get the raw name, a nobility colour and a photo name. Nothing is
 * stored between calls, so the methods can be called in any order.
 */
using UnityEngine;

public class CSNameIconHelper
{
    private const string ATLAS_GRAY_NAME = "Atlas/PlayerIconGrayAtlas";
    private const string ATLAS_NAME = "Atlas/PlayerIconAtlas";
    public CSNameIconHelper()
    {
    }

    /// <summary>
    /// Returns a new object on every call rather than a shared one, which works because the class
    /// keeps no state.
    /// </summary>
    public static CSNameIconHelper GetInstance()
    {
        return new CSNameIconHelper();
    }

    public void SetName(string name, int colorVar, Transform nameTrans, bool isSailor)
    {
        if (isSailor)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(name), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[colorVar], nameTrans);
        }
        else
        {
            // A null name throws here, because ToString is called on it.
            NGUIUtility.SetLabelText(name.ToString(), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetNobilityColor(colorVar), nameTrans);
        }
    }

    public string GetName(string name, int colorVar, bool isSailor)
    {
        string text_dis;
        Color  color;
        if (isSailor)
        {
            text_dis = LanguageManager.GetInstance().GetText(name);
            color =  ColorsFactory.GetInstance().sailorQualityColors[colorVar];
        }
        else
        {
            text_dis = name.ToString();
            color =  ColorsFactory.GetInstance().GetNobilityColor(colorVar);
        }
        // Chooses the text and colour the same way as SetName, but returns the colour-tagged
        // string instead of writing it to a label.
        return NGUIUtility.GetTextWithColor(color, text_dis);
    }

    public void SetIcon(int icon, Transform iconTrans, bool isSailor)
    {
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
            // Unlike SetIcon, which only changes the sprite name, this also sets the widget's
            // atlas. SetGrayIcon looks up the same sprite name in the gray atlas.
            NGUIUtility.SetAtlas(ATLAS_NAME, iconTrans, GlobalConfig.GetSailorIconNameById(icon), false);
        }
        else
        {
            NGUIUtility.SetAtlas(ATLAS_NAME, iconTrans, GlobalConfig.GetPhotoNameById(icon), false);
        }
    }

    public void SetGrayIcon(int icon, Transform iconTrans, bool isSailor)
    {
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
