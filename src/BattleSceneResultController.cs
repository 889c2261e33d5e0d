/*
 * Builds the battle scene's header: a title chosen from the current fight type and a turn counter
 * kept up to date from the battle logic. It also has static helpers that assemble the battleInfo
 * JSON sent with a fight result. Awake subscribes three handlers on the shared event center, and
 * OnDestroy removes the same three, so the counter and title react to skill effects and interface
 * resets only while the component exists. OnFightSuccess handles a server result for hand battles:
 * it records the player's level before and after the gained experience and compares the winner's
 * local hp with the server's value. Subclasses extend InitBattle, BattleFinished and
 * OnFightSuccess.
 */
using UnityEngine;
using System;

public class BattleSceneResultController : MonoBehaviour
{
  /// <summary>
  /// Field names under which WrapBattleInfo stores the fight type and the drop count.
  /// </summary>
  public const string TypeKey = "type";
  public const string DropNum = "dropNum";

	/// <summary>
	/// Joins two parts with a dash; a story battle with enemyId 305 gets the title "3-5".
	/// </summary>
	protected const string TITLE_FORMAT = "{0}-{1}";
  protected string ENEMY_KEY = "enemyId";

  protected UIPanel battlePanel_;

  public UILabel titleLabel;
  public LanguageBattleTextPair turnCountLabel;

  /// <summary>
  /// Instantiates the prefab under the parent with NGUI and runs InitBattle at once, so the title
  /// is filled without waiting for the INIT_USER_INTERFACE event. The prefab must carry this
  /// component.
  /// </summary>
  public static BattleSceneResultController Create(GameObject prefab, GameObject parent)
  {
    GameObject gameObj = NGUITools.AddChild(parent, prefab);
    BattleSceneResultController controller = gameObj.GetComponent<BattleSceneResultController>();
    controller.InitBattle();
    return controller;
  }

  /// <summary>
  /// The scene value is read from baseJson's existing battleInfo before the new battleInfo is added
  /// under the same key, and it is copied across only when it is non-zero. The fight session is
  /// attached at the same time.
  /// </summary>
  public static MiniJson.JsonValue Wrap(MiniJson.JsonValue baseJson, BattleFightId fightId, string key, int value)
  {
    MiniJson.JsonValue battleInfo = WrapBattleInfo(fightId, key, value);
    int scene = baseJson.Get("battleInfo").Get("scene").GetInt();
    if(0 != scene )
    {
      battleInfo.Add("scene", scene);
    }
    baseJson.Add("session", SessionManager.GetInstance().GetFightSession());
    baseJson.Add("battleInfo", battleInfo);
    return baseJson;
  }

  /// <summary>
  /// With key "enemyId", value 101 and no dropNum this yields {enemyId: 101, type: (int)fightId,
  /// dropNum: 0}.
  /// </summary>
  public static MiniJson.JsonValue WrapBattleInfo(BattleFightId fightId, string key, int value, int dropNum = 0)
  {
    MiniJson.JsonValue battleInfo = MiniJson.JsonValue.Object();
    battleInfo.Add(key, value);
    battleInfo.Add(TypeKey, (int)fightId);
    battleInfo.Add(DropNum, dropNum);
    return battleInfo;
  }

  // Use this for initialization
  void Awake()
  {
    // The turn label is reset to 0 here and again in InitBattle, so it never shows a stale count
    // before the first skill effect arrives.
    EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", RefreshRound);
    EventNotificationCenter.GetInstance().AddListener("BATTLE_FINISH", BattleFinished);
    EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", InitBattle);
    turnCountLabel.Refresh(0.ToString());
  }
  
  /// <summary>
  /// Removes exactly the three handlers added in Awake.
  /// </summary>
  void OnDestroy()
  {
    EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("PLAYING_EFFECT_EVENT", RefreshRound);
    EventNotificationCenter.GetInstance().RemoveListener("BATTLE_FINISH", BattleFinished);
    EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", InitBattle);
  }

  /// <summary>
  /// Runs from Create and on every INIT_USER_INTERFACE event, so the title reflects whatever fight
  /// id and enemy id the battle context holds at that moment.
  /// </summary>
  protected virtual void InitBattle()
  {
    NGUIUtility.SafeSetLabelText(titleLabel, GetTitleText());
    turnCountLabel.Refresh(0.ToString());
  }

  /// <summary>
  /// The skill event itself is ignored; the count is read fresh from the running battle on every
  /// PLAYING_EFFECT_EVENT.
  /// </summary>
  protected void RefreshRound(TBSkillEvent skillEvent)
  {
    int roundCount = TBMagellanData.GetInstance().GetBridge().GetBattle().GetTotalTurnCount();
    turnCountLabel.Refresh(roundCount.ToString());
  }


  /// <summary>
  /// Empty hook for BATTLE_FINISH; subclasses put their result handling here.
  /// </summary>
  protected virtual void BattleFinished()
  {
    
  }

  /// <summary>
  /// Stores the levels in the battle context for later display. If addExp is zero or negative, the
  /// context is left untouched. For example, exp 900 plus addExp 200 asks the player manager for
  /// the level at 1100 exp.
  /// </summary>
  protected virtual void SolveLevelUpJson(MiniJson.JsonValue json)
  {
    int addExp = json.Get("addExp").GetInt();
    if(addExp <= 0)
    {
      return;
    }
    int exp = PlayerInfo.GetInstance().GetExp();
    int level = PlayerInfo.GetInstance().GetLevel();
    int afterLvl = PlayerManager.GetInstance().GetLevelByExp(exp + addExp);
    TBBattleContext.GetInstance().SetBeforeLevel(level);
    TBBattleContext.GetInstance().SetAfterLevel(afterLvl);
  }

