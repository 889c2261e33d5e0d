/*
 * Shows the player's achievement list inside a tab and handles reward claiming. When the tab
 * raises its NextFrame event, the list is requested from the server. AchieveManager turns the
 * reply into AchieveInfo objects, which are sorted and rebuilt as AchieveItemController rows under
 * uiGrid. Tapping a finished row, or calling OnGetTopTask, goes through OnSelectItem, which may
 * ask for confirmation before RequestReward sends the claim. Both reward replies clear
 * currentItem_ and reload the list, so the rows are rebuilt from the latest server state.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

[RequireComponent(typeof(TabItemController))]
public class AchieveController : MonoBehaviour
{
    public Transform titleTrans;

    public UIGrid uiGrid;
    /// <summary>
    /// Rows currently shown, in sorted order; they are destroyed and rebuilt on every RefreshList.
    /// </summary>
    private List<AchieveItemController> achieveItems_ = new List<AchieveItemController>();
    /// <summary>
    /// Row whose reward is being claimed. It must be set before RequestReward runs, because
    /// RequestReward reads its ID, and either reward reply clears it.
    /// </summary>
    private AchieveItemController currentItem_;
    private AchieveItemController topItem_;
    /// <summary>
    /// Holds whichever command was sent last, either the list read or a reward claim.
    /// </summary>
    private SocketNetCommand loadCommand_;

    private TabItemController root_;
    private static string GUI_PATH = "GUI/Achieve/AchievePanel";
    private static string SORTED_NAME_FORMAT_HIGH = "a{0:000000}";
    private static string SORTED_NAME_FORMAT_LOW = "b{0:000000}";


    private void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // Loading starts in NextFrame, so the list is only requested once the tab raises that
        // event.
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    }

    public static AchieveController Create()
    {
        var root = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var instance = root.GetComponent<AchieveController>();
        instance.Init();
        return instance;
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_task_title"), titleTrans);
    }

    public void NextFrame(GameObject go)
    {
        ReadAchieveInfo();
    }

    public void ReadAchieveInfo()
    {
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_READ_ACHIEVE, OnReadAchieveSuccess, OnReadAchieveFail);
        SocketManager.GetInstance().Send(loadCommand_);
    }

    private void OnReadAchieveSuccess(JsonValue json)
    {
        RefreshList(json);
    }

    private void OnReadAchieveFail(JsonValue json)
    {
        BJDebug.Log("OnReadAchieveFail");
    }

    private void RefreshList(JsonValue json)
    {
        // Old rows are ended first so stale entries never stay in the grid beside the new ones.
        foreach (var item_ in achieveItems_)
        {
            item_.End();
        }
        achieveItems_.Clear();
        topItem_ = null;
        var achieveList = AchieveManager.GetInstance().GetAchieveByJson(json);
        // AchieveInfo.CompareTo puts finished achievements before unfinished ones and then orders
        // by type, so the first row is a claimable one whenever any exists.
        achieveList.Sort();
        foreach (var achieve_ in achieveList)
        {
            var item = AchieveItemController.Create(achieve_, OnSelectItem, uiGrid.gameObject);
            achieveItems_.Add(item);
        }
        // topItem_ is the first row, and stays null when the list is empty.
        if (achieveItems_.Count > 0)
        {
            topItem_ = achieveItems_[0];
        }
        uiGrid.Reposition();
    }

    public void OnGetTopTask()
    {
        // Does nothing while the list is empty or not yet loaded.
        if (topItem_ != null)
        {
            OnSelectItem(topItem_);
        }
    }

    private void OnSelectItem(AchieveItemController target)
    {
        var achieve = target.GetAchieve();
        // Unfinished achievements are ignored, so tapping them has no effect.
        if (achieve.IsFinish())
        {
            // A coin reward is refused with a tip while the purse is already full, and
            // currentItem_ is left as it was.
            if (achieve.GetItem().IsCoin() && achieve.GetNum() > 0 && PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return ;
            }
            currentItem_ = target;
            // Physical power rewards always ask first; RequestReward runs only if the player
            // accepts, and no cancel handler is given.
            if (achieve.GetItem().IsPhysicalPower())
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
                return;
            }
            // Coin rewards that would fill the purse also ask first; for example, a 500 coin
            // reward opens the near-full warning when IsCoinWillFull(500) is true.
            if (achieve.GetItem().IsCoin() && achieve.GetNum() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(achieve.GetNum()))
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                return ;
            }
            // Any other finished achievement is claimed at once, without a dialog.
            RequestReward(gameObject);
        }
    }

    public void RequestReward(GameObject go)
    {
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_REWARD_ACHIEVE, OnReceiveRewardSuccess, OnReceiveRewardFail);
        // The claim names the achievement only by its config ID.
        loadCommand_.AddField("id", currentItem_.GetAchieve().GetID());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    private void OnReceiveRewardSuccess(MiniJson.JsonValue jsonData)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(jsonData, true);
        PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(reward);
        currentItem_ = null;
        // Reloading rebuilds the rows, so the claimed tier gives way to whatever tier
        // GetAchieveByJson now picks.
        ReadAchieveInfo();
    }

    public void OnReceiveRewardFail(MiniJson.JsonValue jsonData)
    {
        int sc = NetUtility.GetStatusCode(jsonData);
        // Only the already-claimed and not-reached codes show a tip; other failure codes just
        // reload without a message.
        if (sc == NetStatusCode.ACHIEVE_GOT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_achieve_got".ToString()));
        }
        else if (sc == NetStatusCode.ACHIEVE_NOT_REACH)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_achieve_not_reach".ToString()));
        }
        currentItem_ = null;
        ReadAchieveInfo();
    }

}
