/*
 * Shows the arena leaderboard inside a tab. Start sends a rank request for the first RankNumCount
 * entries. The reply either shows a no-data panel or fills the rank list container, then formats
 * the player's own rank into a label and refreshes its background.
 */
using UnityEngine;
using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class ArenaRankController : MonoBehaviour
{
    public GameObject preRankListContainer;
    public GameObject rankListParent;
    public Transform rankTrans;
    public WidgetsSequence labelBgObj;
    
    private NoDataController noDataController_;
    
    public ArenaRankController()
    {
        
    }

    void Awake()
    {
    }

    public void Start() 
    {
        Init();
    }

    /// <summary>
    /// The request starts at offset 0 and asks for GlobalConfigManager.RankNumCount entries.
    /// </summary>
    public void Init () 
    {
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_FETCH_RANKS, OnFetchRanks);
        socketNetCommand.AddField(KeyName.start, 0);
        socketNetCommand.AddField("num", GlobalConfigManager.RankNumCount);
        SocketManager.GetInstance().Send(socketNetCommand);
	}
    
    /// <summary>
    /// With an empty list the method returns early, so the player's own rank label is not updated.
    /// </summary>
    private void OnFetchRanks(JsonValue json)
    {
        JsonValue infoJson = json.Get(KeyName.infos);
        if (infoJson.GetLength() == 0)
        {
            AddNoDataPanel();
            return;
        }
        
        RemoveNoDataPanel();
        preRankListContainer.gameObject.active = true;
        preRankListContainer.GetComponent<RankListContainer>().Init(RankType.rankArena, rankListParent);
        preRankListContainer.GetComponent<RankListContainer>().FetchRanks(infoJson);
        JsonValue mineInfo = json.Get("myRank");
        InitJson(mineInfo);
    }

    private void InitJson(JsonValue json)
    {
        SetMineInfo(json);
    }

    /// <summary>
    /// A rank above RankLimitCount shows as the limit plus "+", e.g. limit 1000 and rank 1500 give
    /// "1000+". A rank of 0 or less shows the localized no-rank text.
    /// </summary>
    private void SetMineInfo(JsonValue jsonMine)
    {
        ArenaRankData arenaRankData = new ArenaRankData();
        arenaRankData.Init(jsonMine);
        int rank = arenaRankData.rank_;
		string rankStr = rank.ToString();
		if(rank > GlobalConfigManager.RankLimitCount)
		{
			rankStr = GlobalConfigManager.RankLimitCount + "+";
		}
		else if(rank <= 0)
		{
			rankStr = LanguageManager.GetInstance().GetText(LocalKeyConsts.rank_rob_no_times);
		}
		
		string showContent = string.Format(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_rank_name), rankStr);

	    NGUIUtility.SetLabelText(showContent, rankTrans);
        
        labelBgObj.Refresh();
    }
    
    /// <summary>
    /// The null check keeps repeated empty replies from stacking panels.
    /// </summary>
    private void AddNoDataPanel()
    {
        if (noDataController_ != null)
        {
            return;
        }
        noDataController_ = NoDataController.Create(gameObject);
    }
    
    /// <summary>
    /// The field is cleared even when no panel exists, so AddNoDataPanel can create a new one
    /// later.
    /// </summary>
    private void RemoveNoDataPanel()
    {
        if (noDataController_ != null)
        {
            noDataController_.End();
        }
        noDataController_ = null;
    }

}
