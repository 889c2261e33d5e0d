/*
 * Runs the Halloween collection panel, where the player gathers the items an event exchange needs
 * and trades them in. InitUI loads story config 1000, adds one row per needed item, each of which
 * calls RefreshUI back, and sets up the buttons. OnChange sends the exchange only when IsCollected
 * passes. The success reply refreshes the view, which switches to the post-exchange layout once
 * the Halloween knife is in the knapsack. While the event runs, Update keeps the remaining-time
 * label current.
 */
using System;
using UnityEngine;
using MiniJson;

public class HalloweenCollectController : UIRootComponent
{
    private const string GUI_PATH = "Actives/Halloween/HalloweenCollectPanel";

    private const string SAY_BEGIN = "halloween_say_begin";
    private const string SAY_END = "halloween_say_end";

    public Transform titleTrans;
    public Transform changeTrans;
    public Transform timeTrans;
    public Transform makepumkTrans;

    public Transform sayTrans;
    public GameObject sayObj;
    public Animation sayAnim;

    public UIGrid grid;
    public GameObject preItem;

    public GameObject changeBtn;

    public GameObject KeDaoObj;
    public GameObject toPumpkinObj;

    /// <summary>
    /// Stays zero until SayBegin stores the current time.
    /// </summary>
    private long lasttime_ = 0;

    private EventStoryConfig halloweenConfig_;

    private Scheduler animScheduler_;

    private TimeSpan timespan_;

    public static HalloweenCollectController Create()
    {
        var obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var instance = obj.GetComponent<HalloweenCollectController>();
        instance.Init();
        return instance;
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_collect_deck.ToString()), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_btn_get_reward.ToString()), changeTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_collect_to_pumpkin.ToString()), makepumkTrans);

        InitUI();
    }

    public void InitUI()
    {
        halloweenConfig_ = HalloweenManager.GetInstance().GetStoryConfig(1000);

        foreach (KnapsackItem item in halloweenConfig_.GetNeedInfo())
        {
            var itemobj = HalloweenCollectItem.Create(preItem, grid.gameObject, item);
            itemobj.SetCallBack(RefreshUI);
        }

        grid.Reposition();

        RefreshUI();

        InitSchedulerTime();
    }

    public void OnChange(GameObject target)
    {      
        // Quantities are checked locally, and nothing is sent while any item is short.
        if(!IsCollected())
        {
            return;
        }

        var net = new SocketNetCommand(this, NetProtocol.ON_GET_KEDAO, OnChangeSuccess, OnChangeFail);
        // The story ID tells the server which exchange is meant.
        net.AddField("eventType", halloweenConfig_.GetStoryId());
        SocketManager.GetInstance().Send(net);
    }

    public void OnSure(GameObject target)
    {
        End();
        HalloweenPumpkinController.Create();
    }

    public void OnClose(GameObject target)
    {
        End();
    }

    /// <summary>
    /// True only when every needed item has at least its required count in the knapsack; needing 3
    /// and holding 2 makes it false. An empty need list gives true.
    /// </summary>
    private bool IsCollected()
    {
        bool iscollected = true;

        foreach (KnapsackItem item in halloweenConfig_.GetNeedInfo())
        {
            if (KnapsackManager.GetInstance().GetItemNum(item.GetItemType()) < item.GetNum())
            {
                iscollected = false;
            }
        }

        return iscollected;
    }

    public void RefreshUI()
    {
        // The knife check runs after these defaults, so owning the knife overrides them: the
        // button and grid are hidden, and the title changes.
        changeBtn.SetActive(IsCollected());
        toPumpkinObj.SetActive(false);

        if (KnapsackManager.GetInstance().HasItem(KnapsackType.HalloweenKnife))
        {
            changeBtn.SetActive(false);
            grid.gameObject.SetActive(false);
            KeDaoObj.SetActive(true);
            toPumpkinObj.SetActive(true);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_collect_get_reward.ToString()), titleTrans);
        }
    }

    public void OnChangeSuccess(JsonValue json)
    {
        NetUtility.ProcessCurrency(json);
        RefreshUI();
    }

    public void OnChangeFail(JsonValue json)
    {
        // Reads sc straight from the reply; any code other than the two below shows no message.
        int sc = json.Get("sc").GetInt();
        if (sc == NetStatusCode.HALLOWEEN_HAD_KNIFE)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_had_knife.ToString()));
        }
        if (sc == NetStatusCode.HALLOWEEN_NOT_IN_TIME)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
        }
    }

    private void SayBegin()
    {
        lasttime_ = GameManager.GetInstance().GetCurrentTime();
    }

    private void InitSchedulerTime()
    {
        animScheduler_ = new Scheduler(0);
        animScheduler_.SetSpanTime(10);
    }

    private void Update()
    {
        if (HalloweenManager.GetInstance().IsHalloweenInTime())
        {
            //万圣节倒计时
            long duration = PlayerInfo.GetInstance().GetHalloweenEndTime() - GameManager.GetInstance().GetCurrentTime();
            // A negative duration, after the end time, leaves the label as it was.
            if (duration >= 0)
            {
                timespan_ = TimeSpan.FromSeconds((double)duration);
                // Days are folded into hours so the label never wraps at a day; 90061 seconds is 1
                // day, 1 hour, 1 minute and 1 second, and shows as 25:01:01.
                var str = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan_.Days * 24 + timespan_.Hours, timespan_.Minutes, timespan_.Seconds);
                NGUIUtility.SetLabelText(string.Format("{0}: {1}", LanguageManager.GetInstance().GetText("dialog_remaining_time"), str), timeTrans);
            }

            // Runs only once lasttime_ is positive and the clock has moved past it; lasttime_ is
            // updated before animScheduler_ is checked.
            if (lasttime_ > 0 && GameManager.GetInstance().GetCurrentTime() - lasttime_ > 0)
            {
                lasttime_ = GameManager.GetInstance().GetCurrentTime();
                if (animScheduler_.IsReady(1f))
                {
                    SayBegin();
                }
            }
        }
    }
}
