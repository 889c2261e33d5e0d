/*
 * Builds the option panel. Init localizes the fixed labels, places the music and sound knobs,
 * fills up to seven item slots from a JSON option list filtered by platform, and shows the version
 * line. NextFrame asks the server for its time; the reply sets time_ and starts a one-second
 * repeating tick that advances and redraws the game clock. Slot buttons call ItemHandler with
 * their slot index, which indexes items_, so slot order and item order must stay in step.
 * VelneViaOptionItem holds one parsed option entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class VelneViaOptionController : UIRootComponent {

    #region
    private const string GUI_PATH = "GUI/VelneviaOptionPanel";
    private const int MAX_SIZE = 7;
    private const string LABEL_FORMAT = "{0}:";
    private const string TIME_FORMAT = "{0}: {1} {2}";
    private const string LOGIN_ID_LABEL_FORMAT = "{0}({1})";
    private const string VERSION_LABEL_FORMAT = "v{0}";
    private const string DEV_VERSION_LABEL_FORMAT = "{0}:{1} v{2} {3}";
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    private const string SPRITE_CHOOSE_OPEN = "choose_open";
    private const string SPRITE_CHOOSE_CLOSE = "choose_close";
    #endregion

    #region WIDGET
    public Transform tilteTrans;
    public Transform contentALabelTrans;
    public Transform contentAValueTrans;
    public Transform accountLabelTrans;
    public GameObject musicButtonObj;
    public GameObject soundButtonObj;
    public Transform versionLabelTrans;
    public UILabel timeLabel;

    public GameObject musicOnObj;
    public GameObject musicOffObj;
    public GameObject soundOnObj;
    public GameObject soundOffObj;
    public UILabel musicOnLab;
    public UILabel musicOffLab;
    public UILabel soundOnLab;
    public UILabel soundOffLab;
    public GameObject gameCenterObj;
    public UILabel gameCenterLab;
    /// <summary>
    /// Sized to MAX_SIZE; the slot at index n is driven by the button handler for item n.
    /// </summary>
    public GameObject[] itemObjs = new GameObject[MAX_SIZE];
    #endregion

    /// <summary>
    /// Next free slot; AddItem advances it once for each item it places, even when the slot stays
    /// hidden.
    /// </summary>
    private int currentIndex_;
    private List<VelneViaOptionItem> items_ = new List<VelneViaOptionItem>();

    /// <summary>
    /// Game time in seconds: the server time plus a zone correction, advanced by one on each tick.
    /// </summary>
    private long time_;

    public static VelneViaOptionController Create() {
        GameObject ui = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        VelneViaOptionController uiCtrl = ui.GetComponent<VelneViaOptionController>();
        uiCtrl.Init();

        return uiCtrl;
    }

    public void Init() {
        gameCenterObj.SetActive(false);
        // The sign-out entry shows only on the SytaLia channel while the player is logged into
        // Game Center.
        if (GamePlatform.GetInstance().IsSytaLiaChanel() && MobileSDK.IsLoginedGameCenter()) {
            gameCenterObj.SetActive(true);
        }
        gameCenterLab.text = LanguageManager.GetInstance().GetText("dialog_login_out");

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_option_title"), tilteTrans);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_option_content_label_player_id")), contentALabelTrans);
        // The value line shows the user id followed by the server name in parentheses.
        NGUIUtility.SetLabelText(string.Format(LOGIN_ID_LABEL_FORMAT, PlayerInfo.GetInstance().GetUserId(), SessionManager.GetInstance().GetCurrentServerName()), contentAValueTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_option_item_login"), accountLabelTrans);

        musicOnLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_on");
        musicOffLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_off");
        soundOnLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_on");
        soundOffLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_off");

        RefreshMusicButton();
        RefreshSoundButton();

        // All slots start hidden, and AddItem shows only the ones it fills with a label.
        ResetItemObjs();

        // Option items appear only when social features are open; otherwise every slot stays
        // hidden.
        if (SessionManager.GetInstance().IsOpenSocial()) {

            MiniJson.JsonValue jsonData = MiniJson.JsonUtility.ToObject(LanguageManager.GetInstance().GetVelneViaOptionSettings());

            if (jsonData != null && !jsonData.IsNull()) {
                for (int idx = 0; idx < jsonData.GetLength(); idx++) {
                    VelneViaOptionItem item = new VelneViaOptionItem();
                    item.Init(jsonData.Get(idx));
                    // Items with bindType 1 are kept only on SytaLia platforms and items with
                    // bindType 2 only on GalroTra; other bindType values pass this filter.
                    if (item.GetBindType() == 1) {
                        if (!GamePlatform.GetInstance().IsSytaLiaPlatform()) {
                            continue;
                        }
                    }
                    if (item.GetBindType() == 2) {
                        if (!GamePlatform.GetInstance().IsGalroTraPlatform()) {
                            continue;
                        }
                    }
                    // Language items are dropped on GameView platforms, and on GalroTra when the
                    // last area id is 20000.
                    if (item.IsLanguage() && (GamePlatform.GetInstance().IsGameViewPlatform() ||
                        (GamePlatform.GetInstance().IsGalroTraPlatform() && SessionManager.GetInstance().GetLastAreaId() == 20000))) {
                        continue;
                    }

                    // items_ and the slots grow together, so items_[n] is the item in slot n;
                    // items past the seventh stay in items_ with no slot.
                    items_.Add(item);
                    AddItem(item.GetLabel(), item.GetValue());
                }
            }
        }

        // Develop mode shows the socket address, port, version and config version; otherwise only
        // "v" followed by the version.
        if (SystemConstant.DEVELOP_MODE) {
            NGUIUtility.SetLabelText(string.Format(DEV_VERSION_LABEL_FORMAT, SocketManager.GetInstance().GetIPAddress(), SocketManager.GetInstance().GetPort(), SessionManager.GetInstance().GetCutVersion(), GamePlatform.GetInstance().GetConfigVersion()), versionLabelTrans);
        } else {
            NGUIUtility.SetLabelText(string.Format(VERSION_LABEL_FORMAT, SessionManager.GetInstance().GetCutVersion()), versionLabelTrans);
        }
    }

    public override void NextFrame() {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SYNC_TIME, OnRefreshTime);

        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Shifts the server timestamp by the difference between the server zone and the whole-hour
    /// part of the local UTC offset. For example, zone 8 with a local offset of 1 gives 7 and adds
    /// 25200 seconds. The result, scaled by 1000, goes to HTUtility.ToDataTime, and a repeating
    /// RefreshTime call starts at once with a one-second period.
    /// </summary>
    private void OnRefreshTime(MiniJson.JsonValue jsonData) {
        int zone = jsonData.Get("timeZone").GetInt();

        long tc = jsonData.Get("tc").GetLong();

        int offset = zone - TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
        time_ = tc + offset * 3600;

        DateTime currentTime = HTUtility.ToDataTime(time_ * 1000);

        string gameTimeStr = currentTime.ToLocalTime().ToString("HH:mm:ss");
        if (GamePlatform.GetInstance().IsSytaLiaPlatform()) {
            gameTimeStr = currentTime.ToLocalTime().ToString("HH:mm:ss");
        }
        // TIME_FORMAT puts the localized label, the clock and the weekday name in that order.
        gameTimeStr = string.Format(TIME_FORMAT, LanguageManager.GetInstance().GetText("dialog_game_time"), gameTimeStr, GetWeekDay(currentTime));
        timeLabel.text = gameTimeStr;

        InvokeRepeating("RefreshTime", 0.0f, 1.0f);
    }

    /// <summary>
    /// Adds one second per call and redraws the clock, so the shown time counts on from the last
    /// server sync.
    /// </summary>
    private void RefreshTime() {
        time_ += 1;

        DateTime currentTime = HTUtility.ToDataTime(time_ * 1000);

        string gameTimeStr = currentTime.ToLocalTime().ToString("HH:mm:ss");
        if (GamePlatform.GetInstance().IsSytaLiaPlatform()) {
            gameTimeStr = currentTime.ToLocalTime().ToString("HH:mm:ss");
        }
        gameTimeStr = string.Format(TIME_FORMAT, LanguageManager.GetInstance().GetText("dialog_game_time"), gameTimeStr, GetWeekDay(currentTime));

        timeLabel.text = gameTimeStr;
    }

    public void OnMusic() {

        if (SessionManager.GetInstance().IsMusicOn()) {
            SessionManager.GetInstance().SetMusicOn(false);

            AudioManager.GetInstance().StopMusic();
        } else {
            SessionManager.GetInstance().SetMusicOn(true);

            AudioManager.GetInstance().PlayMainMusic();
        }

        SessionManager.GetInstance().Save();

        RefreshMusicButton();
    }

    public void OnSound() {

        // Sound only toggles the stored flag; unlike music, no playback call is made here.
        SessionManager.GetInstance().SetSoundOn(!SessionManager.GetInstance().IsSoundOn());

        SessionManager.GetInstance().Save();

        RefreshSoundButton();
    }

    /// <summary>
    /// Handlers A to G map to slots 0 to 6 in order.
    /// </summary>
    public void OnItemA() {
        ItemHandler(0);
    }

    public void OnItemB() {
        ItemHandler(1);
    }

    public void OnItemC() {
        ItemHandler(2);
    }

    public void OnItemD() {
        ItemHandler(3);
    }

    public void OnItemE() {
        ItemHandler(4);
    }

    public void OnItemF() {
        ItemHandler(5);
    }

    public void OnItemG() {
        ItemHandler(6);
    }

    #region
    /// <summary>
    /// Hides every slot, so Init starts with none showing.
    /// </summary>
    private void ResetItemObjs() {
        for (int idx = 0; idx < MAX_SIZE; ++idx) {
            GameObject item = itemObjs[idx];

            NGUITools.SetActive(item, false);
        }
    }

    /// <summary>
    /// Fills the slot at currentIndex_. With a label, it sets the Label child and, if present, the
    /// Value child, then shows the slot; with an empty label it hides the slot. Once MAX_SIZE slots
    /// are used, the call does nothing and the index stays put.
    /// </summary>
    private void AddItem(string label, string value) {
        if (currentIndex_ >= MAX_SIZE) {
            return;
        }
        GameObject item = itemObjs[currentIndex_];

        if (!string.IsNullOrEmpty(label)) {
            NGUIUtility.SetLabelText(label, item.transform.FindChild(LABEL_NAME));

            Transform valueTrans = item.transform.FindChild(VALUE_NAME);
            if (valueTrans != null) {
                NGUIUtility.SetLabelText(value, valueTrans);
            }

            NGUITools.SetActive(item, true);
        } else {
            NGUITools.SetActive(item, false);
        }

        currentIndex_++;
    }
    #endregion

    /// <summary>
    /// Picks an action by priority. Account binding comes first, for bindType 2 on GalroTra or
    /// bindType 1 on SytaLia; then language selection, then CD key input, then the item's URL. A
    /// slot index past the end of items_ does nothing.
    /// </summary>
    private void ItemHandler(int key) {
        if (key < items_.Count) {
            VelneViaOptionItem option = items_[key];
            if (option.GetBindType() == 2 && GamePlatform.GetInstance().IsGalroTraPlatform()) {
                GalroTraUnioLoginBindingController.Create();
                return;
            } else if (option.GetBindType() == 1 && GamePlatform.GetInstance().IsSytaLiaPlatform()) {
                GalroTraUnioLoginBindingController.Create();
                return;
            }
            //语言
            if (option.IsLanguage()) {
                SelectLanguageController.Create();
                return;
            }
            if (option.IsCDKey()) {
                InputCDKeyController.Create();
                return;
            }
            string url = option.GetURL();
            BJDebug.Log("url is " + url);
            // A URL opens only when it is set and the mobile SDK reports that it is initialized.
            if (!string.IsNullOrEmpty(url) && MobileSDK.IsInit()) {
                // For the kefu item on SytaLia, the game, player, server, role name and language
                // are appended as query parameters, and only the role name is URL-encoded. The
                // pieces go straight onto url, so the configured url must already end where a
                // parameter can begin.
                if (GamePlatform.GetInstance().IsSytaLiaPlatform() && option.IsKeFu()) {
                    string playerId = PlayerInfo.GetInstance().GetUserId();
                    string areaId = SessionManager.GetInstance().GetLastAreaId().ToString();
                    string playerName = PlayerInfo.GetInstance().GetUserName();
                    string gameName = "POS";
                    string gameId = "282";
                    string lang = LanguageManager.GetInstance().GetLanguage();
                    url = url + "game=" + gameName + "&userid=" + playerId + "&gameid=" + gameId + "&server=" + areaId +
                        "&role=" + HTUtility.UrlEncode(playerName) + "&lang=" + lang;
                    BJDebug.LogCG("gm url: " + url);
                    GoURL(url);
                    return;
                }

                // A liked item not yet recorded sends the like request, then opens the page
                // without waiting for the reply.
                if (option.IsLike() && !PlayerInfo.GetInstance().IsAppLike()) {
                    RequestAppLike();
                }

                GoURL(url);
            }
        }
    }

    private void GoURL(string url) {
        SocialManager.GetInstance().GoURL(url);
    }

    private void RequestAppLike() {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_APP_LIKE, RequestAppLikeSuccess);

        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Marks the like as recorded, so later clicks skip the request.
    /// </summary>
    private void RequestAppLikeSuccess(MiniJson.JsonValue json) {
        PlayerInfo.GetInstance().SetAppLike(true);
    }

    public void OnAccount() {
        // Logs out only after the player confirms the notice.
        UIConfirmController.CreateWithText(OnAccountCallback, null, LanguageManager.GetInstance().GetText("dialog_account_logout_notify"));
    }

    public void OnAccountCallback(GameObject go) {
        NavigatorManager.GetInstance().Logout();
    }

    /// <summary>
    /// Places the music knob at musicOffObj's position while music is on and at musicOnObj's while
    /// it is off.
    /// </summary>
    private void RefreshMusicButton() {
        Vector3 v = musicButtonObj.transform.localPosition;

        if (SessionManager.GetInstance().IsMusicOn()) {
            v = musicOffObj.transform.localPosition;
        } else {
            v = musicOnObj.transform.localPosition;
        }

        musicButtonObj.transform.localPosition = v;
    }

    /// <summary>
    /// Same placement rule as the music knob, driven by the sound flag.
    /// </summary>
    private void RefreshSoundButton() {
        Vector3 v = soundButtonObj.transform.localPosition;

        if (SessionManager.GetInstance().IsSoundOn()) {
            v = soundOffObj.transform.localPosition;
        } else {
            v = soundOnObj.transform.localPosition;
        }

        soundButtonObj.transform.localPosition = v;
    }

    public void OnClose() {
        UserInfoController.isFromUserPanelOpen = false;
        End();
    }

    /// <summary>
    /// Uses the DayOfWeek of dt as passed; the callers pass the time before its conversion to local
    /// time.
    /// </summary>
    private string GetWeekDay(DateTime dt) {
        string weekDay = string.Empty;
        switch (dt.DayOfWeek) {
            case DayOfWeek.Monday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_monday");
                break;
            case DayOfWeek.Tuesday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_tuseday");
                break;
            case DayOfWeek.Wednesday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_wednesday");
                break;
            case DayOfWeek.Thursday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_thursday");
                break;
            case DayOfWeek.Friday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_friday");
                break;
            case DayOfWeek.Saturday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_saturday");
                break;
            case DayOfWeek.Sunday:
                weekDay = LanguageManager.GetInstance().GetText("dialog_dayofweek_sunday");
                break;
        }

        return weekDay;
    }

    /// <summary>
    /// Signs out of Game Center and hides the entry until a later Init shows it again.
    /// </summary>
    public void OnSignOut() {
        MobileSDK.LoginGameCenter(MobileSDK.GAME_CENTER_LOGIN_SIGN_OUT);
        gameCenterObj.SetActive(false);
    }
}

/// <summary>
/// One option entry parsed from JSON; each flag field is true when its JSON number is above zero.
/// </summary>
public class VelneViaOptionItem : IComparable<VelneViaOptionItem> {

    private int orderId_;
    private string label_;
    private string value_;
    private string url_;
    private int bindType_;

    private bool kefu_;
    private bool isLike_;
    private bool isLanguage_;
    private bool isCDKey_;

    public void Init(MiniJson.JsonValue jsonData) {
        orderId_ = jsonData.Get("orderId").GetInt();
        label_ = jsonData.Get("label").GetString();
        value_ = jsonData.Get("value").GetString();
        url_ = jsonData.Get("url").GetString();
        bindType_ = jsonData.Get("bindType").GetInt();

        kefu_ = jsonData.Get("kefu").GetInt() > 0 ? true : false;
        isLike_ = jsonData.Get("like").GetInt() > 0 ? true : false;
        isLanguage_ = jsonData.Get("language").GetInt() > 0 ? true : false;
        isCDKey_ = jsonData.Get("cdkey").GetInt() > 0 ? true : false;
    }

    public bool IsCDKey() {
        return isCDKey_;
    }

    public bool IsLanguage() {
        return isLanguage_;
    }

    public bool IsKeFu() {
        return kefu_;
    }

    public bool IsLike() {
        return isLike_;
    }

    public int GetOrderId() {
        return orderId_;
    }

    public string GetLabel() {
        return label_;
    }

    public string GetValue() {
        return value_;
    }

    public string GetURL() {
        return url_;
    }

    public int GetBindType() {
        return bindType_;
    }

    /// <summary>
    /// Orders larger orderId first: comparing 5 with 2 gives 2 - 5 = -3, so 5 sorts ahead.
    /// </summary>
    public int CompareTo(VelneViaOptionItem other) {
        return other.GetOrderId() - GetOrderId();
    }
}
