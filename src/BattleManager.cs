/*
 * Scene-level singleton that holds the current battle's parameters and progress flags, and answers
 * questions about story, star and endless-sea progression for other screens. Awake registers the
 * instance, and the static GetInstance and PauseGame calls go through it. A replay marks the
 * stored parameters as a video, resets them with NewBattle and then starts the replay coroutine.
 * The next story and star ids are the player's progress id, capped at the last id reported by
 * TranscriptManager or DivineManager.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
  public const string routeFolderPath = "WarFare/Scene/Route/";

  public int turnsPerTreasure = 2;

  public int delayTreasureTurns2 = 4;

  public GameObject sceneObj;

  public GameObject attackPlayerShip;

  public GameObject defendPlayerShip;

  public float replaySpeedRatio;

  public float fastReplaySpeedRatio;

  public Transform seaFollow;

  public GameObject cameraNode;

  public BoxCollider treasureArea;

  public BattleNo1BannerTex bannerTex;

  public GameObject preShipSurfReplace;
  public GameObject preTreasureBoxObj;

  public float maxFetchNo1Time = 1.5f;

  public Camera startCamera;

  public float enableStartCameraTime = 1f;

  private BattleParams battleParams_;

  private float startFetchTime_;

  private bool isPass_;

  private bool isOver_;
  private Story story_;
  private EliteStory eliteStory_;
  /// <summary>
  /// Starts true, so the guide counts as finished until SetIsGuideOver(false) is called.
  /// </summary>
  private bool isGuideOver_ = true;
  private StarConfig star_;
  private int statTurnCount_;

  private static BattleManager instance_ = null;

  /// <summary>
  /// The latest instance to wake wins: a second instance only logs a message and then still
  /// replaces the static reference, so GetInstance returns the newest one.
  /// </summary>
  public void Awake()
  {
    if (instance_ != null)
    {
      BJDebug.Log("Constructor twice!!!" + gameObject.name);
    }
    instance_ = this;
  }

  public static BattleManager GetInstance()
  {
    return instance_;
  }

  public float GetReplaySpeedRatio(bool isFast)
  {
    return isFast ? fastReplaySpeedRatio : replaySpeedRatio;
  }

  public void PlayCritShock()
  {
  }

  /// <summary>
  /// Does nothing while no instance has woken, so callers need no null check of their own.
  /// </summary>
  public static void PauseGame(bool isEnable)
  {
    if (instance_ == null)
    {
      return;
    }
    instance_.Pause(isEnable);
  }

  private Vector3 GetTreasurePosition()
  {
    Vector3 result = new Vector3(0, 0, 0);
    return result;
  }

  public GameObject GetShipDieEffect()
  {
		return null;
  }

  public GameObject GetBossDieEffect()
  {
		return null;
  }

  public GameObject GetTrailEffect()
  {
		return null;
  }

  public GameObject GetBossEffect()
  {
		return null;
  }

  public IEnumerator PlayDieCameraAnim(bool isDefend)
  {
    yield return 0;
  }

  public void AssignLeaderInfo()
  {
  }

  private void FetchArenaLeader()
  {
  }

  private void OnFetchOccupied(JsonValue json)
  {
  }

  private void OnFetchRanks(JsonValue json)
  {
  }

  public BattleParams GetBattleParams()
  {
    return battleParams_;
  }

  protected void OnFinishPlay()
  {
  }

  public void OpenStarWarPrize()
  {
  }

  public void OnShowTreasureBox()
  {
  }

  private void OpenGVGWarPrize()
  {
  }

  private void OpenWarPrize()
  {
  }

  /// <summary>
  /// Must be run through StartCoroutine. It shows startCamera for enableStartCameraTime seconds (1
  /// by default) and then hides it again, and startCamera must be assigned.
  /// </summary>
  private IEnumerator EnableStartCamera()
  {
    startCamera.gameObject.SetActive(true);
    yield return new WaitForSeconds(enableStartCameraTime);
    startCamera.gameObject.SetActive(false);
  }

  public bool DoReplay(BattleParams battleParams)
  {
    return true;
  }

  public IEnumerator DoReplayImpl()
  {
    yield return 0;
  }
	
  public void Pause(bool isEnable)
  {
  }

  /// <summary>
  /// Needs battleParams_ to be set already. The params are flagged as a video and reset by
  /// NewBattle before the replay coroutine starts, so the replay begins from a fresh battle state.
  /// </summary>
  public void ReplayAgain()
  {
    battleParams_.isVideo_ = true;
    battleParams_.NewBattle();
    StartCoroutine(DoReplayImpl());
  }

  /// <summary>
  /// Reads the "log" entry of the stored battle data, so it also depends on battleParams_ being
  /// set.
  /// </summary>
  public JsonValue GetBattleLogs()
  {
    return battleParams_.battleData_.Get("log");
  }

  public void SetIsPass(bool isPass)
  {
    isPass_ = isPass;
  }

  public bool IsPass()
  {
    return isPass_;
  }

  public void SetIsOver(bool isOver)
  {
    isOver_ = isOver;
  }

  public bool IsOver()
  {
    return isOver_;
  }

  public bool IsFirstField()
  {
    return battleParams_.isFirstField_;
  }

  public bool IsLastAttackWin()
  {
    return true;
  }

  public bool IsLastGame()
  {
    return battleParams_.isLastGame_;
  }

  public string GetFormatPrompt()
  {
    return string.Empty;
  }


  public bool IsLastBattleFightStory(bool ignoreChpter)
  {
    return false;
  }

  public bool IsLastBattleInStory(bool ignoreChpter)
  {
    return false;
  }

  public int GetNextStoryId()
  {
    return GetNextFightStoryId();
  }

  /// <summary>
  /// The result stays true unless the last attack won and the current floor has not passed the end
  /// id. For example, floor 5 with end id 10 gives false, and floor 11 with end id 10 gives true.
  /// </summary>
  public bool IsLastBattleInEndlessSea()
  {
    bool result = true;
    if (IsLastAttackWin())
    {
      if (EndlessSeaManager.GetInstance().GetCurFloor() <= EndlessSeaManager.GetInstance().GetEndSeaEndId())
      {
        result = false;
      }
    }
    return result;
  }

  /// <summary>
  /// Caps the player's story id at the last story, so a player at 12 with end id 10 gets 10, and a
  /// player at 7 gets 7.
  /// </summary>
  public int GetNextFightStoryId()
  {
    return Mathf.Min(PlayerInfo.GetInstance().GetStoryId(), GetEndStoryId());
  }

  public int GetEndStoryId()
  {
    return TranscriptManager.GetInstance().GetEndStoryId();
  }

  /// <summary>
  /// story_ must have been set through SetStory first, because it is read without a null check.
  /// </summary>
  public bool IsEndStory()
  {
    return story_.GetStoryId() == GetEndStoryId();
  }

  public Story GetStory()
  {
    return story_;
  }

  public EliteStory GetEliteStory()
  {
    return eliteStory_;
  }

  public void SetStory(Story story)
  {
    story_ = story;
  }

  public void SetStar(StarConfig star)
  {
    star_ = star;
  }

  public StarConfig GetStar()
  {
    return star_;
  }
		
  /// <summary>
  /// star_ must have been set through SetStar first, because it is read without a null check.
  /// </summary>
  public bool IsEndStar()
  {
    return star_.GetStarId() == GetEndStarId();
  }

  public int GetEndStarId()
  {
    return DivineManager.GetInstance().GetEndStarId();
  }
		
  /// <summary>
  /// The same cap as for stories: for example, star id 15 with end id 9 yields 9.
  /// </summary>
  public int GetNextFightStarId()
  {
    return Mathf.Min(PlayerInfo.GetInstance().GetStarId(), GetEndStarId());
  }
		
  public bool IsLastBattleInStar(bool isLast)
  {
    return false;
  }

  public int GetNextStarId()
  {
    return GetNextFightStarId();
  }

  public bool IsFast()
  {
    return false;
  }

  public bool IsPlayerFinish()
  {
    return false;
  }

  public bool StartStoryBattle(Story story)
  {
    return true;
  }

  private void OnStorySuccess(JsonValue json)
  {
  }
		
  private void HandleBoss()
  {
  }

  private void OnStoryFail(JsonValue json)
  {
  }

  private void BuildShipNode()
  {
  }

  public bool StartStarBattle(StarConfig star)
  {
    return true;
  }

  private void OnStarSuccess(JsonValue json)
  {
  }

  public void OnNextEndSeaRequest()
  {
  }

  private void OnReqSuccess(JsonValue jsonData)
  {
  }

  private void OnReqFail(JsonValue jsonData)
  {
  }

  public bool IsGuideOver()
  {
    return isGuideOver_;
  }

  public void SetIsGuideOver(bool val)
  {
    isGuideOver_ = val;
  }

  public int GetStatTurnCount()
  {
    return statTurnCount_;
  }
		
  public void SetStatTurnCount(int count)
  {
    statTurnCount_ = count;
  }

  /// <summary>
  /// Counts one more turn. SetStatTurnCount can reset or overwrite the running total.
  /// </summary>
  public void AddStatTurnCount()
  {
    ++statTurnCount_;
  }
}
