/*
 * Runs the end of an endless-sea battle. The floor id it reads from the scene info is kept under
 * the same key that Wrap writes. A video replay rebuilds the prize from the reward saved in the
 * battle context. A live battle posts its log to the server. A successful reply sets the pass flag
 * on a win or the revive count on a loss, then stores the reward, moves to the next sea floor and
 * shows the endless prize screen.
 */
using MiniJson;

public class BattleEndlessController : BattleSceneResultController
{
	public const string StoryIdKey = "enemyId";
	private int storyId_;

	public static JsonValue Wrap(JsonValue baseJson, int storyId)
	{
		return BattleSceneResultController.Wrap(baseJson, BattleFightId.endless, BattleEndlessController.StoryIdKey, storyId);
	}

	public static JsonValue WrapBattleInfo(int storyId)
	{
		return BattleSceneResultController.WrapBattleInfo(BattleFightId.endless, BattleEndlessController.StoryIdKey, storyId, 3);
	}

	protected override void InitBattle()
	{
		base.InitBattle();
		JsonValue sceneInfo = TBBattleContext.GetInstance().GetSceneInfo();
		this.storyId_ = sceneInfo.Get(BattleEndlessController.StoryIdKey).GetInt();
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
			// The endless prize screen takes no story id, unlike the elite-story screen.
			EndlessWarPrizeController.Create(isSuccess, reward2);
		}
		else
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_BATTLE_FINISH, new SystemDelegate.NetDelegate(this.OnFightSuccess), new SystemDelegate.NetDelegate(this.OnFightFail));
			JsonValue jsonValue = JsonValue.Array();
			jsonValue.Add(PlayerInfo.GetInstance().GetUserId());
			socketNetCommand.AddField("gpIds", jsonValue);
			socketNetCommand.AddField("battleType", 4);
			socketNetCommand.AddField("root", TBBattleContext.GetInstance().GetBattlVideoLogs());
			SocketManager.GetInstance().Send(socketNetCommand);
		}
	}

	private void OnFightSuccess(JsonValue json)
	{
		base.OnFightSuccess(json);
		bool isWin = json.Get("isWin").GetInt() > 0;
		if (isWin)
		{
			// On a win, the pass flag comes from the manager's IsEndId, so clearing the end floor
			// marks the run as passed.
			bool isPass = EndlessSeaManager.GetInstance().IsEndId();
			EndlessSeaManager.GetInstance().SetIsPass(isPass);
		}
		else
		{
			// On a loss, the server's reviveCount replaces the stored revive count.
			int reliveNum = json.Get("reviveCount").GetInt();
			EndlessSeaManager.GetInstance().SetReliveNum(reliveNum);
		}
		RewardInfo reward = new RewardInfo();
		// The reward is built directly from the reply. It does not go through
		// NetUtility.ProcessCurrency and is not granted to PlayerInfo here.
		reward.Init(json);
		TBBattleContext.GetInstance().SetReward(json);
		// The next floor comes from seaId on both a win and a loss.
		int nextSeaFloor = json.Get("seaId").GetInt();
		EndlessSeaManager.GetInstance().SetNextSeaFloor(nextSeaFloor);
		EndlessWarPrizeController.Create(isWin, reward);
	}

	private void OnFightFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		if (statusCode == NetStatusCode.BATTLE_TIME_OUT)
		{
			UIConfirmController.CreateRootText(new SystemDelegate.GoDelegate(this.TimeOut), new SystemDelegate.GoDelegate(this.TimeOut), LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
		}
	}
}
