/*
 * Runs the scripted guide. Config steps are loaded into a dictionary keyed by id, and the set of
 * finished step ids is restored from a per-user save file. A Prepare method then queues the
 * unfinished steps of one guide type, some of them filtered by player level. NextAction dequeues a
 * step, may switch between ship interior and deck, and either shows the step through ItemHandler
 * or holds it until ClearWaite and Update release it. EndAction records the finished id, saves at
 * transaction boundaries and advances. Skip paths mark a whole transaction, or, after a server
 * reply, the entire guide, as done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class GuideManager : MonoBehaviour 
{
    public static int ASSIST_COLLECT_COIN = 100;

    private const string CONFIG_FILE = "GameConfigGuide";

    private const string CONFIG_ROOT = "root";

    /// <summary>
    /// Formatted with the user id, so each user has a separate progress file. For example, user id
    /// 7 gives "GuideData7".
    /// </summary>
    private const string SAVE_FILE_FORMAT = "GuideData{0}";

    private const string SKIP_GUIDE_FIELD = "isSkipGuide";

    private const string BREAK_GUIDE_FIELD = "isBreak";

    private const string BATTLE_DEMO_SETTING_FILE = "Guide_Battle_Config";

    /// <summary>
    /// Set in Awake. GetInstance returns null until some component's Awake has run.
    /// </summary>
    private static GuideManager instance_;

    /// <summary>
    /// All config steps, keyed by id. A later entry with the same id replaces an earlier one.
    /// </summary>
    private Dictionary<int, GuideItem> data_ = new Dictionary<int, GuideItem>();

    /// <summary>
    /// Pending steps for the active guide, enqueued in the order the dictionary enumerates them.
    /// </summary>
    private Queue<GuideItem> currentQueue_ = new Queue<GuideItem>();

    /// <summary>
    /// Ids persisted as done. Every Prepare method excludes steps whose id is in this set.
    /// </summary>
    private HashSet<int> saveGuideData_ = new HashSet<int>();
    
    /// <summary>
    /// Ids finished since the last save. SaveGuideData moves them into saveGuideData_ and empties
    /// this list, so RollbackTransaction can discard them.
    /// </summary>
    private List<int> currentGuideData_ = new List<int>();

    private bool isWorking_ = false;

    private bool isLock_ = false;

    private bool isPause_ = false;

    private UIComponent currentUI_ = null;

    private GuideItem currentItem_ = null;

    private bool isSkipGuide_ = false;

    /// <summary>
    /// Starts true. LoginPostInit sets it false when a save file exists, so the first NextAction
    /// after login runs a one-time scene check based on the step's transaction id.
    /// </summary>
    private bool isLast_ = true;

    /// <summary>
    /// While true, NextAction does not show the dequeued step. It stays true until Update consumes
    /// isLoadOver_.
    /// </summary>
    private bool isWaite_ = false;

    /// <summary>
    /// Set by ClearWaite and consumed by the next Update, which then shows the held step.
    /// </summary>
    private bool isLoadOver_ = false;

    private bool isTouchLevel_ = false;

    private bool isEndGuide_ = false;

    
    /// <summary>
    /// A second instance only logs an error. It still replaces the reference, so the newest
    /// component becomes the instance.
    /// </summary>
    void Awake() 
    {
        if (instance_) 
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static GuideManager GetInstance() 
    {
        return instance_;
    }

    /// <summary>
    /// Times Init and logs the elapsed seconds, but only in develop mode.
    /// </summary>
    public void InitConfig() 
    {
        DateTime t1 = new DateTime(DateTime.Now.Ticks);
        Init();
        DateTime t2 = new DateTime(DateTime.Now.Ticks);
        TimeSpan ts = t2.Subtract(t1).Duration();

        string dateDiff = ts.TotalSeconds.ToString();
        if (SystemConstant.DEVELOP_MODE) 
        {
            BJDebug.Log(GetType().Name + " : " + dateDiff);
        }
    }

    /// <summary>
    /// Resets the collections and most flags. isLast_, isWaite_, isLoadOver_ and isTouchLevel_ keep
    /// their values.
    /// </summary>
    public void Clear() 
    {
        data_.Clear();
        currentQueue_.Clear();
        saveGuideData_.Clear();
        currentGuideData_.Clear();
        currentUI_ = null;
        currentItem_ = null;
        isPause_ = false;
        isWorking_ = false;
        isLock_ = false;
        isSkipGuide_ = false;
    }


    /// <summary>
    /// Reloads the config for the current language suffix. Existing dictionary entries are
    /// overwritten by id but never removed. Every Prepare method except PrepareGuide calls this
    /// first.
    /// </summary>
    public void Init() 
    {
        isPause_ = false;
        isWorking_ = false;
        isLock_ = false;
        currentUI_ = null;
        currentItem_ = null;
        JsonValue root = HTUtility.LoadJsonConfig(GuideManager.CONFIG_FILE + LanguageManager.GetInstance().GetLanguageSuffix()).Get(CONFIG_ROOT);
        for (int i = 0 ; i < root.GetLength() ; i++) 
        {
            GuideItem item = new GuideItem();
            item.Init(root.Get(i));
            data_[item.GetID()] = item;
        }
    }

    /// <summary>
    /// Needs the player's user id to be known already. A second call only logs an error, then
    /// continues and adds the file's ids to the existing set.
    /// </summary>
    public void LoginPostInit() 
    {
        if (saveGuideData_.Count > 0) 
        {
            BJDebug.LogError("[GuideManager] Don't invoke this method again");
        }
        JsonValue root = null;
        // A missing or unreadable file is logged and treated as no saved progress. In that case
        // isLast_ stays true and the skip flag is left unchanged.
        try 
        {
            root = HTUtility.ReadJsonFromFile(string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        }
        catch (Exception e) 
        {
            BJDebug.Log("Exception" + e.ToString());
        }
        
        if (root != null) 
        {
            JsonValue data = root.Get(CONFIG_ROOT);
            for (int i = 0 ; i < data.GetLength() ; i++) 
            {
                saveGuideData_.Add(data.Get(i).GetInt());
            }
            isLast_ = false;
            // The skip flag defaults to false when the field is absent.
            isSkipGuide_ = JsonUtility.GetBoolean(root, SKIP_GUIDE_FIELD, false);
        }
    }

    /// <summary>
    /// Queues the unsaved Event-type steps whose level equals the player's current level. For
    /// example, a level 3 player gets level 3 Event steps but not level 2 ones. Unlike the other
    /// Prepare methods, this does not start a step; the caller must call NextAction.
    /// </summary>
    public void PrepareGuide() 
    {
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_) 
        {
            GuideItem item = entry.Value;
            if (PlayerInfo.GetInstance().GetLevel() == item.GetLevel() && !saveGuideData_.Contains(item.GetID()) && item.GetGuideType() == GuideType.Event) 
            {
                currentQueue_.Enqueue(item);
            }
        }
        if (currentQueue_.Count > 0) 
        {
            isWorking_ = true;
        }
        else 
        {
            isWorking_ = false;
        }
    }

    /// <summary>
    /// Queues every unsaved Armament step regardless of level and clears the skip flag, so
    /// IsWorking can report true even after the whole guide was skipped. It then starts the first
    /// step at once. PreparePreArenaGuide, PrepareArenaGuide and PrepareMainTaskGuide follow the
    /// same pattern with their own guide type.
    /// </summary>
    public void PrepareArmamentGuide() 
    {
        Init();
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_) 
        {
            GuideItem item = entry.Value;
            if (item.GetGuideType() == GuideType.Armament && !saveGuideData_.Contains(item.GetID())) 
            {
                currentQueue_.Enqueue(item);
            }
        }

        if (currentQueue_.Count > 0) 
        {
            isWorking_ = true;
            isSkipGuide_ = false;
            GuideManager.GetInstance().NextAction();
        }
        else 
        {
            isWorking_ = false;
        }
    }

    public void PreparePreArenaGuide() {
        Init();
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_)
        {
            GuideItem item = entry.Value;
            if (item.GetGuideType() == GuideType.ArenaPre && !saveGuideData_.Contains(item.GetID())) {
                currentQueue_.Enqueue(item);
            }
        }

        if (currentQueue_.Count > 0) {
            isWorking_ = true;
            isSkipGuide_ = false;
            GuideManager.GetInstance().NextAction();
        }
        else {
            isWorking_ = false;
        }
    }

    public void PrepareArenaGuide() 
    {
        Init();
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_) 
        {
            GuideItem item = entry.Value;
            if (item.GetGuideType() == GuideType.Arena && !saveGuideData_.Contains(item.GetID())) 
            {
                currentQueue_.Enqueue(item);
            }
        }

        if (currentQueue_.Count > 0) 
        {
            isWorking_ = true;
            isSkipGuide_ = false;
            GuideManager.GetInstance().NextAction();
        }
        else 
        {
            isWorking_ = false;
        }
    }

    /// <summary>
    /// Also filters by the player's current level. If the player is inside the ship, it first sends
    /// "EnterDeck" to the base panel; DontRequireReceiver means no error is raised when nothing
    /// handles it.
    /// </summary>
    public void PrepareSendShipToPlayerGuide()
    {
        Init();
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_)
        {
            GuideItem item = entry.Value;
            if (item.GetGuideType() == GuideType.SendShip && item.GetLevel() == PlayerInfo.GetInstance().GetLevel() && !saveGuideData_.Contains(item.GetID()))
            {
                currentQueue_.Enqueue(item);
            }
        }

        if (currentQueue_.Count > 0)
        {
            isWorking_ = true;
            isSkipGuide_ = false;
            if (HTSceneManager.GetInstance().IsShipInside())
            {
                UIManager.GetInstance().GetBasePanel().gameObject.SendMessage("EnterDeck", null, SendMessageOptions.DontRequireReceiver);
            }
            GuideManager.GetInstance().NextAction();
        }
        else
        {
            isWorking_ = false;
        }
    }

    public void PrepareMainTaskGuide()
    {
        Init();
        currentQueue_.Clear();
        foreach (KeyValuePair<int, GuideItem> entry in data_)
        {
            GuideItem item = entry.Value;
            if (item.GetGuideType() == GuideType.MainTask && !saveGuideData_.Contains(item.GetID()))
            {
                currentQueue_.Enqueue(item);
            }
        }

        if (currentQueue_.Count > 0)
        {
            isWorking_ = true;
            isSkipGuide_ = false;
            GuideManager.GetInstance().NextAction();
        }
        else
        {
            isWorking_ = false;
        }
    }

    public bool IsTouchLevel() 
    {
        return isTouchLevel_;
    }

    public void SetTouchLevel(bool isTouch) 
    {
        isTouchLevel_ = isTouch;
    }

    /// <summary>
    /// False while locked or skipped. IsPureWorking ignores the lock.
    /// </summary>
    public bool IsWorking() 
    {
        return isWorking_ && !isLock_ && !isSkipGuide_;
    }

    public bool IsPureWorking()
    {
        return isWorking_ && !isSkipGuide_;
    }

    /// <summary>
    /// Discards the ids finished since the last save, so PrepareGuide queues the unfinished
    /// transaction again from its first step. It also flags the session as rolled back, which makes
    /// DoHideSkipObj return false. It does not start a step itself.
    /// </summary>
    public void RollbackTransaction() 
    {
        BJDebug.LogCG("RollbackTransaction-----------------");
        SessionManager.GetInstance().SetIsGuideRollBack(true);
        ClearCurrentUI();
        currentGuideData_.Clear();

        PrepareGuide();
        UIManager.GetInstance().CloseAllUI();
        currentItem_ = null;
    }

    /// <summary>
    /// An empty queue is a no-op, and in that case currentItem_ keeps its previous value.
    /// </summary>
    public void NextAction() 
    {
        if (currentQueue_.Count <= 0) 
        {
            return;
        }
        currentItem_ = currentQueue_.Dequeue();

        BJDebug.LogCG("id++++++++" + currentItem_.GetID());
        BJDebug.LogCG("GetTransactionId++++++++" + currentItem_.GetTransactionId());

        BJDebug.LogCG("isLast_++++++++" + isLast_);
        // Runs once, after a login that found saved progress. It puts the player in the scene the
        // resumed step's transaction needs.
        if (!isLast_) 
        {
            isLast_ = true;
            int transactionId = currentItem_.GetTransactionId();

            // Bounds are exclusive on the left and inclusive on the right, except the last range,
            // which includes both 1000 and 2010. For example, 40 needs the interior, so the player
            // enters the ship and the step waits. A value of 50 matches no range, so a player
            // inside the ship is moved to the deck and the step shows at once.
            if (transactionId > 30 && transactionId <= 48
                || transactionId > 55 && transactionId <= 65
                || transactionId > 75 && transactionId <= 300
                || transactionId >= 1000 && transactionId <= 2010
                )                                           
            {
                if (!HTSceneManager.GetInstance().IsShipInside()) 
                {
                    NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_ENTERSHIP);
                    // The step is shown only after the scene load calls ClearWaite and the next
                    // Update runs.
                    isWaite_ = true;
                }
            }
            else 
            {
                if (HTSceneManager.GetInstance().IsShipInside()) 
                {
                    NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_ENTERDECK);
                }
            }
        }

        if (currentItem_.GetID() == 33) 
        {
            if (HTSceneManager.GetInstance().IsShipInside())
            {
                NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_ENTERDECK);
            }
        }

        // These three ids always wait for ClearWaite, whatever scene the player is in.
        if (currentItem_.GetID() == 36 || currentItem_.GetID() == 71 || currentItem_.GetID() == 124) 
        {
            isWaite_ = true;
        }

        // isWaite_ is not reset here, so every later NextAction also holds its step until Update
        // releases it.
        if (!isWaite_) 
        {
            ItemHandler(currentItem_);
        }
    }

    /// <summary>
    /// Unity calls this every frame, so a held step appears one frame after ClearWaite at the
    /// latest.
    /// </summary>
    public void Update() 
    {
        if (isLoadOver_)
        {
            isWaite_ = false;
            isLoadOver_ = false;
            if (currentItem_ != null) 
            {
                ItemHandler(currentItem_);
            }
        }
    }

    /// <summary>
    /// Despite its name, this sets both flags. Update then clears isWaite_ and shows the current
    /// step.
    /// </summary>
    public void ClearWaite() 
    {
        isWaite_ = true;
        isLoadOver_ = true;
    }

    private IEnumerator PauseNextActionTime() 
    {
        BJDebug.LogCG("PauseNextActionTime-------");
        yield return new WaitForSeconds(0.5f);
        BJDebug.LogCG("PauseNextActionTime-------20000000");
    }

    public void Pause()
    { 
    }

    public void Stop() 
    {
    }

    public void SkipCurrentTransaction() 
    {
        SkipTransaction(currentItem_.GetTransactionId());
    }

    /// <summary>
    /// Records the current id, then dequeues and records the following steps while their
    /// transaction id matches. It stops at the first one that differs. For example, queued
    /// transactions [5, 5, 6] with 5 skipped record two ids and leave 6. It then saves, refills
    /// from PrepareGuide if the queue is empty, closes all UI and starts the next step.
    /// currentItem_ must be set.
    /// </summary>
    public void SkipTransaction(int transactionId) 
    {
        BJDebug.LogCG("[GuideManager] SkipTransaction ID:" + transactionId);


        currentGuideData_.Add(currentItem_.GetID());

        while (currentQueue_.Count > 0) 
        {
            if (transactionId == currentQueue_.Peek().GetTransactionId()) 
            {
                GuideItem item = currentQueue_.Dequeue();
                currentGuideData_.Add(item.GetID());
            }
            else 
            {
                break;
            }
        }
        SaveGuideData();
        if (currentQueue_.Count <= 0) 
        {
            PrepareGuide();
        }
        currentItem_ = null;
        UIManager.GetInstance().CloseAllUI();
        NextAction();
    }


    /// <summary>
    /// Called when a step completes. HandleBreak runs first; if it skipped the transaction,
    /// SkipTransaction has already advanced, so this returns.
    /// </summary>
    public void EndAction() 
    {
        bool isHide = HandleBreak();
        if (isHide) 
        {
            return;
        }

        
        if (currentItem_.GetStateCode() > 0) 
        {
            EventNotificationCenter.GetInstance().Broadcast("stat_events", currentItem_.GetID());
        }

        // The step's UI is ended before its event is processed.
        ClearCurrentUI();
        if (currentItem_ != null) 
        {
            // An item matches at most one of these three checks, because the touch, talk-and-touch
            // and talk-and-handle groups do not overlap.
            if (currentItem_.IsClick()) 
            {
                GuideEventHandler.Process(currentItem_);
            }

            if (currentItem_.IsTalkAndTouch()) 
            {
                GuideEventHandler.Process(currentItem_);
            }

            if (currentItem_.IsActionTalkAndHandle()) {
                GuideEventHandler.Process(currentItem_);
            }

            // Checked again after event processing; if currentItem_ is null by then, the id is not
            // recorded.
            if (currentItem_ != null) 
            {
                currentGuideData_.Add(currentItem_.GetID());
                // After saving, PrepareGuide excludes the ids just written, so it queues only
                // steps still undone at the current level, for example after a level-up.
                if (currentQueue_.Count <= 0) 
                {
                    SaveGuideData();
                    PrepareGuide();
                }
                else 
                {
                    GuideItem item = currentQueue_.Peek();
                    // Ids within one transaction stay unsaved until the next step belongs to
                    // another transaction. For example, with transactions [3, 3, 4], finishing the
                    // first 3 saves nothing and finishing the second 3 saves both.
                    if (item.GetTransactionId() != currentItem_.GetTransactionId()) 
                    {
                        SaveGuideData();
                    }
                }
            }
        }
        currentItem_ = null;

        // A pause step sets this flag and stops automatic advancing until a play step or
        // SetPause(false) clears it.
        if (!IsPause()) 
        {
            NextAction();
        }
    }

    /// <summary>
    /// This and the similar checks below return false when no step is current.
    /// </summary>
    public bool IsDragAction() 
    {
        return currentItem_ != null && currentItem_.IsDragAction();
    }

    public bool IsGetRewardAction() 
    {
        return currentItem_ != null && currentItem_.IsGetRewardAction();
    }

    public bool IsSpeedUpAction() 
    {
        return currentItem_ != null && currentItem_.IsSpeedUpAction();
    }

    public bool IsTalkAction() 
    {
        return currentItem_ !=null && currentItem_.IsTalkAction();
    }

    public bool IsSelectCabinAction()
    {
        return currentItem_ != null && currentItem_.IsSelectCabinAction();
    }

    public bool IsCollectCoinAction()
    {
        return currentItem_ != null && currentItem_.IsCollectCoinAction();
    }

    public bool IsWaitNetAction()
    {
        return currentItem_ != null && currentItem_.IsWaitNetAction();
    }

    public bool IsWaitNetSuccessAction()
    {
        return currentItem_ != null && currentItem_.IsWaitNetSuccessAction();
    }

    public void SetLock(bool val) 
    {
        isLock_ = val;
    }

    public bool IsLock()
    {
        return isLock_;
    }

    public void SetPause(bool val)
    {
        isPause_ = val;
    }

    public bool IsPause() 
    {
        return isPause_;
    }

    /// <summary>
    /// Merges the pending ids into the saved set, then rewrites the whole file with all ids, the
    /// skip flag and a break field that is always true.
    /// </summary>
    private void SaveGuideData() 
    {
        foreach (int value in currentGuideData_) 
        {
            saveGuideData_.Add(value);
        }
        currentGuideData_.Clear();

        JsonValue jsonData = JsonValue.Object();
        JsonValue guideData = JsonValue.Array();
        foreach (int value in saveGuideData_) 
        {
            guideData.Add(value);
        }
        jsonData.Add(CONFIG_ROOT, guideData);
        jsonData.Add(SKIP_GUIDE_FIELD, isSkipGuide_);
        jsonData.Add(BREAK_GUIDE_FIELD, true);
        HTUtility.WriteJsonToFile(jsonData, string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// The order of the branches matters, because a talk or talk-and-handle step is caught first.
    /// Branches that create a controller leave the step open until that controller ends it.
    /// Immediate branches call EndAction themselves, and the reward branch ends in its network
    /// callback.
    /// </summary>
    private void ItemHandler(GuideItem item) 
    {
        
        ClearCurrentUI();
        if (item.IsTalkAction() || item.IsActionTalkAndHandle()) 
        {
            currentUI_ = GuideTalkController.Create(item);
        }
        else if (item.IsClick()) 
        {
            currentUI_ = GuideTouchController.Create(item);
        }
        else if (item.IsTalkAndTouch()) 
        {
            currentUI_ = GuideTalkAndTouchController.Create(item);
        }
        else if (item.IsDragAction()) {
            currentUI_ = GuideDragController.Create(item);
        }
        else if (item.IsDelayAction()) {
            currentUI_ = GuideDelayController.Create(item);
        }
        else if (item.IsGetRewardAction() || item.IsGetRewardForTranscriptAction()) 
        {
            GetRewardHandler(item);
        }
        else if (item.IsAutoRunCMDAction())
        {
            GuideEventHandler.Process(item);
            EndAction();
        }
        else if (item.IsPauseAction())
        {
            SetPause(true);
            EndAction();
        }
        else if (item.IsPlayAction()) 
        {
            SetPause(false);
            EndAction();
        }
        else if (item.IsWaitNetAction()) 
        {
            // Both wait-net kinds create nothing and call nothing, so the step remains current
            // until other code ends it.
            ;
        }
        else if (item.IsWaitNetSuccessAction())
        {
            ;
        }
        else if (item.IsRelocateCameraAction()) 
        {
            UIManager.GetInstance().ReLocateCamera3D();
            EndAction();
        }
        else if(item.IsCloseAllWinAction()) 
        {
            UIManager.GetInstance().CloseAllUI();
            currentUI_ = null;
            EndAction();
        }
        else if (item.IsPlayBattleAction())
        {
            // Fills the first attacker with the player's name and icon and the first defender with
            // a localised name, then loads the battle scene. The step ends right away instead of
            // waiting for the battle.
            JsonValue battleData = HTUtility.LoadJsonSetting(BATTLE_DEMO_SETTING_FILE);

            BJDebug.Log(JsonUtility.ToString(battleData) + " is nullllllllllllllllllllllllllllllll");
            JsonValue aui = battleData.Get("attackUserInfos").Get(0);
            aui.Add("name", PlayerInfo.GetInstance().GetUserName());
            aui.Add("icon", PlayerInfo.GetInstance().GetIcon());

            JsonValue dui = battleData.Get("defendUserInfos").Get(0);
            dui.Add("name", LanguageManager.GetInstance().GetText("story_125_name"));

            BattleScene scene = new BattleScene(battleData, "LightingDragonBattleScene");
            HTSceneManager.GetInstance().LoadScene(scene);
            EndAction();
        }
        else if(item.IsFinishNewPlayerGuideAction()) 
        {
            FinishNewPlayerGuideHandler();
            EndAction();
        }
    }

    /// <summary>
    /// With fewer than two UIs open, it re-enables the camera for the current scene and turns input
    /// masking off. It then broadcasts statistic 4 and, when the platform check passes and the
    /// metadata value is non-empty, reports an achievement unlock through MobileSDK.
    /// </summary>
    private void FinishNewPlayerGuideHandler() 
    {
        Debug.Log("FinishNewPlayerGuideHandler---------------------------");
        if (UIManager.GetInstance().GetUICount() < 2)
        {
            if (HTSceneManager.GetInstance().IsShipInside())
            {
                UIManager.GetInstance().Enable3DCamera(true);
            }
            else
            {
                UIManager.GetInstance().EnableDeckCamera(true);
            }
            UIManager.GetInstance().SetIsMaskInput(false);
        }
        EventNotificationCenter.GetInstance().Broadcast("stat_events", 4);
        
        if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("FinishGuide") != string.Empty)
        {
            JsonValue data = JsonValue.Object();
            data.Add("achievementId", R2SDK.GetInstance().GetMetaData("FinishGuide"));
            string json2 = JsonUtility.ToString(data);
            MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, json2);
        }
        MessageManager.GetInstance().SetIsDialogWorking(false);
    }

    /// <summary>
    /// Ends the current controller and drops it. A second call does nothing.
    /// </summary>
    private void ClearCurrentUI() 
    {
        if (currentUI_ != null) {
            currentUI_.End();
            currentUI_ = null;
        }
    }

    /// <summary>
    /// Sends the step's event id as the task id; transcript rewards are sent non-blocking. The
    /// callbacks read currentItem_, so the current step must not change before the reply arrives.
    /// </summary>
    private void GetRewardHandler(GuideItem item) 
    {
        SocketNetCommand comm = new SocketNetCommand(NetProtocol.ON_RECEIVE_REWARD, new SystemDelegate.NetDelegate(GetRewardHandlerSuccess), new SystemDelegate.NetDelegate(GetRewardHandlerFail));
        if (item.IsGetRewardForTranscriptAction()) 
        {
            comm.SetIsBlock(false);
        }

        comm.AddField("taskId", item.GetEventId());
        SocketManager.GetInstance().Send(comm);
    }

    private void GetRewardHandlerSuccess(JsonValue jsonData) 
    {
        RewardInfo reward = NetUtility.ProcessCurrency(jsonData);
        if (currentItem_.IsGetRewardForTranscriptAction()) 
        {
            PlayerInfo.GetInstance().ReceiveRewardForTranscript(reward);
        }
        else 
        {
            PlayerInfo.GetInstance().ReceiveReward(reward);
        }
        EndAction();
    }

    /// <summary>
    /// An already-received reward counts as success and ends the step. Any other failure shows a
    /// confirm dialog whose callback resends the request for the current step.
    /// </summary>
    private void GetRewardHandlerFail(JsonValue jsonData)
    {
        if (NetUtility.GetStatusCode(jsonData) == NetStatusCode.REWARD_TASK_HAD_RECEIVED) 
        {
            EndAction();
        }
        else 
        {
            UIConfirmController.CreateRootPanel(GetRewardAgain, LanguageManager.GetInstance().GetText("dialog_guide_get_reward_notify"));
        }
    }

    private void GetRewardAgain(GameObject go) 
    {
        GetRewardHandler(currentItem_);
    }

    /// <summary>
    /// Only sends the request. Local state changes only in SkipAllGuideSuccess, and only if the
    /// server succeeds.
    /// </summary>
    public void SkipAllGuide() 
    {
        SocketNetCommand comm = new SocketNetCommand(NetProtocol.ON_SKIP_GUIDE, new SystemDelegate.NetDelegate(SkipAllGuideSuccess));
        comm.AddField("guideId", currentItem_.GetID());
        comm.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(comm);
    }

    public void SkipAllGuideSuccess(JsonValue json) 
    {
        // The saved ids are copied before Clear empties them, then re-added as pending so
        // SaveGuideData writes them back. Clear also resets the skip flag, so it is set again
        // before saving. Because data_ is now empty, PrepareGuide finds nothing until Init runs
        // again.
        List<int> doneIds = new List<int>(saveGuideData_);
        Clear();
        currentGuideData_.AddRange(doneIds);
        UIManager.GetInstance().CloseAllUI();
        FinishNewPlayerGuideHandler();
        SyncBasicData();
        isSkipGuide_ = true;
        SaveGuideData();
    }

    /// <summary>
    /// Starts a non-blocking chain: the login reply loads basic data, then cabins are reloaded in
    /// LoadCabinSuccess.
    /// </summary>
    private void SyncBasicData() 
    {
        SocketNetCommand comm = new SocketNetCommand(NetProtocol.ON_LOGIN, new SystemDelegate.NetDelegate(SyncBasicOver));
        comm.SetIsBlock(false);
        SocketManager.GetInstance().Send(comm); 
    }

    private void SyncBasicOver(JsonValue json) 
    {
        SignInInitManager.GetInstance().LoadBasicData(json);

        LoadCabin();
    }

    private void LoadCabin() 
    {
        SocketNetCommand comm = new SocketNetCommand(NetProtocol.ON_LOADCABINS, new SystemDelegate.NetDelegate(LoadCabinSuccess));
        comm.SetIsBlock(false);
        SocketManager.GetInstance().Send(comm);
    }
    

    /// <summary>
    /// Cabin data is always reloaded, but models are rebuilt only when the scene is named
    /// "ShipInside" and the scene manager also reports the player inside.
    /// </summary>
    public void LoadCabinSuccess(JsonValue json) 
    {

        PlayerInfo.GetInstance().GetCurShip().ClearCabin();
        PlayerInfo.GetInstance().GetCurShip().LoadCabins(json.Get("cabins"));
        PlayerInfo.GetInstance().PostLoad();

        string sceneName = HTSceneManager.GetInstance().GetCurrentScene().GetName();
        if (!sceneName.Equals("ShipInside"))
        {
            return;
        }

        if (!HTSceneManager.GetInstance().IsShipInside()) 
        {
            return;
        }
        CabinManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();
        CabinManager.GetInstance().CreateModel();
        SailorManager.GetInstance().CreateModel();

    }

    public bool IsSkipGuide() 
    {
        return isSkipGuide_;
    }

    /// <summary>
    /// For the listed step ids, it checks whether the step's goal is already met and, if so, skips
    /// the whole current transaction and returns true. Other ids return false. For example, a
    /// player at level 2 on the first main-reward step is skipped because 2 &gt; 1. The
    /// sailor-train step is not skipped when the sailor list is empty.
    /// </summary>
    private bool HandleBreak() 
    {
        if (currentItem_.IsBuildFirstMilitary())
        {
            // The cabin fetched with key 300 must exist, because its IsOpen is called directly.
            if (PlayerInfo.GetInstance().GetCurShip().GetCabin(300).IsOpen())
            {
                return SkipCurrent();
            }
        }
        else if(currentItem_.isBuildLibrary())
        {
            int cabinNameId2 = CabinFactory.GetInstance().GetCabinId("Library");
            if (IsOpenCabin(cabinNameId2))
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isGetMainReward1())
        {
            int lvl1 = 1;
            if (PlayerInfo.GetInstance().GetLevel() > lvl1)
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isBuildBar())
        {
            int cabinNameId = CabinFactory.GetInstance().GetCabinId("Bar");
            if (IsOpenCabin(cabinNameId))
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isBarBuy()) 
        {
            if (!SessionManager.GetInstance().IsBarMoneyFree()) 
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isMitilaryUpgrade())
        {
            CabinInfo cabin = PlayerInfo.GetInstance().GetCurShip().GetCabin(300);
            if (cabin.GetLevel() > 1)
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isGetMainReward2())
        {
            int lvl2 = 2;
            if (PlayerInfo.GetInstance().GetLevel() > lvl2)
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isSailorUpgrade())
        {
            if (PlayerInfo.GetInstance().GetLargeExpBook() <= 0)
            {
                return SkipCurrent();
            }
        }
        else if (currentItem_.isSailorTrain())
        {
            List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
            if (sailors.Count != 0 && !sailors[0].GetIsCanTrain()) 
            {
                return SkipCurrent();
            }
        }

        return false;
    }

    /// <summary>
    /// Scans every cabin, and the last one whose name id matches wins. Returns true only if a match
    /// exists and it is open.
    /// </summary>
    public bool IsOpenCabin(int cabinId)
    {
        CabinInfo ci = null;
        foreach (CabinInfo cabin in PlayerInfo.GetInstance().GetCurShip().GetCabins())
        {
            if (cabin.GetCabinNameId() != cabinId)
            {
                continue;
            }
            ci = cabin;
        }

        CabinNamesConfig cc = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinId);
        int lvl = PlayerInfo.GetInstance().GetLevel();
        return ci != null && ci.IsOpen();
    }

    /// <summary>
    /// Returns true so HandleBreak reports the step as handled.
    /// </summary>
    private bool SkipCurrent()
    { 
        SkipCurrentTransaction();
        return true;        
    }

    /// <summary>
    /// Needs at least one armament item, because the first one is read directly. Returns false as
    /// soon as any required upgrade item is held in a smaller number than required.
    /// </summary>
    private bool IsCanArmamentStep() 
    {
        List<ArmamentItem> armaments = ArmamentManager.GetInstance().GetItems();
        ArmamentItem ai = armaments[0];
        ArmamentConfig curConfig = ArmamentManager.GetInstance().GetNextConfig(ai);
        foreach (KnapsackItem item in curConfig.GetUpgradeItems())
        {
            if (KnapsackManager.GetInstance().GetItemNum(item.GetItemType()) < item.GetNum())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the session is not rolled back, the hide setting is on and develop
    /// mode is off.
    /// </summary>
    public bool DoHideSkipObj() 
    {
        if (SessionManager.GetInstance().GetIsGuideRollBack())
        {
            return false;
        }

        if (GlobalConfigManager.IsHideSkipGuide) 
        {
            if (SystemConstant.DEVELOP_MODE) 
            {
                return false;
            }
            return true;
        }
        
        return false;
    }
} 
