/*
 * Builds a two-tab rank dialog, with a local list and a world list sharing one parent and one
 * highlighted title bar. CreateRobRankList instantiates the prefab and calls Init, which creates
 * the local tab and immediately requests its first page. NextFrame then adds the world tab and
 * activates the local one, so the world tab only exists after that frame callback. Switching tabs
 * sends a fresh request for the chosen list each time, and the server reply is routed to that
 * tab's FetchRanks and InitIntro.
 */
using UnityEngine;
using MiniJson;

public class RobRankListController : UIRootComponent
{
    public GameObject preItem_;
    public UILabel closeButtonLabel_;
    public UILabel timeLabel_;

    public UILabel localButtonLabel;
    public UILabel worldButtonLabel;
    public Transform localTitleBg;
    public Transform worldButtonBg;

    public GameObject localRankListController;
    public GameObject worldRankListController;
    public GameObject preIntroController;
	public GameObject rankListParent;

    private LocalRankListController localRankListController_;
    private RobIntroController robIntroController_;
	private WorldRankListController worldRankListController_;

    private TabItemController activeTab_;
    /// <summary>
    /// Page size for every rank request; each request starts at index 0, so only the first 15
    /// entries are ever asked for.
    /// </summary>
    private static int REQUEST_RANK_COUNT = 15;
    /// <summary>
    /// Key under which a reply carries the rank array; the whole reply is also passed to InitIntro.
    /// </summary>
    private static string RANK_KEY = "infos";

    public static RobRankListController CreateRobRankList(GameObject preRankList)
    {
        GameObject newRankListObj = (GameObject)GameObject.Instantiate(preRankList);
        RobRankListController newRankList = newRankListObj.GetComponent<RobRankListController>();
        newRankList.Init();
        return newRankList;
    }

    public void Init()
    {
        
        localButtonLabel.text = LanguageManager.GetInstance().GetText("dialog_rob_local_rank_title");
		worldButtonLabel.text = LanguageManager.GetInstance().GetText("dialog_rob_world_rank_title");
        closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");

        // The local tab is created here in Init so OnFetchRanks already has a target when the
        // reply to the request below arrives.
        localRankListController_ = LocalRankListController.CreateRobRankList(localRankListController, rankListParent, RankType.rob);
        AddTab(localRankListController_);
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_ROB_RANK, OnFetchRanks);
        netCommand.AddField("start", 0);
        netCommand.AddField("num", REQUEST_RANK_COUNT);
        SocketManager.GetInstance().Send(netCommand);
    }

    /// <summary>
    /// Both tab handlers call InActiveTab on activeTab_, which is only set here, so they must not
    /// run before this callback.
    /// </summary>
    public override void NextFrame()
    {
        worldRankListController_ = WorldRankListController.Create(worldRankListController, rankListParent, RankType.rob);
        AddTab(worldRankListController_);
        localRankListController_.ActiveTab();
        activeTab_ = localRankListController_;
        AssignTabs();
    }

    private void OnFetchRanks(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue jsonRanks = json.Get(RANK_KEY);
        localRankListController_.FetchRanks(jsonRanks);
        localRankListController_.InitIntro(json);
    }

	private void OnWorldRanks(MiniJson.JsonValue json){
		MiniJson.JsonValue jsonRanks = json.Get(RANK_KEY);
		worldRankListController_.FetchRanks(jsonRanks);
		worldRankListController_.InitIntro(json);
	}

    public void OnConfirm()
    {
        EndWithMask();
       
    }

    public void OnLocalRank()
    {
        // Clicking the tab that is already active does nothing, so no duplicate request is sent.
        if (activeTab_ == localRankListController_)
        {
            return;
        }
        // The request goes out before the switch; its reply arrives later and fills the list that
        // is active by then.
        LocalCommand();
        activeTab_.InActiveTab();
        activeTab_ = localRankListController_;
        activeTab_.ActiveTab();
        AssignTabs();
    }

    public void OnWorldRank()
    {
        if (activeTab_ == worldRankListController_)
        {
            return;
        }
        WorldCommand();
        activeTab_.InActiveTab();
        activeTab_ = worldRankListController_;
        activeTab_.ActiveTab();
        AssignTabs();

    }

    /// <summary>
    /// Exactly one of the two backgrounds gets the selected sprite, matching activeTab_.
    /// </summary>
    private void AssignTabs()
    {
        NGUIUtility.SetSprite(activeTab_ == localRankListController_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, localTitleBg);
		NGUIUtility.SetSprite(activeTab_ == worldRankListController_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, worldButtonBg);
    }

    /// <summary>
    /// Reparents the tab under this dialog, adjusts the z of its local position through
    /// GetRefineVec with -1, and starts it inactive.
    /// </summary>
    private void AddTab(TabItemController tabItem)
    {
        NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
        tabItem.InActiveTab();
    }

    private void LocalCommand()
    {
        SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_ROB_RANK, OnFetchRanks);
        netCommand.AddField("start", 0);
        netCommand.AddField("num", REQUEST_RANK_COUNT);
        SocketManager.GetInstance().Send(netCommand);
    }

    private void WorldCommand()
    {
		SocketNetCommand netCommand = new SocketNetCommand(this, NetProtocol.ON_QUERY_CONVOY, OnWorldRanks);
		netCommand.AddField("start", 0);
		netCommand.AddField("num", REQUEST_RANK_COUNT);
		SocketManager.GetInstance().Send(netCommand);
    }
}
