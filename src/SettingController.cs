/*
 * Settings panel with music and sound toggles, a Game Center sign-out entry, a config-clearing
 * action and a close action. Create loads the prefab, and Init localizes the labels and places
 * both toggle knobs from the saved SessionManager flags. Each toggle handler flips its flag, saves
 * the session and moves its knob again.
 */
using UnityEngine;

public class SettingController : UIRootComponent {

    #region
    private const string GUI_PATH = "GUI/SettingPanel";
    private const int MAX_SIZE = 5;
    private const string LABEL_FORMAT = "{0}:";
    private const string LOGIN_ID_LABEL_FORMAT = "{0}({1})";
    private const string VERSION_LABEL_FORMAT = "v{0}";
    private const string DEV_VERSION_LABEL_FORMAT = "{0}:{1} v{2} {3}";
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";
    private const string SPRITE_CHOOSE_OPEN = "choose_open";
    private const string SPRITE_CHOOSE_CLOSE = "choose_close";
    #endregion

    #region WIDGET
    public UILabel welcomeLab;
    public Transform tilteTrans;
    public GameObject gameCenterObj;
    public UILabel gameCenterLab;
    public Transform accountLabelTrans;
    public GameObject musicButtonObj;
    public GameObject soundButtonObj;

    public GameObject musicOnObj;
    public GameObject musicOffObj;
    public GameObject soundOnObj;
    public GameObject soundOffObj;
    public UILabel musicOnLab;
    public UILabel musicOffLab;
    public UILabel soundOnLab;
    public UILabel soundOffLab;
    #endregion

    public static SettingController Create() {
        GameObject ui = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        SettingController uiCtrl = ui.GetComponent<SettingController>();
        uiCtrl.Init();

        return uiCtrl;
    }

    public void Init() {
        // The sign-out entry is hidden unless the player is logged into Game Center.
        gameCenterObj.SetActive(false);
        if (MobileSDK.IsLoginedGameCenter()) {
            gameCenterObj.SetActive(true);
        }
        gameCenterLab.text = LanguageManager.GetInstance().GetText("dialog_login_out");

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_option_title"), tilteTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_setting_item_clear_configs"), accountLabelTrans);
        welcomeLab.text = LanguageManager.GetInstance().GetText("dialog_label_setting_velnevia_welcome_game");

        musicOnLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_on");
        musicOffLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_off");
        soundOnLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_on");
        soundOffLab.text = LanguageManager.GetInstance().GetText("dialog_setting_voice_off");

        RefreshMusicButton();
        RefreshSoundButton();
    }

    /// <summary>
    /// Music also starts or stops playback at once, unlike sound, which only changes the stored
    /// flag.
    /// </summary>
    public void OnMusic() {

        if (SessionManager.GetInstance().IsMusicOn()) {
            SessionManager.GetInstance().SetMusicOn(false);

            AudioManager.GetInstance().StopMusic();
        } else {
            SessionManager.GetInstance().SetMusicOn(true);

            AudioManager.GetInstance().PlayMainMusic();
        }

        // Saves the session so the choice persists, then moves the knob to match it.
        SessionManager.GetInstance().Save();

        RefreshMusicButton();
    }

    public void OnSound() {

        SessionManager.GetInstance().SetSoundOn(!SessionManager.GetInstance().IsSoundOn());

        SessionManager.GetInstance().Save();

        RefreshSoundButton();
    }

    /// <summary>
    /// Clears the stored configs and shows a short tip confirming it.
    /// </summary>
    public void OnRemoveConfigs() {
        HTUtility.RemoveConfigs();
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_remove_config_success"));
    }


    /// <summary>
    /// The knob snaps to musicOffObj's position while music is on and to musicOnObj's while it is
    /// off; both branches replace the position read first.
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

    /// <summary>
    /// Signs out of Game Center and hides the entry; only a later Init can show it again.
    /// </summary>
    public void OnSignOut() {
        MobileSDK.LoginGameCenter(MobileSDK.GAME_CENTER_LOGIN_SIGN_OUT);
        gameCenterObj.SetActive(false);
    }

    /// <summary>
    /// Clears the user-panel flag before ending the panel.
    /// </summary>
    public void OnClose() {
        UserInfoController.isFromUserPanelOpen = false;
        End();
    }
}
