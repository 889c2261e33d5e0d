/*
 * Drives the artifact panel: browsing artifacts with the left and right buttons, showing seven
 * energy balls through ArtifactBallController, and sending unlock or step requests to the server.
 * NextFrame loads the list from ArtifactManager, chooses the starting artifact and ball, creates
 * the balls and draws the page dots. Paging runs PlayReplaceAction: a shrink tween, a model swap
 * when the shrink completes, a grow tween, and then OnPageAnimFinish reloads the level config,
 * target ball and button state. HideFUMOBtn sets artifactState, which FillRequest uses to pick the
 * protocol and RequestSuccess uses to read the reply. Update polls the ball controller to restore
 * the buttons after a level-up animation.
 */
using MiniJson;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class ArtifactController : UIRootComponent
{   
    /// <summary>
    /// Number of balls created, and the range 1..7 that SelectBallId scans.
    /// </summary>
    private const int BALLCOUNT = 7;

    /// <summary>
    /// Values of artifactState: FUMO sends step requests, UNLOCK sends unlock requests.
    /// </summary>
    private const int FUMO = 1;

    private const int UNLOCK = 0;

    private const int FULL = 10;

    public GameObject closeBtn;

    public ArtifactPropView propView;
    public UISlider matProgress;
    public UILabel upgradeLabel;
    public GameObject energyBall;
    public GameObject ball;
    public GameObject knapsackSelectObj;
    public Color curArtifactSelectColor;
    public UIArtifactContainer curArtifact;
    public GameObject leftBtnObj;
    public GameObject rightBtnObj;
    public GameObject fumoBtnObj;
    public GameObject knapsackBtnObj;
    public GameObject lockBtnObj;
    public GameObject upGradeObj;
    public GameObject knapsackDescObj;
    public Camera camera;
    public UILabel curArtifactPointLabel;

    public TouchHandler selectBall;

    public float startScale;
    public float playScaleSpeed;

    private GameObject ballObject;
    private GameObject selectBallObj_;
    private ArtifactLevelConfig curLevelConfig_;
    private ArtifactInfo curArtifactInfo_;
    private List<ArtifactInfo> artifactInfos_;
    private ArtifactBallController ballController;
    private UIComponent root_;
    private EaseType scaleEaseType_;
    private bool isOpenMask_;
    private bool isAnim_;
    private bool isUpgrade_;
    private bool isUsingKnapsack_;

    /// <summary>
    /// Wraps the selected page dot in NGUI colour markup; {0} is filled by NGUITools.EncodeColor.
    /// </summary>
    private string POINT_SELECT_FORMAT = "[{0}].[-]";
    private string NUM_FORMAT = "{0}/{1}";
    private string NUM_STONE = "{0}/1";

    private int type;
    /// <summary>
    /// Starts as FUMO until HideFUMOBtn sets it from the artifact's lock state.
    /// </summary>
    private int artifactState = 1;
    /// <summary>
    /// Serves as the 1-based id of the first artifact and as the ball id restored after a level-up.
    /// </summary>
    private int firstArtifact_ = 1;
    /// <summary>
    /// 1-based position in artifactInfos_ of the artifact shown at open.
    /// </summary>
    private int curArtifactId = 1;
    /// <summary>
    /// 1-based id of the ball the next step request targets.
    /// </summary>
    private int ballId_ = 1;
    /// <summary>
    /// Every instantiated ball, kept so OnDestroy can remove them all.
    /// </summary>
    private List<GameObject> energyBallInfo_ = new List<GameObject>();

    private static string GUI_PATH = "GUI/Artifact/ArtifactPanel";
    /// <summary>
    /// Awake runs during Instantiate, so the button handlers are already wired when Init runs.
    /// </summary>
    public static ArtifactController Create()
    {
        GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        ArtifactController artifact = gameObj.GetComponent<ArtifactController>();
        artifact.Init();
        return artifact;
    }

    /// <summary>
    /// The refresh listener added here is removed in OnClose.
    /// </summary>
    public override void Awake()
    {
        UIManager.GetInstance().EnableScreens(false);
        UIEventListener.Get(closeBtn).onClick = OnClose;
        UIEventListener.Get(leftBtnObj).onClick = OnLeft;
        UIEventListener.Get(rightBtnObj).onClick = OnRight;
        UIEventListener.Get(fumoBtnObj).onClick = OnReinforce;
        UIEventListener.Get(lockBtnObj).onClick = OnLock;
        selectBall = energyBall.GetComponent<TouchHandler>();
        ballController = energyBall.GetComponent<ArtifactBallController>();
        EventNotificationCenter.GetInstance().AddListener("ArtifactManager_Refresh_Event", RefreshArtiData);
        base.Awake();
    }

    /// <summary>
    /// While an upgrade is pending, keeps the step and description buttons hidden until the ball
    /// controller clears its upgrade flag, then shows them and ends the wait.
    /// </summary>
    public void Update()
    {
        if (isUpgrade_)
        {
            if (ballController.GetIsUpGrade())
            {
                if (fumoBtnObj.active)
                {
                    fumoBtnObj.SetActive(false);
                    knapsackDescObj.SetActive(false);
                }
            }
            else
            {
                fumoBtnObj.SetActive(true);
                knapsackDescObj.SetActive(true);
                isUpgrade_ = false;
            }
        }
    }

    /// <summary>
    /// Order matters here: the artifact must be chosen before its level config is loaded, the
    /// config before SelectBallId reads its level, and ballId_ before the balls are created with
    /// that ball selected.
    /// </summary>
    public override void NextFrame()
    {
        artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();

        if (artifactInfos_ == null || artifactInfos_.Count == 0)
        {
            // With no artifacts the panel is hidden and nothing else is set up.
            NGUITools.SetActive(gameObject, false);
            return;
        }

        SelectFirstArtifact();

        // curArtifactId is 1-based, so both branches take the entry at curArtifactId - 1.
        if (curArtifactId == firstArtifact_)
        {
            curArtifactInfo_ = artifactInfos_[0];
            GameObject model = ArtifactFactory.GetInstance().CreateArtifactModel(curArtifactInfo_.GetId());
            curArtifact.SetScale(model.transform.localScale);
            curArtifact.SetArtifactModel(model);
        }
        else
        {
            curArtifactInfo_ = artifactInfos_[curArtifactId - 1];
            GameObject model = ArtifactFactory.GetInstance().CreateArtifactModel(curArtifactInfo_.GetId());
            curArtifact.SetScale(model.transform.localScale);
            curArtifact.SetArtifactModel(model);
        }
        

        curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig(curArtifactInfo_, ballId_);


        SelectBallId();
        CreateArtifactBall(ballId_);
        // A locked artifact has its balls hidden.
        if (!ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
        {
            ballController.DestroyAllBall();
        }
        isUsingKnapsack_ = false;
        // IndexOf gives a 0-based index, which SetCurArtifactPoint expects.
        int curIndex = artifactInfos_.IndexOf(curArtifactInfo_);
        SetCurArtifactPoint(curIndex, artifactInfos_.Count);
        
        SetAttrDetail();
        HideFUMOBtn();
    }

    /// <summary>
    /// Walks the list in order, adding one to curArtifactId for each artifact that IsArtifactMax
    /// reports as maxed, and stops at the first one that is not. Example: with 3 artifacts and only
    /// the first two maxed, curArtifactId ends at 3. Going past Count wraps it back to 1.
    /// </summary>
    private void SelectFirstArtifact()
    {
        foreach (ArtifactInfo info in artifactInfos_)
        {
            if (!propView.IsArtifactMax(info, ballId_))
            {
                break;
            }
            curArtifactId++;
            if (curArtifactId > artifactInfos_.Count)
            {
                curArtifactId = firstArtifact_;
            }
        }
    }

    /// <summary>
    /// Picks the first ball, from 1 to 7, whose exp at the current level is 0. Example: balls 1 to
    /// 3 nonzero gives 4. If every ball has exp, ballId_ keeps its previous value.
    /// </summary>
    private void SelectBallId()
    {
        for (int index = 1; index < BALLCOUNT + 1; index++)
        {
            if (curArtifactInfo_.GetExpByBallId(index, curLevelConfig_.GetLevel()) == 0)
            {
                ballId_ = index;
                break;
            }
        }
    }

    public void Init()
    {
        UIManager.GetInstance().Enable3DCamera(false);
        isOpenMask_ = false;
        UIManager.GetInstance().HideMaskLayer();
        isUpgrade_ = false;
    }
    

    /// <summary>
    /// Ends the panel, removes the refresh listener and destroys the created balls.
    /// </summary>
    private void OnClose(GameObject go)
    {
        End();
        UIManager.GetInstance().HideMaskLayer();
        EventNotificationCenter.GetInstance().RemoveListener("ArtifactManager_Refresh_Event", RefreshArtiData);
        OnDestroy();
    }

    /// <summary>
    /// Does nothing before NextFrame has loaded data. Otherwise it reloads the list and swaps in
    /// the fresh entry that has the current artifact's id.
    /// </summary>
    private void RefreshArtiData()
    {
        if (artifactInfos_ == null)
        {
            return;
        }
        if (curArtifactInfo_ == null)
        {
            return;
        }
        artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();
        foreach (ArtifactInfo info in artifactInfos_)
        {
            if (info.GetId() == curArtifactInfo_.GetId())
            {
                BJDebug.Log("is change " + Time.deltaTime);
                curArtifactInfo_ = info;
                break;
            }
        }
    }

    private void SetAttrDetail()
    {
        propView.Refresh(curArtifactInfo_, ballId_);
    }

    /// <summary>
    /// Shows the level item's description as a tip at the clicked button, with a fixed font size of
    /// 14.
    /// </summary>
    private void OnKnapsackDesc(GameObject go)
    {
        KnapsackItem item = KnapsackManager.GetInstance().Get(ArtifactUtility.GetKnapsackTypeForLevel());
        KnapsackItemHelper helper = KnapsackItemHelper.Create(item);

        string desc = helper.GetDesc();
        int fontSize = 14;
        LightTipController.Create(desc, fontSize, go.transform.position);
    }
    /// <summary>
    /// Paging is ignored while an upgrade animation is pending.
    /// </summary>
    private void OnLeft(GameObject go)
    {
        if (isUpgrade_)
        {
            return;
        }
        curArtifactInfo_ = GetPreArtifactInfo(curArtifactInfo_);
        StartCoroutine( PlayReplaceAction());
    }

    private void OnRight(GameObject go)
    {
        if (isUpgrade_)
        {
            return;
        }
        curArtifactInfo_ = GetNextArtifactInfo(curArtifactInfo_);
        StartCoroutine(PlayReplaceAction());
    }


    /// <summary>
    /// Shrinks the current model to its saved scale times startScale; OnDisappearLastArtifact then
    /// swaps in the new model. After the wait, the new model starts at that shrunken scale and
    /// grows to its own saved scale. Example: saved scale (2,2,2) with startScale 0.5 shrinks to
    /// (1,1,1).
    /// </summary>
    private System.Collections.IEnumerator PlayReplaceAction()
    {
        Vector3 startScaleVec = curArtifact.GetScale();
        startScaleVec *= startScale;
        HOTween.To(curArtifact.GetArtifactModel(), playScaleSpeed, new TweenParms().Prop("localScale", startScaleVec).OnComplete(OnDisappearLastArtifact)).Play();

        yield return new WaitForSeconds(playScaleSpeed);

        curArtifact.GetArtifactModel().localScale = startScaleVec;
        HOTween.To(curArtifact.GetArtifactModel(), playScaleSpeed, new TweenParms().Prop("localScale", curArtifact.GetScale()).OnComplete(OnPageAnimFinish).Ease(scaleEaseType_)).Play();
    }

    /// <summary>
    /// Stores the new model's prefab scale as the target for the grow tween before zeroing its
    /// transform.
    /// </summary>
    private void OnDisappearLastArtifact()
    {
        GameObject model = ArtifactFactory.GetInstance().CreateArtifactModel(curArtifactInfo_.GetId());
        curArtifact.DestroyArtifact();
        curArtifact.SetScale(model.transform.localScale);
        curArtifact.SetArtifactModel(model);
        model.transform.localScale = new Vector3(0, 0, 0);
    }

    private void OnPageAnimFinish()
    {
        // Uses the previous artifact's ballId_ to load the config, and SelectBallId then
        // recomputes ballId_ for this artifact.
        curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig(curArtifactInfo_, ballId_);
        SelectBallId();
        if (ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
        {
            ballController.RefreshBall(curArtifactInfo_, ballId_);
        }
        else
        {
            ballController.DestroyAllBall();
        }
        int curIndex = artifactInfos_.IndexOf(curArtifactInfo_);
        SetCurArtifactPoint(curIndex, artifactInfos_.Count);
        RefreshData();
    }

    private void RefreshData()
    {
        SetAttrDetail();
        HideFUMOBtn();
    }

    /// <summary>
    /// Rejected while the ball animation runs. It checks coins against the current level config
    /// (and opens the coin exchange if short), then checks every cost item in the knapsack before
    /// sending.
    /// </summary>
    private void OnReinforce(GameObject go)
    {
        if(ballController.IsAnim())
        {
            return;
        }

        if (PlayerInfo.GetInstance().GetCoin() < curLevelConfig_.GetCostCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            MoneyToCoinController.Create();
            return;
        }
        List<KnapsackItem> items = curLevelConfig_.GetCostInfo().GetCostItems();
        foreach(KnapsackItem item in items)
        {
            if (KnapsackManager.GetInstance().GetItemNum(item.GetItemType()) < item.GetNum())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_stone_not_enough.ToString()));
                return;
            }
        }
        FillRequest(type);
    }

    /// <summary>
    /// Checks coins against the artifact config, then checks each fragment of this artifact's id; a
    /// null cost skips the fragment check.
    /// </summary>
    private void OnLock(GameObject go)
    {
        ArtifactConfig config = ArtifactManager.GetInstance().GetArtifactConfig(curArtifactInfo_.GetId());
        RewardInfo reward = config.GetCostInfo();
        if (PlayerInfo.GetInstance().GetCoin() < config.GetCostCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        List<KnapsackItem> fragments = reward != null ? reward.GetCostItems() : null;
        if (reward != null)
        {
            foreach (KnapsackItem fragment in fragments)
            {
                if (FragmentManager.GetInstance().GetNumByType(fragment.GetItemType(), curArtifactInfo_.GetId().ToString()) < fragment.GetNum())
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_stone_not_enough.ToString()));
                    return;
                }
            }
        }
        FillRequest(UNLOCK);
    }

    /// <summary>
    /// Toggles the knapsack selection marker; it is refused when the item count is 0.
    /// </summary>
    private void OnKnapsack(GameObject go)
    {
        int num = int.Parse(KnapsackManager.GetInstance().GetItemNum(ArtifactUtility.GetKnapsackTypeForLevel()).ToString());
        if (num == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_stone_not_enough.ToString()));
            return;
        }
        isUsingKnapsack_ = !isUsingKnapsack_;
        NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack_);
    }

    /// <summary>
    /// Builds one dot per artifact and colours only the dot at curIndex. Example: curIndex 1 and
    /// total 3 give a plain dot, the coloured dot, and a plain dot.
    /// </summary>
    public void SetCurArtifactPoint(int curIndex, int total)
    {
        string pointTxt = string.Empty;
        for(int index = 0; index < total; index++)
        {
            if(curIndex == index)
            {
                pointTxt += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curArtifactSelectColor));
            }
            else
            {
                pointTxt += ".";
            }
        }
        curArtifactPointLabel.text = pointTxt;
    }

    /// <summary>
    /// Steps back with wraparound: with 4 artifacts, index 0 becomes 3.
    /// </summary>
    private ArtifactInfo GetPreArtifactInfo(ArtifactInfo artifactInfo)
    {
        int curIndex = artifactInfos_.IndexOf(artifactInfo);
        curIndex--;
        if (curIndex < 0)
        {
            curIndex = artifactInfos_.Count + curIndex;
        }
        ArtifactInfo info = artifactInfos_[curIndex];
        return info;
    }

    /// <summary>
    /// Steps forward with modulo wraparound: with 4 artifacts, index 3 becomes 0.
    /// </summary>
    private ArtifactInfo GetNextArtifactInfo(ArtifactInfo artifactInfo)
    {
        int curIndex = artifactInfos_.IndexOf(artifactInfo);
        curIndex = (curIndex + 1) % artifactInfos_.Count;
        ArtifactInfo info = artifactInfos_[curIndex];
        return info;
    }

    /// <summary>
    /// Chooses the protocol from artifactState, not from the argument; the lock request carries no
    /// ball id.
    /// </summary>
    private void FillRequest(int type)
    {
        if (artifactState == FUMO)
        {
            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ARTIFACT_STEP, RequestSuccess, RequestFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
            command.AddField("artifactId", curLevelConfig_.GetId());
            command.AddField("ballId", ballId_);
            SocketManager.GetInstance().Send(command);

        }
        else
        {
            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_ARTIFACT_LOCK, RequestSuccess, RequestFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
            command.AddField("artifactId", curLevelConfig_.GetId());
            SocketManager.GetInstance().Send(command);
        }
    }

    private void RequestSuccess(JsonValue jsonData)
    {
        // The currency fields are applied before the reply is read.
        NetUtility.ProcessCurrency(jsonData, true);
        if (artifactState == FUMO)
        {
            int level = jsonData.Get("level").GetInt();
            int state = jsonData.Get("ballState").GetInt();
            // The returned ball state is stored first, so SelectBallId moves past the ball that
            // was just filled.
            curArtifactInfo_.SetExpByBallId(ballId_, curLevelConfig_.GetLevel(), state);
            SelectBallId();
            // The level is compared before SetLevel overwrites it; a change hides the buttons
            // until Update sees the upgrade end, and the target returns to ball 1.
            if (curArtifactInfo_.GetLevel() != level)
            {
                isUpgrade_ = true;
                fumoBtnObj.SetActive(false);
                knapsackDescObj.SetActive(false);
                ballId_ = firstArtifact_;

            }
            curArtifactInfo_.SetLevel(level);
            // The new level is already set, so OnFuMo sees it differ from its recorded level and
            // runs the upgrade effects.
            ballController.OnFuMo(curArtifactInfo_, ballId_);
            curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig(curArtifactInfo_, ballId_);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_success.ToString()));
            ArtifactManager.GetInstance().ArtifactInfoUpdate(curArtifactInfo_.GetId());
            ballController.RefreshBall(curArtifactInfo_, ballId_);
            artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();
            curArtifactInfo_ = ArtifactManager.GetInstance().GetArtifactInfo(curArtifactInfo_);
            HideFUMOBtn();
        }
        // During an upgrade the property view is hidden and refreshed after two seconds.
        if (isUpgrade_)
        {
            propView.curProObj.SetActive(false);
            StartCoroutine(WaitToRefashData());
        }
        else
        {
            SetAttrDetail();
        }
        // At max, the step buttons hide and the exp-full tip appears one second later.
        if (propView.IsArtifactMax(curArtifactInfo_, ballId_))
        {
            fumoBtnObj.SetActive(false);
            knapsackDescObj.SetActive(false);
            StartCoroutine(WaitForFullPrompt());
        }
    }

    /// <summary>
    /// Maps each known status code to a tip; any other code shows nothing, and KNAP_SACK_NUM reuses
    /// the unlock-fail text.
    /// </summary>
    private void RequestFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == (int)ArtifactStatusCode.UNLOCK_ARTIFACT_FAIL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_fail.ToString()));
        }
        if(statusCode == (int)ArtifactStatusCode.UPGRADE_ARTIFACT_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_max_lv.ToString()));
        }
        if (statusCode == (int)ArtifactStatusCode.UPGRADE_ARTIFACT_EXP_FULL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_exp_full.ToString()));
        }
        if (statusCode == (int)ArtifactStatusCode.UPGRADE_ARTIFACT_LOCK)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_lock.ToString()));
        }
        if (statusCode == (int)ArtifactStatusCode.UPGRADE_ARTIFACT_UNLOCK)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock.ToString()));
        }
        if(statusCode == (int)ArtifactStatusCode.KNAP_SACK_NUM)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_fail.ToString()));
        }
    }

    /// <summary>
    /// Restores the screens, sends a non-blocking time sync whose reply handler does nothing, and
    /// shows the mask again only if isOpenMask_ is set.
    /// </summary>
    public override void End()
    {
        UIManager.GetInstance().EnableScreens(true);
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SYNC_TIME, OnPauseLoginOver);
        command.SetIsBlock(false);
        SocketManager.GetInstance().Send(command);
        if (isOpenMask_)
        {
            UIManager.GetInstance().ShowMaskLayer();
        }
        base.End();
    }

    public void OnPauseLoginOver(JsonValue jsonData)
    {
        
    }

    /// <summary>
    /// Creates BALLCOUNT balls under energyBall, named "1" to "7", each starting at an evenly
    /// spaced point in the "energyball" clip, and registers them with ids 1..7. Example: a 7 s clip
    /// makes ball 3 (index 2) start at 2 s.
    /// </summary>
    private void CreateArtifactBall(int cueBall)
    {
        if (ballObject != null)
        {
            ballObject = null;
        }
        for (int index = 0; index < BALLCOUNT; index++)
        {
            ballObject = (GameObject)GameObject.Instantiate(ball);
            ballObject.transform.parent = energyBall.transform;
            ballObject.name = (index + 1).ToString();
            float time = ballObject.animation["energyball"].length / BALLCOUNT;
            ballObject.animation["energyball"].time = index * time;
            energyBallInfo_.Add(ballObject);
            ballObject.animation.Play();
            int id = index + 1;
            ballController.Load(ballObject, curArtifactInfo_, id, ballId_);
        }
    }

    /// <summary>
    /// Destroys every created ball; OnClose calls this directly.
    /// </summary>
    private void OnDestroy()
    {
        for (int index = 0; index < energyBallInfo_.Count; index++)
        {
            Destroy(energyBallInfo_[index]);
        }
    }

    /// <summary>
    /// Sets up one of three button layouts: everything hidden at max, the unlock button for a
    /// locked artifact (artifactState UNLOCK), or the step button for an unlocked one
    /// (artifactState FUMO).
    /// </summary>
    private void HideFUMOBtn()
    {
        if (propView.IsArtifactMax(curArtifactInfo_, ballId_))
        {
            fumoBtnObj.SetActive(false);
            knapsackDescObj.SetActive(false);
            lockBtnObj.SetActive(false);
        }
        else if (!ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
        {
            fumoBtnObj.SetActive(false);
            knapsackDescObj.SetActive(true);
            lockBtnObj.SetActive(true);
            artifactState = UNLOCK;
        }
        else
        {
            lockBtnObj.SetActive(false);
            fumoBtnObj.SetActive(true);
            knapsackDescObj.SetActive(true);
            artifactState = FUMO;
        }
    }

    private IEnumerator WaitForFullPrompt()
    {
        yield return new WaitForSeconds(1f);
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_exp_full.ToString()));
    }

    /// <summary>
    /// Re-shows and refreshes the property view two seconds after a level-up, then shows the
    /// upgrade-success tip.
    /// </summary>
    private IEnumerator WaitToRefashData()
    {
        yield return new WaitForSeconds(2f);
        propView.curProObj.SetActive(true);
        SetAttrDetail();
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_upgrade_succeess.ToString()));
    }
}
