/*
 * Drives the maze HUD: button clicks become broadcast movement events or network item requests,
 * and network replies for item use, box opening and game end update the panel. Update counts down
 * the level timer and the rush and nav item timers only while the game is neither over, passed nor
 * paused, and mirrors the whole-second time into MazeManager. Navigation follows an A* path from
 * MazeNav; the path advances on each player step and shows as an arrow on the player. Rewards add
 * to coin, exp and material totals shared with MazeManager and saved through MazeDocSaver. A
 * slider maps to a view scale, which is broadcast as "SailorScale" and remembered in
 * SessionManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class MazeControlPanel : UIComponent
{
    public GameObject btnLeft;
    public GameObject btnRight;
    public GameObject btnForward;
    public GameObject btnReturn;
    public GameObject btnPause;
    public UILabel labTime;
    public UILabel labRunTime;
    public UILabel labNavTime;
    public UILabel labDiffTitle;
    public UILabel labDiff;
    public UIMazeResultPanel tipPanel;
    public CurrencyAnimEffect labCoin;
    public CurrencyAnimEffect labExp;
    public CurrencyAnimEffect labMat;
    public UISprite icon;
    public Transform sailorNameTrans;
    public Transform sailorLevelTrans;
    public Transform dir;
    private float speed = 1f;
    private Quaternion dirStartRot;
    private float percent = 0;
    private Quaternion to = Quaternion.identity;
    private MazePlayer player;
    //缩放滑动条
    public GameObject sailorScaleObj;
    /// <summary>
    /// Slider value 0..1 maps linearly onto the view scale between MIN_SCALE and MAX_SCALE; at 0.5
    /// it gives 0.005 + 0.5 × 0.004 = 0.007.
    /// </summary>
    public UISlider scaleSlider;
    //最小缩放值
    static float MIN_SCALE = 0.005f;
    //最大缩放值
    static float MAX_SCALE = 0.009f;

    //道具使用效果剩余时间
    private float runBeginTime = 10.0f;
    /// <summary>
    /// Both item timers sit at 10 seconds while idle; the click handlers treat any other value as
    /// an effect still counting down and refuse a second use.
    /// </summary>
    private float navBeginTime = 10.0f;
    /// <summary>
    /// Move speed applied every frame while a rush is active; the player's earlier speed is kept in
    /// oldMoveSpeed and restored when the rush expires.
    /// </summary>
    private float newMoveSpeed = 2.0f;

    /// <summary>
    /// Whole seconds left on the level timer; the setter also pushes the value into
    /// MazeManager.tickTime, and MazeDocSaver.SaveOnce reads it through this property.
    /// </summary>
    public int TimeTick
    {
        get
        {
            return timeTick;
        }
        set
        {
            timeTick = value;
            MazeManager.Instance.tickTime = timeTick;
        }
    }
    private int timeTick = 0;
    /// <summary>
    /// Fractional countdown behind TimeTick; Update subtracts the frame time and truncates, so 59.7
    /// shows as 59.
    /// </summary>
    private float counter = 0;
    //道具使用标志位
    private bool isRun = false;
    private bool isNav = false;
    private float oldMoveSpeed;

    private bool isGameOver = false;
    
    //三个道具的数量
    private int decalItemNum;
    /// <summary>
    /// Item counts filled by UpdateItem from KnapsackManager; a count of zero makes the matching
    /// click handler do nothing.
    /// </summary>
    private int rushItemNum;
    private int navItemNum;

    //当前获得积分数量
    public int curAddCoin = 0;
    public int curAddExp = 0;
    public int curAddMat = 0;

    /// <summary>
    /// The player's child "MazeArrow", visible only while navigation is active and a next path node
    /// exists.
    /// </summary>
    private GameObject arrow;

    /// <summary>
    /// Registers the three network listeners that OnDestroy removes; the key strings and handler
    /// types must match in both places.
    /// </summary>
    public override void Awake()
    {           
        EventNotificationCenter.GetInstance().AddListener<MiniJson.JsonValue>((NetProtocol.ON_END_MAZE_GAME).ToString(), OnEndNetEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int>((NetProtocol.ON_USE_MAZE_ITEM).ToString(), OnUseMazeItemEventHandler);
        EventNotificationCenter.GetInstance().AddListener<MiniJson.JsonValue>((NetProtocol.ON_OPEN_MAZE_BOX).ToString(), OnOpenBoxEventHandler);

        UIEventListener.Get(btnLeft).onClick = OnLeftClickEventHandler;
        UIEventListener.Get(btnRight).onClick = OnRightClickEventHandler;
        UIEventListener.Get(btnForward).onClick = OnForwardClickEventHandler;
        UIEventListener.Get(btnReturn).onClick = OnReturnClickEventHandler;
        // The return button gets both a click handler and a press handler; the press one toggles
        // its highlight child.
        UIEventListener.Get(btnReturn).onPress = onReturnPressEventHandler;
        UIEventListener.Get(btnPause).onClick = OnPauseClickEventHandler;

        UIEventListener.Get(scaleSlider.gameObject).onDrag = OnDragPercent;

        InitUI();
    }

    public override void Start()
    {
        base.Awake();
        UIManager.GetInstance().AddUnClosePanel(gameObject, false);

        btnForward.SetActive(true);
        btnPause.SetActive(false);

        // Restores the saved slider position and broadcasts the matching scale at once, so the
        // view opens at the last chosen zoom.
        scaleSlider.value = SessionManager.GetInstance().GetMazeSliderValue();
        OnBrodcast(MIN_SCALE + scaleSlider.value * (MAX_SCALE - MIN_SCALE));
        
        player = MazeSceneBuilder.Instance.playerNode;

        // On each step while navigating, the path moves one node forward; if that node does not
        // match the player's rounded grid cell, A* is rerun from the current cell.
        player.OnNextMoveEventHandler += delegate()
        {
            if (isNav)
            {
                curNode = curNode == null ? null : curNode.next;
                if (curNode == null || Mathf.RoundToInt(player.curPosIndex.x) != curNode.pos.x || Mathf.RoundToInt(player.curPosIndex.y) != curNode.pos.y)
                {
                    curNode = MazeNav.Instance.AStarPathFind(player.curPosIndex);
                }
                // A null result means no path was found. nexNode is then cleared, so
                // the arrow holds its last heading.
                if (curNode == null)
                {
                    nexNode = null;
                    return;
                }
                nexNode = curNode.next;
            }
        };

        // Transform.Find needs a direct child named MazeArrow on the player; the arrow stays
        // hidden until a navigation item is used.
        arrow = player.gameObject.transform.Find("MazeArrow").gameObject;
        arrow.SetActive(false);
        // Reaching the exit sends the end-game request, whose reply arrives in
        // OnEndNetEventHandler; any other outcome opens the result panel with no reward after 0.1
        // s.
        player.OnPassEventHandler += delegate(bool isPass)
        {
            if (isPass)
            {
                MazeManager.Instance.SendEndGameMsg();
            }
            else
            {
                StartCoroutine(DelayPop(null, 0.1f));
            }
        };
    }

    /// <summary>
    /// Besides removing the listeners, this saves session data, which includes the slider position
    /// stored by OnBrodcast.
    /// </summary>
    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<MiniJson.JsonValue>((NetProtocol.ON_END_MAZE_GAME).ToString(), OnEndNetEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int>((NetProtocol.ON_USE_MAZE_ITEM).ToString(), OnUseMazeItemEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<MiniJson.JsonValue>((NetProtocol.ON_OPEN_MAZE_BOX).ToString(), OnOpenBoxEventHandler);

        SessionManager.GetInstance().Save();
    }

    void OnLeftClickEventHandler(GameObject go)
    {
        // Turning first stops forward movement and resets the forward/pause toggle, then
        // broadcasts the turn.
        OnPauseClickEventHandler(go);
        EventNotificationCenter.GetInstance().Broadcast("CLICK_EVENT_LEFT");
    }

    void OnRightClickEventHandler(GameObject go)
    {
        OnPauseClickEventHandler(go);
        EventNotificationCenter.GetInstance().Broadcast("CLICK_EVENT_RIGHT");
    }

    /// <summary>
    /// Forward and pause act as one toggle: Start and every handler leave exactly one of the two
    /// buttons visible.
    /// </summary>
    void OnForwardClickEventHandler(GameObject go)
    {
        EventNotificationCenter.GetInstance().Broadcast("PRESSED_EVENT_FORWARD");
        btnForward.SetActive(false);
        btnPause.SetActive(true);
    }

    void OnPauseClickEventHandler(GameObject go)
    {
        EventNotificationCenter.GetInstance().Broadcast("UNPRESSED_EVENT_FORWARD");
        btnForward.SetActive(true);
        btnPause.SetActive(false);
    }

    void OnReturnClickEventHandler(GameObject go)
    {
        // Pausing stops Update's timers while the dialog is open; confirming ends the run as a
        // loss with a null reward, and cancelling resumes.
        MazeManager.Instance.IsGamePaused = true;

        ConfirmDlg dlg = ConfirmDlg.CreateConfirm(delegate(GameObject sender)
        {
            MazeManager.Instance.IsPass = false;
            MazeManager.Instance.IsGameOver = true;
            tipPanel.SetReward(null);
        }, delegate(GameObject sender)
        {
            MazeManager.Instance.IsGamePaused = false;
        }, LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_end_play.ToString()), true);
    }

    void onReturnPressEventHandler(GameObject go, bool isPressed)
    {
        go.transform.Find("go_bg").gameObject.SetActive(isPressed);
    }

    void OnDecalClickEventHandler(GameObject go)
    {
        // Spray paint needs at least one item and the player's CanDecal; the effect only starts
        // once the use is acknowledged in OnUseMazeItemEventHandler.
        if (decalItemNum == 0)
        {
            return;
        }
        if(!player.CanDecal)
        {
            return;
        }
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazeDecalItem);
    }

    void OnRushClickEventHandler(GameObject go)
    {
        if (rushItemNum == 0)
        {
            return;
        }
        // Only requested when no rush is counting down, that is, when the timer holds its idle
        // value of 10.
        if (runBeginTime != 10.0f)
        {
            return;
        }
        //发送请求
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazeRushItem);         
    }

    void OnNavClickEventHandler(GameObject go)
    {
        if (navItemNum == 0)
        {
            return;
        }

        if (navBeginTime != 10.0f)
        {
            return;
        }
        //发送请求
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazNavItem);         
    }

    /// <summary>
    /// Handles the acknowledgement of an item use: rush and nav restart their 10 s timers and set
    /// the flags that Update then drives; decal broadcasts the spray event for the scene to act on.
    /// </summary>
    void OnUseMazeItemEventHandler(int type)
    {
        if (type == (int)KnapsackType.MazeRushItem)
        {
            runBeginTime = 10.0f;
            isRun = true;

            // Kept so Update can restore the speed when the rush ends; until then Update
            // overwrites MoveSpeed with newMoveSpeed every frame.
            oldMoveSpeed = player.MoveSpeed;
        
        }
        else if (type == (int)KnapsackType.MazeDecalItem)
        {
            EventNotificationCenter.GetInstance().Broadcast("ITEM_SPRAY_PAINT_EVENT");

        }
        else if (type == (int)KnapsackType.MazNavItem)
        {
            navBeginTime = 10.0f;
            isNav = true;
            arrow.SetActive(true);
            // curNode is the path node for the player's cell and nexNode the one after it; Update
            // aims the arrow from the first to the second.
            curNode = MazeNav.Instance.AStarPathFind(player.curPosIndex);
            nexNode = curNode.next;
        }
    }
    /// <summary>
    /// Current and next node on the navigation path, updated by the OnNextMove handler and read by
    /// Update to aim the arrow.
    /// </summary>
    MazeNav.ANode curNode;
    MazeNav.ANode nexNode;
    /// <summary>
    /// Set through KnapsackChangeFun, the callback given to the knapsack tip, so OnKnapsack does
    /// not open a second one.
    /// </summary>
    bool isKnapsackOpen = false;
    void Update()
    {
        // Over, passed or paused freezes the level timer and both item timers and hides the arrow.
        if (MazeManager.Instance.IsGameOver || MazeManager.Instance.IsPass || MazeManager.Instance.IsGamePaused)
        {
            arrow.SetActive(false);
            return;
        }

        if (isRun)
        {
            runBeginTime -= Time.deltaTime;
            // On expiry the old speed comes back and the timer returns to its idle 10, so the rush
            // can be used again.
            if (runBeginTime <= 0.0f)
            {
                player.MoveSpeed = oldMoveSpeed;
                labRunTime.text = "00:00";
                runBeginTime = 10.0f;
                isRun = false;
            }
            else
            {
                player.MoveSpeed = newMoveSpeed;
                // TimeToString receives whole seconds; 7.8 s left shows as 7.
                labRunTime.text = MazeManager.Instance.TimeToString((int)runBeginTime);
            }
        }

        if (isNav)
        {
            navBeginTime -= Time.deltaTime;
            // Expiry clears isNav; the next frame takes the else branch and hides the arrow.
            if (navBeginTime <= 0.0f)
            {
                labNavTime.text = "00:00";
                navBeginTime = 10.0f;
                isNav = false;
            }
            else
            {
                    
                labNavTime.text = MazeManager.Instance.TimeToString((int)navBeginTime);
            }

            if (nexNode != null)
            {
                arrow.SetActive(true);
                // Grid pos (x, y) maps to world (y, 0, -x). From (2,3) to (3,3): (3,0,-3) −
                // (3,0,-2) = (0,0,-1), so the arrow faces −z.
                Vector3 v = new Vector3((float)nexNode.pos.y, 0, (float)(-nexNode.pos.x)) - new Vector3((float)curNode.pos.y, 0, (float)(-curNode.pos.x));
                arrow.transform.forward = Vector3.Normalize(v);
            }
        }
        else
        {
            arrow.SetActive(false);
        }
        counter -= Time.deltaTime;
        TimeTick = (int)(counter);
        labTime.text = MazeManager.Instance.TimeToString(TimeTick);
    }

    /// <summary>
    /// IsEmpty == 0 means a saved run exists, so time and reward totals resume from
    /// MazeManager.Doc; otherwise the time limit comes from the current config and the totals start
    /// at zero.
    /// </summary>
    void InitUI()
    {
        dirStartRot = dir.rotation;

        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            TimeTick = MazeManager.Instance.Doc.CurTime;
            counter = TimeTick;
            labTime.text = MazeManager.Instance.TimeToString(TimeTick);
        }
        else
        {
            counter = (float)MazeManager.Instance.CurConfig.TimeLimit;
            TimeTick = MazeManager.Instance.CurConfig.TimeLimit;
            labTime.text = MazeManager.Instance.TimeToString(TimeTick);
        }

        labDiffTitle.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_title.ToString());
        int type = MazeManager.Instance.CurConfig.Type;
        // Config type 1 is labelled easy; every other value is labelled hard.
        if (type == 1)
        {
            labDiff.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_easy.ToString());
        }
        else
        {
            labDiff.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_hard.ToString());
        }

        if (null != icon)
        {
            // Star and level come from the session's sailor, icon and name from the token
            // manager's entry with the same ID; the name colour is indexed by star.
            SailorInfo si = MazeManager.Instance.Sailors[MazeManager.Instance.CurSailorID];
            SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(si.GetID());
            NGUIUtility.SetPlayerIcon(icon.transform, sailorInfo.GetIcon(), false);

            NGUIUtility.SetLabelText(sailorInfo.GetLocalName(), sailorNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[si.GetStar()], sailorNameTrans.transform);
            NGUIUtility.SetLabelText(si.GetLevel().ToString(), sailorLevelTrans);
        }

        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            curAddCoin = MazeManager.Instance.Doc.CurCoin;
            curAddExp = MazeManager.Instance.Doc.CurExp;
            curAddMat = MazeManager.Instance.Doc.CurMat;
        }
        else
        {
            curAddCoin = 0;
            curAddExp = 0;
            curAddMat = 0;
        }

        labCoin.targetLabel.text = curAddCoin.ToString();
        labExp.targetLabel.text = curAddExp.ToString();
        labMat.targetLabel.text = curAddMat.ToString();

        // Seeding MazeManager's totals here keeps them equal to the panel's totals before any
        // reward arrives.
        MazeManager.Instance.totalCoin = curAddCoin;
        MazeManager.Instance.totalExp = curAddExp;
        MazeManager.Instance.totalMat = curAddMat;

        // The result panel stays hidden until DelayPop or a confirm dialog fills it.
        tipPanel.gameObject.SetActive(false);

        btnReturn.transform.Find("Label").gameObject.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(LanguageBasicKey.basic_return.ToString());
    }

    /// <summary>
    /// Refreshes the three item counts that the click handlers check.
    /// </summary>
    private void UpdateItem()
    {
        KnapsackItem kItem1 = KnapsackManager.GetInstance().Get(KnapsackType.MazeRushItem);
        KnapsackItem kItem2 = KnapsackManager.GetInstance().Get(KnapsackType.MazeDecalItem);
        KnapsackItem kItem3 = KnapsackManager.GetInstance().Get(KnapsackType.MazNavItem);
        decalItemNum = kItem2.GetNum();
        rushItemNum = kItem1.GetNum();
        navItemNum = kItem3.GetNum();
    }

    /// <summary>
    /// A box reward is added to the totals and saved straight away through MazeDocSaver, so a
    /// reload keeps it.
    /// </summary>
    void OnOpenBoxEventHandler(MiniJson.JsonValue reward)
    {
        UpdateAttrib(reward);
        MazeDocSaver.Instance.SaveOnce();
    }

    void OnEndNetEventHandler(MiniJson.JsonValue reward)
    {
        UpdateAttrib(reward);
        // The counter animation gets one second before the result panel appears.
        StartCoroutine(DelayPop(reward, 1f));
    }

    /// <summary>
    /// Animates each label from its old total by the added amount; only positive amounts count.
    /// Coin and exp come from addCoin and addSailorExp, and the four material kinds add into one
    /// total: 3 MetallAir and 2 MetallFire take 10 to 13, then 15.
    /// </summary>
    void UpdateAttrib(MiniJson.JsonValue reward)
    {
        if (reward.Get("addCoin").GetInt() > 0)
        {
            int startC = curAddCoin;
            labCoin.Play(startC, reward.Get("addCoin").GetInt());

            curAddCoin = startC + reward.Get("addCoin").GetInt();
            MazeManager.Instance.totalCoin = curAddCoin;
        }
        if (reward.Get("addSailorExp").GetInt() > 0)
        {
            int startE = curAddExp;
            labExp.Play(startE, reward.Get("addSailorExp").GetInt());
            curAddExp = startE + reward.Get("addSailorExp").GetInt();
            MazeManager.Instance.totalExp = curAddExp;
        }

        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.Init(reward);
        KnapsackItem kItem = null;
        kItem = rewardInfo.GetItem(KnapsackType.MetallAir);
        if (kItem != null && kItem.GetNum() > 0)
        {
            int startMat = curAddMat;
            labMat.Play(startMat, kItem.GetNum());
            curAddMat = startMat + kItem.GetNum();
        }
        kItem = rewardInfo.GetItem(KnapsackType.MetallWater);
        if (kItem != null && kItem.GetNum() > 0)
        {
            int startMat = curAddMat;
            labMat.Play(startMat, kItem.GetNum());
            curAddMat = startMat + kItem.GetNum();

        }
        kItem = rewardInfo.GetItem(KnapsackType.MetallFire);
        if (kItem != null && kItem.GetNum() > 0)
        {
            int startMat = curAddMat;
            labMat.Play(startMat, kItem.GetNum());
            curAddMat = startMat + kItem.GetNum();
        }
        kItem = rewardInfo.GetItem(KnapsackType.MetallSoil);
        if (kItem != null && kItem.GetNum() > 0)
        {
            int startMat = curAddMat;
            labMat.Play(startMat, kItem.GetNum());
            curAddMat = startMat + kItem.GetNum();
        }
        MazeManager.Instance.totalMat = curAddMat;
    }



    /// <summary>
    /// Hides the player at once, waits dt seconds, then fills the result panel with reward and
    /// marks the run passed and over, which stops Update.
    /// </summary>
    IEnumerator DelayPop(MiniJson.JsonValue reward, float dt)
    {
        NGUITools.SetActive(player.gameObject, false);
        yield return new WaitForSeconds(dt);
        tipPanel.SetReward(reward);
        MazeManager.Instance.IsPass = true;
        MazeManager.Instance.IsGameOver = true;
    }

    /// <summary>
    /// Pauses the game and opens the knapsack tip with the saved treasure data.
    /// </summary>
    public void OnKnapsack()
    {
        if (!isKnapsackOpen)
        {
            MazeManager.Instance.IsGamePaused = true;
            FishMaterialKnapsackTipController.MazeCreate(MazeManager.Instance.Doc.TreasureData, KnapsackChangeFun);
        }
    }
    void KnapsackChangeFun(bool newState)
    {
        isKnapsackOpen = newState;
    }
    /// <summary>
    /// Works like the return button, but a confirmed quit shows the treasure collected so far,
    /// built by MakeDictionaryToJson.
    /// </summary>
    public void OnPause()
    {
        MazeManager.Instance.IsGamePaused = true;

        ConfirmDlg dlg = ConfirmDlg.CreateConfirm(delegate(GameObject sender)
        {
            MazeManager.Instance.IsPass = false;
            MazeManager.Instance.IsGameOver = true;
            MiniJson.JsonValue v = MakeDictionaryToJson(MazeManager.Instance.TreasureData);
            tipPanel.SetReward(v);
        }, delegate(GameObject sender)
        {
            MazeManager.Instance.IsGamePaused = false;
        }, LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_end_play.ToString()), true);
        // A 2000×2000 collider centred on the dialog makes touches around it land on the dialog.
        BoxCollider col = dlg.gameObject.AddComponent<BoxCollider>();
        col.center = Vector3.zero;
        col.size = new Vector3(2000, 2000);
    }

    /// <summary>
    /// Returns null for an empty dictionary, the same reward the return button passes; otherwise
    /// {"rewardInfo":[{"type":n,"num":count},...]} with n the enum's integer value.
    /// </summary>
    MiniJson.JsonValue MakeDictionaryToJson(Dictionary<KnapsackType, int> data)
    {
        if (data.Count > 0)
        {
            MiniJson.JsonValue root = new MiniJson.JsonValue();
            MiniJson.JsonValue rewardJson = MiniJson.JsonValue.Array();
            foreach (KeyValuePair<KnapsackType, int> kvp in data)
            {
                MiniJson.JsonValue rJson = MiniJson.JsonValue.Object();
                rJson.Add("type", (int)kvp.Key);
                rJson.Add("num", kvp.Value);
                rewardJson.Add(rJson);
            }
            root.Add("rewardInfo", rewardJson);
            return root;
        }
        return null;
    }

    /// <summary>
    /// 缩放视野
    /// </summary>
    public void OnAddScale(GameObject go)
    {
        // Steps of 0.05 clamped to 0..1, so 0.98 goes to 1.0 rather than 1.03.
        scaleSlider.value = Mathf.Clamp(scaleSlider.value + 0.05f, 0.0f, 1.0f);
        OnBrodcast();
    }

    /// <summary>
    /// 缩放视野
    /// </summary>
    public void OnMinusScale(GameObject go)
    {
        scaleSlider.value = Mathf.Clamp(scaleSlider.value - 0.05f, 0.0f, 1.0f);
        OnBrodcast();
    }

    public void OnUpdatePercent(GameObject go)
    {
        OnBrodcast();
    }

    /// <summary>
    /// Any drag of the slider rebroadcasts the scale from its current value.
    /// </summary>
    public void OnDragPercent(GameObject go, Vector2 delta)
    {
        OnBrodcast();
    }

    void OnBrodcast()
    {
        // The extra clamp keeps the result within MIN_SCALE..MAX_SCALE even if the slider value
        // leaves 0..1.
        float value = Mathf.Clamp(MIN_SCALE + scaleSlider.value * (MAX_SCALE - MIN_SCALE), MIN_SCALE, MAX_SCALE);
        OnBrodcast(value);
    }

    void OnBrodcast(float f)
    {
        // Every broadcast also stores the slider position, which Start reads back the next time
        // the panel opens.
        EventNotificationCenter.GetInstance().Broadcast<float>("SailorScale", f);
        SessionManager.GetInstance().SetMazeSliderValue(scaleSlider.value);
    }
}
