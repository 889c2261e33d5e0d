/*
 * Handles the results of story-chapter battles. InitBattle reads the story id from the scene info.
 * BattleFinished shows the stored reward for a replay; otherwise it sends the battle log to the
 * server. The server's reply in OnFightSuccess unlocks the next story or chapter, applies the
 * currency reward, stores the reply as the context reward and opens the prize panel. A battle
 * time-out status shows a confirm dialog.
 */
using UnityEngine;
using System;
using MiniJson;

public class BattleChapterController : BattleSceneResultController
{
	/// <summary>
	/// The story id is written into request JSON and read back from scene info under this key.
	/// </summary>
	public const string StoryIdKey = "enemyId";
	private int storyId_;

	public BattleChapterController() {
	}

	public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, int storyId) {
		return Wrap(baseJson, BattleFightId.story, StoryIdKey, storyId);
	}

	public static MiniJson.JsonValue WrapBattleInfo(int storyId) {
		return WrapBattleInfo (BattleFightId.story, StoryIdKey, storyId, 3);
	}


	protected override void InitBattle() {
		base.InitBattle ();
		JsonValue scene = TBBattleContext.GetInstance ().GetSceneInfo ();
		storyId_ = scene.Get (StoryIdKey).GetInt ();
		NGUIUtility.SafeSetLabelText (titleLabel, GetTitleText ());
	}

	protected override void BattleFinished() {
		// Replays do not report to the server; the outcome and stars come from the context's
		// stored reward.
		if(TBBattleContext.GetInstance().IsVideo()) {
			MiniJson.JsonValue reward = TBBattleContext.GetInstance().GetReward();
			bool isWin = reward.Get("isWin").GetInt() > 0;
			int finishStar = reward.Get("finishStar").GetInt();
			RewardInfo rinfo = new RewardInfo();
			rinfo.Init(reward);
			WarPrizeController.Create (isWin, rinfo, finishStar, storyId_);
			return;
		}

		SocketNetCommand socketCommand = new SocketNetCommand (this, NetProtocol.ON_BATTLE_FINISH, OnFightSuccess, OnFightFail);
		// gpIds is an array that holds only the local user's id.
		MiniJson.JsonValue gpUIds = MiniJson.JsonValue.Array();
		gpUIds.Add(PlayerInfo.GetInstance().GetUserId());
		socketCommand.AddField("gpIds", gpUIds);
		socketCommand.AddField("battleType", 1);
		MiniJson.JsonValue video = TBBattleContext.GetInstance().GetBattlVideoLogs();
		socketCommand.AddField("root", video);
		SocketManager.GetInstance().Send(socketCommand);
	}

	protected override void OnFightSuccess(MiniJson.JsonValue json) {
		base.OnFightSuccess (json);
		bool isWin = json.Get("isWin").GetInt() > 0;
		Story story = TranscriptManager.GetInstance().GetStory(storyId_);
		int finishStar = json.Get("finishStar").GetInt();

		if (isWin) {
			// A won boss stage tries to open the next chapter and runs the transcript tasks; any
			// other won stage opens the next story.
			if (story.IsBoss()) {
				Chapter chapter = TranscriptManager.GetInstance().GetChapter(story.GetChapterId());
				//下个章节开启
				if (TranscriptManager.GetInstance().OpenNextChapter(chapter)) {
					// The story page is reset to -1 only when a new chapter actually opened and no
					// guide is running.
					if(!GuideManager.GetInstance().IsWorking()) {
						StoryPage storypage = new StoryPage(-1);
						SessionManager.GetInstance().SetStoryPage(storypage);
					}
				}

				TaskManager.GetInstance().ProcessTranscriptTask();
			}else {
				TranscriptManager.GetInstance().OpenNextStory(story);
			}
		}
		
		RewardInfo rinfo = NetUtility.ProcessCurrency (json);
		PlayerInfo.GetInstance().ReceiveRewardForTranscript(rinfo);
		TBBattleContext.GetInstance().SetReward(json);
		WarPrizeController.Create (isWin, rinfo, finishStar, story.GetStoryId ());
	}

	private void OnFightFail(MiniJson.JsonValue json) {
		int statusCode = NetUtility.GetStatusCode(json);
		if (statusCode == NetStatusCode.BATTLE_TIME_OUT) {
			// Only the time-out status gets a dialog here; other failure codes show nothing.
			UIConfirmController.CreateRootText(TimeOut, TimeOut, LanguageManager.GetInstance().GetText("dialog_battle_time_out"));
		}
	}
}
