/*
 * Tests the fishing round state and the maze player without the rest of the game. NewRound builds
 * a scene config with the given bullet count and a 30 second limit, then starts round1 from it.
 * The maze test builds a one-row map of player, treasure box and goal, presses forward once and
 * steps frames until the player reports passing. It then destroys its objects before asserting.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class GameBTests
{
	private static JsonValue Json(string text)
	{
		return JsonUtility.ToObject(text.Replace('\'', '"'));
	}

	private static FishInfo NewRound(int bullets)
	{
		FishSceneConfig scene = new FishSceneConfig();
		scene.Init(Json("{'sceneId':1,'bulletMaxCount':" + bullets + ",'maxFishTime':30}"));
		FishInfo info = new FishInfo();
		info.Init(scene, "round1", 0.5f);
		return info;
	}

	[Fact]
	public void FishRoundResumesFromItsSaveAndFinishesOnTheLastBullet()
	{
		FishInfo info = NewRound(2);
		info.IncFishCount(3);
		info.AddScore(10);
		info.DecBullets();
		Assert.False(info.IsFinish());

		FishInfo resumed = new FishInfo();
		resumed.Load(info.Save());
		// The resumed round's check string is expected to equal the saved round's, so the save
		// carries fish count, score and bullets.
		Assert.Equal(info.GetCheckInfo(), resumed.GetCheckInfo());
		Assert.Equal(10, resumed.GetScore());
		// Two bullets less the one fired leaves 1, and firing that one ends the round.
		Assert.Equal(1, resumed.GetRemainBullet());
		resumed.DecBullets();
		Assert.True(resumed.IsFinish());
	}

	[Fact]
	public void FishCheckCoversCatchesButNotTheClock()
	{
		FishInfo info = NewRound(5);
		string check = info.GetCheckInfo();
		// Cutting one second off 30 leaves 29 but keeps the check string, while catching one more
		// fish changes it.
		info.CutDownTime(1f);
		Assert.Equal(check, info.GetCheckInfo());
		Assert.Equal(29, info.GetRemainTime());

		info.IncFishCount(1);
		Assert.NotEqual(check, info.GetCheckInfo());

		// SetNull is expected to end the round and zero its score.
		info.SetNull();
		Assert.True(info.IsFinish());
		Assert.Equal(0, info.GetScore());
	}

	[Fact]
	public void MazePlayerWalksOpensTheBoxAndPassesAtTheGoal()
	{
		MazeManager manager = new GameObject("MazeManager").AddComponent<MazeManager>();
		// The grid built below puts player, box and goal in one row of three, matching the
		// config's row 1 and column 3.
		manager.MazeConfigInfo[7] = new MazeConfig(Json("{'id':7,'timeLimit':60,'row':1,'column':3,'data':'[[4,3,5]]'}"));
		manager.CurMazeID = 7;
		manager.tickTime = 60;
		manager.TreasureIds = new List<string>();

		GameObject root = new GameObject("map");
		GameObject playerObj = new GameObject("player");
		playerObj.transform.parent = root.transform;
		GameObject box = new GameObject("box");
		box.transform.parent = root.transform;
		MazeTreasurePos boxPos = box.AddComponent<MazeTreasurePos>();
		boxPos.x = 0;
		boxPos.y = 1;
		GameObject end = new GameObject("end");
		MazeMapInfo map = new MazeMapInfo(new GameObject[,] { { playerObj, box, end } }, playerObj, end);

		MazePlayer player = playerObj.AddComponent<MazePlayer>();
		player.Init(map);
		int moves = 0;
		bool? passed = null;
		player.OnNextMoveEventHandler += delegate() { moves++; };
		player.OnPassEventHandler += delegate(bool ok) { passed = ok; };

		EventNotificationCenter.GetInstance().Broadcast(MazeCtrlEvent.PRESSED_EVENT_FORWARD);
		// At most 600 frames; the loop stops as soon as the pass handler sets passed.
		for (int i = 0; i < 600 && passed == null; i++)
		{
			Engine.Step();
		}
		// The player and manager objects are destroyed and one more frame is stepped, so they do
		// not stay in the shared world for later tests.
		Object.Destroy(playerObj);
		Object.Destroy(manager.gameObject);
		Engine.Step();

		Assert.Equal(true, passed);
		// Two moves take the player from column 0 to 2, past the box at y 1, which usedPos records
		// once.
		Assert.Equal(2, moves);
		Assert.Equal(new Vector2(0, 2), player.curPosIndex);
		Assert.Single(manager.usedPos);
		Assert.Equal(1, manager.usedPos[0].y);
	}
}
