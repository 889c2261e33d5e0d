/*
 * Shows one partner sailor's icon in the collection detail area: in color when the current ship
 * has the sailor and gray otherwise. On tap it shows a tip with the sailor's name and the chapter
 * that holds its story, or a notice text when no chapter does.
 */
using UnityEngine;

public class SailorIllustratedIconItem : MonoBehaviour
{
    public Transform iconTrans;

    private int id_;
    private int icon_;

    private SailorInfo sailorInfo_;

    public void Init(long id)
    {
        // Init must run before OnIconSelect, which reads the record stored here.
        sailorInfo_ = SailorTokenManager.GetInstance().GetSailorByID(id);

        icon_ = sailorInfo_.GetIcon();
        NameIconHelper helper = new NameIconHelper();

        if (PlayerInfo.GetInstance().GetCurShip().IsSailorIdIn(id))
        {
            NGUIUtility.SetPlayerIcon(iconTrans, icon_, false);
        }
        else
        {
            NGUIUtility.SetPlayerIconGray(iconTrans, icon_, false);
        }
    }

    public void OnIconSelect(GameObject selectIconObj)
    {
        string text = string.Format(LanguageManager.GetInstance().GetText("light_tip_illustrated_icon_select_info"),
            sailorInfo_.GetLocalName(), GetChapterName(sailorInfo_.GetStoryId()));
        // The tip is placed at this icon's world position.
        LightTipController.Create(text, 20, transform.position);
    }

    public string GetChapterName(int storyId)
    {
        string chapterName;
        Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
        if (chapter != null)
        {
            chapterName = chapter.GetLocalName();
        }
        else
        {
            chapterName = LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
        }

        return chapterName;
    }
}
