/*
 * Battle-result controller for star battles. InitBattle reads the star id from scene info and sets
 * the title. When the battle ends, a replayed video builds its reward from the stored reward JSON
 * and shows the prize screen directly. Otherwise the battle logs go to the server, and
 * OnFightSuccess updates the star's available count and star page, unlocks the next star or sign
 * on a win, applies currency rewards and shows the prize screen. The Wrap helpers store the star
 * id under the same key InitBattle reads.
 */
using UnityEngine;

public class StarChepterController : BattleSceneResultController
{
    /// <summary>
    /// Key shared by the Wrap helpers that write the star id and InitBattle that reads it back.
    /// </summary>
    private const string STAR_ID_KEY = "enemyId";

    private int starId_;

    protected override void InitBattle()
    {
    	base.InitBattle();
    	MiniJson.JsonValue obj = TBBattleContext.GetInstance().GetSceneInfo();
    	starId_ = obj.Get(STAR_ID_KEY).GetInt();
    	NGUIUtility.SafeSetLabelText(titleLabel, GetTitleText());
    }


    public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseVal, int starId)
    {
        return BattleSceneResultController.Wrap(baseVal, BattleFightId.star, STAR_ID_KEY, starId);
    }
    
    public static MiniJson.JsonValue WrapBattleInfo(int starId)
    {
        // The 3 passed here matches the battleType field sent in BattleFinished.
        return BattleSceneResultController.WrapBattleInfo(BattleFightId.star, STAR_ID_KEY, starId, 3);
    }
    
    protected override void BattleFinished()
	{
		if(TBBattleContext.GetInstance().IsVideo())
		{
			MiniJson.JsonValue result = TBBattleContext.GetInstance().GetReward();
			// Any positive "isWin" value counts as a win.
			bool isWin = result.Get("isWin").GetInt() > 0;
			RewardInfo rewardInfo = new RewardInfo();
			rewardInfo.Init(result);
			StarWarPrizeController.Create(isWin, rewardInfo, starId_);
		}
		else
		{
			SocketNetCommand router = new SocketNetCommand(this, NetProtocol.ON_BATTLE_FINISH, OnFightSuccess, OnFightFail);
			MiniJson.JsonValue userIdIds = MiniJson.JsonValue.Array();
			// gpIds holds only the local user's id.
			userIdIds.Add(PlayerInfo.GetInstance().GetUserId());
			router.AddField("gpIds", userIdIds); 
			router.AddField("battleType", 3); 
			MiniJson.JsonValue logs = TBBattleContext.GetInstance().GetBattlVideoLogs();
			router.AddField("root", logs);
			SocketManager.GetInstance().Send(router);
		}      
	}

    
	private void OnFightSuccess(MiniJson.JsonValue json)
	{
		base.OnFightSuccess(json);
		bool isWin = json.Get("isWin").GetInt() > 0;

		// The star config is found from starId_ via its game object id, then the matching StarInfo
		// takes the server's availableCount.
		StarConfig starConfig = DivineManager.GetInstance().GetStarWithGameObjectId(GlobalConfig.GetStarGameObjectId(starId_));
		StarInfo starInfo = DivineManager.GetInstance().GetStarInfoById(starConfig.GetStarId());
		int availableCount = json.Get("availableCount").GetInt();
		starInfo.SetAvailableCount(availableCount);
		
		// 如果正在指引，不在这里设置星页
		if(!GuideManager.GetInstance().IsWorking())
		{
			StarPage starPage = new StarPage(GlobalConfig.CalChapterId(starId_));
			SessionManager.GetInstance().SetStarPage(starPage);
		}
		
		// 如果赢了，尝试着开新的星星
		if(isWin)
		{
			if(starConfig.IsBoss()) // 如果通关了boss，开下一个星座
			{
				SignConfig signCfg = DivineManager.GetInstance().GetSign(GlobalConfig.CalSignId(starId_));
				// When the next sign opens and no guide runs, the star page switches to the
				// chapter of the player's current star id.
				if(DivineManager.GetInstance().OpenNextSign(signCfg))
				{
					if(!GuideManager.GetInstance().IsWorking())
					{
						StarPage starPage = new StarPage(GlobalConfig.CalChapterId(PlayerInfo.GetInstance().GetStarId()));
						SessionManager.GetInstance().SetStarPage(starPage);
					}
				}
			}
			else
			{
				DivineManager.GetInstance().OpenNextStar(starConfig);
			}
		}
		
		// Currency from the reply is applied to the player before the prize screen is created.
		RewardInfo reward = NetUtility.ProcessCurrency(json);
        PlayerInfo.GetInstance().ReceiveRewardForTranscript(reward);
		TBBattleContext.GetInstance().SetReward(json);
		
		StarWarPrizeController.Create(isWin, reward, starId_);
        DivineManager.GetInstance().SetTouchStar(false);
	}

	private void OnFightFail(MiniJson.JsonValue json)
	{
		// Only the battle timeout code is handled; any other status code leaves this method with
		// no action.
		int statusCode = NetUtility.GetStatusCode(json);
		// 超时
		if(statusCode == NetStatusCode.BATTLE_TIME_OUT)
		{
			// The same TimeOut handler is given for both confirm callbacks.
			UIConfirmController.CreateRootText(TimeOut, TimeOut, LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
			return;
		}
	}
}
