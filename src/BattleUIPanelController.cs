/*
 * Battle HUD controller for the attribute panels, skill bar, ship bases, and the speed, auto-fight
 * and quick-pass buttons. Awake subscribes Init to INIT_USER_INTERFACE and MakeTalking to
 * BATTLE_TALK. Init reads the battle context, binds the panels to agents, restricts buttons by
 * fight type and registers two guide steps. The buttons stay inert until MakeTalking sets
 * buttonEnabled. Through isTalk_, MakeTalking opens at most one story dialog per controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUIPanelController : MonoBehaviour 
{
    public BattleAttributeDetail myDetail;
    public BattleAttributeDetail enemyDetail;

    public PlayerSkillView skillController;

    public BattlePlayerBaseController myShipBase;
    public BattlePlayerBaseController enemyShipBase;

    public GameObject funcButton;

    public UILabel speedupBtnLabel;
    public UILabel autoFightBtnLabel;
    public UILabel quickPassGameLabel;
    public GameObject autoFightBtn;
    public GameObject quickPassBtn;

    public UITable table;

    public GameObject autoFightLock;
    public UISprite autoSprite;

    public BattleGuideHandler dragHandler;
    public BattleGuideHandler autoHandler;

    private bool isVideo_;
    private bool isHandBattle_;
    private bool isTalk_;
    /// <summary>
    /// Gates the speed, auto and quick-pass clicks; stays false until BATTLE_TALK arrives.
    /// </summary>
    private bool buttonEnabled;

    private BattleFightId battleFightId_;

    #region init
    void Awake()
    {
        buttonEnabled = false;
        EventNotificationCenter.GetInstance().AddListener("INIT_USER_INTERFACE", Init);
        EventNotificationCenter.GetInstance().AddListener("BATTLE_TALK", MakeTalking);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("INIT_USER_INTERFACE", Init);
        EventNotificationCenter.GetInstance().RemoveListener("BATTLE_TALK", MakeTalking);
    }

    private void SetPartActive(bool value)
    {
        NGUITools.SetActive(myDetail.gameObject, value);
        NGUITools.SetActive(enemyDetail.gameObject, value);
        NGUITools.SetActive(funcButton.gameObject, value);
        NGUITools.SetActive(skillController.gameObject, value);
    }

    private void Init()
    {
        TBLogicBattle logicBattle = TBMagellanData.GetInstance().GetBridge().GetBattle();
        TBBattleContext context = TBBattleContext.GetInstance();

        isHandBattle_ = context.IsHandBattle();
        bool isRevert = context.IsRevert();
        isVideo_ = context.IsVideo();
        // Cached here because MakeTalking, QuickPassGame and UserInterfaceLimitation all branch on
        // battleFightId_.
        battleFightId_ = context.GetBattleFightId();

        TBLogicAgent attackAgent = logicBattle.GetAttackAgent();
        TBLogicAgent defendAgent = logicBattle.GetDefendAgent();

        // Reverted battles swap the agents, so the player's side panels show the defender. The
        // ship bases get the matching flag.
        if (isRevert)
        {
            attackAgent = logicBattle.GetDefendAgent();
            defendAgent = logicBattle.GetAttackAgent();
        }
        // The skill bar always follows the player's agent, after any swap.
        skillController.Init(attackAgent);
        myShipBase.Init(!isRevert);
        enemyShipBase.Init(isRevert);
        myDetail.Init(attackAgent, true);
        enemyDetail.Init(defendAgent, false);

		NGUIUtility.SafeSetLabelText(quickPassGameLabel, LanguageManager.GetInstance().GetText("quick_pass_battle"));

        RefreshAutoMaticBtnLabel();
        RefreshSpeedBtnLabel();
        NGUITools.SetActive(autoFightLock, false);

        // Runs before Reposition because it may hide or destroy buttons in the table.
        UserInterfaceLimitation();

        table.Reposition();

        TBGuideItem autoItem = new TBGuideItem();
        autoItem.handler = autoHandler;
        autoItem.eventId = 200000;
        autoItem.languageKey = "battle_guide_dialog_auto_fight";

        TBGuideItem dragItem = new TBGuideItem();
        dragItem.handler = dragHandler;
        dragItem.eventId = 300000;
        dragItem.touchType = GuideTouchType.Drag;
        dragItem.languageKey = "battle_guide_dialog_drag_screen";

        BattleGuideManager.GetInstance().AddItem(autoItem);
        BattleGuideManager.GetInstance().AddItem(dragItem);
    }

    public void MakeTalking()
    {
        // Buttons unlock on every call, even when a dialog was already shown.
        buttonEnabled = true;
        if (isTalk_)
        {
            return;
        }

        int enemyId = TBBattleContext.GetInstance().GetEnemyId();

        // A story dialog shows only when the enemy id equals the player's current story id. A
        // story with no talks shows nothing.
        bool storyTalk = battleFightId_ == BattleFightId.story && PlayerInfo.GetInstance().GetStoryId() == enemyId;
        BJDebug.Log("storyTalk : " + storyTalk);
        BJDebug.Log("PlayerInfo.GetInstance().GetStoryId() > enemyId : " + (PlayerInfo.GetInstance().GetStoryId() > enemyId));
        BJDebug.Log("player id :" + PlayerInfo.GetInstance().GetStoryId());
        BJDebug.Log("enemyId id :" + enemyId);

        if (storyTalk)
        {
            Story fightSotry = TranscriptManager.GetInstance().GetStory(enemyId);
            if (fightSotry != null && fightSotry.GetTalks().Count > 0)
            {
                BattleDialogController controller = BattleDialogController.Create(gameObject,myShipBase.GetIcon(), myShipBase.GetName(),
                    enemyShipBase.GetIcon(), enemyShipBase.GetName(), fightSotry.GetTalks(), fightSotry.IsIFirst());
                // When destroyed, the dialog calls SetPartActive, which toggles the detail panels,
                // function buttons and skill bar.
                controller.SetDestroyCallback(SetPartActive);
                isTalk_ = true;
            }
        }

        // Guide battles always show a two-line dialog. Dragon scenes use the dragon keys with
        // isLeft true; other scenes use the guide keys with isLeft false.
        bool guideTalk = battleFightId_ == BattleFightId.guide;
        if (guideTalk)
        {
            List<string> talkStrings = new List<string>();
            bool isLeft = false;
            if (HTSceneManager.GetInstance().IsDragonScene())
            {
                isLeft = true;
                talkStrings.Add("dragon_guide_talk_1");
                talkStrings.Add("dragon_guide_talk_2");
                BattleDialogController controller = BattleDialogController.Create(gameObject, myShipBase.GetIcon(), myShipBase.GetName(),
                    enemyShipBase.GetIcon(), enemyShipBase.GetName(), talkStrings, isLeft);
                controller.SetDestroyCallback(SetPartActive);
            }
            else
            {
                isLeft = false;
                talkStrings.Add("guide_battle_dialog_a");
                talkStrings.Add("guide_battle_dialog_b");
                BattleDialogController controller = BattleDialogController.Create(gameObject, myShipBase.GetIcon(), myShipBase.GetName(),
                    enemyShipBase.GetIcon(), enemyShipBase.GetName(), talkStrings, isLeft);
                controller.SetDestroyCallback(SetPartActive);
            }
            isTalk_ = true;
        }

        // Clears the context's talk flag whether or not a dialog opened.
        TBBattleContext.GetInstance().SetIsTalk(false);
    }
    #endregion

    private void RefreshAutoMaticBtnLabel()
    {
        bool isAuto = TBBattleContext.GetInstance().IsAuto();
        string LABEL_AUTO = BattleLanguageKey.battle_auto_fight.ToString();
        NGUIUtility.SafeSetLabelText(autoFightBtnLabel, LanguageManager.GetInstance().GetText(LABEL_AUTO));
        // Unity's overloaded null check also catches a destroyed sprite.
        if(autoSprite == null || autoSprite.gameObject == null)
        {
            return;
        }
        // The label text is the same either way; only the sprite shows the state, "jh" when auto
        // and "wjh" when not.
        NGUIUtility.SafeSetSprite(autoSprite, isAuto ? "jh" : "wjh");
    }

    public void RefreshSpeedBtnLabel()
    {
        int gameSpeed = TBBattleContext.GetInstance().GetIntSpeed();
        // For example, speed 2 shows "x2".
        string speedMultiple = "x" + gameSpeed;
        NGUIUtility.SafeSetLabelText(speedupBtnLabel, speedMultiple);
    }

    #region button click

    public void OnSpeedup()
    {
        if(!buttonEnabled)
        {
            return;
        }

        // The context speed changes before the label refresh and the SPEED_CHANGE_EVENT broadcast,
        // so listeners read the new value.
        TBBattleContext.GetInstance().SetSpeed();
        RefreshSpeedBtnLabel();
        EventNotificationCenter.GetInstance().Broadcast("SPEED_CHANGE_EVENT");
    }

    public void OnAuto()
    {
        // While the guide manager is working, the hand-battle and buttonEnabled checks are
        // skipped.
        if (!BattleGuideManager.GetInstance().IsWorking())
        {
            if (!isHandBattle_)
            {
                return;
            }
            if(!buttonEnabled)
            {
                return;
            }
        }
        bool isAuto = TBBattleContext.GetInstance().IsAuto();
        TBBattleContext.GetInstance().SetIsAuto(!isAuto);
        RefreshAutoMaticBtnLabel();
    }

    public void QuickPassGame()
    {
        if(!buttonEnabled)
        {
            return;
        }

        TBMagellanPlayer bridge = (TBMagellanPlayer)TBMagellanData.GetInstance().GetBridge();
        // Replays pass with their recorded outcome, and guide battles pass as false. Other fight
        // types do nothing.
        if(TBBattleContext.GetInstance().IsVideo())
        {
            bridge.PassAllBattle(TBBattleContext.GetInstance().IsVideoWin());
        }
        else if(battleFightId_ == BattleFightId.guide)
        {
            bridge.PassAllBattle(false);
        }

    }

    #endregion

    private void UserInterfaceLimitation()
    {
        bool local = TBBattleContext.GetInstance().IsLocalVideo();

        // Only arena, rob, occupy and challenge fights count as auto-capable here.
        bool canAuto = (battleFightId_ == BattleFightId.arena
            || battleFightId_ == BattleFightId.rob
            || battleFightId_ == BattleFightId.occupy
            || BattleFightId.challange == battleFightId_);

        // Non-hand, non-guide battles show the auto button as active with the lock over it.
        // Removing its BoxCollider stops NGUI from delivering clicks to it.
        if (!isHandBattle_ && battleFightId_ != BattleFightId.guide && autoFightBtn)
        {
            NGUIUtility.SafeSetLabelText(autoFightBtnLabel, LanguageManager.GetInstance().GetText(BattleLanguageKey.battle_auto_fight.ToString()));
            NGUIUtility.SafeSetSprite(autoSprite, "jh");

            NGUITools.SetActive(autoFightLock, true);
            GameObject.DestroyImmediate(autoFightBtn.GetComponent<BoxCollider>());
        }

        // Quick pass starts visible only for videos; later branches may destroy it or show it
        // again.
        NGUITools.SetActive(quickPassBtn, isVideo_);

        // For example, in a live rob battle, quick pass starts hidden (not a video) and is then
        // destroyed here; occupy keeps it.
        if (canAuto && !local)
        {
            NGUITools.SetActive(skillController.gameObject, true);

            if (battleFightId_ != BattleFightId.guide && battleFightId_ != BattleFightId.occupy)
            {
                GameObject.DestroyImmediate(quickPassBtn);
            }
        }
        if (battleFightId_ == BattleFightId.guide)
        {
            NGUITools.SetActive(quickPassBtn, true);
        }

        // Local replays hide the skill bar and remove the auto button and its lock, overriding the
        // lock shown above.
        if (local && isVideo_)
        {
            NGUITools.SetActive(skillController.gameObject, false);
            GameObject.DestroyImmediate(autoFightBtn);
            NGUITools.SetActive(autoFightLock, false);
        }
    }

    #region check pause button

    public void OnPause()
    {
        // Looks up the player component on the shared data object on each call.
        TBMagellanPlayer bridge = TBMagellanData.GetInstance().gameObject.GetComponent<TBMagellanPlayer>();
        bridge.PauseGame();
    }

    public void OnRecoveryGame()
    {
        TBMagellanPlayer bridge = TBMagellanData.GetInstance().gameObject.GetComponent<TBMagellanPlayer>();
        bridge.RecoveryGame();
    }
    #endregion
}
