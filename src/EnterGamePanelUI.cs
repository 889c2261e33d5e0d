/*
 * Drives the login screen shown before entering a game server. Awake fills the background pieces
 * and registers the "EnterGame" and "CloseEnterGame" listeners. Start picks a logo by language and
 * sends a version request whose reply reloads language settings, fills the labels and unlocks the
 * enter button. OnEnterGame and ResetEnterGameButton share the isEnter_ latch, so only one enter
 * attempt runs at a time and a failed server check re-arms the button. Update and OnRemoveConfig
 * together form a timed multi-click gesture that clears saved configs.
 */
using UnityEngine;

public class EnterGamePanelUI : MonoBehaviour {

    private const float ANIMATION_TIME = 1.25f;

    private const string PORTUGUESE = "Portuguese";

    private const string SPANISH = "Spanish";

    private const string ENGLISH = "English";
	
    public GameObject downObj;

    public Transform nameLabelTrans;

    public Transform serverLabelTrans;

    public Transform centerSprite;

    public Transform leftSprite;

    public Transform rightSpirte;

    public Transform topSprite;

    public Transform bottomSprite;

    public Transform bottomPortugueseTrans;

    public Transform bottomSpanishTrans;

    public Transform bottomEnglishTrans;

    public LanguageBasicTextPair portugueseLab;

    public LanguageBasicTextPair spanishLab;

    public LanguageBasicTextPair englishLab;

    public GameObject bjLogoObj;

    public GameObject infoObj;

    private bool isEnter_;

    public int maxClickNum = 10;

    public float maxCountDown = 3;

    public int clickNum_;

    public float countdown_ = -1;

    public Animator sailorAni_;

    public LanguageBasicTextPair startGameLabel;

    public GameObject logoObj_;

    public GameObject logoR2Obj_;

    public GameObject gamecenterObj;

    public GameObject gamecenterLogin;
    #region this is about awake

    private void Awake()
    {
        // set images
        BJDebug.Log("set parent awake");
        // Each border piece gets its own background key, and the logo object is first hidden and
        // then shown only on the GameView platform.
        NGUIUtility.SetEnterGameBg(centerSprite, "center");
        NGUIUtility.SetEnterGameBg(leftSprite, "left");
        NGUIUtility.SetEnterGameBg(rightSpirte, "right");
        NGUIUtility.SetEnterGameBg(topSprite, "top");
        NGUIUtility.SetEnterGameBg(bottomSprite, "bottom");
        bjLogoObj.SetActive(false);
        if (GamePlatform.GetInstance().IsGameViewPlatform())
        {
            bjLogoObj.SetActive(true);
        }

        // set listeners
        EventNotificationCenter.GetInstance().AddListener("EnterGame", ShowAni);
        // Close removes this listener itself, so only the first "CloseEnterGame" broadcast reaches
        // this panel.
        EventNotificationCenter.GetInstance().AddListener<int>("CloseEnterGame", this.Close);
        
    }

    #endregion

    #region this is when start

    void Start()
    {
        // The panel is registered as one the UIManager must not close.
        UIManager.GetInstance().AddUnClosePanel(this.gameObject);

        logoObj_.SetActive(false);

        UITexture logoTexture = logoR2Obj_.GetComponent<UITexture>();
        // Logo choice by language code: "pt" and "es" use "logo", "ru" uses "logo_ru", and any
        // other code, including an unrecognised one, falls back to "logo_en".
        if( LanguageManager.GetInstance().GetLanguage() == "pt"
            || LanguageManager.GetInstance().GetLanguage() == "es") 
        {
            logoTexture.mainTexture = Resources.Load("logo") as Texture2D;
        }
        else if (LanguageManager.GetInstance().GetLanguage() == "ru")
        {
            logoTexture.mainTexture = Resources.Load("logo_ru") as Texture2D;
        }
        else
        {
            logoTexture.mainTexture = Resources.Load("logo_en") as Texture2D;
        }
        logoTexture.MakePixelPerfect();



        // The game-center button is hidden by default and turned back on below only for the
        // matching channel.
        NGUITools.SetActive(sailorAni_.gameObject, true);
        NGUITools.SetActive(gamecenterObj, false);
        // The game-center button and its refresh listener exist only on the OBRANOR channel.
        // EnterGameCallback removes the listener under the same check.
        if(GamePlatform.GetInstance().IsR2GameChanel())
        {
            NGUITools.SetActive(gamecenterObj, true);
            EventNotificationCenter.GetInstance().AddListener("game_center_login_fresh", Refresh);
            // Called once directly so the button shows the current login state before any refresh
            // event arrives.
            Refresh();
        }
        // The version request is sent last, after the logo and button state are set; its reply is
        // what fills the labels.
        GetVersion();
    }

