/*
 * Panel that lists the player's treasure-map items; picking one starts a treasure battle on the
 * server and hands the result to the map. Items are rebuilt on each refresh and fly in one at a
 * time, with each tween chain ending in ScaleComplete, which advances curIndex and creates the
 * next row. A pick passes a series of guards, possibly a confirmation, then sends the fight
 * request. isFighting blocks further picks until a failure reply clears it or a success closes the
 * panel. The chat widget is hidden on Start and shown again by OnClose.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class TreasureController : UIMaskComponent
{
    private const string GUI_PATH = "GUI/Transcript/Treasure/TreasurePanel";

    public Transform remainTrans;
    public GameObject uiGrid;

    public Transform closeName;

    private bool isFighting = false;

    /// <summary>
    /// Target slot for each item in display order; it needs at least as many entries as there are
    /// treasure-map items.
    /// </summary>
    public Vector3[] pos;

    private List<TreasureListItemController> items_ = new List<TreasureListItemController>();

    private List<KnapsackItem> data_ = new List<KnapsackItem>();

    private MapController mapController_;
    private TreasureListItemController selectItemController_;

    private int curIndex;

    public static TreasureController Create(MapController mapController)
    {
        // Loads and instantiates the panel prefab, then initialises it with the map that will run
        // the treasure game.
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        TreasureController component = obj.GetComponent<TreasureController>();
        component.Init(mapController);

        return component;
    }

    public void Init(MapController mapController)
    {
        mapController_ = mapController;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_click_screen_back"), closeName);
        HOTween.To(closeName.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f))).Play();

        RequireRefresh();

        RefreshUI();
    }

    public override void NextFrame()
    {
        RefreshUI();
    }

    public override void Start()
    {
        UIManager.GetInstance().chatWidget_.gameObject.active = false;
        base.Start();
    }

    public void RequireRefresh()
    {
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_treasure_remain_notify"), TranscriptManager.GetInstance().GetAvailableTreasureCount()), remainTrans);
    }

    /// <summary>
    /// Ends the existing rows and restarts the fly-in from the first item; NextFrame calls this
    /// too, so the list is rebuilt from the knapsack each time.
    /// </summary>
    public void RefreshUI()
    {
        foreach (TreasureListItemController itemController in items_)
        {
            itemController.End();
        }
        items_.Clear();

        curIndex = 0;

        data_ = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.TreasureMap);

        OneByOne();
    }

    /// <summary>
    /// Stops once every item has a row. Each row starts large below the view and tweens toward its
    /// slot, and CreateComplete continues the chain.
    /// </summary>
    void OneByOne()
    {
        if (curIndex >= data_.Count)
        {
            return;
        }


        TreasureListItemController itemController = TreasureListItemController.Create(data_[curIndex], uiGrid.gameObject);

        itemController.SetCallback(OnFight);

        items_.Add(itemController);

        SetStartState(itemController.gameObject);

        HOTween.To(itemController.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f))).Play();

        // The row's GameObject travels in the tween parameters so CreateComplete can finish its
        // scale.
        HOTween.To(itemController.transform, 0.15f, new TweenParms().Prop("localPosition", pos[curIndex]).OnComplete(CreateComplete, new object[] { itemController.gameObject })).Play();

    }

    void SetStartState(GameObject preObj)
    {
        preObj.transform.localScale = new Vector3(2, 2, 2);
        preObj.transform.localPosition = new Vector3(0, -810, 0);
    }

    /// <summary>
    /// Settles the row to normal scale over 0.05 seconds, then ScaleComplete moves to the next
    /// item, so each row takes about 0.2 seconds after the 0.15-second move.
    /// </summary>
    void CreateComplete(TweenEvent e)
    {
        GameObject itemObj = (GameObject)((object[])e.parms)[0];
        HOTween.To(itemObj.gameObject.transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).OnComplete(ScaleComplete)).Play();
    }

    void ScaleComplete()
    {
        curIndex++;
        OneByOne();
    }

    /// <summary>
    /// Guards run in order: a fight already pending, no remaining treasure attempts, a scene
    /// loading, no item left, coins full. Near-full coins ask for confirmation, whose accept calls
    /// JumpToRequest; otherwise the request is sent at once. The selected row is recorded before
    /// the guards so the confirmation path can use it.
    /// </summary>
    public void OnFight(ListItemController itemController)
    {
        if (isFighting)
            return;

        selectItemController_ = (TreasureListItemController)itemController;

        if (TranscriptManager.GetInstance().GetAvailableTreasureCount() <= 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_treasure_time_not_enough"));
            return;
        }

        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            return;
        }

        if (selectItemController_.GetItem().GetNum() <= 0)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), KnapsackManager.GetInstance().GetItemName((KnapsackType)selectItemController_.GetItem().GetID())));
            return;
        }

        if (PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
            return;
        }

        if (PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.TreasureFullCoinDiff))
        {
            UIConfirmController.CreateWithText(JumpToRequest, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
            return;
        }


        JumpToRequest(gameObject);

    }

    /// <summary>
    /// Ignores the button object and fights with the row chosen in OnFight.
    /// </summary>
    public void JumpToRequest(GameObject go)
    {
        OnRequest(selectItemController_);
    }

    /// <summary>
    /// Sets isFighting before sending so repeated taps are ignored; the battle uses the item's id
    /// as the enemy and a single player id.
    /// </summary>
    public void OnRequest(TreasureListItemController itemController)
    {
        isFighting = true;

        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_TREASURE_FIGHT, OnFightSuccess, OnFightFail);
        MiniJson.JsonValue array = MiniJson.JsonValue.Array();

        array.Add(PlayerInfo.GetInstance().GetUserId());

        socketNetCommand.AddField("gpIds", array);
        socketNetCommand.AddField("battleInfo", BattleSceneResultController.WrapBattleInfo(BattleFightId.treasure, "enemyId", itemController.GetItem().GetID(), 0));

        SocketManager.GetInstance().Send(socketNetCommand);
    }

    /// <summary>
    /// Wraps the reply with the item id, registers a treasure steps page unless the guide is
    /// running, starts the map's treasure game, then closes the panel.
    /// </summary>
    void OnFightSuccess(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue result = BattleTreasureController.Wrap(json.Get("root"), selectItemController_.GetItem().GetID());

        TreasurePage treasurePage = new TreasurePage();
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(treasurePage);
        }

        mapController_.PlayTreasureGame(result);

        EndWithMask();

    }

    /// <summary>
    /// Failure only clears the flag so the player can try another item.
    /// </summary>
    void OnFightFail(MiniJson.JsonValue json)
    {
        isFighting = false;
    }

    public void OnClose()
    {
        UIManager.GetInstance().chatWidget_.gameObject.active = true;
        EndWithMask();
    }


}
