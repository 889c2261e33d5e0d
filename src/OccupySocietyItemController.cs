/*
 * Drives one row in a list of story chapters that societies can occupy. The row shows the chapter
 * name, the occupying society with its badge, and status text, and it opens the occupation tab
 * panel for its chapter. Data arrives either as JSON through RefreshJson or as a StoryOccupyInfo
 * through RefreshInfo; both copy the same fields and call RefreshData, which sets the labels once.
 * Update then re-evaluates the team and completion labels every frame, comparing the cached times
 * with GameManager's current time. The owning list supplies an index and a callback, and the
 * callback receives that index when the opened panel closes.
 */
using UnityEngine;

public class OccupySocietyItemController : MonoBehaviour
{
    const string OCCUPY_PANEL_PATH = "Society/OccupyTabPanel";

    public UILabel societyNameLabel;
    public UILabel chapterNameLabel;
    public UITexture logTexture;
    public UILabel skipLabel;
    public UILabel lockLabel;

    public GameObject skipObj;
    public GameObject lockObj;
    public UILabel occupyStateLabel;
    public UILabel occupyTeamLabel;

    /// <summary>
    /// Status colours: red for fully occupied or not open, green for occupiable or counting down,
    /// pink for the team label, and orange for the player's own occupation.
    /// </summary>
    public Color redColor;
    public Color greenColor;
    public Color pinkColor;
    public Color orangeColor;

    int chapterId_;
    string societyName_;
    int societyLogo_;
    /// <summary>
    /// occupyTime_ and occupyEndTime_ are absolute times compared with GameManager's current time.
    /// For the countdown label, the difference is divided by 60 before display.
    /// </summary>
    long occupyTime_;
    bool isFullyOccupy_;
    bool isCanOccupy_;

    bool hasOtherSocietyMember_;
    long occupyEndTime_;

    bool isMyOccupy_;

    bool isLock_;

    int index_;

    public delegate void OccupySocietyItemDelegate(int index);

    OccupySocietyItemDelegate callback_;

    /// <summary>
    /// Instantiates the prefab and fills the fixed button and lock labels. Row data is applied
    /// later through RefreshJson or RefreshInfo.
    /// </summary>
    public static OccupySocietyItemController Create(GameObject preObj)
    {
       
        GameObject go = (GameObject)Instantiate(preObj);
        OccupySocietyItemController itemController = go.GetComponent<OccupySocietyItemController>();
        itemController.Init();
        return itemController;
    }

    void Init()
    {
        skipLabel.text = LanguageManager.GetInstance().GetText("dialog_button_label_leave_for");
        lockLabel.text = LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn_disabled");
        occupyStateLabel.text = string.Empty;
        occupyTeamLabel.text = string.Empty;
    }

    void Update()
    {
        UpdateTeamTime();
        UpdateCompleteTime();
    }

