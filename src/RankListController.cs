/*
 * Standalone leaderboard panel. Create loads the prefab and sets the title and close text.
 * NextFrame builds the rank container and requests the first RankNumCount ranks. The reply's
 * "infos" array is passed straight to the container.
 */
using UnityEngine;
using MiniJson;

public class RankListController : UIRootComponent 
{
    // title
    public Transform title_;
    public Transform closeButtonTrans;
    
    // list
    public GameObject preRankListContainer;
    public GameObject rankListParent;

    private RankListContainer rankListContainer_;

    private static string kSplitStr = ".";
    public static RankListController Create()
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("GUI/Warfare/RankListPanel"));
		
		RankListController rankListUI = obj.GetComponent<RankListController>();
		rankListUI.Init();

		return rankListUI;
	}
	
	public void Init()
	{
	    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_rank_title), title_);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_button_close), closeButtonTrans);
	}

	/// <summary>
	/// The container must exist before the reply comes back, because OnFetchRanks uses
	/// rankListContainer_ without a null check.
	/// </summary>
	public override void NextFrame()
	{
		rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.arena);
		SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_FETCH_RANKS, OnFetchRanks);
        socketNetCommand.AddField(KeyName.start, 0);
        socketNetCommand.AddField("num", GlobalConfigManager.RankNumCount);
        SocketManager.GetInstance().Send(socketNetCommand);
	}
	
	/// <summary>
	/// An empty list is passed on as is, with no separate empty-state handling here.
	/// </summary>
	private void OnFetchRanks(JsonValue json)
	{
        JsonValue infoJson = json.Get(KeyName.infos);
	    
        rankListContainer_.FetchRanks(infoJson);
	}
	
	public void OnConfirm()
	{
	    EndWithMask();
	}
}