  /// <summary>
  /// Only hand battles are processed. The level-up data is recorded first, then the winner's local
  /// hp is compared with the server's remainHp.
  /// </summary>
  protected virtual void OnFightSuccess(MiniJson.JsonValue json)
  {
    if(!TBBattleContext.GetInstance().IsHandBattle())
    {
      return;
    }
    SolveLevelUpJson(json);
    bool isRevert = (json.Get("isRevert").GetInt() > 0);
    TBLogicBattle battle = TBMagellanData.GetInstance().GetBridge().GetBattle();
    bool isWin = json.Get("isWin").GetInt() > 0;
    // The attacker wins when exactly one of isWin and isRevert is set. Win with no revert gives
    // the attack agent; win with revert, or loss without revert, gives the defend agent.
    TBLogicAgent winner = ((isWin ^ isRevert) ? battle.GetAttackAgent() : battle.GetDefendAgent());
    AgentInfo winnerInfo = winner.GetAgentInfo();
    int winnerHp = winnerInfo.GetHp();

    // On an hp mismatch the battle video logs are serialised and passed to the application's error
    // log. In develop mode an info panel is also shown, and confirming it leaves the battle.
    if(winnerHp != json.Get("remainHp").GetInt())
    {
      if(SystemConstant.DEVELOP_MODE)
      {
        UIConfirmController controller  = UIConfirmController.CreateInfoPanel(new SystemDelegate.GoDelegate(CallBackFunc), "BattleError");
        string str = "[BattleSceneResultController]" + TBBattleContext.GetInstance().GetBattleFightId().ToString() + " winerHp:" + json.Get("remainHp").GetInt();
        BJDebug.LogCG("server hp:" + json.Get("remainHp").GetInt() + " local hp:" + winnerHp);
      }
      string info = MiniJson.JsonUtility.ToString(TBBattleContext.GetInstance().GetBattlVideoLogs());

      ApplicationManager.GetInstance().HandleLog(info, string.Empty, LogType.Error);
    }
  }

  /// <summary>
  /// Confirm handler for the error panel: switches to the outside-ship scene and destroys the panel
  /// object.
  /// </summary>
  public void CallBackFunc(GameObject go)
  {
    GameManager.GetInstance().SceneToShipOutSide();
    Destroy(go);
  }
  
  /// <summary>
  /// Fight ids without a case return an empty string. Most cases are localised text keys, some
  /// filled with a number taken from the enemy id or from a manager.
  /// </summary>
  protected string GetTitleText()
  {
    string str = string.Empty;
    BattleFightId fightId = TBBattleContext.GetInstance().GetBattleFightId();
    int enemyId = TBBattleContext.GetInstance().GetEnemyId();
    BJDebug.Log("currentBattleType:" + fightId);
    try
    {
      switch (fightId)
      {
        case BattleFightId.story:
          // The enemy id packs chapter and stage as chapter*100+stage, so 305 gives chapter 3 and
          // stage 5.
          int chapterId = enemyId / 100;
          int stageId = enemyId % 100;
          str = string.Format(TITLE_FORMAT, chapterId, stageId);
          break;

        case BattleFightId.eliteStory:
          str = string.Format(LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_elite"), enemyId / 100);
          break;

        case BattleFightId.star:
          int signId = GlobalConfig.CalSignId(enemyId);
          string signName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(signId));
          int index = GlobalConfig.CalStarIndex(enemyId);
          str = string.Format(TITLE_FORMAT, signName, index);
          break;

        case BattleFightId.endless:
          str = string.Format(LanguageManager.GetInstance().GetText("endless_sea_cur_floor"), EndlessSeaManager.GetInstance().GetCurFloor());
          break;

        case BattleFightId.treasure:
          str = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_treasure");
          break;

        case BattleFightId.arena:
          str = LanguageManager.GetInstance().GetText("basic_panel_battle_title");
          break;

        case BattleFightId.budo:
          str = LanguageManager.GetInstance().GetText("budo_title");
          break;

        case BattleFightId.challange:
          str = LanguageManager.GetInstance().GetText("budo_title");
          break;

        case BattleFightId.occupy:
          string occupy = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_occupy");
          str = string.Format(occupy, SocietyManager.GetInstance().GetOccupyChapterId() / 100);
          break;

        case BattleFightId.rob:
          str = LanguageManager.GetInstance().GetText("dialog_rob_title");
          break;

        case BattleFightId.play:
          str = LanguageManager.GetInstance().GetText("dialog_button_fight_friend");
          break;

        case BattleFightId.gvg:
          str = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_gvglog");
          break;

        case BattleFightId.guide:
          str = LanguageManager.GetInstance().GetText("dream_area_title");
          break;

        case BattleFightId.halloween:
          str = LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_name.ToString());
          break;
      }
    }
    catch (System.Exception e)
    {
      // Any exception is only logged. Because each case assigns str in its last step, the title
      // then comes back empty.
      BJDebug.Log(e.ToString());
    }
    return str;
  }

  /// <summary>
  /// The passed object is ignored; this only leaves the battle scene.
  /// </summary>
  public void TimeOut(GameObject go)
  {
    GameManager.GetInstance().SceneToShipOutSide();
  }
  public void SetBattlePanel(UIPanel battlePanel)
  {
    battlePanel_ = battlePanel;
  }
}