    private void Refresh()
    {
        // When logged in, the "no" sprite is shown and the button is clickable; when not logged
        // in, the login sprite is shown and the collider is turned off.
        if(MobileSDK.IsLoginedGameCenter())
        {
            NGUIUtility.SetSprite("android_game_login_no",gamecenterLogin.transform);
            HTUtility.EnableCollider(gamecenterLogin.transform);
        }
        else
        {
            NGUIUtility.SetSprite("android_game_login",gamecenterLogin.transform);
            HTUtility.DisEnableCollider(gamecenterLogin.transform);
        }
    }

    #endregion

    #region net request

    private void GetVersion()
    {
        // Sent to the host and port from the platform's slb properties, without the GID field,
        // carrying the client version code and store id.
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_VERSION , GetVersionSuccess);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.UnAddGID();
        command.AddField("versionCode" , GamePlatform.GetInstance().GetVersionCode() );
        command.AddField("storeId" , GamePlatform.GetInstance().GetStoreId() );
        SocketManager.GetInstance().Send(command);
    }

    private void GetVersionSuccess(MiniJson.JsonValue jsonData)
    {
        // Any positive "openSocial" value turns social features on; zero or a negative value turns
        // them off.
        bool openSocial = jsonData.Get("openSocial").GetInt() > 0 ? true :false;
        SessionManager.GetInstance().SetOpenSocial( openSocial );
        // Outside develop mode and off the GameView platform, the session is saved and the
        // language config is cleared and re-read, so the texts set below come from the fresh
        // config.
        if( !SystemConstant.DEVELOP_MODE && !GamePlatform.GetInstance().IsGameViewPlatform())
        {
            SessionManager.GetInstance().Save();
            LanguageManager.GetInstance().Clear();
            LanguageManager.GetInstance().InitConfig();
        }
        infoObj.SetActive(true);
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_label_user_name") , nameLabelTrans );
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_label_server") , serverLabelTrans );

        // The language pair labels and the start label are refreshed after any reload above so
        // they show text from the current config.
        portugueseLab.Refresh();
        spanishLab.Refresh();
        englishLab.Refresh();
        startGameLabel.Refresh();
        // Clears isEnter_ and shows the down object; until this reply arrives the enter button
        // keeps whatever state it had.
        ResetEnterGameButton();

        // The language-switch buttons appear only on the OBRANOR platform in develop mode.
        if( GamePlatform.GetInstance().IsR2GamePlatform() && SystemConstant.DEVELOP_MODE )
        {
            bottomPortugueseTrans.gameObject.SetActive(true);
            bottomSpanishTrans.gameObject.SetActive(true);
            bottomEnglishTrans.gameObject.SetActive(true);
        }
        else
        {
            bottomPortugueseTrans.gameObject.SetActive(false);
            bottomSpanishTrans.gameObject.SetActive(false);
            bottomEnglishTrans.gameObject.SetActive(false);
        }
    }

    #endregion



    #region this is about animation

    void ShowAni()
    {
        if (sailorAni_ != null)
        {
              // Only the sailor's GameObject is activated; the Animator's own state is left to the
              // prefab.
              NGUITools.SetActive(sailorAni_.gameObject, true);

        }
    }

    public void OnSeting()
    {
        SettingController.Create();
    }


    #endregion

    #region on enter state

    public void EnterState()
    {
        // Re-arms the enter button each time the login flow returns to this state.
        ResetEnterGameButton();
    }

    // called when clicked enter game button
    public void OnEnterGame(GameObject target)
    {
        // Clicks are ignored unless the LoginManager is idle, and the isEnter_ latch drops repeat
        // clicks until ResetEnterGameButton clears it.
        if (!LoginManager.GetInstance().IsIdleState())
        {
            return;
        }
        if (isEnter_)
        {
            return;
        }
        isEnter_ = true;

        // The discount package is flagged to show before the server checks run, so it is set even
        // when a check fails.
        SessionManager.GetInstance().SetIsShowDiscountPackage(true);

        LoginManager.GetInstance().SetDownObjActive(false);
        EnterGameCallback();
    }


    public void EnterGameCallback()
    {
        // Local mode skips the server checks; otherwise a missing, deleted or maintained server
        // shows a tip and re-arms the button instead of moving on.
        if (!GamePlatform.GetInstance().IsUseLocal())
        {
            if (!SessionManager.GetInstance().HasCurrentServer())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_select"));
                ResetEnterGameButton();
                return;
            }
            if (SessionManager.GetInstance().GetCurrentServer().IsDeleted())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_deleted"));
                ResetEnterGameButton();
                return;
            }
            if (SessionManager.GetInstance().GetCurrentServer().IsMaintain())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_maintain"));
                ResetEnterGameButton();
                return;
            }
        }

        // Passing the checks moves login to config sync and drops the "EnterGame" listener, which
        // ResetEnterGameButton adds again on a later reset.
        LoginManager.GetInstance().UpdateState(LoginState.SyncConfig);

        EventNotificationCenter.GetInstance().RemoveListener("EnterGame", ShowAni);

        if( GamePlatform.GetInstance().IsR2GameChanel())
        {
            try
            {
                // The removal mirrors the registration in Start, and any exception it throws is
                // logged rather than rethrown.
                EventNotificationCenter.GetInstance().RemoveListener("game_center_login_fresh", Refresh);
            } catch ( System.Exception e )
            {
                BJDebug.LogCG( e.ToString());
            }
        }
    }

    private void ResetEnterGameButton()
    {
        isEnter_ = false;
        LoginManager.GetInstance().SetDownObjActive(true);
        try
        {
            // Re-adds the "EnterGame" listener each time the button is reset; an exception from
            // AddListener is logged instead of stopping the reset.
            EventNotificationCenter.GetInstance().AddListener("EnterGame", ShowAni);
     
        }
        catch
        (System.Exception e)
        {
            BJDebug.LogCG(e.ToString());
        }
    }





    #endregion

    public void Update()
    {
        // A negative countdown_ means the gesture is idle; when the window runs out, the click
        // count is cleared.
        if (countdown_ > 0)
        {
            countdown_ -= Time.deltaTime;
            if (countdown_ <= 0)
            {
                countdown_ = -1;
                clickNum_ = 0;
            }
        }
    }

    public void OnRemoveConfig(GameObject target)
    {
        // The first click only arms a window of maxCountDown seconds; later clicks inside it count
        // up. With the defaults (10 clicks, 3 s), the arming click plus 11 more, all within 3 s,
        // clear the configs, because clickNum_ must exceed 10.
        if (countdown_ > 0) {
            clickNum_++;
        } else {
            clickNum_ = 0;
            countdown_ = maxCountDown;
            return;
        }

        if (clickNum_ > maxClickNum)
        {
            // After a successful clear the count and countdown go back to idle, so the gesture
            // must start over.
            HTUtility.RemoveConfigs();
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_remove_config_success"));
            clickNum_ = 0;
            countdown_ = -1;
        }
    }

    public void OnServerSwitch(GameObject target)
    {
        SelectServerController.Create();
    }

    public void OnAccountSwitch(GameObject target)
    {
        LoginManager.GetInstance().UpdateState(LoginState.SwitchAccount);
    }


    public void OnUnload()
    {
        // Unused assets are unloaded before the garbage collector runs.
        Resources.UnloadUnusedAssets();
        BJDebug.Log("unload now");
        System.GC.Collect();
    }


    public void OnEnterTurkishOrRussia( GameObject target )
    {
        BJDebug.Log(target.name);
        SystemLanguage newLanguage;
        // The target's name picks the language: "Portuguese" and "Spanish" map to themselves, and
        // any other name, including "English", falls back to English.
        if( target.name == EnterGamePanelUI.PORTUGUESE )
        {
            newLanguage = SystemLanguage.Portuguese;
        }
        else if( target.name == EnterGamePanelUI.SPANISH )
        {
           newLanguage = SystemLanguage.Spanish;
        }
        else
        {
            newLanguage = SystemLanguage.English;
        }
        BJDebug.LogCG("OnEnterTurkishOrRussia---"+newLanguage);
        GamePlatform.GetInstance().SetLanguage(newLanguage);
        // Fonts are swapped after the platform language changes, so they match the new language.
        FontChangeManager.GetInstance().ChangeFontObj();
    }

    private void Close(int exit)
    {
        EventNotificationCenter.GetInstance().RemoveListener<int>("CloseEnterGame", this.Close);
        // The listener is removed whatever the arguments are, but the panel is hidden only when
        // exit is not 1 and the current server is not full.
        if (exit != 1 && !SessionManager.GetInstance().GetCurrentServer().IsFull())
        {
        NGUITools.SetActive(gameObject, false);
        }
        
    }


    public void OpenGameCenter()
    {
        // After an explicit sign-out the reconnect mode is used, otherwise the normal connect
        // mode; either way the achievements view is opened next.
        if( SessionManager.GetInstance().IsExplicitSignOutGameCenter() )
        {
            MobileSDK.LoginGameCenter( MobileSDK.GAME_CENTER_LOGIN_RECONNECT );
        }
        else
        {
            MobileSDK.LoginGameCenter( MobileSDK.GAME_CENTER_LOGIN_CONNECT );
        }
        MobileSDK.OpenGameCenter(AccountType.GameCenterAchievements,null);
    }
}
