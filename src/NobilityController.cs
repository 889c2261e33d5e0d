/*
 * Shows the player's nobility panel. Create instantiates the prefab, and InitIt fills the fixed
 * captions and the block for the player's current rank. NextFrame then builds one list row per
 * NobilityInfo held by NobilityManager and scrolls the list towards the player's level. The
 * current block reads the level from PlayerInfo, the matching NobilityInfo from NobilityManager
 * and the society fame from SocietyManager. Up to three reward slots show that level's rewards in
 * list order. Closing the panel opens the user info screen before this one ends.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using MiniJson;
using UnityEngine;

public class NobilityController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Nobility/NobilityPanel";
    /// <summary>
    /// Appends a colon to a localized caption, so a caption X becomes "X:"; only the daily coin and
    /// fame captions use it.
    /// </summary>
    private const string LABEL_FORMAT = "{0}:";
    /// <summary>
    /// Duration in seconds of the scroll tween started in MoveToCurrentNobility.
    /// </summary>
    private const float TIME_MOVE = 0.5f;
    private SocketNetCommand loadCommand_;
    private List<NobilityListItemController> items_ = new List<NobilityListItemController>();
    /// <summary>
    /// Vertical spacing per list row, used to turn a nobility level into a scroll offset; as a
    /// public serialized field, a value set on the prefab replaces 122.
    /// </summary>
    public int listItemHeight = 122;

    public Transform titleTrans;
    public Transform currentNobilityLabelTrans;
    public Transform currentDailyCoinLabelTrans;
    public Transform currentFameLabelTrans;

    public GameObject reward1Obj;
    public GameObject reward2Obj;
    public GameObject reward3Obj;

    public Transform currentNobilityNameTrans;
    public Transform currentDailyCoinTrans;
    public Transform currentDailyCoinIconTrans;
    public Transform currentDailyFameTrans;
    public Transform currentDailyFameIconTrans;
    public Transform currentDailyDiamenTrans;
    public Transform currentDailyDiamenIconTrans;
    public Transform currentFameTrans;

    public Transform worldRankLabelTrans;
    public Transform worldRankValuaTrans;

    public Transform nobilityConditionsTitleTrans;
    public UIGrid uiGrid;

    /// <summary>
    /// Holds the list returned by NobilityInfo.GetRewards for the player's level, which is that
    /// NobilityInfo's own list rather than a copy, so changing it changes the shared entry.
    /// </summary>
    private List<KnapsackItem> currentRewardInfos_ = new List<KnapsackItem>();

    #region Initialization

    public static NobilityController Create()
    {
        // Loads the prefab from Resources and clones it; the prefab must carry a
        // NobilityController component, or InitIt would be called on null.
        var obj = (GameObject) Instantiate((GameObject) Resources.Load(GUI_PATH));
        NobilityController instance = obj.GetComponent<NobilityController>();
        instance.InitIt();
        return instance;
    }

    public void InitIt()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_nobility_title"), titleTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_nobility_daily_coin")), currentDailyCoinLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_my_fame")), currentFameLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_my_nobility"), currentNobilityLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_world_rank"), worldRankLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_access_conditions_of_nobility"), nobilityConditionsTitleTrans);
        // Captions are set first; RefreshCurrentNobility then fills the values that depend on the
        // player's state.
        RefreshCurrentNobility();
    }

    /// <summary>
    /// Every NobilityInfo in the manager's dictionary gets one row parented under the grid, in the
    /// dictionary's enumeration order.
    /// </summary>
    public override void NextFrame()
    {
        foreach (NobilityInfo info in NobilityManager.GetInstance().GetData().Values)
        {
            NobilityListItemController itemController = NobilityListItemController.Create(info, uiGrid.gameObject);
            items_.Add(itemController);
        }
        // Reposition runs after all rows are added, so the grid has laid them out before the
        // scroll tween starts.
        uiGrid.Reposition();

        MoveToCurrentNobility();
    }

    public void RefreshCurrentNobility()
    {
        // Level 0 or below means no nobility: the name is blank, the rank shows 100%, all three
        // reward values show 0 and the name takes the level-0 color; no reward slot is activated
        // in this branch.
        if (PlayerInfo.GetInstance().GetNobilityLevel() <= 0)
        {
            NGUIUtility.SetLabelText(string.Empty, currentNobilityNameTrans);
            NGUIUtility.SetLabelText("100%", worldRankValuaTrans);
            NGUIUtility.SetLabelText("0", currentDailyCoinTrans);
            NGUIUtility.SetLabelText("0", currentDailyFameTrans);
            NGUIUtility.SetLabelText("0", currentDailyDiamenTrans);
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(0), currentNobilityNameTrans);
        }
        else
        {
            NobilityInfo info = NobilityManager.GetInstance().Get(PlayerInfo.GetInstance().GetNobilityLevel());
            currentRewardInfos_ = info.GetRewards();
            NGUIUtility.SetLabelText(info.GetLocalName(), currentNobilityNameTrans);
            NGUIUtility.SetLabelText(info.GetDisplayRank(), worldRankValuaTrans);
            // Rewards map to slots by index: 0 to the first slot, 1 to the second, and every later
            // index to the third, so with four rewards the fourth overwrites the third. The list
            // starts with the coin reward only when dailyCoin is nonzero; otherwise the first
            // dailyRewardInfo entry lands in the coin slot.
            for (int i = 0; i < currentRewardInfos_.Count; i++)
            {
                KnapsackItemHelper helper = KnapsackItemHelper.Create(currentRewardInfos_[i]);
                if (i == 0)
                {
                    reward1Obj.SetActive(true);
                    NGUIUtility.SetSprite(helper.GetRewardIcon(), currentDailyCoinIconTrans);
                    NGUIUtility.SetLabelText(currentRewardInfos_[i].GetNum().ToString(), currentDailyCoinTrans);
                }
                else if (i == 1)
                {
                    reward2Obj.SetActive(true);
                    NGUIUtility.SetSprite(helper.GetRewardIcon(), currentDailyFameIconTrans);
                    NGUIUtility.SetLabelText(currentRewardInfos_[i].GetNum().ToString(), currentDailyFameTrans);
                }
                else
                {
                    reward3Obj.SetActive(true);
                    NGUIUtility.SetSprite(helper.GetRewardIcon(), currentDailyDiamenIconTrans);
                    NGUIUtility.SetLabelText(currentRewardInfos_[i].GetNum().ToString(), currentDailyDiamenTrans);
                }
            }
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(info.GetLevel()), currentNobilityNameTrans);
        }
        // Fame is shown in both branches, whatever the nobility level.
        NGUIUtility.SetLabelText(SocietyManager.GetInstance().GetMySocietyFame().ToString(), currentFameTrans);
    }

    #endregion

    #region Inner method

    public void MoveToCurrentNobility()
    {
        // Levels 1 to 19 scroll by row height times level, e.g. level 3 with 122 gives 366. Every
        // other level, including 0 and 20 or more, scrolls one row less: level 20 gives 2318 and
        // level 0 gives -122.
        if (PlayerInfo.GetInstance().GetNobilityLevel() > 0 && PlayerInfo.GetInstance().GetNobilityLevel() < 20)
        {
            int pos = listItemHeight*PlayerInfo.GetInstance().GetNobilityLevel();
            // Tweens the Move property of the inherited dragPanel to the computed vertical offset
            // over TIME_MOVE seconds.
            HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(0f, pos, 0f))).Play();
        }
        else
        {
            int pos = listItemHeight*PlayerInfo.GetInstance().GetNobilityLevel() - listItemHeight;
            HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(0f, pos, 0f))).Play();
        }
    }

    #endregion

    #region Button handler

    private void OnGiftReqSuccess(JsonValue json)
    {
        if (json.Get("gifts") != null)
        {
            GiftManager.GetInstance().SetGifts(json.Get("gifts"));
        }
    }

    public void OnClose(GameObject target)
    {
        // The user info screen is created before EndWithMask closes this panel.
        UserInfoController.Create();
        EndWithMask();
    }

    #endregion
}
