/*
 * Requests the fame ranking from the server when the component starts and fills the view from the
 * reply. Start calls Init, which asks for entries from index 0 up to the configured rank count.
 * OnFameRank then takes one of two paths. When the returned infos array is empty, it shows a
 * no-data panel. Otherwise it removes that panel, hands the array to the RankListContainer on the
 * preset container, and writes the player's own rank and score labels from the myRank object.
 */
using UnityEngine;
using SystemDelegate;
using MiniJson;

[RequireComponent(typeof(TabItemController))]
public class FameRankListController : MonoBehaviour {
	
	public GameObject preRankListContainer;
	public GameObject rankListParent;
    private TabItemController tabroot_;
    public Transform rankTrans;
    public Transform scoreTrans;

    private NoDataController noDataController_;

    static string kSplitStr = ".";

    void Awake()
    {
        tabroot_ = this.gameObject.GetComponent<TabItemController>();
    }

    public void Start()
    {
        Init ();
    }

	public void Init ()
	{
        SocketNetCommand netCmd = new SocketNetCommand(this, NetProtocol.ON_FAME_RANK, OnFameRank);
        netCmd.AddField("start", 0);
        netCmd.AddField("num", GlobalConfigManager.RankNumCount);
        SocketManager.GetInstance().Send(netCmd);
	}

	private void OnFameRank (MiniJson.JsonValue json)
	{
		JsonValue jsonArr = json.Get("infos");
        // An empty infos array returns before myRank is read, so the player's own labels keep
        // whatever text they already had.
        if (jsonArr.GetLength() == 0)
        {
            AddNoDataPanel();
            return;
        }

        RemoveNoDataPanel();
        preRankListContainer.gameObject.active = true;
        preRankListContainer.GetComponent<RankListContainer>().Init (RankType.rankFame, rankListParent);
		preRankListContainer.GetComponent<RankListContainer>().FetchRanks(jsonArr);

		JsonValue jsonMine = json.Get("myRank");
		InitJson (jsonMine);
	}
	
	private void InitJson (MiniJson.JsonValue json)
	{
		SetMineInfo (json);
	}
	
	private void SetMineInfo (MiniJson.JsonValue jsonMine)
	{
        ArenaRankData data = new ArenaRankData();
        data.Init(jsonMine);

		int rankIn = data.rank_;
		long point = data.value_;
		string rankInStr = rankIn.ToString ();
		// Ranks above the display limit show as the limit plus a plus sign: with a limit of 100,
		// rank 150 becomes "100+". Zero or negative ranks use the localized no-rank text instead.
		if (rankIn > GlobalConfigManager.RankLimitCount)
        {
            rankInStr = GlobalConfigManager.RankLimitCount + "+";
		} 
        else if(rankIn <= 0)
        {
			rankInStr = LanguageManager.GetInstance ().GetText ("rank_rob_no_times");
		}
		
		rankInStr = string.Format (LanguageManager.GetInstance ().GetText ("dialog_arena_rank_name"), rankInStr);
		string pointStr = string.Format (LanguageManager.GetInstance ().GetText ("dialog_fame_rank_name"), point);
        NGUIUtility.SetLabelText(rankInStr, rankTrans);
        NGUIUtility.SetLabelText(pointStr, scoreTrans);
	}

    private void AddNoDataPanel()
    {
        // The guard keeps a single no-data panel when empty replies repeat.
        if (noDataController_ != null)
        {
            return;
        }
        noDataController_ = NoDataController.Create(this.gameObject);
    }

    private void RemoveNoDataPanel()
    {
        // The field is cleared even when no panel existed, so the next empty reply creates a fresh
        // one.
        if (noDataController_ != null)
        {
            noDataController_.End();
        }
        noDataController_ = null;
    }
}
