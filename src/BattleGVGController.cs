/*
 * GVG battles are handled only as videos. Wrap marks a request with the fight session, isVideo set
 * to 1 and the isRevert flag. BattleFinished reads the win flag and the reward straight from the
 * battle video logs and shows the public prize screen, with no server round trip.
 */
using MiniJson;

public class BattleGVGController : BattleSceneResultController
{
	public const string StoryIdKey = "enemyId";
	private int storyId_;

	protected override void InitBattle()
	{
		base.InitBattle();
		NGUIUtility.SafeSetLabelText(this.titleLabel, this.GetTitleText());
	}

	/// <summary>
	/// Wrap adds fields to baseJson in place and returns that same object.
	/// </summary>
	public static JsonValue Wrap(JsonValue baseJson, int isRevert = 0)
	{
		baseJson.Add("session", SessionManager.GetInstance().GetFightSession());
		baseJson.Add("isVideo", 1);
		baseJson.Add("isRevert", isRevert);
		return baseJson;
	}

	protected override void BattleFinished()
	{
		JsonValue battlVideoLogs = TBBattleContext.GetInstance().GetBattlVideoLogs();
		bool isSuccess = battlVideoLogs.Get("isWin").GetInt() > 0;
		RewardInfo reward = new RewardInfo();
		reward.Init(battlVideoLogs);
		PublicWarPrizeColtroller.Create(isSuccess, reward);
	}
}
