/*
 * Drives the post-battle result panel. Init shows the win or fail sections and fills the button
 * and tip labels. Every child BoxCollider stays disabled until the experience animation or the
 * level-up step has run, so the panel takes no clicks midway. When the player levelled up and no
 * anim is assigned, Init starts CreateLevelUpTip itself; otherwise the anim reports back through
 * AddExpFinish, which starts that tip or re-enables the colliders. On a loss, CheckEnterCondition
 * shows shortcut entries, and the BackTo methods set a session page before handing off to
 * BackToShipScene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WarPrizeBaseController : UIRootComponent
{
    public const string                     ADD_EXP_FORMAT = "+{0}";

    /// <summary>
    /// Grid holding the shortcut entries shown after a loss; CheckEnterCondition hides the inactive
    /// ones and repositions it so no gaps remain.
    /// </summary>
    public UIGrid                           enterGird = null;
    public GameObject                       enterItemBar;

    public GameObject                       enterItemBlackSmith;
    public GameObject                       enterItemMilitary;
    public GameObject                       enterItemCarpenterRoom;
    public GameObject                       enterItemSkill;

    public GameObject                       tipContentObj;

    public Transform                        tipALabelTrans;
    public Transform                        tipBLabelTrans;
    public Transform                        tipCLabelTrans;
    public Transform                        tipDLabelTrans;
    public Transform                        tipELabelTrans;

    public Transform                        replayButtonTrans;
    public Transform                        closeButtonTrans;
    public Transform                        nextButtonTrans;
    public Transform                        againButtonTrans;

    public GameObject                       replayObj;
    public GameObject                       closeObj;
    public GameObject                       nextObj;
    public GameObject                       againObj;
    public GameObject                       winObj;
    public GameObject                       failObj;

    public UILabel                          threeStarLab;

    public GameObject                       shareObj;
    public UILabel                          shareLab;
    public UILabel                          shareContentLab;
    public UIGrid                           uiGrid;
    public GameObject                       storyItem;

    /// <summary>
    /// Experience bar animator. When it is null, Init starts the level-up tip directly; when it is
    /// set, AddExpAnim hands it the reward with AddExpFinish as the completion callback.
    /// </summary>
    public WarprizeExpAnimController        anim;

    /// <summary>
    /// Delay in seconds between building the level-up message and creating the tip in
    /// CreateLevelUpTip.
    /// </summary>
    protected float                         levepUpTipWaitTime_ = 0.3f;
    /// <summary>
    /// When true, OnClose ends the panel without invoking finishCallback_.
    /// </summary>
    protected bool                          isQuickBattle_ = false;
    /// <summary>
    /// Run by OnClose; Init resets it to BackToShipScene each time it runs.
    /// </summary>
    protected SystemDelegate.VoidDelegate   finishCallback_ = null;

    public override void Awake()
    {
        base.Awake();
        // Input is blocked from the moment the panel wakes, before Init has decided which sections
        // to show.
        RefreshCollider(false);
    }

    public override void Start()
    {
        base.Start();

        UIManager.GetInstance().AddUnClosePanel(gameObject,true);
    }

    /// <summary>
    /// A cabin counts as open only if the player's level reaches the cabin config's level_, the
    /// current ship has a cabin with that name id, and that cabin reports IsOpen. The loop does not
    /// break, so if several cabins share the id the last one wins. For example, at player level 5
    /// with level_ 8 the result is false even when the cabin itself is open.
    /// </summary>
    protected bool IsOpenCabin(int cabinId)
    {
        CabinInfo cabinInfo = null;
        foreach (CabinInfo ci in PlayerInfo.GetInstance().GetCurShip().GetCabins())
        {
            if (cabinId != ci.GetCabinNameId())
            {
                continue;
            }

            cabinInfo = ci;
        }

        CabinNamesConfig cConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
        int playerLevel = PlayerInfo.GetInstance().GetLevel();

        // The null check comes before IsOpen, so && short-circuits and no cabin is dereferenced
        // when none matched.
        return playerLevel >= cConfig.level_ && cabinInfo != null && cabinInfo.IsOpen();
    }

    /// <summary>
    /// The single switch that locks and unlocks the whole panel's input. Awake and Init turn it
    /// off; the no-level-up branch of Init, AddExpFinish and the exception path of AddExpAnim turn
    /// it back on.
    /// </summary>
    public void RefreshCollider(bool state)
    {
        // Includes colliders on inactive children too, by passing true to
        // GetComponentsInChildren; an empty array simply leaves nothing to toggle.
        BoxCollider[] boxColliderAry = gameObject.GetComponentsInChildren<BoxCollider>(true);
        if (boxColliderAry == null)
        {
            return;
        }

        foreach (BoxCollider boxCollider in boxColliderAry)
        {
            boxCollider.enabled = state;
        }
    }

    /// <summary>
    /// Shared setup that subclasses call before building their own content. Because finishCallback_
    /// is reset to BackToShipScene here, SetFinishCallback only takes effect if it is called after
    /// Init.
    /// </summary>
    protected virtual void Init(bool isWin, bool isQuickBattle)
    {
        // All five conditions must hold; otherwise shareObj and its labels keep whatever state the
        // prefab gave them.
        if( SessionManager.GetInstance().IsOpenSocial() 
            && GamePlatform.GetInstance().IsSytaLiaPlatform() 
            && shareObj != null
            && TBBattleContext.GetInstance().GetFBId() != string.Empty 
            && isWin)
        {
            shareObj.SetActive(true);
            shareLab.text = LanguageManager.GetInstance().GetText("dialog_notification_fb_btn");
            shareContentLab.text = LanguageManager.GetInstance().GetText("dialog_notification_fb_content");
        }

        RefreshCollider(false);
        isQuickBattle_ = isQuickBattle;

        //自定义按钮文字
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_next_fight"), nextButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_again_fight"), againButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), replayButtonTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), closeButtonTrans);

        NGUITools.SetActive(winObj, isWin);
        NGUITools.SetActive(failObj, !isWin);
        // The failure tips appear only on a loss and share the fail section's visibility rule.
        NGUITools.SetActive(tipContentObj, !isWin);

        //三星提示
        if (PlayerInfo.GetInstance().GetLevel() <= GlobalConfigManager.ShowThreeStarTipLevel && threeStarLab != null)
        {
            // The format takes the list's first and last entries, so it assumes at least one
            // entry. For example, a list {2, 5, 9} fills {0} with 2 and {1} with 9.
            List<int> id = GlobalConfigManager.GetStarRateOfBattleStoryList();

            if (id != null)
            {
                threeStarLab.text = string.Format(LanguageManager.GetInstance().GetText("dialog_war_prize_three_star"), id[0], id[id.Count - 1]);
                // The text is set on either outcome, but the label is only shown after a win.
                NGUITools.SetActive(threeStarLab.gameObject, isWin);
            }
        }

        if (!isWin)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_a_notify"), tipALabelTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_b_notify"), tipBLabelTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_c_notify"), tipCLabelTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_d_notify"), tipDLabelTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_e_notify"), tipELabelTrans);
            // Runs only on a loss, after the tip texts, so the grid of shortcut entries is rebuilt
            // each time a failure panel opens.
            CheckEnterCondition();
        }

        finishCallback_ = BackToShipScene;
        

        // On a level-up the colliders stay off here. With no anim, the tip coroutine starts at
        // once; with an anim, AddExpFinish starts it after the bar animation.
        if (TBBattleContext.GetInstance().IsLevelUp())
        {
            PlayerInfo.GetInstance().RefreshLevelUpTipList(TBBattleContext.GetInstance().GetAfterLevel());
            if (null == anim)
            {
                StartCoroutine(CreateLevelUpTip(TBBattleContext.GetInstance().GetBeforeLevel(), TBBattleContext.GetInstance().GetAfterLevel()));
                BJDebug.LogCG("level upppppppppppppppppppppppppppppppppppppppppp ------------------------------------------------");
                
            }
        }
        else
        {
            // Without a level-up, input is enabled right away, even while an experience animation
            // may still be playing.
            RefreshCollider(true);
        }
    }

    /// <summary>
    /// Builds a LevelUp message that pairs stats at levelBefore (keys ending in 1) with stats at
    /// levelAfter (keys ending in 2). It waits levepUpTipWaitTime_, shows the tip, then calls
    /// WarCalPlayerExpCallback. It stops early when levelAfter - 1 is past the end of the level-up
    /// list, or when the level did not rise. For example, with 10 entries and levelAfter 11, 10
    /// &gt;= 10 ends it.
    /// </summary>
    protected System.Collections.IEnumerator CreateLevelUpTip(int levelBefore, int levelAfter)
    {
        List<bool> levelUpList_ = PlayerInfo.GetInstance().GetLevelUpList();

        if (levelAfter - 1 >= levelUpList_.Count)
        {
            yield break;
        }

        if (levelBefore >= levelAfter)
        {
            yield break;
        }

        PlayerManager playerManager = PlayerManager.GetInstance();

        PlayerConfig targetLevelConfig = playerManager.GetPlayerConfig(levelAfter);

        MiniJson.JsonValue msgData = MiniJson.JsonValue.Object();
        int msgType = (int)MsgInfo.MsgType.LevelUp;
        int level = levelBefore;

        BattleInfo info = playerManager.GetBattleInfo(level);
        msgData.Add("type", msgType);
        msgData.Add("hp1", info.hp_);
        msgData.Add("attack1", info.attack_);
        msgData.Add("armor1", info.armor_);
        msgData.Add("motion1", info.motion_);
        // Reconstructs the power before the level-up reward, clamped at zero. For example, power
        // 30 with reward 20 gives 10, and with reward 40 gives 0; pp2 below is the current power.
        msgData.Add("pp1", Mathf.Max(0, PlayerInfo.GetInstance().GetPhysicalPower() - targetLevelConfig.rewardPhysicalPower_));

        info = playerManager.GetBattleInfo(levelAfter);
        msgData.Add("hp2", info.hp_);
        msgData.Add("attack2", info.attack_);
        msgData.Add("armor2", info.armor_);
        msgData.Add("motion2", info.motion_);
        msgData.Add("pp2", PlayerInfo.GetInstance().GetPhysicalPower());

        msgData.Add("level", levelAfter);
        msgData.Add("isOpenCabinGroup", PlayerInfo.GetInstance().GetCurShip().CheckShiftShip());

        MsgInfo msg = new MsgInfo();
        msg.Init(msgData);
        yield return new WaitForSeconds(levepUpTipWaitTime_);
        LevelUpTipController.Create(msg);

        // Reached only when neither early exit fired, and only after the tip has been created.
        playerManager.WarCalPlayerExpCallback();
    }

    /// <summary>
    /// Replays the battle by building a new BattleScene from the recorded battle logs, using the
    /// name of the scene currently loaded.
    /// </summary>
    public void OnReplay(GameObject target)
    {
        MiniJson.JsonValue jsonValue = TBBattleContext.GetInstance().GetBattlVideoLogs();

        string sceneName = HTSceneManager.GetInstance().GetCurrentScene().GetName();

        BJDebug.Log("GetCurrentSceneName:" + sceneName);

        BattleScene scene = new BattleScene(jsonValue, sceneName);

        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public virtual void OnAgain(GameObject go)
    {
    }

    public virtual void OnNext(GameObject go)
    {
    }

    /// <summary>
    /// End runs first. Quick battles skip the callback, so they never leave through BackToShipScene
    /// from here.
    /// </summary>
    public void OnClose()
    {
        End();
        if (!isQuickBattle_)
        {
            finishCallback_();
        }
    }

    public void DoWinAnimation()
    {

    }

    public void DoFailAnimation()
    {

    }

    /// <summary>
    /// Must be called after Init, since Init overwrites finishCallback_ with BackToShipScene.
    /// </summary>
    public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback)
    {
        finishCallback_ = finishCallback;
    }

    private void BackToShipScene()
    {
        GameManager.GetInstance().SceneToShipOutSide();
    }

    /// <summary>
    /// The storyItem template is active only while CreateByPrefab clones it and is hidden again
    /// afterwards. The clone is reparented under uiGrid, and the caller is expected to call
    /// uiGrid.Reposition once all rewards are added.
    /// </summary>
    public void AddReward(KnapsackItem k)
    {
        NGUITools.SetActive(storyItem.gameObject, true);
        StoryRewardController rewardItem = StoryRewardController.CreateByPrefab(storyItem, k, false);        
        NGUIUtility.SetParent(rewardItem.gameObject, uiGrid.gameObject);
        NGUITools.SetActive(storyItem.gameObject, false);
    }

    /// <summary>
    /// With any sailor aboard, this goes to the sailor training page. Without sailors, it goes to
    /// the bar page only if the bar is open. It returns to the ship scene in every case.
    /// </summary>
    public void BackToBar()
    {
        bool sailorExisted = PlayerInfo.GetInstance().GetCurShip().GetSailorCount() != 0;
        if (sailorExisted)
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.SailorTrainningPage);
            SessionManager.GetInstance().IsSelectBarSecond = false;
        }
        else
        {
            int barCabinId = CabinFactory.GetInstance().GetCabinId("Bar");
            if (IsOpenCabin(barCabinId))
            {
                SessionManager.GetInstance().SetPage(SessionManager.Page.Bar);
            }
        }
        BackToShipScene();
    }

    /// <summary>
    /// Unlike the other shortcuts this checks no cabin, and it also switches the sub-scene to
    /// ShipInside before leaving.
    /// </summary>
    public void BackToMilitaryCabin()
    {
        HTSceneManager.GetInstance().SetSubScene(SubScene.ShipInside);
        SessionManager.GetInstance().SetPage(SessionManager.Page.FirstMilitary);
        SessionManager.GetInstance().IsSelectBarSecond = false;
        BackToShipScene();
    }

    public void BackToSkillPage()
    {
        SessionManager.GetInstance().SetPage(SessionManager.Page.SkillPage);
        SessionManager.GetInstance().IsSelectBarSecond = false;
        BackToShipScene();
    }

    /// <summary>
    /// The Smithy id is held in barCabinId. If the cabin is closed, no page is set but the ship
    /// scene still loads.
    /// </summary>
    public void BackToTheBlacksmith()
    {
        int barCabinId = CabinFactory.GetInstance().GetCabinId("Smithy");
        if (IsOpenCabin(barCabinId))
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Blacksmith);
            SessionManager.GetInstance().IsSelectBarSecond = false;
        }
        BackToShipScene();
    }

    public void BackToCarpenterRoom()
    {
        int barCabinId = CabinFactory.GetInstance().GetCabinId("Convoy");
        
        if (IsOpenCabin(barCabinId))
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.CarpenterRoom);
            SessionManager.GetInstance().IsSelectBarSecond = false;
        }
        BackToShipScene();
    }

    /// <summary>
    /// The Bar entry shows when the bar is open or any sailor exists. The Smithy and Convoy entries
    /// follow IsOpenCabin, and the skill entry follows sailor presence alone. Setting hideInactive
    /// before Reposition makes the grid pack only the visible entries.
    /// </summary>
    public void CheckEnterCondition()
    {
        bool sailorExisted = PlayerInfo.GetInstance().GetCurShip().GetSailorCount() != 0;

        int barCabinId = CabinFactory.GetInstance().GetCabinId("Bar");
        bool openBar = IsOpenCabin(barCabinId);
            
        enterItemBar.SetActive(openBar || sailorExisted);

        int blackSmith = CabinFactory.GetInstance().GetCabinId("Smithy");
        bool openBlackSmith = IsOpenCabin(blackSmith);
        enterItemBlackSmith.SetActive((openBlackSmith));

        int carpenter = CabinFactory.GetInstance().GetCabinId("Convoy");
        bool openCarpenter = IsOpenCabin(carpenter);
        enterItemCarpenterRoom.SetActive(openCarpenter);

        enterItemSkill.SetActive(sailorExisted);

        enterGird.hideInactive = true;
        enterGird.Reposition();
    }

    /// <summary>
    /// Sends a message to the social id stored in the battle context, the same id Init checks
    /// before showing the share button.
    /// </summary>
    public void OnShare(GameObject target)
    {
        string theFbId =  TBBattleContext.GetInstance().GetFBId();
        string title = LanguageManager.GetInstance().GetText("dialog_send_fb_friend_battle_title");
        string text = LanguageManager.GetInstance().GetText("dialog_send_fb_friend_battle_message");
        SocialManager.GetInstance().SendMsgToFriend(theFbId, title, text, 0);
    }

    /// <summary>
    /// If anim.Init throws, for example when anim is unassigned, the error is logged and input is
    /// re-enabled so the panel is not left locked.
    /// </summary>
    public void AddExpAnim(RewardInfo reward)
    {
        try
        {
            anim.Init(reward, AddExpFinish);
        } catch (Exception e)
        {
            BJDebug.LogCG("err---:" + e.ToString());
            RefreshCollider(true);
        }
    }

    /// <summary>
    /// Completion callback of the experience animation. It either chains into the level-up tip or
    /// unlocks input, mirroring the branch in Init.
    /// </summary>
    public void AddExpFinish()
    {
        Debug.Log("AddExpFinish-------" + TBBattleContext.GetInstance().IsLevelUp());
        if (TBBattleContext.GetInstance().IsLevelUp())
        {
            StartCoroutine(CreateLevelUpTip(TBBattleContext.GetInstance().GetBeforeLevel(), TBBattleContext.GetInstance().GetAfterLevel()));
        }
        else
        {
            RefreshCollider(true);
        }
    }
}
