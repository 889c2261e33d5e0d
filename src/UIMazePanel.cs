/*
 * Drives the maze entry screen: Awake loads the saved maze doc, lists the player's sailors as
 * selectable icons, asks the server for maze counts and builds the stage view through InitUI.
 * InitUI either resumes a saved run, reselecting its sailor and maze, or prepares a new run with a
 * random maze, then shows rewards and, a frame later, that maze type's drops. Start and Sweep both
 * require a chosen sailor and a level confirmation, then meet in Continue, which uses a free
 * attempt or offers to buy one; isSweep decides whether a sweep request or a start-game message
 * goes out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMazePanel : MonoBehaviour
{
    public GameObject btnClose;
    public GameObject btnChange;
    public GameObject btnStart;
    public GameObject btnSweep;

    public UISprite sweepIcon;
    public UILabel sweepTrans;

    public UILabel labLimitTime;
    public UILabel labAvailCount;

    public UILabel tagLimitTime;
    public UILabel tagBonus;

    // 依序为“金币”,“经验”
    public UISprite[] sprIcons;
    // 依序对应“金币”，“经验”
    public UILabel[] labContents;

    public GameObject iconPrefab;
    public UIGrid grid;
    public UIScrollView sailorDragPanel;

    /// <summary>
    /// Drop entries created by showDropItem, kept so the next call can destroy them before building
    /// the list for the new maze.
    /// </summary>
    public List<GameObject> dropItemObjs;
    public UIGrid dropGrid;
    public UIScrollView dropDragPanel;
    public GameObject dropItem;

    private Dictionary<long, SailorInfo> sailors;
    /// <summary>
    /// Icon currently highlighted; set by the selection handler and by InitUI, and read by Start
    /// and Sweep to require a chosen sailor.
    /// </summary>
    private UIMazePlayerIcon lastSelectedIcon;
    /// <summary>
    /// Kept in a field so OnDestroy removes the same delegate instance from the static event.
    /// </summary>
    private UIMazePlayerIcon.OnSelectedHandler onSelectedIcon_;
    /// <summary>
    /// Set when the maze info reply arrives; Start keeps yielding until then.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// True once InitUI finds a saved run; then Change is refused and Start reloads the maze scene
    /// instead of sending a start message.
    /// </summary>
    public bool isFromDoc = false;
    /// <summary>
    /// Set by the Change button so the next InitUI keeps the newly chosen maze ID instead of
    /// rolling a new one; InitUI clears it again.
    /// </summary>
    private bool isChange = false;
    /// <summary>
    /// Tells Continue whether a free or bought attempt goes to a sweep request or to a start-game
    /// message.
    /// </summary>
    private bool isSweep = false;

    #region 二期

    private string UI_MAZE_LOADING = "Maze/Prefabs/UI_Loading";

    public UILabel coinTitle;
    public UILabel expTitle;
    public UILabel dropTitle;

    #endregion

    void Awake()
    {
        // The doc is loaded first because InitUI, run at the end of Awake, reads Doc.IsEmpty to
        // choose between resuming and a new run.
        MazeManager.Instance.Doc = new MazeDoc();
        MazeManager.Instance.Doc.Load();
        // These listeners, and the static UIMazePlayerIcon.OnSelectedEvent subscription below,
        // are removed in OnDestroy.
        EventNotificationCenter.GetInstance().AddListener((NetProtocol.ON_START_MAZE_GAME).ToString(), OnStartNetEventHandler);
        EventNotificationCenter.GetInstance().AddListener((NetProtocol.ON_FETCH_MAZE_INFO).ToString(), OnFetchMazeInfoEventHandler);

        UIEventListener.Get(btnClose).onClick += (GameObject go) =>
        {
            GetComponent<UIRootComponent>().End();
        };

        UIEventListener.Get(btnChange).onClick += (GameObject go) =>
        {
            if (isFromDoc)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText((LanguageMazeKey.maze_continue_game_change).ToString()));
                return;
            }
            // Collects every maze whose Type differs from the current one, e.g. with current Type
            // 2 and configs of Types 1, 2 and 3, only the Type 1 and 3 mazes are candidates.
            List<MazeConfig> curConfigs = new List<MazeConfig>();
            foreach (KeyValuePair<int, MazeConfig> item in MazeManager.Instance.MazeConfigInfo)
            {
                if (item.Value.Type != MazeManager.Instance.CurConfig.Type)
                {
                    curConfigs.Add(item.Value);
                }
            }
            MazeManager.Instance.CurMazeID=curConfigs[UnityEngine.Random.Range(0,curConfigs.Count)].ID;
            // isChange must be set before InitUI, which would otherwise replace CurMazeID with a
            // random roll.
            this.isChange = true;
            InitUI();
        };

        UIEventListener.Get(btnStart).onClick += (GameObject go) =>
        {
            isSweep = false;
            // A saved run skips all checks and re-enters the maze scene with the saved maze ID
            // that InitUI put into CurMazeID.
            if (isFromDoc)
            {//继续
                SessionManager.GetInstance().SetStepsPage(new MazeStepStep());
                MazeScene mScene = MazeScene.Create(MazeManager.Instance.CurMazeID, null);
                HTSceneManager.GetInstance().LoadScene(mScene);
                return;
            }
            if(sailors.Count==0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText((LanguageMazeKey.maze_empty_sailor).ToString()));
                return;
            }
            if (null == lastSelectedIcon)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText((LanguageMazeKey.maze_not_selected_sailor).ToString()));
                return;
            }
            // A sailor at or above the player's level needs confirmation; Continue runs only if
            // the dialog is accepted.
            if (lastSelectedIcon.SailorData.GetLevel() >= PlayerInfo.GetInstance().GetLevel())
            {
                ConfirmDlg c = ConfirmDlg.CreateConfirm(
                    (go1) => { Continue(); },
                    (go2) => { },
                    MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sailor_lv_greater_owner.ToString())),
                    true
                    );
                // The collider spans 2000 by 2000 units centred on the dialog, so NGUI raycasts in
                // that area land on the dialog.
                BoxCollider bc=c.gameObject.AddComponent<BoxCollider>();
                bc.center=Vector3.zero;
                bc.size=new Vector3(2000,2000);

            }            
            else
            {
                Continue();
            }
        };

        // Handles selection from any icon: hides the previous highlight, plays the drag sound only
        // when a different sailor is picked, shows the new highlight and stores the sailor as
        // MazeManager.CurSailorID for the start and sweep requests.
        onSelectedIcon_ = new UIMazePlayerIcon.OnSelectedHandler((UIMazePlayerIcon icon) =>
        {
            if (null != lastSelectedIcon)
            {
                lastSelectedIcon.sprSelected.gameObject.SetActive(false);

                if (lastSelectedIcon.SailorData.GetID() != icon.SailorData.GetID())
                {
                    AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
                }
            }
            icon.sprSelected.gameObject.SetActive(true);
            lastSelectedIcon = icon;

            // 记录选中的海贼
            MazeManager.Instance.CurSailorID = icon.SailorData.GetID();
        });
        UIMazePlayerIcon.OnSelectedEvent += onSelectedIcon_;

        grid.repositionNow = true;

        // 读取海贼信息
        sailors = MazeManager.Instance.LoadSailors();

        //根据船员等级排序
        List<SailorInfo> templist = new List<SailorInfo>(sailors.Values);
        // Order comes from SailorInfo's own comparison; icon names 0, 1, 2 follow it, so InitUI's
        // Find("0") gets the first sailor in this order.
        templist.Sort();

        int i = 0;
        foreach (SailorInfo data in templist)
        {
            GameObject icon = NGUITools.AddChild(grid.gameObject, iconPrefab);
            icon.name = i.ToString();
            UIMazePlayerIcon com = icon.GetComponent<UIMazePlayerIcon>();

            if (null != com)
            {
                com.SetContent(data);
            }

            i++;
        }

        grid.repositionNow = true;

        // The icons exist before InitUI runs, since InitUI searches the grid's children for the
        // saved or first sailor.
        StartCoroutine(DelayResetSailor());

        // The reply arrives through OnFetchMazeInfoEventHandler, registered above before this
        // request goes out.
        MazeManager.Instance.SendFetchMazeInfoMsg();


        InitUI();
    }

    private IEnumerator DelayResetSailor()
    {

        // Yielding a plain value resumes on the next frame, giving the grid flagged with
        // repositionNow time to lay out the icons before the scroll view resets.
        yield return 5;
        this.sailorDragPanel.ResetPosition();
    }

    //扫荡按钮执行的方法
    public void OnSweepBtn()
    {
        int sweepCardCount;
        // The card count is read once here and carried through the dialogs, so it reflects the
        // knapsack at the moment the button was pressed.
        sweepCardCount = KnapsackManager.GetInstance().GetItemNum(KnapsackType.MopUpCard);

        // A pending saved run blocks sweeping until that run is finished.
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_over_game_then_sweep.ToString()));
        }
        else if (null == lastSelectedIcon)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_not_selected_sailor.ToString()));
        }
        else if (lastSelectedIcon.SailorData.GetLevel() >= PlayerInfo.GetInstance().GetLevel())
        {
            ConfirmDlg c = ConfirmDlg.CreateConfirm(
              (go1) => { OnSweepFun(sweepCardCount); },
              (go2) => { },
              MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sailor_lv_greater_owner.ToString())),
              true
              );

        }
        else
        {
            OnSweepFun(sweepCardCount);
        }
    }

    /// <summary>
    /// On confirm, isSweep is set so Continue sends a sweep; a free attempt (AvailCount above 0)
    /// goes straight to OnRequest, while none left goes through Continue's purchase path.
    /// </summary>
    private void OnSweepFun(int sweepCardCount)
    {

        if (sweepCardCount > 0)
        {
            ConfirmDlg.CreateHtmlConfirm((go1) => {
                this.isSweep = true;
                int canUse = MazeManager.Instance.AvailCount;
                int canPlay = MazeManager.Instance.AvailBuyCount;
                if (canUse > 0)
                {
                    OnRequest();
                }
                else
                {
                    Continue();
                }
            },
              null,
                                          string.Format(LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_html_isuse_sweep_card.ToString())), (sweepCardCount)),
              true);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_not_enough_sweep_card.ToString()));
        }
    }
    /// <summary>
    /// Sends the sweep request for the current maze and sailor; the reply goes to OnReqSuccess.
    /// </summary>
    private void OnRequest()
    {
        SocketNetCommand snc = new SocketNetCommand(this, NetProtocol.ON_MAZE_SWEEP, OnReqSuccess, OnReqFail);
        snc.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        snc.AddField("mazeId", MazeManager.Instance.CurMazeID);
        snc.AddField("sailorId", MazeManager.Instance.CurSailorID);
        snc.AddField("type", NetProtocol.ON_MAZE_SWEEP);
        SocketManager.GetInstance().Send(snc);

    }
    private void OnReqSuccess(MiniJson.JsonValue jsonData)
    {

        MazeManager.Instance.SetSweepEndMsg(jsonData);

        PlayerInfo.GetInstance().SetFreeMazeTime(jsonData.Get("freeMazeTimes").GetInt());
        MazeManager.Instance.AvailCount = jsonData.Get("availCount").GetInt();
        MazeManager.Instance.AvailBuyCount = jsonData.Get("availBuyCount").GetInt();

        // HasBuyCount is added to rather than replaced, so Continue's next price lookup uses the
        // increased total.
        MazeManager.Instance.HasBuyCount += jsonData.Get("hasBuyCount").GetInt();
        // Closing the result panel re-runs InitUI, which reloads the sailors and refreshes the
        // selected icon.
        UIMazeSweepResultPanel resultPanel = UIMazeSweepResultPanel.Create(jsonData, (go) =>
        {
            InitUI();
        });
        SessionManager.GetInstance().SetStepsPage(new MazeStepStep());
        // Refreshes the free-count label from the AvailCount just stored.
        OnFetchMazeInfoEventHandler();

    }
    private void OnReqFail(MiniJson.JsonValue jsonData)
    {

    }

    /// <summary>
    /// Keeps this Start coroutine running until the maze info reply sets isLoaded.
    /// </summary>
    IEnumerator Start()
    {
        while (!isLoaded) yield return null;
    }

    private void Continue()
    {
        // Price of a bought attempt: HasBuyCount indexes BuyMazeGameCountMoney, clamped to the
        // last entry; e.g. with 4 prices and 6 purchases so far, index 3 is used.
        if (MazeManager.Instance.AvailCount == 0)
        {
            int moneyRequire = 0;
            int HasBuyCount = MazeManager.Instance.HasBuyCount;
            int countArrayLength = GlobalConfigManager.BuyMazeGameCountMoney.Length;
            HasBuyCount = HasBuyCount < countArrayLength ? HasBuyCount : (countArrayLength - 1);
            moneyRequire = GlobalConfigManager.BuyMazeGameCountMoney[(HasBuyCount)];
            //如果有次数则可买次数
            if (MazeManager.Instance.AvailBuyCount > 0)
            {
                ConfirmDlg.CreateHtmlConfirm((go1) =>
                {
                    // Money is checked only when the purchase is confirmed, so the balance at that
                    // moment counts.
                    if (PlayerInfo.GetInstance().GetMoney() < moneyRequire)
                    {
                        WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                        return;
                    }
                    if (this.isSweep)
                    {
                        OnRequest();
                    }
                    else
                    {
                        MazeManager.Instance.SendStartGameMsg(MazeManager.Instance.CurMazeID);
                    }
                },
                  null,
                  string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_html_tip_desc.ToString()), (moneyRequire)),
                  true);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText((LanguageMazeKey.maze_not_enough_buy_count).ToString()));
            }

        }
        else
        {
            // A free attempt remains, so the request goes out without a purchase dialog.
            if (this.isSweep)
            {
                OnRequest();
            }
            else
            {
                MazeManager.Instance.SendStartGameMsg(MazeManager.Instance.CurMazeID);
            }
        }
    }

    /// <summary>
    /// Undoes each registration made in Awake, including the static icon event that would otherwise
    /// keep calling into this panel.
    /// </summary>
    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener((NetProtocol.ON_START_MAZE_GAME).ToString(), OnStartNetEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener((NetProtocol.ON_FETCH_MAZE_INFO).ToString(), OnFetchMazeInfoEventHandler);
        UIMazePlayerIcon.OnSelectedEvent -= onSelectedIcon_;
    }

    private void InitUI()
    {
        // 从断点续档
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            isFromDoc = true;
            MazeManager.Instance.CurMazeID = MazeManager.Instance.Doc.CurMazeID;

            // 选中用过的海贼
            long curID = MazeManager.Instance.Doc.CurSailorID;
            UIMazePlayerIcon icon = null;
            bool matching = false;
            foreach (Transform child in grid.transform)
            {
                icon = child.gameObject.GetComponent<UIMazePlayerIcon>();
                if (icon.SailorData.GetID() == curID)
                {
                    lastSelectedIcon = icon;
                    // A null sender never equals a non-null lastIcon, so the icon's repeat-click
                    // guard does not stop this call.
                    this.lastSelectedIcon.OnClickEventHandler(null);
                    matching = true;
                }
            }
            // If the saved sailor is not in the grid, the first icon is selected instead;
            // Find("0") needs at least one icon here.
            if (!matching)
            {
                lastSelectedIcon = grid.transform.Find("0").gameObject.GetComponent<UIMazePlayerIcon>();
                this.lastSelectedIcon.OnClickEventHandler(null);
            }
        }
        // 开新档
        else
        {
            // A new run keeps an existing selection and otherwise selects the first icon, if there
            // is one.
            if (grid.transform.childCount > 0 && null == lastSelectedIcon)
            {
                lastSelectedIcon = grid.transform.Find("0").gameObject.GetComponent<UIMazePlayerIcon>();
                this.lastSelectedIcon.OnClickEventHandler(null);
            }

            if (!isChange)
            {
                MazeManager.Instance.CurMazeID = -1;
            }
            else
            {
                isChange = false;
            }
            // Unity's integer Random.Range excludes its upper bound, so with 5 configs the ID is
            // one of 1 to 4.
            if (MazeManager.Instance.CurMazeID == -1)
            {
                MazeManager.Instance.CurMazeID = UnityEngine.Random.Range(1, MazeManager.Instance.MazeConfigInfo.Count);
            }
            BJDebug.Log("MazeManager.Instance.MazeConfigInfo.Count" + MazeManager.Instance.MazeConfigInfo.Count);
        }


        // 显示关卡信息
        MazeConfig config = MazeManager.Instance.CurConfig;
        int limitTime = config.TimeLimit;
        int addCoin = config.AddCoin;
        int addExp = config.AddExp;
        int sailorType = config.Type;
        // 时间限制
        labLimitTime.text = MazeManager.Instance.TimeToString(limitTime);

        // 显示奖励
        //奖励按文档的顺序排列，即addcoin、addexp、droplist（但是掉落是独立的一个系统，无需在关卡中显示）
        Dictionary<string, int> attrPairs = new Dictionary<string, int>();
        attrPairs.Add("coin", addCoin);
        attrPairs.Add("exp", addExp);
        int i = 0;
        foreach (KeyValuePair<string, int> item in attrPairs)
        {
            labContents[i].text = CurrencyUtility.CutDownNum(item.Value);
            i++;
        }
        this.coinTitle.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_pass_game_coin_name.ToString());
        this.expTitle.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_pass_game_sailor_exp_name.ToString());
        this.dropTitle.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_random_drop_name.ToString());

        // 读取海贼信息
        sailors = MazeManager.Instance.LoadSailors();
        // CurSailorID may not be among the reloaded sailors, for example when -1 is left over from a
        // closed result panel and nothing is selected.
        SailorInfo curInfo;
        if (sailors.TryGetValue(MazeManager.Instance.CurSailorID, out curInfo))
        {
            // The selected icon is refilled from the reloaded data, so its level reflects any
            // change since the grid was built.
            this.lastSelectedIcon.SetContent(curInfo);
        }




        // Drops are rebuilt on every InitUI, including after Change and after a sweep result
        // closes.
        StartCoroutine(showDropItem());
    }

    IEnumerator showDropItem()
    {
        int gridIndex = 0;
        while (gridIndex < dropItemObjs.Count)
        {
            // Destroy takes effect at the end of the frame, so the one-frame wait below keeps the
            // old entries out of the grid's reposition.
            Destroy(dropItemObjs[gridIndex].gameObject);
            gridIndex++;
        }
        dropItemObjs.Clear();
        yield return 5;

        int sailorType = MazeManager.Instance.CurConfig.Type;
        int curId = MazeManager.Instance.CurMazeID;
        Dictionary<int, DropConfig> dropConfigMap = MazeManager.Instance.DropMap;
        foreach (var item in dropConfigMap)
        {
            // Only drop configs whose Type equals the current maze's Type are listed; each entry's
            // name gets its KnapsackType appended.
            if (item.Value.Type != sailorType) continue;
            GameObject dropObj = NGUITools.AddChild(this .dropGrid .gameObject , dropItem);
            dropItemObjs.Add(dropObj);
            dropObj.gameObject.name = dropObj.gameObject.name + "_" + item.Value.KnapsackType.ToString();
            DropItemController dropController = dropObj.GetComponent<DropItemController>();
            dropController.Init(item.Value);
        }
        dropGrid.Reposition();
        // The scroll view resets one frame after Reposition, as with the sailor list.
        StartCoroutine(DelayReset());
    }



    private IEnumerator DelayReset()
    {
        yield return 5;
        this.dropDragPanel.ResetPosition();
    }

    /// <summary>
    /// Server confirmation of a new game: the maze scene is loaded for CurMazeID, the same path
    /// Start uses for a saved run.
    /// </summary>
    private void OnStartNetEventHandler()
    {
        //新游戏开始则进入游戏界面
        SessionManager.GetInstance().SetStepsPage(new MazeStepStep());
        MazeScene mScene = MazeScene.Create(MazeManager.Instance.CurMazeID, null);
        HTSceneManager.GetInstance().LoadScene(mScene);
    }

    private void OnFetchMazeInfoEventHandler()
    {
        labAvailCount.text = string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_count_free_time.ToString()), MazeManager.Instance.AvailCount);

        isLoaded = true;
    }

    private void SetResetButtonNotify()
    {
        if (MazeManager.Instance.AvailCount > 0)
        {
            NGUITools.SetActive(sweepIcon.gameObject, false);
            sweepTrans.transform.localPosition = NGUIUtility.GetRefineVec(sweepTrans.transform.localPosition, Vector3Flag.x, 0);
        }
        else
        {
            NGUITools.SetActive(sweepIcon.gameObject, true);
        }
    }

}
