/*
 * Shows the "like" leaderboard inside a tab. On Start it requests the top 50 entries over the
 * socket and waits for the reply. The reply handler then either shows a no-data placeholder or
 * fills the shared rank list container and writes the player's own rank and score into two labels.
 * The placeholder is created and removed through a single cached reference, so it is never
 * duplicated.
 */
using UnityEngine;

public class LikeRankListController : MonoBehaviour 
{

	public GameObject preRankListContainer;
	public GameObject rankListParent;
	private TabItemController tabroot_;
	public Transform rankTrans;
	public Transform scoreTrans;
	private NoDataController noDataController_;
	private static string kSplitStr = ".";
	
	void Awake()
	{
		tabroot_ = gameObject.GetComponent<TabItemController>();
	}
	
	public void Start()
	{
		Init();
	}
	public void Init()
	{
		// OnLikeRank runs when the server answers ON_LIKE_RANK, not before Send returns.
		SocketNetCommand net = new SocketNetCommand(this,NetProtocol.ON_LIKE_RANK,OnLikeRank);
		net.AddField("start", 0);	// 开始排名
		net.AddField("num", 50);
		
		SocketManager.GetInstance().Send(net);
	}
	
	private void OnLikeRank(MiniJson.JsonValue json)
	{
		MiniJson.JsonValue infos = json.Get("infos");
		// An empty infos array shows the placeholder and skips both the list and the player's own
		// rank line.
		if(infos.GetLength() == 0)
		{
			AddNoDataPanel();
			return;
		}
		RemoveNoDataPanel();
		// The container is activated before Init and FetchRanks so that it is live when it builds
		// its rows.
		preRankListContainer.gameObject.SetActive(true);
		preRankListContainer.GetComponent<RankListContainer>().Init(RankType.like,rankListParent);
		preRankListContainer.GetComponent<RankListContainer>().FetchRanks(infos);

		MiniJson.JsonValue jsonMine = json.Get("myRank");
		InitJson(jsonMine);
	}

	private void InitJson(MiniJson.JsonValue json)
	{
		SetMineInfo(json);
	}
	
	private void SetMineInfo(MiniJson.JsonValue jsonMine)
	{
		ArenaRankData mineData = new ArenaRankData();
		mineData.Init(jsonMine);
		int rank = mineData.rank_;
		long value = mineData.value_;
		string rankName = rank.ToString();
		// A rank above the display limit is capped; with a limit of 50, rank 73 shows as "50+". A
		// rank of zero or below shows the localized "no rank" text instead.
		if(rank > GlobalConfigManager.RankLimitCount)
		{
			rankName = GlobalConfigManager.RankLimitCount + "+";
		}
		else if(rank <= 0)
		{
			rankName = LanguageManager.GetInstance().GetText("rank_rob_no_times");
		}
		// 我的排名
		rankName = string.Format(LanguageManager.GetInstance().GetText("dialog_arena_rank_name"),rankName);
		
		// The score passed to the template is the raw value_ from the player's rank entry.
		string scoreName = string.Format(LanguageManager.GetInstance().GetText("dialog_like_rank_name"),value);
		
		NGUIUtility.SetLabelText(rankName,rankTrans);
		NGUIUtility.SetLabelText(scoreName,scoreTrans);
	}
	
	/// <summary>
	/// Does nothing if a placeholder already exists, so repeated empty replies create only one.
	/// </summary>
	void AddNoDataPanel()
	{
		if(noDataController_ != null)
		{return;}
		noDataController_ = NoDataController.Create(gameObject);
	}
	
	void RemoveNoDataPanel()
	{
		if(noDataController_ != null)
		{
			noDataController_.End();
		}
		// The reference is cleared even when it is already null, so a later AddNoDataPanel call
		// can create a new placeholder.
		noDataController_ = null;
	}
}