    /// <summary>
    /// The pink on-team label is shown only when the chapter is not fully occupied, another
    /// society's member is present, and occupyEndTime_ is still ahead. In every other case the
    /// label is hidden, unless this is the player's own occupation, for which RefreshData already
    /// set the label.
    /// </summary>
    void UpdateTeamTime()
    {
        if (isFullyOccupy_)
        {
            if (!isMyOccupy_)
            {
                NGUITools.SetActive(occupyTeamLabel.gameObject, false);
            }
            return;
        }
        if (!hasOtherSocietyMember_)
        {
            if (!isMyOccupy_)
            {
                NGUITools.SetActive(occupyTeamLabel.gameObject, false);
            }
            return;
        }
        // Example: an end time of 1000 and a current time of 940 give 60, so the label stays
        // shown; at 1000 or later it is hidden.
        long teamTime = occupyEndTime_ - GameManager.GetInstance().GetCurrentTime();
        if (teamTime <= 0)
        {
            if (!isMyOccupy_)
            {
                NGUITools.SetActive(occupyTeamLabel.gameObject, false);
            }
            return;
        }
        NGUITools.SetActive(occupyTeamLabel.gameObject, true);
        occupyTeamLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_occupy_on_team.ToString());
        occupyTeamLabel.color = pinkColor;
    }

    void UpdateCompleteTime()
    {
        // Runs only for an occupiable chapter that has an occupying society and is not yet fully
        // occupied; in other states the label keeps what RefreshData wrote.
        if (isCanOccupy_ && societyName_ != string.Empty && !isFullyOccupy_)
        {
            long occupyTime = occupyTime_ - GameManager.GetInstance().GetCurrentTime();
            // Rounds up. Example: 90 remaining gives Ceil(1.5) = 2, while RefreshData's integer
            // division gives 1 for the same value, so this value replaces the first one on the
            // next frame.
            int completeTime = (int)Mathf.Ceil(occupyTime / 60.0f);
            if (occupyTime > 0)
            {
                occupyStateLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_occupy_complete_time.ToString()), completeTime);
                // For the player's own occupation the label keeps the orange colour from
                // RefreshData.
                if (!isMyOccupy_)
                {
                    occupyStateLabel.color = greenColor;
                }
            }
            else
            {
                // Once the countdown reaches zero, the row shows the fully-occupied text in red
                // even while isFullyOccupy_ is still false.
                occupyStateLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString());
                occupyStateLabel.color = redColor;
            }
        }
    }

    public void RefreshJson(MiniJson.JsonValue jsonData)
    {
        chapterId_ = jsonData.Get("chapterId").GetInt();
        societyName_ = jsonData.Get("name").GetString();
        societyLogo_ = jsonData.Get("logo").GetInt();
        occupyTime_ = jsonData.Get("occupyTime").GetLong();
        // Flags arrive as integers: any positive value counts as true, and zero or a negative
        // value counts as false.
        isFullyOccupy_ = jsonData.Get("isFullyOccupy").GetInt() > 0 ? true : false;
        isCanOccupy_ = jsonData.Get("canOccupy").GetInt() > 0 ? true : false;

        hasOtherSocietyMember_ = jsonData.Get("hasOtherSocietyMember").GetInt() > 0 ? true : false;
        occupyEndTime_ = jsonData.Get("occupyEndTime").GetLong();
        isMyOccupy_ = jsonData.Get("isMyOccupy").GetInt() > 0 ? true : false;

        RefreshData();
    }

    public void RefreshInfo(StoryOccupyInfo info)
    {
        chapterId_ = info.chapterId_;
        societyName_ = info.societyName_;
        societyLogo_ = info.societyLogo_;
        occupyTime_ = info.occupyTime_;
        isFullyOccupy_ = info.isFullyOccupy_;
        isCanOccupy_ = info.isCanOccupy_;

        hasOtherSocietyMember_ = info.hasOtherSocietyMember_;
        occupyEndTime_ = info.occupyEndTime_;
        isMyOccupy_ = info.isMyOccupy_;

        RefreshData();
    }

    void RefreshData()
    {
        string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId_));
        // The chapter number is the ID divided by 100. For example, chapterId 305 shows chapter 3
        // with its localized name.
        string result = string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_society_info_story_name.ToString()), chapterId_ / 100, chapterName);

        chapterNameLabel.text = result;

        // The go button appears only once the player's chapter progress has reached this chapter;
        // otherwise the lock marker is shown.
        if (PlayerInfo.GetInstance().GetChapterId() >= chapterId_)
        {
            NGUITools.SetActive(skipObj.gameObject, true);
            NGUITools.SetActive(lockObj.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(skipObj.gameObject, false);
            NGUITools.SetActive(lockObj.gameObject, true);
        }

        // An empty name is treated as unoccupied and hides the badge. A badge ID with no matching
        // part also hides it.
        if (societyName_ != string.Empty)
        {
            societyNameLabel.text = societyName_;
            SailPartType part = SailFactory.GetInstance().GetBadgePart(societyLogo_);
            NGUITools.SetActive(logTexture.gameObject, true);
            if (part != null)
            {
                logTexture.mainTexture = (Texture2D)Resources.Load(part.texturePath_);
            }
            else
            {
                NGUITools.SetActive(logTexture.gameObject, false);
            }
        }
        else
        {
            societyNameLabel.text = societyName_;
            NGUITools.SetActive(logTexture.gameObject, false); 
        }

        // Status priority: not occupiable first, then unoccupied, then fully occupied, then a
        // countdown in minutes.
        if (isCanOccupy_)
        {
            if (societyName_ == string.Empty)
            {
                occupyStateLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_can_occupy_right_now.ToString());
                occupyStateLabel.color = greenColor;
            }
            else
            {
                if (isFullyOccupy_)
                {
                    occupyStateLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString());
                    occupyStateLabel.color = redColor;
                }
                else
                {
                    long restTime = occupyTime_ - GameManager.GetInstance().GetCurrentTime();
                    int completeTime = (int)(restTime / 60);
                    occupyStateLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_occupy_complete_time.ToString()), completeTime);
                    occupyStateLabel.color = greenColor;
                }
            }
        }
        else
        {
            occupyStateLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_not_time_brief_intro.ToString());
            occupyStateLabel.color = redColor;
        }

        // For the player's own occupation, both label colours become orange and the team label is
        // forced visible; Update leaves the label visible in this case.
        if (isMyOccupy_)
        {
            NGUITools.SetActive(occupyTeamLabel.gameObject, true);
            occupyTeamLabel.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.dialog_my_occupy.ToString());
            occupyTeamLabel.color = orangeColor;
            occupyStateLabel.color = orangeColor;
        }
    }

    public void SetIndex(int index)
    {
        index_ = index;
    }

    public void SetCallBack(OccupySocietyItemDelegate callback)
    {
        callback_ = callback;
    }

    /// <summary>
    /// Stores the chapter in SocietyManager before opening the panel, because OccupyLogPanel reads
    /// the chapter from there.
    /// </summary>
    public void OnSkip()
    {
        SocietyManager.GetInstance().SetOccupyChapterId(chapterId_);

        UITabsComponent tab = UITabsComponent.Create(OCCUPY_PANEL_PATH);
        tab.SetCloseCallback(OnSelectBack);
    }

    /// <summary>
    /// Passes this row's index back to the list when the opened panel closes; nothing happens if no
    /// callback was set.
    /// </summary>
    void OnSelectBack()
    {
        if (callback_ != null)
        {
            callback_(index_);
        }
    }

}
