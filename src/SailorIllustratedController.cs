/*
 * Drives the sailor collection panel: a scrollable grid of reward sailors, a detail area for the
 * selected one, and a panel of total attribute bonuses. Create instantiates the panel, and Init
 * hides the detail widgets, caches counts from SailorTokenManager and sets placeholder texts.
 * NextFrame then asks the server for sailor ranks. The reply loads the rank data, builds the grid,
 * selects an entry and fills the bonus values. OnSelectItem is the one path that fills the detail
 * area, for both the first selection and later taps, and the story skip and lock handlers read the
 * entry it stores in currentItem_.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class SailorIllustratedController : UIRootComponent
{
    /// <summary>
    /// Serialized group of the center-area widgets: chapter labels, the sailor's own five-star
    /// bonus, the partner bonus and the partner icon slots.
    /// </summary>
    [System.Serializable]
    public class Middle
    {
        public Transform chapterNameLabelTrans;
        public UILabel chapterNameIntroLabel;
        public UILabel titleTxt;
        public LabelSequence addRateLabels;
        public LabelSequence partnerAddRateLabels;
        public UILabel partnerNameTxt;
        public UILabel partnerAddRateTxt;
        public Transform sailorHaveFetchTrans;
        public Transform partnerHaveFetchTrans;
        public SailorIllustratedIconItem[] icons;
    }

    /// <summary>
    /// Comparer results for the grid sort. Returning BIG_TO_SMALL when a has fewer stars places a
    /// after b, so the list ends in descending star order.
    /// </summary>
    private const int BIG_TO_SMALL = 1;
    private const int SMALL_TO_BIG = -1;
    private const int THE_SAME = 0;

    protected static string LABEL_FORMAT = "{0}: ";
    protected static string ADD_VALUE_FORMAT = "+{0}";
    protected static string NORMAL_SPRITE = "btn01";
    protected static string DISABLE_SPRITE = "btn02";

	private static string GUI_PATH = "GUI/Sailor/Illustrated/SailorIllustratedPanel";
    private static int NUM_STEP = 50;
    private static float ANIM_TIME_STEP = 0.6f;
    private static float TOTAL_ADD_RATE = 420;
    private static int MAX_PARTNER_COUNT = 4;
    private static string HAVE_FETCH = "have_fetch";
    private static string HAVE_FETCH_LIGHT = "have_fetch_light";
	/// <summary>
	/// Color lists passed to LabelSequence.RefreshColor. The available list is read from the
	/// add-rate labels in Init; the other holds the two dimmed colors, intro first and rate second.
	/// </summary>
	private List<Color> noAddColorList_ = new List<Color> ();
	private List<Color> availAddColorList_ = new List<Color> ();

    public UIScrollView sailorPanel;
    public UIGrid uiGrid;
    public UILabel addPropLab;
    public UILabel hpLabel;
    public UILabel hpValue;
    public UILabel armorLabel;
    public UILabel armorValue;

    public UILabel motionLabel;
    public UILabel motionValue;
    public UILabel attackLabel;
    public UILabel attackValue;

    public UILabel hitLabel;
    public UILabel hitValue;
    public UILabel dodgeLabel;
    public UILabel dodgeValue;

    public UILabel criLabel;
    public UILabel criValue;
    public UILabel tenacityLabel;
    public UILabel tenacityValue;

    public LabelSequence gainLabels;
    public LabelSequence nextGainLabels;
    public GameObject sailorContainer_;

    public Transform nameLabelTrans;
    public GameObject sailorStarPoint;
    public Transform descTrans;
	public UIScrollView descDragPanel;

    public UILabel myRankLabel;
    public UILabel rankBtnLabel;
    public UILabel sailorCountLabel; 

    public Color noAddIntroColor;
    public Color noAddRateColor;

    public Middle middle;

    private GameObject starObject_;

    /// <summary>
    /// The selected grid entry; it is null until the first OnSelectItem call.
    /// </summary>
    private SailorIllustratedItemController currentItem_;

    private int addRateCount_;
    private int sailorCount_;
    private int maxCount_;

    private SailorRotate sailorRotate_;

    public GameObject propObj;
    public GameObject sailorCombinObj;
    public UILabel propTabTrans;
    public Transform propBg;
    public GameObject skipObj;
    public GameObject lockObj;

    /// <summary>
    /// Toggle state for ShowProp; true means the next call shows the property panel.
    /// </summary>
    private bool isShowProp_ = true;

	public static SailorIllustratedController Create ()
	{
		GameObject obj = Object.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
        SailorIllustratedController temp = obj.GetComponent<SailorIllustratedController>();

        temp.Init();
        
		return temp;
	}
	
	private void Init ()
	{
        NGUITools.SetActive(sailorCombinObj, true);

        sailorContainer_.SetActive(false);
        NGUITools.SetActive(nameLabelTrans.gameObject, false);
        NGUITools.SetActive(middle.chapterNameLabelTrans.gameObject, false);
        NGUITools.SetActive(descTrans.gameObject, false);
        // These counts are read once at creation, so the count label that RefreshUI writes later
        // shows these cached values.
        maxCount_ = SailorTokenManager.GetInstance().GetSailorCount();
        // Stored as the aggregate rate minus 1000. GetAddRateCountFloat then scales by 100/1000,
        // so an aggregate of 1150 is stored as 150 and shown as 15.
        addRateCount_ = SailorTokenManager.GetInstance().CalSailorAddRate() - 1000;
        sailorCount_ = SailorTokenManager.GetInstance().GetCollectSailorCount();

        middle.chapterNameIntroLabel.text = LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_chapter_in");
        // Partner icon slots stay hidden until a selection fills them.
        foreach (SailorIllustratedIconItem item in middle.icons)
        {
            item.transform.parent.gameObject.SetActive(false);
        }

        rankBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_sailor_rank_btn_name");
        // The rank labels stay hidden until the rank reply reaches RefreshUI.
        myRankLabel.gameObject.SetActive(false);
        rankBtnLabel.gameObject.SetActive(false);

		// Each list pairs its colors, in order, with the two entries that OnSelectItem writes into
		// a LabelSequence: the intro text, then the percent value.
		availAddColorList_ = middle.addRateLabels.GetColors ();
		noAddColorList_.Add (noAddIntroColor);
		noAddColorList_.Add (noAddRateColor);
        
        propTabTrans.text = LanguageManager.GetInstance().GetText("dialog_btn_add_prop");
        InitAddProp();
	}

    private void InitAddProp()
    {
        addPropLab.text = LanguageManager.GetInstance().GetText("ill_add_all_prop");
        hpLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp"));
        armorLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor"));

        motionLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion"));
        attackLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack"));

        hitLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit"));
        dodgeLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge"));

        criLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit"));
        tenacityLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity"));


        // Placeholders of +0% remain until RefreshProp replaces them after the rank reply.
        hpValue.text = string.Format(ADD_VALUE_FORMAT, "0%");
        armorValue.text = string.Format(ADD_VALUE_FORMAT, "0%");

        motionValue.text = string.Format(ADD_VALUE_FORMAT, "0%");
        attackValue.text = string.Format(ADD_VALUE_FORMAT, "0%");

        hitValue.text = string.Format(ADD_VALUE_FORMAT, "0%");
        dodgeValue.text = string.Format(ADD_VALUE_FORMAT, "0%");

        criValue.text = string.Format(ADD_VALUE_FORMAT, "0%");
        tenacityValue.text = string.Format(ADD_VALUE_FORMAT, "0%");
    }

    /// <summary>
    /// Sends the rank request with no fields; the grid, the detail area and the bonus values all
    /// wait for its reply.
    /// </summary>
    public override void NextFrame ()
	{
		SocketNetCommand cmd = new SocketNetCommand (this, NetProtocol.ON_REQUEST_SAILOR_RANK, RequestRanksSuccess);
		SocketManager.GetInstance ().Send (cmd);
	}

	private void RequestRanksSuccess (JsonValue json)
	{
		// Rank data must be loaded before Refresh, because RefreshUI reads the rank string from
		// SailorManager.
		SailorManager.GetInstance ().LoadSailorRank (json);
		Refresh ();
	}

	private void Refresh ()
	{
        RefreshUI ();
        RefreshProp();
    }

    private void RefreshProp()
    {
        // Each value is whatever GetSailorIllAddRatePer returns for the attribute key, wrapped in
        // the +{0} format.
        hpValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("hp"));
        armorValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("armor"));

        motionValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("motion"));
        attackValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("attack"));

        hitValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("hit"));
        dodgeValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("dodge"));

        criValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("crit"));
        tenacityValue.text = string.Format(ADD_VALUE_FORMAT, SailorTokenManager.GetInstance().GetSailorIllAddRatePer("tenacity"));
    }

    private void RefreshUI ()
    {
        SailorIllustratedItemController currentItem = null;
        SailorIllustratedItemController firstItem = null;
        // The grid is built from the reward sailors dictionary; entries are cloned before
        // ResetSailorStar overwrites their star values.
        Dictionary<long, SailorInfo> tempSailors = SailorTokenManager.GetInstance().GetRewardSailors();
        List<SailorInfo> sailors = new List<SailorInfo>();
        foreach (SailorInfo item in tempSailors.Values)
        {
            sailors.Add(item.Clone());
        }

        ResetSailorStar(sailors);

        // Sorts by star count, highest first. Equal stars compare as equal, and List.Sort is not
        // stable, so the order among them is not fixed.
        sailors.Sort(delegate(SailorInfo a, SailorInfo b)
        {
            if (a.GetStar() < b.GetStar())
            {
                return BIG_TO_SMALL;
            }
            else if (a.GetStar() > b.GetStar())
            {
                return SMALL_TO_BIG;
            }
            else
            {
                return THE_SAME;
            }
        });

        // Every sailor gets a grid entry. The first one found on the current ship becomes the
        // default selection; if none is on the ship, the first entry in sorted order is selected.
        foreach (SailorInfo item in sailors)
        {
            SailorIllustratedItemController itemController = SailorIllustratedItemController.Create(item, OnSelectItem, uiGrid.gameObject);
            if (currentItem == null && PlayerInfo.GetInstance().GetCurShip().IsSailorIdIn(item.GetID()))
            {
                currentItem = itemController;
            }
            if (firstItem == null)
            {
                firstItem = itemController;
            }
        }
        // Reposition lays out the newly created children, and the scroll view then returns to its
        // start position.
        uiGrid.Reposition();
        sailorPanel.ResetPosition();
        if (currentItem != null)
        {
            // Passing false skips the sound that a tap plays.
            OnSelectItem(currentItem, false);
        }
        else
        {
            OnSelectItem(firstItem, false);
        }
        
        myRankLabel.text = SailorManager.GetInstance().GetSailorRankStr();
        myRankLabel.gameObject.SetActive(true);
        rankBtnLabel.gameObject.SetActive(true);

        string labelStr = LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_sailor_count");
        // Fills the localized template with the collected count and the total count cached in
        // Init, for example 12 and 40.
        labelStr = string.Format(labelStr, sailorCount_, maxCount_);
        sailorCountLabel.text = labelStr;
    }

    private void RefreshSailorModel(SailorInfo sailor)
    {

        // The old model is cleared so that only one model sits in the container.
        HTUtility.ClearChildren(sailorContainer_);
        
        GameObject model = SailorModelFactory.GetInstance().GetSailorModel(sailor.GetIcon());
        model = HTUtility.BuildPrefab(model, sailorContainer_.transform);
        // The stand clip is set to loop so that the idle pose repeats.
        model.animation["stand"].wrapMode = WrapMode.Loop;
        model.animation.Play("stand", PlayMode.StopSameLayer);
        HTUtility.ChangeLayer(model, "gui", true);
        // The SailorRotate on the container is handed the container and the sailor record for the
        // new model.
        sailorRotate_ = sailorContainer_.GetComponent<SailorRotate>();
        sailorRotate_.SelectNewSailor(sailorContainer_.gameObject);

        sailorRotate_.SetSailorInfo(sailor);
    }

    public void OnSelectItem(SailorIllustratedItemController item, bool isButtonDown)
    {
        // Selecting the entry that is already selected, compared by ID, returns early with no
        // reload and no sound.
        if (currentItem_ != null)
        {
            if (currentItem_.GetData().GetID() == item.GetData().GetID())
            {
                return;
            }
            currentItem_.SetSelect(false);
        }

        currentItem_ = item;
        currentItem_.SetSelect(true);
        sailorContainer_.SetActive(true);
        NGUITools.SetActive(nameLabelTrans.gameObject, true);
        NGUITools.SetActive(middle.chapterNameLabelTrans.gameObject, true);
        NGUITools.SetActive(descTrans.gameObject, true);
		descDragPanel.ResetPosition ();

        // Three records exist for one ID. The grid entry's data may already hold the player's star
        // after ResetSailorStar. The ship's sailor is null when the sailor is not owned. The token
        // manager's base record supplies the model, name and texts.
        SailorInfo data = item.GetData();
        SailorInfo playerSailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(data.GetID());
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(data.GetID());
        RefreshSailorModel(sailor);

        // Owned sailors show the ship's star count and others the grid entry's star. The value
        // also indexes the quality color list, so it must lie within that list's range.
        int star = 0;
        if (playerSailor != null)
        {
            star = playerSailor.GetStar();
        }
        else
        {
            star = data.GetStar();
        }

        NGUIUtility.SetLabelText(sailor.GetLocalName(), nameLabelTrans);
        NGUIUtility.SetLabelText(GetChapterName(sailor.GetStoryId()), middle.chapterNameLabelTrans);
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[star], nameLabelTrans);

        NGUIUtility.SetLabelText(sailor.GetLocalDesc(), descTrans);

        AddStar(star);

        SailorPatnerConfig config = SailorTokenManager.GetInstance().GetPartnerConfig(data.GetID());

        middle.titleTxt.text = LanguageManager.GetInstance().GetText("sailor_five_star_add_prop");
        middle.partnerNameTxt.text = LanguageManager.GetInstance().GetText(config.name_);

        List<string> contents = new List<string>();
        contents.Add(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_add_rate"),
			GlobalConfig.GetPropName (sailor.GetMilitaryName ()), string.Empty));
        // Rates are per-thousand values shown as a percent: a rate of 50 gives 50 * 100 / 1000 = 5
        // and displays as 5%.
        contents.Add(1.0f * sailor.GetAddAllRate() * 100.0f / 1000.0f + "%");
        middle.addRateLabels.RefreshContents(contents);
        contents.Clear();

        contents.Add(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_add_rate"),
			GlobalConfig.GetPropName (config.GetMilitaryName ()), string.Empty));
        contents.Add(1.0f * config.addRate_ * 100.0f / 1000.0f + "%");
        middle.partnerAddRateLabels.RefreshContents(contents);

        // The && order matters: playerSailor is only dereferenced when IsSailorIdIn is true. The
        // own bonus lights only for a sailor on the current ship at five stars.
        if (PlayerInfo.GetInstance().GetCurShip().IsSailorIdIn(data.GetID()) && playerSailor.GetStar() == 5)
        {
            NGUIUtility.SetSprite(HAVE_FETCH_LIGHT, middle.sailorHaveFetchTrans);
            middle.addRateLabels.RefreshColor(availAddColorList_);
        }
        else
        {
            NGUIUtility.SetSprite(HAVE_FETCH, middle.sailorHaveFetchTrans);
            middle.addRateLabels.RefreshColor(noAddColorList_);
        }

        // The partner bonus lights only when CheckPatnerMatch accepts this config; otherwise it
        // uses the dimmed colors.
        if (SailorTokenManager.GetInstance().CheckPatnerMatch(config))
        {
            NGUIUtility.SetSprite(HAVE_FETCH_LIGHT, middle.partnerHaveFetchTrans);
            middle.partnerAddRateLabels.RefreshColor(availAddColorList_);
        }
        else
        {
            NGUIUtility.SetSprite(HAVE_FETCH, middle.partnerHaveFetchTrans);
            middle.partnerAddRateLabels.RefreshColor(noAddColorList_);
        }

        // Fills at most four slots. For example, a config with two members shows slots 0 and 1 and
        // hides slots 2 and 3; any members beyond four are not shown.
        for (int i = 0; i < MAX_PARTNER_COUNT; i++)
        {
            if (i >= config.members_.Count)
            {
                middle.icons[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                long id = config.members_[i];
                middle.icons[i].transform.parent.gameObject.SetActive(true);
                middle.icons[i].Init(id);
            }
        }

        // Story access has three outcomes. A story with no chapter shows the lock; a story ID at
        // or below the player's story ID shows the skip button; a later story shows the lock.
        if(TranscriptManager.GetInstance().GetChapterByStoryId(sailor.GetStoryId()) == null)
        {
            NGUITools.SetActive(skipObj.gameObject, false);
            NGUITools.SetActive(lockObj.gameObject, true);
        }
        else if (sailor.GetStoryId() <= PlayerInfo.GetInstance().GetStoryId())
        {
            
            NGUITools.SetActive(skipObj.gameObject, true);
            NGUITools.SetActive(lockObj.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(skipObj.gameObject, false);
            NGUITools.SetActive(lockObj.gameObject, true);
        }


        // The sound plays only for taps; the initial selection passes false.
        if (isButtonDown)
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
        }
    }

    /// <summary>
    /// Falls back to a localized notice text when no chapter holds the story.
    /// </summary>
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

	public void OnRank (GameObject rankObj)
	{
        // The rank list opens only after rank JSON has been loaded by the rank reply.
        if (SailorManager.GetInstance().GetSailorRanksJson() != null)
        {
            SailorRankListController.Create();
        }
	}
	
	public void OnClose ()
	{
		End();
	}
	
	public void OnGainDetail (GameObject target)
	{
        string content = LanguageManager.GetInstance().GetText("light_tip_illustrated_gain_detail");
        // The tip template is filled with the scaled add rate described at the addRateCount_
        // assignment.
        content = string.Format(content, GetAddRateCountFloat());
		LightTipController.Create (content, 20, target.transform.position);
	}

    private float GetAddRateCountFloat()
    {
        return addRateCount_ * 100.0f / 1000.0f;
    }

    private void AddStar(int star)
    {
        if (starObject_ != null)
        {
            // The old overlay is detached before Destroy so the star point holds only the new
            // overlay during this frame.
            starObject_.transform.parent = null;
            Destroy(starObject_);
            starObject_ = null;
        }
        starObject_ = Instantiate(Resources.Load(GlobalConfig.GetIllSailorStarPrefab(star))) as GameObject;
        NGUIUtility.SetParent(starObject_, sailorStarPoint);
    }

    /// <summary>
    /// Each call flips the property panel between shown and hidden.
    /// </summary>
    public void ShowProp(GameObject rankObj)
    {
        if (isShowProp_)
        {
            propObj.SetActive(true);
            isShowProp_ = false;
        }
        else
        {
            propObj.SetActive(false);
            isShowProp_ = true;
        }
    }

    /// <summary>
    /// For owned sailors, each entry's star is overwritten with the current ship's star; unowned
    /// ones keep their own value. The result drives both the sort order and the default star
    /// display.
    /// </summary>
    public void ResetSailorStar(List<SailorInfo> sailors)
    {
        foreach (SailorInfo item in sailors)
        {
            SailorInfo playerSailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(item.GetID());
            if (playerSailor != null)
            {
                item.SetStar(playerSailor.GetStar());
            }
        }
    }

    /// <summary>
    /// Requires a prior selection in currentItem_. It requests star info for the story's chapter,
    /// and once that request calls back, it opens the story with a page delegate built for the
    /// Library page.
    /// </summary>
    public void OnStorySkip()
    {
        SailorInfo data = currentItem_.GetData();
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(data.GetID());
        Story story = TranscriptManager.GetInstance().GetStory(sailor.GetStoryId());
        TranscriptManager.GetInstance().BegStarInfo(this, story.GetChapterId(), delegate()
        {
            StoryController.Create(
                    story, TranscriptManager.GetInstance().GetOpenPageDelegate(SessionManager.Page.Library, story));
        });
    }

    /// <summary>
    /// Explains the lock. It shows the notice text when the story has no chapter; otherwise it
    /// shows the not-yet-cleared text filled with the chapter name.
    /// </summary>
    public void OnLock()
    {
        SailorInfo data = currentItem_.GetData();
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(data.GetID());
        Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(sailor.GetStoryId());

        if (chapter == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify"));
        }
        else
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("transcript_no_pass_yet"), chapter.GetLocalName()));
        }
    }
}
