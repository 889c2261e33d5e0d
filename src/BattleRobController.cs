/*
 * Result controller for rob battles. Wrap and WrapBattleInfo tag the launch data with the rob
 * fight id and the story id. InitBattle reads that id back from the scene info and sets the title.
 * BattleFinished turns the context's reward JSON into a win flag and a RewardInfo, then opens the
 * prize dialog with them.
 */
using UnityEngine;

public class BattleRobController : BattleSceneResultController
{
    public const string StoryIdKey = "enemyId";

    private int storyId_;

    /// <summary>
    /// Builds the launch payload for a rob battle, storing the story id under StoryIdKey so
    /// InitBattle can read it back.
    /// </summary>
    public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, int storyId)
    {
        return Wrap(baseJson, BattleFightId.rob, StoryIdKey, storyId);
    }

    public static MiniJson.JsonValue WrapBattleInfo(int storyId)
    {
        return WrapBattleInfo(BattleFightId.rob, StoryIdKey, storyId);
    }

    protected override void InitBattle()
    {
        base.InitBattle();
        MiniJson.JsonValue json = TBBattleContext.GetInstance().GetSceneInfo();
        storyId_ = json.Get(StoryIdKey).GetInt();

        NGUIUtility.SafeSetLabelText(titleLabel, GetTitleText());
    }

    protected override void BattleFinished()
    {
        MiniJson.JsonValue json = TBBattleContext.GetInstance().GetReward();
        Debug.Log("reward:" + MiniJson.JsonUtility.ToString(json));
        // Any positive isWin counts as a win, and 0 or a negative value counts as a loss.
        bool isWin = json.Get("isWin").GetInt() > 0;
        RewardInfo reward = new RewardInfo();
        reward.Init(json);
        PublicWarPrizeColtroller.Create(isWin, reward);
    }
}
