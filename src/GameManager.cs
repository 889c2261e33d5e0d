/*
 * Keeps game-wide state in a lazily created singleton that is advanced by explicit
 * Update(deltaTime) calls. Elapsed time accumulates in curTime_, and schedulers started by Init
 * drive message processing, random music mixing, rob-count recovery and one-shot callbacks. Init
 * or InitEasier must run before the first Update, because the schedulers and the rob detector are
 * created there. Entering the ship scene calls ShipScenePostLoad, which starts manager processing,
 * enables touch one span later and then, through GuideHandle, runs the guide or opens the page
 * saved in SessionManager. ShipSceneOut undoes the display and touch state.
 */
using System.Collections.Generic;
using System;

public class GameManager
{
    /// <summary>
    /// Passed to SetSpanTime for the music scheduler in StartScheduler; the message scheduler uses
    /// MESSAGE_STEP_TIME.
    /// </summary>
    const int MUSIC_STEP_TIME = 20;
    const int MESSAGE_STEP_TIME = 1;

    protected static GameManager instance_;

    UnityEngine.GameObject ship_;
    bool isLoginFinished_ = false;
    bool isModelFinished_ = false;

    bool isInPause_;
    bool canTouch_;
    bool isAddCabinPos_;
    Scheduler musicScheduler_;
    Scheduler messageScheduler_;
    VarDetect robTimeDetect_;

    /// <summary>
    /// Holds one-shot schedulers. Update runs each one's callback once it reports ready and then
    /// drops it from the list.
    /// </summary>
    List<Scheduler> schedulerList_ = new List<Scheduler>();

    /// <summary>
    /// Sum of every deltaTime passed to Update, unless SetCurrentTime overwrites it. RobDetectFun
    /// compares against it, and GetCurrentTime truncates it to a long.
    /// </summary>
    double curTime_;


    public GameManager() { }

    static public GameManager GetInstance()
    {
        // Creates the instance on first use, so this never returns null. After Clear, the next
        // call starts a fresh object with every flag false and no schedulers.
        if (instance_ == null)
        {
            instance_ = new GameManager();
        }
        return instance_;
    }

    static public void Clear()
    {
        instance_ = null;
    }

    static public bool IsModelFinished()
    {
        // Calling this creates the instance if it is missing. It returns true only after Init or
        // InitEasier has run on the current instance.
        if (GetInstance() == null || !GetInstance().IsModelFinishedImpl())
            return false;
        return true;
    }

    public void Update(float deltaTime)
    {
        // record current tiem
        curTime_ += deltaTime;

        // IsReady is evaluated before the scene check, so it is called every frame whatever the
        // scene. Messages are processed only when both conditions hold.
        if (messageScheduler_.IsReady(deltaTime) && IsPermitMsgInfoProcess())
        {
            MessageManager.GetInstance().UpdateMsg();
        }

        if (musicScheduler_.IsReady(deltaTime))
        {
            AudioManager.GetInstance().RandomMixMusic();
        }

        robTimeDetect_.Update();

        // RemoveAll runs and removes in one pass: a ready scheduler fires its callback and returns
        // true to be dropped. Each added scheduler therefore fires at most once.
        schedulerList_.RemoveAll((Scheduler scheduler) => {
            if(scheduler.IsReady(deltaTime)) {
                scheduler.RunCallback();
                return true;
            }
            return false;
        });
    }

    public bool Init()
    {
        // Marks the model finished, creates fresh schedulers and clears pause. Calling it again
        // replaces the schedulers and their timing.
        isModelFinished_ = true;
        StartScheduler();

        isInPause_ = false;

        return true;
    }

    /// <summary>
    /// 在debug中，程序可能被断住。
    /// 为了实现本身七种场景的测试，增加此方法
    /// </summary>
    public bool InitEasier()
    {
        isModelFinished_ = true;
        StartScheduler();

        isInPause_ = false;

        return true;
    }

    public void LockRecoveryFromBackground()
    {
        // Only sets the flag that IsInPause reports. Init and InitEasier also reset it to false.
        isInPause_ = true;
    }
    public void UnLockRecoveryFromBackground()
    {
        isInPause_ = false;
    }

    public bool IsInPause()
    {
        return isInPause_;
    }

    public void StartScheduler()
    {
        // 换正式资源需最低达到20s及以上
        musicScheduler_ = new Scheduler();
        musicScheduler_.SetSpanTime(MUSIC_STEP_TIME);
        messageScheduler_ = new Scheduler();
        messageScheduler_.SetSpanTime(MESSAGE_STEP_TIME);
        // VarDetect receives the detect and change functions for rob recovery. Update calls
        // robTimeDetect_.Update once per call.
        robTimeDetect_ = new VarDetect(RobDetectFun, RobChangeFun);
    }

