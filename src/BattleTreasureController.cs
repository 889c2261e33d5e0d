/*
 * Result controller for treasure battles. InitBattle reads the story id back from the scene info
 * and sets the title. For a replay, BattleFinished shows the stored reward at once. For a live
 * battle, it sends the battle logs to the server. OnFightSuccess then records the reward and plays
 * the treasure box panel behind a mask. When the panel finishes, TreasureAnimFinished removes the
 * mask and opens the prize dialog.
 */
using UnityEngine;
using System;

public class BattleTreasureController : BattleSceneResultController
{
    public const string StoryIdKey = "enemyId";
    [SerializeField]
    public GameObject treasureBoxes;

    private RewardInfo reward_;
    private bool isWin_;
    private UIPanel mask_;
    private int storyId_;

    public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, int storyId)
    {
        return Wrap(baseJson, BattleFightId.treasure, StoryIdKey, storyId);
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
        if(TBBattleContext.GetInstance().IsVideo())
        {
            MiniJson.JsonValue json = TBBattleContext.GetInstance().GetReward();
            bool isWin = json.Get("isWin").GetInt() > 0;
            RewardInfo reward = new RewardInfo();
            reward.Init(json);
            PublicWarPrizeColtroller.Create(isWin, reward);
        }
        else
        {
            // Reports the finish with the current user as the only gpIds entry, the treasure
            // battle type and the context's battle video logs.
            SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BATTLE_FINISH, OnFightSuccess, OnFightFail);
            MiniJson.JsonValue ids = MiniJson.JsonValue.Array();
            ids.Add(PlayerInfo.GetInstance().GetUserId());
            cmd.AddField("gpIds", ids);
            cmd.AddField("battleType", (int)BattleFightId.treasure);
            cmd.AddField("root", TBBattleContext.GetInstance().GetBattlVideoLogs());
            SocketManager.GetInstance().Send(cmd);
        }
    }

    private void OnFightSuccess(MiniJson.JsonValue json)
    {
        base.OnFightSuccess(json);
        TranscriptManager.GetInstance().SetAvailableTreasureCount( json.Get("availCount").GetInt());
        // isWin_ and reward_ are stored here because TreasureAnimFinished reads them later, from
        // the panel's callback.
        isWin_ = json.Get("isWin").GetInt() > 0;
        reward_ = NetUtility.ProcessCurrency(json);
        PlayerInfo.GetInstance().ReceiveRewardForTreasure(reward_);
        TBBattleContext.GetInstance().SetReward(json);

        WarTreasureBoxPanel point = WarTreasureBoxPanel.Create(treasureBoxes, reward_);
        point.SetFinishCallback(TreasureAnimFinished);
        mask_ = UIManager.GetInstance().CreateMaskLayer(battlePanel_);
    }

    private void TreasureAnimFinished()
    {
        if (mask_ != null)
        {
            GameObject.DestroyImmediate(mask_.gameObject);
        }
        PublicWarPrizeColtroller.Create(isWin_, reward_);
    }

    private void OnFightFail(MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        // Only the server-timeout code shows a dialog, with TimeOut as both callbacks; other
        // failure codes do nothing here.
        if ((statusCode == (int)StatusCode.STATUS_CODE_SERVER_TIMEOUT_8100))
        {
            UIConfirmController.CreateRootText(TimeOut, TimeOut, LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
        }
    }
}
