/*
 * Runs the live tab of the GVG screen. On the tab's "NextFrame" event it requests live data, fills
 * the bet counters and stores the bet list in GVGManager. It then builds an infinite-scroll list
 * that shows that data newest first. Every frame, Update runs three countdowns against
 * GameManager's current time: next game start, betting open and betting close. These decide which
 * timer text is visible and notify each list row when betting opens, while it is open and when it
 * closes. The failed-bet count is shown only after both bet times have passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GVGLiveController : MonoBehaviour 
{
    public LanguageGVGTextPair nextGameTimeTxt;
    public LanguageGVGTextPair totalBetTxt;
    public LanguageGVGTextPair successBetTxt;
    public LanguageGVGTextPair failedBetTxt;
    public LanguageGVGTextPair beginBetTimeTxt;
    public LanguageGVGTextPair endBetTimeTxt;
    public UILabel totalBetNum;
    public UILabel successBetNum;
    public UILabel failedBetNum;
    public WidgetsSequence totalSeq;
    public WidgetsSequence successSeq;
    public WidgetsSequence failedSeq;
    public UIInfiniteScroller scroller;
    public GameObject topObj_;
    
    TabItemController root_;
    private int totalBet;
    private int failedBet;
    /// <summary>
    /// Each entry is ended and the list emptied whenever the tab raises "ActiveTab".
    /// </summary>
    private List<GVGLiveItemController> liveItems_ = new List<GVGLiveItemController>();
    
    /// <summary>
    /// -1 means no pending time. The values are compared with GameManager.GetCurrentTime and turned
    /// into TimeSpans as seconds.
    /// </summary>
    private long nextStartTime_ = -1;
    private long beginBetTime_ = -1;
    private long endBetTime_ = -1;
    /// <summary>
    /// The scroller callback reads this field each time a row is added, so rows always come from
    /// the latest stored data.
    /// </summary>
    private MiniJson.JsonValue tempJson;
    
    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    /// <summary>
    /// The timer and failed texts are hidden before the request, so Update decides again which one
    /// to show.
    /// </summary>
    public void NextFrame(GameObject go)
    {
        beginBetTimeTxt.Active(false);
        endBetTimeTxt.Active(false);
        failedBetTxt.Active(false);
        failedBetNum.gameObject.SetActive(false);

        LiveRequest();
    }

    private void ActiveTab(GameObject go)
    {
        beginBetTimeTxt.Active(false);
        endBetTimeTxt.Active(false);
        failedBetTxt.Active(false);
        failedBetNum.gameObject.SetActive(false);
        foreach (GVGLiveItemController item in liveItems_)
        {
            item.End();
        }
        liveItems_.Clear();
    }

    private void LiveRequest()
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_GVG_LIVE, new CSharpCallbackFun(RequestSuccess), new CSharpCallbackFun(RequestFailed));
        SocketManager.GetInstance().Send(command);
    }

    private void RequestSuccess(MiniJson.JsonValue jsonData)
    {
        BJDebug.Log("gvg_live: " + MiniJson.JsonUtility.ToString(jsonData));

        totalBetTxt.Refresh();
        successBetTxt.Refresh();

        totalBet = jsonData.Get("betTotalCount").GetInt();
        totalBetNum.text = totalBet.ToString();
        successBetNum.text = jsonData.Get("betWinCount").GetInt().ToString();
        totalSeq.Refresh();
        successSeq.Refresh();
        // The failed count is only stored here; Update or RefreshEndBet shows it once betting has
        // ended.
        failedBet = jsonData.Get("betFailCount").GetInt();

        nextStartTime_ = jsonData.Get("nextStartTime").GetLong();
        // 0 means there is no next game: it shows not_available, and Update skips the countdown
        // because only values above 0 are counted.
        if (nextStartTime_ == 0)
        {
            nextGameTimeTxt.Refresh(LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString()));
        }
        beginBetTime_ = jsonData.Get("beginBetTime").GetLong();
        endBetTime_ = jsonData.Get("endBetTime").GetLong();
        MiniJson.JsonValue betJson = jsonData.Get("betInfo");
        // RefreshGrid reads its rows back from GVGManager.GetTempLiveJson, not from its parameter.
        GVGManager.GetInstance().SetTempJson(betJson);

        RefreshGrid(betJson);
    }

    private void RequestFailed(MiniJson.JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        if (code == NetStatusCode.GVG_NO_SOCIETY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_society.ToString()));
        }
    }

    private void RefreshGrid(MiniJson.JsonValue json)
    {
        tempJson = GVGManager.GetInstance().GetTempLiveJson();
        // Children are removed from last to first because DestroyImmediate detaches each child at
        // once and shifts the later indices.
        for (int i = scroller.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(scroller.transform.GetChild(i).gameObject);
        }
        
        // An empty list shows the tab's no-data panel, hides the header and leaves the scroller
        // unset.
        if (tempJson.GetLength() == 0)
        {
            root_.AddNoDataPanel();
            topObj_.SetActive(false);
            return;
        }
        root_.RemoveNoDataPanel();
        topObj_.SetActive(true);
        scroller.total = tempJson.GetLength();
        scroller.onAddItemEventHandler = (sender, index) =>
        {
            if (index >= scroller.total)
            {
                return;
            }
            GVGLiveItemController item = sender.GetComponent<GVGLiveItemController>();
            // Rows are reversed. With 5 entries, index 0 shows entry 4 and index 4 shows entry 0.
            // Each row gets RefreshTotalBet and its entry index.
            item.Init(tempJson.Get(tempJson.GetLength() - 1 - index), RefreshTotalBet, tempJson.GetLength() - 1 - index);

        };
        scroller.Reposition();
    }

    /// <summary>
    /// The total goes up by one on each row callback, with no new server request.
    /// </summary>
    public void RefreshTotalBet(GameObject go)
    {
        totalBet += 1;
        totalBetNum.text = totalBet.ToString();
        totalSeq.Refresh();
    }

    public void Update()
    {
        if (nextStartTime_ > 0)
        {
            RefreshStartTime();
        }

        // Both times have passed, so betting is over: the failed count is shown once and both
        // timer texts are hidden.
        if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0 && endBetTime_ - GameManager.GetInstance().GetCurrentTime()<0)
        {
            if (!failedBetNum.active)
            {
                failedBetNum.gameObject.SetActive(true);
                failedBetTxt.Active(true);
                failedBetNum.text = failedBet.ToString();
                failedBetTxt.Refresh();
                failedSeq.Refresh();
            }

            if (endBetTimeTxt.GetActive())
            {
                endBetTimeTxt.Active(false);
            }

            if (beginBetTimeTxt.GetActive())
            {
                beginBetTimeTxt.Active(false);
            }
        }

        // The GetActive test allows one more call after the time passes, so RefreshBeginBet can
        // hide its text and notify the rows.
        if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive())
        {
            RefreshBeginBet();
        }

        if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0)
        {
            // While betting is open this runs every frame. The extra active checks allow one call
            // after closing so the rows are told betting has ended.
            if (endBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive() || failedBetTxt.GetActive())
            {
                RefreshEndBet();
            }
        }
        
    }

    private void RefreshStartTime()
    {
        TimeSpan ts = TimeSpan.FromSeconds(nextStartTime_ - GameManager.GetInstance().GetCurrentTime());

        // At zero the countdown stops (-1) and live data is requested again, which can set a new
        // start time.
        if (nextStartTime_ - GameManager.GetInstance().GetCurrentTime() <= 0)
        {            
            BJDebug.Log("GetCurrentTime:+++++++++++++++++++++++++++++++" + nextStartTime_);
            nextStartTime_ = -1;         
            LiveRequest();
            return;
        }
        // TimeSpan text, for example 3725 seconds gives "01:02:05".
        nextGameTimeTxt.Refresh(ts.ToString());
        
    }

    private void RefreshBeginBet()
    {
        TimeSpan ts = TimeSpan.FromSeconds(beginBetTime_ - GameManager.GetInstance().GetCurrentTime());

        if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0)
        {
            // Setting -1 makes the remaining time negative, so later frames only call this again
            // while the begin text is still active.
            beginBetTime_ = -1;
            beginBetTimeTxt.Active(false);
            // Every child of the scroller must carry GVGLiveItemController, or GetComponent
            // returns null here.
            foreach (Transform go in scroller.transform)
            {
                go.gameObject.GetComponent<GVGLiveItemController>().RefreshBeginBet();
            }
        }
        else
        {
            if (!beginBetTimeTxt.GetActive())
            {
                beginBetTimeTxt.Active(true);
            }

            // The failed count is hidden while betting has not opened yet.
            if (failedBetNum.active)
            {
                failedBetNum.gameObject.SetActive(false);
                failedBetTxt.Active(false);
            }
            beginBetTimeTxt.Refresh(ts.ToString());
        }
    }

    private void RefreshEndBet()
    {
        TimeSpan ts = TimeSpan.FromSeconds(endBetTime_ - GameManager.GetInstance().GetCurrentTime());

        if (endBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0)
        {
            // After this, both times are in the past, so the first block of Update keeps the
            // failed count showing.
            endBetTime_ = -1;
            endBetTimeTxt.Active(false);
            foreach (Transform go in scroller.transform)
            {
                go.gameObject.GetComponent<GVGLiveItemController>().RefreshEndBet();
            }

            if (!failedBetNum.active)
            {
                failedBetNum.gameObject.SetActive(true);
                failedBetTxt.Active(true);
                failedBetNum.text = failedBet.ToString();
                failedBetTxt.Refresh();
                failedSeq.Refresh();
            }

        }
        else
        {
            foreach (Transform go in scroller.transform)
            {
                // Every row is notified on every frame while betting is still open.
                go.gameObject.GetComponent<GVGLiveItemController>().RefreshEndBetElse();
            }

            if (!endBetTimeTxt.GetActive())
            {
                endBetTimeTxt.Active(true);
            }
            
            if (beginBetTimeTxt.GetActive())
            {
                beginBetTimeTxt.Active(false);
            }

            if (failedBetNum.active)
            {
                failedBetNum.gameObject.SetActive(false);
                failedBetTxt.Active(false);
            }
            endBetTimeTxt.Refresh(ts.ToString());
        }
    }
}