    public bool RobDetectFun()
    {
        // No recovery happens while the available count is at or above MaxTimesOfPillage.
        if (PlayerInfo.GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
        {
            return false;
        }
        // Becomes ready once curTime_ passes the last recover time plus PeriodOfPillageTime * 60.
        // Example: a recover time of 1000 and a period of 5 give 1000 + 300 = 1300, so this
        // returns true once curTime_ exceeds 1300.
        if (PlayerInfo.GetInstance().GetRobRecoverTime() + GlobalConfigManager.PeriodOfPillageTime * 60 < curTime_)
        {
            return true;
        }
        return false;
    }

    public void RobChangeFun(bool newState)
    {
        // On true, it adds one rob and moves the recover time to now. That makes RobDetectFun
        // false until another full period passes. A false value does nothing.
        if (newState)
        {
            PlayerInfo.GetInstance().AddRobAvailableCount(1);
            PlayerInfo.GetInstance().SetRobRecoverTime((long)curTime_);
        }
    }

    public long GetCurrentTime()
    {
        return (long)curTime_;
    }

    public void SetCurrentTime(long curTime)
    {
        // Replaces the accumulated time; later Updates add deltaTime on top of the new value.
        this.curTime_ = curTime;
    }

    public bool IsAddCabinPos()
    {
        return isAddCabinPos_;
    }

    public void SetIsAddCabinPos( bool val )
    {
        isAddCabinPos_ = val;
    }

    public bool IsModelFinishedImpl()
    {
        return isModelFinished_;
    }

    public bool CanTouch()
    {
        return canTouch_;
    }

    public void EnableCanTouch()
    {
        canTouch_ = true;
    }

    public void DisableCanTouch()
    {
        canTouch_ = false;
    }

    public bool IsPermitMsgInfoProcess()
    {
        // A missing scene manager, a missing scene or any scene name other than exactly ShipInside
        // blocks message processing.
        if (HTSceneManager.GetInstance() == null) return false;
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();

        if (scene == null ) return false;

        if (!scene.GetName().Equals("ShipInside"))
        {
            return false;
        }

        return true;
    }

    #region Scene Control
    public void SceneToShipDeck()
    {
        HTScene scene = null;
        scene = new DeckScene();
        // Each scene is initialised before it is handed to LoadScene.
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public void SceneToShipOutSide()
    {
        HTScene scene = null;
        // Loads a ShipInsideScene, whatever the method name says.
        scene = new ShipInsideScene();
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }
    #endregion

    #region Scene cooperation

    /// <summary>
    /// 进入船内场景
    /// </summary>
    public void ShipScenePostLoad()
    {
        if (!isLoginFinished_)
        {
            isLoginFinished_ = true;
        }

        GiftManager.GetInstance().Pull();

        TranscriptManager.GetInstance().RequestChapterStar();
        if (GlobalConfigManager.IsFirstPay)
        {
            NavigatorManager.GetInstance().ShowFirstPayIcon();
        }

        TaskManager.GetInstance().ProcessAllTask();
        TaskManager.GetInstance().ProcessNewbieRewardTasks();
        TaskManager.GetInstance().ProcessDailySignInTasks();
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();
        MainTaskManager.GetInstance().ProcessTask();

        FriendManager.GetInstance().PostLoadScene();

        // Touch is enabled by a one-shot scheduler with a span of 1 rather than at once, so input
        // stays off briefly after the load. ShipSceneOut turns it off again.
        Scheduler scheduler = new Scheduler();
        scheduler.SetSpanTime(1);
        scheduler.SetCallback(EnableCanTouch);
        schedulerList_.Add(scheduler);

        // When a dialog message is queued, guide handling waits for MessageManager to call
        // GuideHandle; otherwise it runs immediately.
        if (MessageManager.GetInstance().HasDialogMsg())
        {
            MessageManager.GetInstance().SetDialogMsgCallback(GuideHandle);
        }
        else
        {
            GuideHandle();
        }

        MessageManager.GetInstance().EnableDisplay();
        GiftManager.GetInstance().EnableDisplay();
        DailyTaskManager.GetInstance().EnableDisplay();
        MainTaskManager.GetInstance().EnableDisplay();
    }

    void GuideHandle()
    {
        GuideManager.GetInstance().SetLock(false);
        GuideManager.GetInstance().PrepareGuide();
        // The discount promotion is shown only when no guide is running. A running guide turns the
        // discount package off instead.
        if (!GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_SHOW_DISCOUNT_PROMOTION);
        } else
        {
            SessionManager.GetInstance().SetIsShowDiscountPackage(false);
        }

        // 如果需要直接进入对战(强制引导)，则不做其它操作
        if (SessionManager.GetInstance().IsFightTranscript())
        {
            // 由SessionManager统一保存
            BaseCustomPage page = SessionManager.GetInstance().GetCustomPage();
            // A null saved page opens nothing, but the session page is still reset.
            if (page != null)
            {
                page.OpenPage();
            }
            GuideHandleFinalCallback();
            return;
        }

        // 星系星座页面
        if (SessionManager.GetInstance().IsStarPage())
        {
            // 由SessionManager统一保存
            BaseCustomPage page = SessionManager.GetInstance().GetCustomPage();
            if (page != null)
            {
                page.OpenPage();
            }
            GuideHandleFinalCallback();
            return;
        }

		// Reached only when neither saved-page case applies. Music starts before the guide or the
		// page routing runs.
		AudioManager.GetInstance().PlayMainMusic();

        // A running guide takes precedence over the saved page, which is reset without being
        // opened.
        if (GuideManager.GetInstance().IsWorking())
        {
            GuideManager.GetInstance().NextAction();
            GuideHandleFinalCallback();
            return;
        }

        // Pages not listed here open nothing. Fame and Like both open the user info page.
        // CustomSteps, Occupy, Library and the two Halloween sub-pages go through GUIHelpManager
        // coroutines that finish over later frames.
        switch (SessionManager.GetInstance().GetPage())
        {
            case SessionManager.Page.CustomSteps:
                GUIHelpManager.GetInstance().LazyOpenSteps(SessionManager.GetInstance().GetCustomStepsPage());
                break;
            case SessionManager.Page.Arena:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_ARENA);
                break;
            case SessionManager.Page.Rob:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_ROB);
                break;
            case SessionManager.Page.Friend:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_FRIEND);
                break;
            case SessionManager.Page.Fish:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_FISH);
                break;
            case SessionManager.Page.Fame:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_USER_INFO);
                break;
            case SessionManager.Page.Like:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_USER_INFO);
                break;
            case SessionManager.Page.Occupy:
                GUIHelpManager.GetInstance().LazyOpenOccupy();
                break;
            case SessionManager.Page.Budo:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_BUDO);
                break;
            case SessionManager.Page.EndSea:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_ENDLESSSEA);
                break;
            case SessionManager.Page.Bar:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_BAR);
                break;
            case SessionManager.Page.FirstMilitary:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.COMMAND_CABIN_FIRST_MILITARY_BACK);
                break;
            case SessionManager.Page.SkillPage:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.SKILL_TAB);
                break;
            case SessionManager.Page.Blacksmith:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_ARMAMENT);
                break;
            case SessionManager.Page.CarpenterRoom:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_CARPENT);
                break;
            case SessionManager.Page.Library:
                GUIHelpManager.GetInstance().LazyOpenLibraryStory();
                break;
            case SessionManager.Page.SailorTrainningPage:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_SAILOR);
                break;
            case SessionManager.Page.Halloween:
                NavigatorManager.GetInstance().OpenPage(NavigatorManager.PAGE_HALLOWEEN);
                break;
            case SessionManager.Page.HalloweenCollect:
                GUIHelpManager.GetInstance().LazyOpenHalloween(SessionManager.Page.HalloweenCollect);
                break;
            case SessionManager.Page.HalloweenPumpkin:
                GUIHelpManager.GetInstance().LazyOpenHalloween(SessionManager.Page.HalloweenPumpkin);
                break;
        }

        GuideHandleFinalCallback();
    }

    /// <summary>
    /// Every exit path of GuideHandle ends here, so the saved page is cleared whether or not it was
    /// opened.
    /// </summary>
    void GuideHandleFinalCallback()
    {
        //保证是否主动进入
        SessionManager.GetInstance().ResetPage();
    }

    public void ShipSceneOut()
    {
        // Reverses ShipScenePostLoad: it hides the same four managers' displays, relocks the
        // guide, clears weak tips and disables touch until the next post-load scheduler fires.
        MessageManager.GetInstance().DisableDisplay();
        GiftManager.GetInstance().DisableDisplay();
        DailyTaskManager.GetInstance().DisableDisplay();
        MainTaskManager.GetInstance().DisableDisplay();


        GuideManager.GetInstance().SetLock(true);
        WeakTipManager.GetInstance().Clear();
        DisableCanTouch();
    }

    #endregion
}
