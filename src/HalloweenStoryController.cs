/*
 * Runs the Halloween story panel. Create instantiates the prefab and calls Init, which switches
 * the music, turns off the 3D camera and mask layer, stores the callback and fills the text
 * labels. NextFrame lists the story reward items, and Update counts down the event's remaining
 * time. OnFight asks the server to start the battle, and the reply either loads the battle scene
 * or shows a tip. Awake hides the other screens, and OnClose brings them back, syncs time and
 * restores the main music.
 */
using System;
using UnityEngine;

public class HalloweenStoryController : UIComponent {
    private const string GUI_PATH = "Actives/Halloween/HalloweenStoryController";

    private const string BOSS_SHIP = "boss_5";

    /// <summary>
    /// This story id is used both to fetch the story config and to build the battle info.
    /// </summary>
    private int halloweenId_ = 1000;

    public LanguageHalloweenTextPair title;

    public LanguageHalloweenTextPair desc_title;

    public LanguageHalloweenTextPair desc;

    public LanguageHalloweenTextPair challenge_title;

    public LanguageHalloweenTextPair challenge_desc;

    public Transform challenge_times;

    public Transform shipParent;

    public Transform timeTrans;

    public UIGrid uiGrid;

    public GameObject preItem;

    private EventStoryConfig halloweenConfig_;

    private TimeSpan timespan_;

    private SystemDelegate.VoidDelegate callback_;

    public static HalloweenStoryController Create(SystemDelegate.VoidDelegate callback = null) {
        // Loads the same resource path as GUI_PATH and runs Init on the new component right away.
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Actives/Halloween/HalloweenStoryController"));
        HalloweenStoryController component = gameObject.GetComponent<HalloweenStoryController>();
        component.Init(callback);
        return component;
    }

    public override void Awake() {
        UIManager.GetInstance().EnableScreens(false);
        base.Awake();
    }

    private void Init(SystemDelegate.VoidDelegate callback = null) {
        AudioManager.GetInstance().PlayHalloweenMusic();
        UIManager.GetInstance().Enable3DCamera(false);
        UIManager.GetInstance().HideMaskLayer();
        callback_ = callback;
        if (callback_ == null) {
            // Without a caller callback, the default stores a StoryPage built with id 1000 as the
            // session's Halloween page.
            callback_ = delegate {
                StoryPage customPage = new StoryPage(1000);
                SessionManager.GetInstance().SetHalloweenPage(customPage);
            };
        }
        title.Refresh();
        desc_title.Refresh();
        desc.Refresh();
        challenge_title.Refresh();
        challenge_desc.Refresh();
        // The challenge label fills the localized format with the player's remaining Halloween
        // fight count.
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_story_challenge_times.ToString()), PlayerInfo.GetInstance().GetHalloweenAvailableCount()), challenge_times);
    }

    public override void NextFrame() {
        halloweenConfig_ = HalloweenManager.GetInstance().GetStoryConfig(halloweenId_);
        // Reward items are added only when the config exists and has extra items, and the grid is
        // repositioned after all of them are parented.
        if (halloweenConfig_ != null && halloweenConfig_.GetReward().HasExtraItems()) {
            foreach (KnapsackItem item in halloweenConfig_.GetReward().GetItems()) {
                GameObject gameObject = StoryRewardController.CreateByPrefab(preItem, item, false).gameObject;
                gameObject.SetActive(true);
                NGUIUtility.SetParent(gameObject, uiGrid.gameObject);
            }
            uiGrid.Reposition();
        }
    }

    public override void BackEnd() {
        OnClose();
    }

    public void OnClose() {
        // Ends the component, re-enables the screens hidden in Awake, releases mask input, sends
        // the time sync, then switches back to the main music.
        End();
        UIManager.GetInstance().EnableScreens(true);
        UIManager.GetInstance().SetIsMaskInput(false);
        EndOfPanel();
        AudioManager.GetInstance().PlayMainMusic();
    }

    public void OnFight() {
        // With zero or fewer fights left, this shows a tip and sends nothing.
        if (PlayerInfo.GetInstance().GetHalloweenAvailableCount() <= 0) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_no_fight_times.ToString()));
            return;
        }
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnFightSuccess, OnFightFail);
        MiniJson.JsonValue jsonValue = MiniJson.JsonValue.Array();
        // gpIds is an array holding only this player's user id.
        jsonValue.Add(PlayerInfo.GetInstance().GetUserId());
        socketNetCommand.AddField("gpIds", jsonValue);
        socketNetCommand.AddField("battleInfo", BattleHalloweenController.WrapBattleInfo(halloweenId_));
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    public void OnFightSuccess(MiniJson.JsonValue json) {
        if (callback_ != null) {
            // The callback runs before the battle scene loads, so the default session page is
            // already set when the scene starts.
            callback_();
        }
        MiniJson.JsonValue jsonData = BattleHalloweenController.Wrap(json.Get("root"), halloweenId_);
        string sceneName = BattleSceneFactory.GetSceneName(2);
        BattleScene scene = new BattleScene(jsonData, sceneName);
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public void OnFightFail(MiniJson.JsonValue json) {
        int statusCode = json.Get("sc").GetInt();
        // Only the not-in-time and no-fight-times codes show a tip; any other status code is
        // ignored.
        if (statusCode == NetStatusCode.HALLOWEEN_NOT_IN_TIME) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.halloween_dialog_not_in_time.ToString()));
        }
        if (statusCode == NetStatusCode.HALLOWEEN_NO_FIGHT_TIMES) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_no_fight_times.ToString()));
        }
    }

    private void CreateHalloweenShip() {
        HalloweenShipController.Create(shipParent.gameObject);
    }

    private void EndOfPanel() {
        // A time sync request whose reply handler does nothing.
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_SYNC_TIME, OnPauseLoginOver);
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    public void OnPauseLoginOver(MiniJson.JsonValue jsonData) {
    }

    private void Update() {
        if (HalloweenManager.GetInstance().IsHalloweenInTime()) {
            // The remaining time is end minus now, read as seconds, with days folded into hours.
            // For example, 90061 gives 25:01:01. A negative value leaves the label unchanged.
            long num = PlayerInfo.GetInstance().GetHalloweenEndTime() - GameManager.GetInstance().GetCurrentTime();
            if (num >= 0) {
                timespan_ = TimeSpan.FromSeconds(num);
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan_.Days * 24 + timespan_.Hours, timespan_.Minutes, timespan_.Seconds);
                NGUIUtility.SetLabelText(string.Format("{0}: {1}", LanguageManager.GetInstance().GetText("dialog_remaining_time"), text), timeTrans);
            }
        }
    }

    public void OnDestroy() {
        // The main music is restored on destroy as well, not only in OnClose.
        AudioManager.GetInstance().PlayMainMusic();
    }
}
