/*
 * Shows the pirate ranking. On Start it requests the top ranks and fills a RankListContainer with
 * the infos array. It also shows the player's own rank and pirate value from myRank, and how long
 * ago the list was refreshed.
 */
using UnityEngine;

/// <summary>
/// Unity adds a TabItemController to the object when this component is added and none is present.
/// </summary>
[RequireComponent( typeof( TabItemController ) )]
public class PirateRankController : MonoBehaviour {
    const short FETCH_RANKS_COMMAND = 21903;
    
    public GameObject preItem_;
    public UILabel timeLabel_;
    public GameObject				preRankListContainer;
	public GameObject rankListParent;
	public Transform rankTrans;
	public Transform scoreTrans;
	
	void Awake () {
        
    }
    
    
    public void Start() {
        Init();
    }
    
    
    static int REQUEST_RANK_COUNT = 15;
    static string RANK_KEY = "infos";
	public void Init() {
		SocketNetCommand command = new SocketNetCommand( this, FETCH_RANKS_COMMAND, OnFetchRanks );
		command.AddField( "start", 0 );
		command.AddField( "num", REQUEST_RANK_COUNT );
		SocketManager.GetInstance().Send( command );
	}
	
	/// <summary>
	/// The container is activated and set up for the rankPirate type before the ranks are passed to
	/// it.
	/// </summary>
	private void OnFetchRanks( MiniJson.JsonValue json ) {
		MiniJson.JsonValue newJson = json.Get( RANK_KEY );
		preRankListContainer.gameObject.active = true;
		preRankListContainer.GetComponent< RankListContainer >().Init(RankType.rankPirate, rankListParent);
		preRankListContainer.GetComponent< RankListContainer >().FetchRanks(newJson);
		
		MiniJson.JsonValue valJson = json.Get("myRank");
		InitJson(valJson);
		
		// 刷新时间
		long refreshTime = json.Get ("refreshTime").GetLong ();
		// The list's age is the current game time minus refreshTime, divided by 60 and truncated,
		// so a difference of 150 shows 2.
		long currentTime = (long)GameManager.GetInstance ().GetCurrentTime ();
		long timeSpan = currentTime - refreshTime;
		
		long minuteTimeSpan = (long)((float)timeSpan / 60f);
		
		string timeText = LanguageManager.GetInstance ().GetText ("dialog_rob_time_refresh");
		timeText = string.Format (timeText, minuteTimeSpan.ToString ());
		timeLabel_.text = timeText;
	}
	
	void InitJson( MiniJson.JsonValue json ){
		SetMineInfo( json );
	}
	
	void SetMineInfo( MiniJson.JsonValue jsonMine ) {
		ArenaRankData rankData = new ArenaRankData();
		rankData.Init( jsonMine );
		
		int rank = rankData.rank_;
		long pirateVal = rankData.value_;
		

		string rankText = rank.ToString();
		// Ranks above RankLimitCount are shown as the limit followed by +; for example, a rank of
		// 120 with a limit of 100 shows 100+.
		if (rank > GlobalConfigManager.RankLimitCount) {
			rankText = GlobalConfigManager.RankLimitCount + "+";	
		}
		rankText = string.Format(LanguageManager.GetInstance().GetText ("dialog_arena_rank_name"),rankText);
		NGUIUtility.SetLabelText(rankText,rankTrans);
		
		string pirateVlaText = string.Format(LanguageManager.GetInstance ().GetText ("dialog_pirate_rank_name"), pirateVal);
		NGUIUtility.SetLabelText( pirateVlaText, scoreTrans );
	}
}
