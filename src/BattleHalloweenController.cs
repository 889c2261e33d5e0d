/*
 * Runs the end of a Halloween battle using the story id that InitBattle reads from the scene info.
 * A video replay rebuilds the prize from the reward saved in the battle context. A live battle
 * posts its log to the server. A successful reply spends one Halloween attempt only on a win, then
 * grants the processed currency reward, saves the raw reply for replays and shows the public prize
 * screen.
 */
using MiniJson;

public class BattleHalloweenController : BattleSceneResultController
{
	public const string StoryIdKey = "enemyId";
	private int storyId_;

	public static JsonValue Wrap(JsonValue baseJson, int storyId)
	{
		return BattleSceneResultController.Wrap(baseJson, BattleFightId.halloween, BattleHalloweenController.StoryIdKey, storyId);
	}

	public static JsonValue WrapBattleInfo(int storyId)
	{
		return BattleSceneResultController.WrapBattleInfo(BattleFightId.halloween, BattleHalloweenController.StoryIdKey, storyId, 3);
	}

	protected override void InitBattle()
	{
		base.InitBattle();
		JsonValue sceneInfo = TBBattleContext.GetInstance().GetSceneInfo();
		this.storyId_ = sceneInfo.Get(BattleHalloweenController.StoryIdKey).GetInt();
		// The title label is filled after base.InitBattle, and GetTitleText is called once
		// storyId_ is set.
		NGUIUtility.SafeSetLabelText(this.titleLabel, this.GetTitleText());
	}

	protected override void BattleFinished()
	{
		if (TBBattleContext.GetInstance().IsVideo())
		{
			JsonValue reward = TBBattleContext.GetInstance().GetReward();
			bool isSuccess = reward.Get("isWin").GetInt() > 0;
			RewardInfo reward2 = new RewardInfo();
			reward2.Init(reward);
			PublicWarPrizeColtroller.Create(isSuccess, reward2);
		}
		else
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_BATTLE_FINISH, new SystemDelegate.NetDelegate(this.OnFightSuccess), new SystemDelegate.NetDelegate(this.OnFightFail));
			JsonValue jsonValue = JsonValue.Array();
			jsonValue.Add(PlayerInfo.GetInstance().GetUserId());
			socketNetCommand.AddField("gpIds", jsonValue);
			// Like the other controllers, this posts its own fixed battleType code along with the
			// player's id list and the battle log.
			socketNetCommand.AddField("battleType", 14);
			JsonValue battlVideoLogs = TBBattleContext.GetInstance().GetBattlVideoLogs();
			socketNetCommand.AddField("root", battlVideoLogs);
			SocketManager.GetInstance().Send(socketNetCommand);
		}
	}

	/// <summary>
	/// Unlike the elite and endless controllers, this overrides the base OnFightSuccess rather than
	/// hiding it with a private method, and it still calls the base version first.
	/// </summary>
	protected override void OnFightSuccess(JsonValue json)
	{
		base.OnFightSuccess(json);
		bool isWin = json.Get("isWin").GetInt() > 0;
		if (isWin)
		{
			// A loss leaves the Halloween attempt count unchanged.
			PlayerInfo.GetInstance().DecHalloweenAvailableCount();
		}
		// ProcessCurrency builds the reward from the reply, which is then granted to the player
		// before the prize screen shows it.
		RewardInfo reward = NetUtility.ProcessCurrency(json);
		PlayerInfo.GetInstance().ReceiveRewardForTranscript(reward);
		TBBattleContext.GetInstance().SetReward(json);
		PublicWarPrizeColtroller.Create(isWin, reward);
	}

	private void OnFightFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		// Only a timeout opens a dialog; any other failure status is ignored.
		if (statusCode == NetStatusCode.BATTLE_TIME_OUT)
		{
			UIConfirmController.CreateRootText(new SystemDelegate.GoDelegate(this.TimeOut), new SystemDelegate.GoDelegate(this.TimeOut), LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
		}
	}
}
