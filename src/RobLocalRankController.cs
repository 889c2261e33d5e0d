/*
 * Builds the rob rank dialog from a prefab. CreateRobRankList instantiates the prefab and calls
 * Init. Init sets the close label and creates a single rank list container as the active tab, then
 * asks the socket for the first REQUEST_RANK_COUNT ranks. OnFetchRanks later hands the reply's
 * RANK_KEY entry to that container and fills the time label, so Init must have created the
 * container before the reply arrives.
 */
using UnityEngine;

/// <summary>
/// Rob local rank controller.
/// </summary>
public class RobLocalRankController : UIRootComponent
{
    public GameObject preItem_;
    /// <summary>
    /// The rank request asks for this many entries, starting at index 0.
    /// </summary>
    private static int REQUEST_RANK_COUNT = 15;
    private static string RANK_KEY = "infos";
    public UILabel closeButtonLabel_;
    public UILabel timeLabel_;
    public UILabel localButtonLabel;
    public UILabel worldButtonLabel;
    public Transform localTitleBg;
    public Transform worldButtonBg;

    public GameObject preRankListContainer;
    public GameObject rankListParent;

    private RankListContainer rankListContainer_;

    private RobIntroController robIntroController;

    private TabItemController activeTab_;

    /// <summary>
    /// Creates the rob rank list.
    /// </summary>
    /// <returns>The rob rank list.</returns>
    /// <param name="preRankList">Pre rank list.</param>
    public static RobLocalRankController CreateRobRankList(GameObject preRankList)
    {
        GameObject robRankList = (GameObject)GameObject.Instantiate(preRankList);
        RobLocalRankController controller = robRankList.GetComponent<RobLocalRankController>();
        // Init also sends the rank request, so the returned controller already has a fetch
        // pending.
        controller.Init();
        return controller;
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        this.closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");

        this.rankListContainer_ = RankListContainer.Create(this.preRankListContainer, this.rankListParent,
            RankType.rob);
        // AddTab parents the container under this dialog and deactivates it; the next line then
        // activates it.
        this.AddTab(this.rankListContainer_);
        this.rankListContainer_.ActiveTab();
        // AssignTabs compares activeTab_ with the container to choose the background sprite, so
        // this assignment must come before that call.
        this.activeTab_ = rankListContainer_;
        this.AssignTabs();
 
        SocketNetCommand socketNetCmd_airBattleStageInfo = new SocketNetCommand(this, NetProtocol.ON_ROB_RANK, this.OnFetchRanks);
        socketNetCmd_airBattleStageInfo.AddField("start", 0);
        socketNetCmd_airBattleStageInfo.AddField("num", REQUEST_RANK_COUNT);
        SocketManager.GetInstance().Send(socketNetCmd_airBattleStageInfo);
    }

    /// <summary>
    /// Nexts the frame.
    /// </summary>
    override public void NextFrame()
    {
    }

    /// <summary>
    /// Ons the fetch ranks.
    /// </summary>
    /// <param name="json">Json.</param>
    private void OnFetchRanks(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue infos = json.Get(RANK_KEY);
        this.rankListContainer_.FetchRanks(infos);

        long refreshTime_ = json.Get("refreshTime").GetLong();
        long currentTime_ = GameManager.GetInstance().GetCurrentTime();
        long deltaTime_ = currentTime_ - refreshTime_;
        // The elapsed difference is divided by 60 and truncated toward zero. A difference of 150
        // gives 2.5 and shows 2, while -90 gives -1.5 and shows -1.
        long timeRemain = (long)(deltaTime_ / 60f);

        string tStr = LanguageManager.GetInstance().GetText("dialog_rob_time_refresh");

        // The localized template is expected to contain a {0} placeholder for the count.
        tStr = string.Format(tStr, timeRemain.ToString());
        this.timeLabel_.text = tStr;
    }

    /// <summary>
    /// Raises the confirm event.
    /// </summary>
    public void OnConfirm()
    {
        this.EndWithMask();
    }

    public void OnLocalRank()
    {
    }

    public void OnWorldRank()
    {
    }

    private void AssignTabs()
    {
        // The local title background shows the selected sprite only while the container is the
        // active tab; otherwise it shows the normal sprite.
        NGUIUtility.SetSprite((activeTab_ == this.rankListContainer_) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL,
            this.localTitleBg);
    }

    private void AddTab(TabItemController tabItem)
    {
        NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1f);
        tabItem.InActiveTab();
    }
}
