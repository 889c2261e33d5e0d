/*
 * Renders one occupy log entry as a UI row. Create clones a prefab under a parent and calls Init,
 * which fills the title, both society panels, one of two result labels chosen by the win flag, the
 * replay caption and a time label. The time label shows the record's creation time relative to the
 * current game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class OccupyLogItem : MonoBehaviour
{

    private const string selfBgName = "lingdi_bg02";
    private const string STORY_NAME_FORMAT = "{0}-{1}";
    /// <summary>
    /// 占领军
    /// </summary>
    public SocietyDetailSide occupySide;
    /// <summary>
    /// 领主
    /// </summary>
    public SocietyDetailSide lordSide;
    public LanguageSocietyTextPair occupyResultLabel;
    public LanguageSocietyTextPair defendResultLabel;
    public LanguageBasicTextPair replayLabel;
    public GameObject btnObj;
    public UILabel timeLabel;
    public UILabel titleLabel;

    private OccupyLogInfo logInfo_;

    public static OccupyLogItem Create(GameObject preItem, GameObject parent, OccupyLogInfo logInfo)
    {
        GameObject preObj = NGUITools.AddChild(parent, preItem);
        OccupyLogItem item = preObj.GetComponent<OccupyLogItem>();
        item.Init(logInfo);
        return item;
    }

    /// <summary>
    /// The chapter id for the title comes from SocietyManager, not from the log record.
    /// </summary>
    private void Init(OccupyLogInfo logInfo)
    {
        logInfo_ = logInfo;
        int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
        // The title is "{chapter id divided by 100}-{localized chapter name}", using integer
        // division; for example, chapter 305 gives "3-" followed by its name.
        titleLabel.text = string.Format(STORY_NAME_FORMAT, chapterId / 100, LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId)));
        RefreshSociety(false);
        RefreshSociety(true);
        if (logInfo_.IsWin())
        {
            occupyResultLabel.Refresh();
        }
        else
        {
            defendResultLabel.Refresh();
        }
        replayLabel.Refresh();
        string timeLabelText = TimeUtility.GetTimeInfoText(logInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime());
        timeLabel.text = timeLabelText;
    }

    /// <summary>
    /// Fills one side's society name and fame, then walks every member slot of that side.
    /// </summary>
    private void RefreshSociety(bool isLord)
    {
        SocietyDetailSide side = lordSide;
        SocietyInfo info = logInfo_.GetLordSocietyInfo();
        List<SocietyLordInfo> members = logInfo_.GetLordMembers();
        if (isLord)
        {
            side = occupySide;
            info = logInfo_.GetOccupySocietyInfo();
            members = logInfo_.GetOccupyMembers();
        }
        side.nameLabel.text = info.GetSocietyName();
        side.fameLabel.text = info.GetSocietyFame().ToString();
        // Slots at or beyond the member count are cleared and given the selfBgName background. For
        // example, with 5 slots and 3 members, the last two slots are blank.
        for (int i = 0; i < side.members.Length; ++i)
        {
            MemberSide member = side.members[i];
            if (i >= members.Count)
            {
                member.lbLv.text = string.Empty;
                member.name.text = string.Empty;
                NGUIUtility.SetSprite(selfBgName, member.bg, false);
            }
            else
            {
                SocietyLordInfo memberInfo = members[i];
                // Filled slots show the member's name through GUIHelpManager and a level caption
                // made of localized text plus the level.
                GUIHelpManager.GetInstance().SetName(memberInfo.GetName(), memberInfo.GetNobility(), member.name.GetComponent<Transform>(), false);
                member.lbLv.text = string.Format("{0}{1}", LanguageManager.GetInstance().GetText("dialog_label_level"), memberInfo.GetLevel());
            }
        }
    }

    [System.Serializable]
    public class MemberSide
    {
        public GameObject memberObj;
        public Transform icon;
        public UILabel name;
        public Transform bg;
        public UILabel lbLv;

        public GameObject infoObj;
    }
    [System.Serializable]
    public class SocietyDetailSide
    {
        public UILabel nameLabel;
        public UILabel fameLabel;
        public MemberSide[] members;
    }
}
