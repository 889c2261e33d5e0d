/*
 * Runs the end of an elite-story battle, keyed by the story id that InitBattle reads from the
 * battle context's scene info. When the battle finishes, a video replay rebuilds its prize from
 * the reward saved in the context. A live battle sends the battle log to the server instead. A
 * successful reply updates physical power, opens the next elite story on a win, sets the remaining
 * attempts, grants the reward, saves the raw reply for replays and shows the prize screen.
 */
using MiniJson;

public class BattleEliteChapterController : BattleSceneResultController
{
	public const string StoryIdKey = "enemyId";
	private int storyId_;

	/// <summary>
	/// Tags the request JSON with the elite-story fight id and puts the story id under the same key
	/// that InitBattle later reads back from the scene info.
	/// </summary>
	public static JsonValue Wrap(JsonValue baseJson, int storyId)
	{
		return BattleSceneResultController.Wrap(baseJson, BattleFightId.eliteStory, BattleEliteChapterController.StoryIdKey, storyId);
	}

	public static JsonValue WrapBattleInfo(int storyId)
	{
		return BattleSceneResultController.WrapBattleInfo(BattleFightId.eliteStory, BattleEliteChapterController.StoryIdKey, storyId, 3);
	}

	protected override void InitBattle()
	{
		base.InitBattle();
		JsonValue sceneInfo = TBBattleContext.GetInstance().GetSceneInfo();
		// storyId_ must be set here before BattleFinished or OnFightSuccess run, because both pass
		// it on or look stories up by it.
		this.storyId_ = sceneInfo.Get(BattleEliteChapterController.StoryIdKey).GetInt();
	}

	protected override void BattleFinished()
	{
		// The video branch makes no server call; it relies on a reward that an earlier
		// OnFightSuccess stored with SetReward.
		if (TBBattleContext.GetInstance().IsVideo())
		{
			JsonValue reward = TBBattleContext.GetInstance().GetReward();
			// Any positive isWin value counts as a win, so 0 and negative values both mean a loss.
			bool isSuccess = reward.Get("isWin").GetInt() > 0;
			RewardInfo reward2 = new RewardInfo();
			reward2.Init(reward);
			EliteStoryWarPrizeController.Create(isSuccess, reward2, this.storyId_);
		}
		else
		{
			// The server's reply is routed to OnFightSuccess, and an error reply goes to
			// OnFightFail.
			SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_BATTLE_FINISH, new SystemDelegate.NetDelegate(this.OnFightSuccess), new SystemDelegate.NetDelegate(this.OnFightFail));
			JsonValue jsonValue = JsonValue.Array();
			jsonValue.Add(PlayerInfo.GetInstance().GetUserId());
			socketNetCommand.AddField("gpIds", jsonValue);
			socketNetCommand.AddField("battleType", 2);
			socketNetCommand.AddField("root", TBBattleContext.GetInstance().GetBattlVideoLogs());
			SocketManager.GetInstance().Send(socketNetCommand);
		}
	}

	private void OnFightSuccess(JsonValue json)
	{
		base.OnFightSuccess(json);
		PlayerInfo.GetInstance().SetPhysicalPower(json.Get("pp").GetInt());
		bool isWin = json.Get("isWin").GetInt() > 0;
		EliteStoryPage page = new EliteStoryPage();
		// The elite story page is registered as the steps page only when no guide is running.
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(page);
		}
		EliteStory eliteStory = EliteStoryManager.GetInstance().GetEliteStory(this.storyId_);
		Story story = TranscriptManager.GetInstance().GetStory(this.storyId_);
		if (isWin)
		{
			// eliteStory must not be null here or on the next use; on a loss only the attempt
			// count below changes.
			EliteStoryManager.GetInstance().OpenNextEliteStory(eliteStory.GetChapterId());
		}
		eliteStory.SetAvailaleCount(json.Get("availCount").GetInt());
		RewardInfo rewardInfo = NetUtility.ProcessCurrency(json);
		PlayerInfo.GetInstance().ReceiveRewardForTranscript(rewardInfo);
		// The raw reply is stored so that the video branch of BattleFinished can read isWin and
		// the reward back from it.
		TBBattleContext.GetInstance().SetReward(json);
		EliteStoryWarPrizeController.Create(isWin, rewardInfo, this.storyId_);
	}

	private void OnFightFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		// Only a battle timeout gets a response; any other error status is ignored. Both dialog
		// buttons call TimeOut.
		if (statusCode == NetStatusCode.BATTLE_TIME_OUT)
		{
			UIConfirmController.CreateRootText(new SystemDelegate.GoDelegate(this.TimeOut), new SystemDelegate.GoDelegate(this.TimeOut), LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
		}
	}
}
