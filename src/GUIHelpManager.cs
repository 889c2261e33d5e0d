/*
 * Gathers UI helper routines behind one scene-attached instance that Awake registers and
 * GetInstance returns. It loads a key-to-text table from the GUIHelpSetting JSON, opens confirm
 * dialogs and drives the physical power purchase: a dialog shows the discounted price, the confirm
 * callback rechecks money and sends a buy command, and the server reply updates PlayerInfo. The
 * reward helpers fill arrays of slot objects with reward item views in a fixed order: coin, money,
 * physical power, then extra items. The lazy-open coroutines build a base page, wait a frame, then
 * open a sub-page on top of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIHelpManager : MonoBehaviour
{
    const string SETTING_PATH = "GUIHelpSetting";
    /// <summary>
    /// Set by Awake. A second Awake logs an error but still overwrites it, so the newest component
    /// becomes the shared instance.
    /// </summary>
    static GUIHelpManager instance_;
    /// <summary>
    /// Holds only the callback from the latest CreateRootConfirmPanel(GameObjectCallbackFun, ...)
    /// call, and ConfirmFun reads it when that panel is confirmed.
    /// </summary>
    GameObjectCallbackFun fun_;
    MapController mapControler_;
    /// <summary>
    /// Filled by Init with one string per top-level key of the setting JSON. Only Clear empties it.
    /// </summary>
    Dictionary<string, string> data_ = new Dictionary<string, string>();
    
    public GUIHelpManager()
    {
    
    }

    public void Awake()
    {
        // Unity's implicit bool check on a UnityEngine.Object is false once that object is
        // destroyed. So a replaced scene's destroyed component does not trigger the error; only a
        // second live component at the same time does.
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    static public GUIHelpManager GetInstance()
    {
        return instance_;
    }

    virtual public void InitConfig()
    {
        // Times Init by the wall clock. Duration makes the difference non-negative, and the
        // seconds are logged only in develop mode.
        System.TimeSpan ticksAtStart = new System.TimeSpan(System.DateTime.Now.Ticks);

        Init();

        System.TimeSpan ticksAtEnd = new System.TimeSpan(System.DateTime.Now.Ticks);
        System.TimeSpan ticks = ticksAtEnd.Subtract(ticksAtStart).Duration();
        string secs = ticks.TotalSeconds.ToString();
        if(SystemConstant.DEVELOP_MODE)
            BJDebug.Log(GetType().Name + " : " + secs);
    }

    public void Init()
    {
        MiniJson.JsonValue setting = HTUtility.LoadJsonSetting(SETTING_PATH);
        // A null setting leaves data_ as it was. Init does not clear it first, so a repeat call
        // overwrites matching keys and keeps all others.
        if (setting.IsNull() == false)
        {
            var keys = setting.GetKeys();
            foreach (string key in keys)
            {
                MiniJson.JsonValue value = setting.Get(key);
                // Each value is read as a string, and a key seen again replaces the earlier value.
                data_[key] = value.GetString();
            }
        }
    }

    public void Clear()
    {
        data_.Clear();
    }

    public void ShowHelp( UIComponent ui )
    {
    }

    public void SetMapController(MapController mapControler)
    {
        mapControler_ = mapControler;
    }

    public MapController GetMapController()
    {
        return mapControler_;
    }

    /// <summary>
    /// Forwards the pack to the base panel's AddCurrency method through SendMessage. A missing
    /// UIManager or base panel makes this a silent no-op. DontRequireReceiver stops Unity from
    /// reporting an error when no script on the panel handles AddCurrency.
    /// </summary>
    public void SendCurrencyMessage(CurrencyPack pack)
    {
        if (UIManager.GetInstance() == null)
        {
            return;
        }
        GameObject obj = UIManager.GetInstance().GetBasePanelObj();

        if (obj == null)
        {
            return;
        }
        obj.SendMessage("AddCurrency", pack, SendMessageOptions.DontRequireReceiver);
    }


    #region BuyPhysicalPower

    /// <summary>
    /// Offers a purchase only while GetBuyPpTimes is above zero; otherwise it shows the can't-buy
    /// tip. The price is GetBuyPhysicalPowerMoney(total, times) passed through GetDiscountResult
    /// with 0. The format arguments are price, remaining buys and current physical power, in that
    /// order.
    /// </summary>
    public void ShowBuyPhysicalPowerDialog()
    {
        if (PlayerInfo.GetInstance().GetBuyPpTimes() > 0)
        {
			int times = PlayerInfo.GetInstance().GetBuyPpTimes();
			int total = PlayerInfo.GetInstance().GetBuyPpTotalTimes();
            GetInstance().CreateTextConfirmPanel(BuyPhysicalPowerCallback, null
                                                 , string.Format(LanguageManager.GetInstance().GetText("dialog_can_buy_physical_power_notify")
                                                                                                                                 , SessionManager.GetInstance().GetDiscountResult( 0,
                                                                                                                                                           GlobalConfigManager.GetBuyPhysicalPowerMoney(total, times) ),
                                                                 PlayerInfo.GetInstance().GetBuyPpTimes()
                                                                 , PlayerInfo.GetInstance().GetPhysicalPower()));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cant_buy_physical_power_notify"));
        }
    }

    /// <summary>
    /// Follows the same flow as ShowBuyPhysicalPowerDialog. Only the text key differs:
    /// dialog_buy_physical_power_notify instead of dialog_can_buy_physical_power_notify.
    /// </summary>
    public void ShowBuyPhysicalPower()
    {
        if (PlayerInfo.GetInstance().GetBuyPpTimes() > 0)
        {
			int times = PlayerInfo.GetInstance().GetBuyPpTimes();
			int total = PlayerInfo.GetInstance().GetBuyPpTotalTimes();
            GetInstance().CreateTextConfirmPanel(BuyPhysicalPowerCallback, null
                                                 , string.Format(LanguageManager.GetInstance().GetText("dialog_buy_physical_power_notify")
                                                                                                                                 , SessionManager.GetInstance().GetDiscountResult( 0,
                                                                                                                                                           GlobalConfigManager.GetBuyPhysicalPowerMoney(total, times) )
                                                                 , PlayerInfo.GetInstance().GetBuyPpTimes()
                                                                 , PlayerInfo.GetInstance().GetPhysicalPower()));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cant_buy_physical_power_notify"));
        }
    }

    void GetPhysicalPowerTaskCallback(GameObject go)
    {
        // Claims the physical power task reward by sending ON_RECEIVE_REWARD with the pp task's
        // id. The reply goes to GetPhysicalPowerTaskSuccess or GetPhysicalPowerTaskFail.
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_RECEIVE_REWARD
                                                            , GetPhysicalPowerTaskSuccess, GetPhysicalPowerTaskFail);

        // task id
        command.AddField("taskId", TaskManager.GetInstance().GetPpTask().GetID());
        SocketManager.GetInstance().Send(command);
    }

    void GetPhysicalPowerTaskSuccess(MiniJson.JsonValue jsonData)
    {
        // Applies the currency change first. It then marks the daily pp task as taken and records
        // its task type among the finished daily task types.
        NetUtility.ProcessCurrency(jsonData, true);

        // 懒标记，已完成
        PlayerInfo.GetInstance().SetGetDailyPpTask(true);
        PlayerInfo.GetInstance().AddFinishedDailyTaskType((int) TaskManager.GetInstance().GetPpTask().GetTaskType());
    }

    static void GetPhysicalPowerTaskFail(MiniJson.JsonValue jsonData)
    {
        // An already-received reply is treated like success for local state, so the client flags
        // match the server. Any other failure code changes nothing.
        if (NetUtility.GetStatusCode(jsonData) == NetStatusCode.REWARD_TASK_HAD_RECEIVED)
        {
            // 懒标记，已完成
            PlayerInfo.GetInstance().SetGetDailyPpTask(true);
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)TaskManager.GetInstance().GetPpTask().GetTaskType());
        }
    }

    // buy physical callback
    static void BuyPhysicalPowerCallback(GameObject go)
    {
        // The counts and price are read again at confirm time, so the money check uses current
        // values rather than those baked into the dialog text. A shortfall shows a tip and sends
        // nothing.
        int times = PlayerInfo.GetInstance().GetBuyPpTimes();
		int total = PlayerInfo.GetInstance().GetBuyPpTotalTimes();
        // check money enough
        if (!PlayerInfo.GetInstance().IsMoneyEnough(
                SessionManager.GetInstance().GetDiscountResult(0, GlobalConfigManager.GetBuyPhysicalPowerMoney(total, times))))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        // The buy command carries no fields. The reply supplies the new pp and buyTimes values.
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_BUY_PHYSICAL_POWER
                                                            , BuyPhysicalPowerSuccess, BuyPhysicalPowerFail);
        SocketManager.GetInstance().Send(command);
    }

    static void BuyPhysicalPowerSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);

        // The tip amount is MaxPhysicalPower itself, not the difference between the old and new
        // pp. Local power and remaining buys are then overwritten from the reply.
        WeakTipManager.GetInstance().AddPhysicalPower(GlobalConfigManager.MaxPhysicalPower);
        PlayerInfo.GetInstance().SetPhysicalPower(jsonData.Get("pp").GetInt());
        PlayerInfo.GetInstance().SetBuyPpTimes(jsonData.Get("buyTimes").GetInt());
    }

    static void BuyPhysicalPowerFail(MiniJson.JsonValue jsonData)
    {
        // Only the over-max code shows a tip here; other failure codes are ignored.
        int code = NetUtility.GetStatusCode(jsonData);

        // 体力已满
        if (code == NetStatusCode.DIALOG_BUY_PP_THAN_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_buy_pp_than_max"));
        }
    }

    #endregion

    #region Confirm Panel

    /// <summary>
    /// 带有空白遮罩的确认框
    /// </summary>
    public GameObject CreateRootConfirmPanel(SystemDelegate.GoDelegate confirmFun, string text, int depth )
    {
        UIConfirmController controller = UIConfirmController.CreateRootPanel(confirmFun, text);
        BJDebug.Log("create root panel ");
        BJDebug.Log("create root panel and callback:"+ confirmFun);
        return controller.gameObject;
    }

    public GameObject CreateTextConfirmPanel(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {
        // Unlike the root panels, this panel takes a cancel callback as well as the confirm one.
        UIConfirmController controller = UIConfirmController.CreateWithText(confirmFun, cancelFun, text);
        return controller.gameObject;
    }

    public GameObject CreateRootConfirmPanel(GameObjectCallbackFun confirmFun, string text, bool hideMask)
    {
        // The callback is stored instead of passed on because CreateRootPanel takes a GoDelegate,
        // and ConfirmFun adapts between the two. Opening another such panel before this one is
        // confirmed replaces fun_, so both panels would then call the newer callback.
        fun_ = confirmFun;
        UIConfirmController controller = UIConfirmController.CreateRootPanel(ConfirmFun, text);
        return controller.gameObject;
    }

    private void ConfirmFun(GameObject go)
    {
        // Guards against a confirm arriving when no callback has been stored.
        if (fun_ != null)
        {
            fun_.Call(go);
        }
    }
    #endregion

    #region Knapsack Detail
    public GameObject CreateKnapsackDetailPanel(KnapsackGroupType type)
    {
        KnapsackDetailController controller = KnapsackDetailController.Create(type);
        return controller.gameObject;
    }
    #endregion

    #region Story

    public BaseCustomPage CreateStory(int chapterId)
    {
        StoryPage page = new StoryPage(chapterId);
        return page;
    }
    #endregion

    #region Effects

    /// <summary>
    /// 设置开关音效
    /// </summary>
    public void SetSoundOn( bool val )
    {
        BJDebug.Log("SetSoundOn root panel ");
        if (val)
        {
            NGUITools.soundVolume = 1;
        }
        else
        {
            NGUITools.soundVolume = 0;
        }
    }
    #endregion


    #region 任务奖励
    /// <summary>
    /// 创建任务奖励
    /// </summary>
    /// <param name="isRemove">父对象上一个组件是否要被移除</param>
    public void CreateTaskRewards(RewardInfo rewardInfo, GameObject[] slotObjs, GameObject preItemObj, bool isRemove)
    {
        // With isRemove false, new items are added beside whatever each slot already holds.
        if (isRemove)
        {
            for (int k = 0; k < slotObjs.Length; k++)
            {
                HTUtility.ClearChildren(slotObjs[k]);
            }
        }
        // index advances only for rewards actually added, so the rewards pack into consecutive
        // slots with no gaps. Example: coin 0, money 50 and pp 10 put money in slot 0 and pp in
        // slot 1.
        int index = 0;
        if (rewardInfo.GetCoin() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.Coin, (int) rewardInfo.GetCoin()), GetSlotObjs(slotObjs, index++));
        }
        if (rewardInfo.GetMoney() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.Money, (int) rewardInfo.GetMoney()), GetSlotObjs(slotObjs, index++));
        }
        if (rewardInfo.GetPhysicalPower() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.PhysicalPower, (int) rewardInfo.GetPhysicalPower()), GetSlotObjs(slotObjs, index++));
        }
        if (rewardInfo.HasExtraItems())
        {
            var rewards = rewardInfo.GetItems();
            foreach (var reward in rewards)
            {
                AddTaskRewardItem(preItemObj, reward, GetSlotObjs(slotObjs, index++));
            }
        }
    }

    private void AddTaskRewardItem(GameObject preItemObj, KnapsackItem k, GameObject slotObj)
    {
        TaskRewardItemController taskrewarditem = TaskRewardItemController.Create(preItemObj, k);
        NGUIUtility.SetParent(taskrewarditem.gameObject, slotObj);
    }

    GameObject GetSlotObjs(GameObject[] slotObjs, int index)
    {
        // An index past the end falls back to the last slot, so surplus rewards stack there.
        // Example: 3 slots and 5 rewards put rewards 3 and 4 into slot 2.
        if (index >= slotObjs.Length) return slotObjs[slotObjs.Length - 1];
        return slotObjs[index];
    }
    #endregion

    #region Rewards

    public void CreateRewardsWithMoney(GameObject preItemObj, RewardInfo reward, GameObject[] slotObjs, bool isRemove)
    {
        foreach (GameObject obj in slotObjs)
        {
            // A child named Replaced is destroyed on every slot whether or not isRemove is set.
            // Unity defers Object.Destroy to the end of the frame, so that child is still present
            // for the rest of this call.
            Transform t = obj.transform.Find("Replaced");
            if (t != null)
            {
                Object.Destroy(t.gameObject);
            }

            if(isRemove)
            {
                HTUtility.ClearChildren(obj);
            }
        }
        // Uses the same order as CreateTaskRewards, but AddRewardSlot drops rewards beyond the
        // last slot with a log instead of stacking them. Example: 2 slots with coin, money and one
        // item leave the item unshown.
        int currentSloatIndex = 0;
        if (reward.GetCoin() > 0)
        {
            AddRewardSlot(preItemObj,KnapsackItem.Create(KnapsackType.Coin, (int)reward.GetCoin()), slotObjs, currentSloatIndex);

            currentSloatIndex++;
        }
        if (reward.GetMoney() > 0)
        {
            AddRewardSlot(preItemObj,KnapsackItem.Create(KnapsackType.Money, (int)reward.GetMoney()), slotObjs, currentSloatIndex);

            currentSloatIndex++;
        }
        if (reward.GetPhysicalPower() > 0)
        {
            AddRewardSlot(preItemObj,KnapsackItem.Create(KnapsackType.PhysicalPower, (int)reward.GetPhysicalPower()), slotObjs, currentSloatIndex);

            currentSloatIndex++;
        }
        if (reward.HasExtraItems())
        {
            var rewards = reward.GetItems();
            foreach (var k in rewards)
            {
                AddRewardSlot(preItemObj,k, slotObjs, currentSloatIndex);

                currentSloatIndex++;
            }
        }
    }

    public void CreateRewards(RewardInfo reward, GameObject[] slotObjs, bool isRemove)
    {
        foreach (GameObject obj in slotObjs)
        {
            Transform t = obj.transform.Find("Replaced");
            if (t != null)
            {
                Object.Destroy(t.gameObject);
            }
            if (isRemove)
            {
                HTUtility.ClearChildren(obj);
            }
        }
        // Only extra items become slots here; coin, money and physical power are not shown. Items
        // use the default StoryRewardController.Create instead of a prefab.
        if (reward.HasExtraItems())
        {
            int currentSloatIndex = 0;
            var rewards = reward.GetItems();
            foreach (var k in rewards)
            {
                AddRewardSlot(k, slotObjs, currentSloatIndex);

                currentSloatIndex++;
            }
        }
    }

    /// <summary>
    /// Same as CreateRewards, except each item view is built from preItemObj.
    /// </summary>
    public void CreateRewardsWithPrefab(GameObject preItemObj, RewardInfo reward, GameObject[] slotObjs, bool isRemove)
    {
        foreach (GameObject obj in slotObjs)
        {
            Transform t = obj.transform.Find("Replaced");
            if (t != null)
            {
                Object.Destroy(t.gameObject);
            }

            if (isRemove)
            {
                HTUtility.ClearChildren(obj);
            }
        }

        if (reward.HasExtraItems())
        {
            int currentSloatIndex = 0;
            var rewards = reward.GetItems();
            foreach (var k in rewards)
            {
                AddRewardSlot(preItemObj,k, slotObjs, currentSloatIndex);

                currentSloatIndex++;
            }
        }
    }

    /// <summary>
    /// Each CreateKnapsackInfoItem variant first clears the slot, so the slot holds only the new
    /// view afterward. It then parents the new controller under the slot and returns the
    /// controller's GameObject.
    /// </summary>
    public GameObject CreateKnapsackInfoItem(KnapsackItem k, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        StoryRewardController rewardController = StoryRewardController.Create(k);
        NGUIUtility.SetParent(rewardController.gameObject, slotObj);
        return rewardController.gameObject;
    }

    public GameObject CreateKnapsackInfoItem(KnapsackItem k, Transform numTrans, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        // Builds the view with CreateWithNum and the given numTrans; otherwise it matches the
        // overload above.
        StoryRewardController rewardController = StoryRewardController.CreateWithNum(k, numTrans);
        NGUIUtility.SetParent(rewardController.gameObject, slotObj);
        return rewardController.gameObject;

    }

    public GameObject CreateKnapsackInfoItemNoShowNum(KnapsackItem k, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        StoryRewardController rewardController = StoryRewardController.CreateNoShowNum(k, slotObj);
        NGUIUtility.SetParent(rewardController.gameObject, slotObj);
        return rewardController.gameObject;
    }
    public GameObject CreateKnapsackInfoItemByPrefab(KnapsackItem k, GameObject preObj, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        // Passes false as the third argument, the same call AddRewardSlot makes with a prefab.
        StoryRewardController rewardController = StoryRewardController.CreateByPrefab(preObj, k, false);
        NGUIUtility.SetParent(rewardController.gameObject, slotObj);
        return rewardController.gameObject;
    }

    public string CreateKnapsackItemName(KnapsackItem k)
    {
        // Only returns the display name from KnapsackItemHelper; nothing is added to the scene.
        KnapsackItemHelper kiHelper = KnapsackItemHelper.Create(k);
        string name = kiHelper.GetName();
        return name;
    }

    public void CreateStoryRewardController(KnapsackItem item,GameObject obj)
    {
        // Like CreateKnapsackInfoItem, but it builds the view with CreateForBudo and returns
        // nothing.
        HTUtility.ClearChildren(obj);

        StoryRewardController rewardController = StoryRewardController.CreateForBudo(item);
        NGUIUtility.SetParent(rewardController.gameObject, obj);
    }

    private void AddRewardSlot(KnapsackItem k, GameObject[] slotObjs, int currentSloatIndex)
    {
        // Both overloads share this guard: an index past the array logs and skips the item, while
        // the caller's loop still advances its index.
        if (currentSloatIndex >= slotObjs.Length)
        {
            BJDebug.Log("[StoryController] out of range slot");
            return;
        }
        StoryRewardController rewardController = StoryRewardController.Create(k);
        NGUIUtility.SetParent(rewardController.gameObject, slotObjs[currentSloatIndex]);
    }

    private void AddRewardSlot(GameObject preItemObj,KnapsackItem k, GameObject[] slotObjs, int currentSloatIndex)
    {
        if (currentSloatIndex >= slotObjs.Length)
        {
            BJDebug.Log("[StoryController] out of range slot");
            return;
        }
        StoryRewardController rewardController = StoryRewardController.CreateByPrefab(preItemObj,k, false);
        NGUIUtility.SetParent(rewardController.gameObject, slotObjs[currentSloatIndex]);
    }
    #endregion

    #region Name
    public void SetIcon(int icon, Transform iconTrans, bool isSailor)
    {
        // The Name region forwards its arguments unchanged to the NameIconHelper instance.
        NameIconHelper.GetInstance().SetIcon(icon, iconTrans, isSailor);
    }

    public void SetName(string name, int colorVar, Transform nameTrans, bool isSailor = false)
    {
        NameIconHelper.GetInstance().SetName(name, colorVar, nameTrans, isSailor);
    }

    public string GetName(string name, int colorVar, bool isSailor)
    {
        return NameIconHelper.GetInstance().GetName(name, colorVar, isSailor);
    }
    #endregion

    #region lazy opens

        public void LazyOpenSteps( StepsPage stepsPage )
        {
            // The coroutine runs on this component. Deactivating its GameObject or destroying it
            // stops a lazy open partway through.
            StartCoroutine(LazyOpenStepsImpl(stepsPage));
        }

        IEnumerator LazyOpenStepsImpl(StepsPage stepsPage)
        {
            while (stepsPage.HasStep())
            {
                // Unity treats a yielded int like null and resumes on the next frame. So each loop
                // pass runs one CallNextSteps per frame until HasStep returns false.
                yield return 7;

                stepsPage.CallNextSteps();
            }

            // If HasStep is false from the start, no step runs at all.
            yield return 1;
        }

        public void LazyOpenTranscript(int chapterId, bool isElite, SystemDelegate.VoidDelegate callback)
        {
            StartCoroutine(LazyOpenTranscriptStep(chapterId, isElite, callback));
        }

        IEnumerator LazyOpenTranscriptStep(int chapterId, bool isElite, SystemDelegate.VoidDelegate callback)
        {
            // Waits a frame, creates the map, waits another frame, then opens the chapter on top
            // of it. Regular chapters open as history; elite chapters get an EliteStoryController.
            yield return 6;

            MapController controller = MapController.Create();

            yield return 8;

            // A chapterId of zero or below opens only the map. callback is invoked in every case,
            // so it must not be null.
            if (chapterId > 0)
            {
                if (!isElite)
                {
                    controller.OpenHistory(chapterId);
                }
                else
                {
                    EliteStoryController.Create(chapterId);
                }

                yield return 6;
            }

            callback();
        }

        public void LazyOpenOccupy()
        {
            StartCoroutine(LazyOpenOccupyStep());
        }

        /// <summary>
        /// Not a coroutine: it creates the share panel at once and returns its GameObject.
        /// </summary>
        public GameObject CreateSocialSharePanel(Texture2D shareTex, string defaultText)
        {
            return SocialShareController.Create(shareTex, defaultText).gameObject;
        }

        IEnumerator LazyOpenOccupyStep()
        {
            yield return 6;

            MapController controller = MapController.Create();

            yield return 8;

            // The occupy chapter id is read after the two frame waits, not at the time
            // LazyOpenOccupy was called. A value of zero or below leaves just the map open.
            if (SocietyManager.GetInstance().GetOccupyChapterId() > 0)
            {
                controller.OpenHistory(SocietyManager.GetInstance().GetOccupyChapterId());
            }
        }

        public void LazyOpenStar(int signId)
        {
            StartCoroutine(LazyOpenStarStep(signId));
        }

        IEnumerator LazyOpenStarStep(int signId)
        {
            yield return 6;

            DivineController.Create();

            yield return 8;

            // DivineController opens first. A positive signId then adds a MapStarController for
            // that sign.
            if (signId > 0)
            {
                MapStarController controller = MapStarController.Create(signId);

            }
        }

        public void LazyOpenLibraryStory()
        {
            // The library story is read here, as the argument is evaluated when the iterator is
            // created. Later changes to it in SessionManager do not affect this open.
            StartCoroutine(LazyOpenLibraryStoryStep(SessionManager.GetInstance().GetLibraryStory()));
        }

        IEnumerator LazyOpenLibraryStoryStep(Story story)
        {
            yield return 6;

            SailorIllustratedController.Create();

            yield return 8;

            // Requests star info for the story's chapter, passing this component and a callback.
            // The callback builds the StoryController with the Library open-page delegate.
            TranscriptManager.GetInstance().BegStarInfo(this, story.GetChapterId(),delegate {
                StoryController storyController = StoryController.Create(story, TranscriptManager.GetInstance().GetOpenPageDelegate(SessionManager.Page.Library, null));
            });


        }


        public void LazyOpenHalloween(SessionManager.Page page)
        {
            StartCoroutine(LazyOpenHalloweenStory(page));
        }

        IEnumerator LazyOpenHalloweenStory(SessionManager.Page page)
        {
            yield return 6;

            // OpenHalloween opens the collect or pumpkin page; any other page value opens nothing
            // there. HalloweenStoryController is created after the second frame either way.
            OpenHalloween(page);

            yield return 8;

            HalloweenStoryController halloweenStoryController = HalloweenStoryController.Create(HalloweenManager.GetInstance().GetOpenPageDelegate(page));         
        }

        void OpenHalloween(SessionManager.Page page)
        {
            switch (page)
            {
                case SessionManager.Page.HalloweenCollect:
                    HalloweenCollectController.Create();
                    break;
                case SessionManager.Page.HalloweenPumpkin:
                    HalloweenPumpkinController.Create();
                    break;
            }
        }

    #endregion
}
