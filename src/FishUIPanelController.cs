/*
 * Builds the fishing panel and takes the player from it into a fishing scene. Start creates one
 * FishSceneItemController per scene config under the grid, keyed by id in sceneMap_; NextFrame
 * asks the server for ranks, and each reply refreshes every item. An item's start request comes
 * back to OnRequestFish, which either resumes a stored run or sends a start request whose reply
 * saves a run log, updates the free-run count and loads the FishScene after half a second. Update
 * re-requests ranks whenever FishRankManager reports a refresh is due, but only after the first
 * reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class FishUIPanelController : UIRootComponent {
	public UILabel titleLabel_;
	public UILabel settlementLabel_;
	
	public UIGrid container_;
	
	public GameObject preFishSceneItem_;
	
	private FishSceneItemController curSceneItemController_;

	private bool isStart_;

	private FishSceneItemController selectItemController_;
		
	private Dictionary<int,FishSceneItemController> sceneMap_ = new Dictionary<int, FishSceneItemController>();
	
	/// <summary>
	/// 创建
	/// </summary>
	public static FishUIPanelController Create(){
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load ("Fish/GUI/FishPanel"));
		
		FishUIPanelController panelController = obj.GetComponent<FishUIPanelController>();
		
		return panelController;
	}
	
	public override void Start(){
		base.Start();
		titleLabel_.text = LanguageManager.GetInstance().GetText("dialog_fish_title");
		settlementLabel_.text = LanguageManager.GetInstance().GetText("dialog_fish_week_refresh_time");
		
		FishSceneConfig[] configs = FishRankManager.GetInstance().GetFishSceneConfigs();
		
		for(int i=0; i<configs.Length; i++){
			FishSceneConfig sceneConfig_ = configs[i];
			string filename = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(),sceneConfig_.id_);
			ConfigFileManager.GetInstance().IsEqualMd5(filename);

			FishSceneItemController item = FishSceneItemController.Create(preFishSceneItem_,configs[i],
			                                      new FishSceneItemController.FishSceneDelegate(OnRequestFish),container_.gameObject);
			// Items are looked up by scene id when ranks arrive, so a duplicate id keeps only the
			// last item in the map.
			sceneMap_[sceneConfig_.id_] = item;
		}
	}

	public override void NextFrame(){
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FISH_RANK,new SystemDelegate.NetDelegate(ResponseRanks));
		SocketManager.GetInstance().Send(command);
	}
	
	/// <summary>
	/// 收到钓鱼的排名信息
	/// </summary>
	/// <param name="json">JSON.</param>
	private void ResponseRanks(JsonValue json){
		FishRankManager.GetInstance().Refresh (json);
		
		RefreshContent(); 
	}
	
	public void Update(){
		if (isStart_) {
			if (FishRankManager.GetInstance ().IsRequireRefresh ()) {
				SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FISH_RANK,new SystemDelegate.NetDelegate(ResponseRanks));
				SocketManager.GetInstance().Send(command);
			}
		}
	}
	
	/// <summary>
	/// 刷新界面
	/// </summary>
	private void RefreshContent(){
		// Set here, so Update begins polling only after the first rank reply.
		isStart_ = true;
		FishRankData[] fishRankDatas = FishRankManager.GetInstance().GetRankInfos();
		FishLastWeekRank[] lastRanks = FishRankManager.GetInstance().GetLastWeekRanks();
		FishSceneConfig[] configs = FishRankManager.GetInstance().GetFishSceneConfigs();
		for(int i=0; i<configs.Length; i++){
			// Rank arrays are indexed by scene id minus 1, so ids must start at 1 and fit the
			// arrays; scene 2 reads index 1.
			FishRankData rankData = fishRankDatas[configs[i].id_-1];
			FishLastWeekRank lastWeekRank = lastRanks[configs[i].id_-1];
			
			sceneMap_[configs[i].id_].RefreshRank(rankData,lastWeekRank);
		}
	}
	
	/// <summary>
	/// Ignored while a scene is loading. For scene 1, if 20% of the config's coin cost would fill
	/// the player's coins, a confirm dialog is shown and its confirm leads to JumpToRequest instead
	/// of starting now.
	/// </summary>
	public void OnRequestFish(FishSceneItemController itemController){
		if(HTSceneManager.GetInstance().IsLoadingScene())
			return;
		
		curSceneItemController_ = itemController;
		
		BJDebug.Log("start game ");
		
		FishSceneConfig config = curSceneItemController_.GetSceneConfig();
		int coin = config.costCoin_;
		//deal is coin is full
		selectItemController_ = itemController;
		
		// The cast truncates: a cost of 1000 gives 200, a cost of 7 gives 1.
		int temp_Coin = (int)(coin*0.2f);
		BJDebug.Log("message : object"+temp_Coin);
		
		int sceneId = curSceneItemController_.GetSceneId ();
		if (sceneId == 1) {
			if (PlayerInfo.GetInstance ().IsCoinWillFull (temp_Coin)) {
				UIConfirmController.CreateWithText (new SystemDelegate.GoDelegate (JumpToRequest), null,
			                                   LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}
		}
		
		// A continue json from FishRankManager resumes the stored run without asking the server;
		// without one, a start request is sent.
		JsonValue json = FishRankManager.GetInstance().GetContinueJson(curSceneItemController_.GetSceneId());
		if(json!=null){
			FishRankManager.GetInstance().RequireRefreshTime();
			
			if(!GuideManager.GetInstance().IsWorking())
				SessionManager.GetInstance().SetPage(SessionManager.Page.Fish);
			FishScene scene = FishScene.CreateContinue(curSceneItemController_.GetSceneId(),json);
			
			HTSceneManager.GetInstance().LoadScene(scene);
			
			SocketManager.GetInstance().ClearAllTasks();
		}else {
			JumpToRequest(null);
		}
		
	}
	
	public void JumpToRequest(GameObject go)
	{
		OnRequest (selectItemController_);
	}
	
	/// <summary>
	/// The scene id sent is read from curSceneItemController_, which OnRequestFish sets before any
	/// path reaches here.
	/// </summary>
	public void OnRequest(FishSceneItemController itemController)
	{
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FISH_START,
		                                                new SystemDelegate.NetDelegate(OnStartFish),
		                                                new SystemDelegate.NetDelegate(StartFishFail));
		command.AddField("sceneId",curSceneItemController_.GetSceneId());
		SocketManager.GetInstance().Send(command);
	}
	
	/// <summary>
	/// Any failure is reported with the scene's open-day text.
	/// </summary>
	private void StartFishFail(JsonValue json){
		WeakTipController.Create (LanguageManager.GetInstance().GetText(GlobalConfig.GetOpenDayTxt(curSceneItemController_.GetSceneId())));
	}
	
	private void OnStartFish(JsonValue json){
		NetUtility.ProcessCurrency (json, true);
		FishRankManager.GetInstance().RequireRefreshTime();
		
		if(!GuideManager.GetInstance().IsWorking())
			SessionManager.GetInstance().SetPage(SessionManager.Page.Fish);
		SaveFish (json.Get("id").GetString(),curSceneItemController_.GetSceneId ());
		// The free-run count is taken from the reply only while the local count is above 0;
		// otherwise it is set to 0.
		if (PlayerInfo.GetInstance ().GetAvailableFishTimes () > 0) {
			PlayerInfo.GetInstance ().SetAvailableFishTimes (json.Get ("totalAvailCount").GetInt ());
		} else {
			PlayerInfo.GetInstance ().SetAvailableFishTimes (0);
		}
		FishScene scene = FishScene.Create(curSceneItemController_.GetSceneId(),json);
		StartCoroutine(DelayStartGame(scene));
	}
	
	/// <summary>
	/// Writes a log whose root holds FishInfo.SetupSave's result for this player and scene, then
	/// registers the file with ConfigFileManager at the same path Start later passes to IsEqualMd5.
	/// </summary>
	private void SaveFish(string key,int sceneId){
		JsonValue json = new JsonValue ();
		json.Add ("root", FishInfo.SetupSave (key, sceneId));
		HTUtility.WriteJsonToFile (json, GlobalConfig.GetFishLogPath (PlayerInfo.GetInstance ().GetUserId (), sceneId));
		ConfigFileManager.GetInstance ().AddMd5File (
			GlobalConfig.GetFishLogPath (PlayerInfo.GetInstance ().GetUserId (), sceneId));
	}
	
	/// <summary>
	/// The half-second wait comes before the load, and socket tasks are cleared only after the load
	/// call.
	/// </summary>
	private IEnumerator DelayStartGame(FishScene fishScene){
		yield return new WaitForSeconds(0.5f);
		HTSceneManager.GetInstance().LoadScene(fishScene);
		
		SocketManager.GetInstance().ClearAllTasks();
	}
	
	public void OnKnapsack(){
		KnapsackDetailController.Create(KnapsackGroupType.FishTicketTools,false);
	}
	
	
	public void OnClose(){
		End();
	}
}
