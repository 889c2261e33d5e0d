/*
 * Shows a congratulation panel for a newly gained or stepped-up ship, or a new cloth, with the 3D
 * model, a tweened title and, for ships, animated attribute rows. One of two static Create methods
 * instantiates the prefab and calls InitShipData or InitClothData. Both of these end in Init,
 * which sets share-button visibility and the title, and rebuilds the ship through ShipFactory.
 * Clicks are ignored until the title tween finishes. OnClose then restores the social panel that
 * NextFrame hid, runs the optional callback and closes. OnShare posts a feed whose text and
 * picture URL depend on whether a ship or a cloth is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 成就分享界面。
/// </summary>
public class ShipShareController : UIRootComponent
{
    /// <summary>
    /// Row label pattern: a property name such as "Attack" is shown as "Attack:".
    /// </summary>
    private const string LABEL_FORMAT = "{0}:";
    private const string LABEL_NAME = "Label";
    private const string VALUE1_NAME = "Value1";
    private const string VALUE2_NAME = "Value2";

    /// <summary>
    /// Holder for the displayed model; InitShip destroys any previous ship in it before setting the
    /// new one.
    /// </summary>
    public UIShipContainer shipObj;

    /// <summary>
    /// Eight attribute rows in the fixed order attack, armor, motion, hp, crit, tenacity, dodge,
    /// hit; each needs Label, Value1 and Value2 children and a NumberAnimEffect component.
    /// </summary>
    public Transform[] attrs;

    public Transform titleTrans;
    public Transform closePromtTrans;
    public Transform shareTrans;

    public UnityEngine.Animator flashAni;

    public GameObject shareBtnObj;
    public GameObject attrObj;

    public WidgetsSequence att1Sepuence;
    public WidgetsSequence att2Sepuence;
    public WidgetsSequence att3Sepuence;
    public WidgetsSequence att4Sepuence;
    public WidgetsSequence att5Sepuence;
    public WidgetsSequence att6Sepuence;
    public WidgetsSequence att7Sepuence;
    public WidgetsSequence att8Sepuence;


    /// <summary>
    /// False until the title scale tween completes; OnClose does nothing while it is false.
    /// </summary>
    bool isCanClick_;
    bool isInvitation_;

    /// <summary>
    /// New attribute values, in the same index order as attrs, filled by SetItem and read by
    /// NumberUpAni.
    /// </summary>
    List<int> values_ = new List<int>();

    private WarShipInfo shipInfo_;
    private WarShipLevelConfig curLevelConfig_;
    private WarShipLevelConfig lastLevelConfig_;

    /// <summary>
    /// True when the panel celebrates a ship reaching a new step, which changes the title and feed
    /// text.
    /// </summary>
    private bool isStep_ = false;

    /// <summary>
    /// Set only in cloth mode; when it is non-null, title, model and share use the cloth branch.
    /// </summary>
    private RequireConfig clothInfo_;

    private SystemDelegate.VoidDelegate callback_ = null;

    private static string GUI_PATH = "GUI/Suit/ShipSharePanel";
    /// <summary>
    /// The ship overload leaves clothInfo_ null, so every later branch takes the ship path.
    /// </summary>
    public static ShipShareController Create(WarShipInfo shipInfo, bool isStep = false)
    {
        GameObject gameObj = (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        ShipShareController panel = gameObj.GetComponent<ShipShareController>();
        panel.InitShipData(shipInfo, isStep);
        return panel;
    }

    /// <summary>
    /// The cloth overload leaves shipInfo_ null; with a null shipInfo_ the shared checks fall
    /// through to the cloth branch.
    /// </summary>
    public static ShipShareController Create(RequireConfig clothInfo)
    {
        GameObject gameObj = (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        ShipShareController panel = gameObj.GetComponent<ShipShareController>();
        panel.InitClothData(clothInfo);
        return panel;
    }


    public void SetCallBack(SystemDelegate.VoidDelegate callback)
    {
        callback_ = callback;
    }
    
    /// <summary>
    /// Hides the social panel while this one is shown; OnClose turns it back on.
    /// </summary>
    public override void NextFrame()
    {
        if (UIManager.GetInstance().socialPanel_ != null)
        {
            NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, false);
        }

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_click_screen_back"), closePromtTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_label_share"), shareTrans);
    }

    /// <summary>
    /// Compares the current level config with the config GetPreLevelConfig returns for it and 6,
    /// showing the older value in Value1 and counting up to the new one.
    /// </summary>
    void InitShipData(WarShipInfo shipInfo, bool isStep)
    {
        shipInfo_ = shipInfo;

        isStep_ = isStep;

        attrObj.SetActive(true);
        curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(shipInfo_);
        lastLevelConfig_ = WarShipManager.GetInstance().GetPreLevelConfig(curLevelConfig_, 6);        

        //加载船只属性信息
        SetItem(GlobalConfig.GetPropName("attack"), lastLevelConfig_.GetAttack(), curLevelConfig_.GetAttack(), attrs[0]);
        SetItem(GlobalConfig.GetPropName("armor"), lastLevelConfig_.GetArmor(), curLevelConfig_.GetArmor(), attrs[1]);
        SetItem(GlobalConfig.GetPropName("motion"), lastLevelConfig_.GetMotion(), curLevelConfig_.GetMotion(), attrs[2]);
        SetItem(GlobalConfig.GetPropName("hp"), lastLevelConfig_.GetHp(), curLevelConfig_.GetHp(), attrs[3]);
        SetItem(GlobalConfig.GetPropName("crit"), lastLevelConfig_.GetCritical(), curLevelConfig_.GetCritical(), attrs[4]);
        SetItem(GlobalConfig.GetPropName("tenacity"), lastLevelConfig_.GetTenacity(), curLevelConfig_.GetTenacity(), attrs[5]);
        SetItem(GlobalConfig.GetPropName("dodge"), lastLevelConfig_.GetDodge(), curLevelConfig_.GetDodge(), attrs[6]);
        SetItem(GlobalConfig.GetPropName("hit"), lastLevelConfig_.GetHit(), curLevelConfig_.GetHit(), attrs[7]);

        // These refreshes run after all eight rows have their labels.
        att1Sepuence.Refresh();
        att2Sepuence.Refresh();
        att3Sepuence.Refresh();
        att4Sepuence.Refresh();
        att5Sepuence.Refresh();
        att6Sepuence.Refresh();
        att7Sepuence.Refresh();
        att8Sepuence.Refresh();

        // Must follow the SetItem calls, because the animation reads values_ by row index.
        NumberUpAni();

        Init();
    }

    void InitClothData(RequireConfig clothInfo)
    {
        clothInfo_ = clothInfo;

        attrObj.SetActive(false);

        Init();
    }

    /// <summary>
    /// The share button only shows when social features are open and the platform is not a
    /// game-view platform.
    /// </summary>
    void Init()
    {
        if (SessionManager.GetInstance().IsOpenSocial() && !GamePlatform.GetInstance().IsGameViewPlatform())
        {
            NGUITools.SetActive(shareBtnObj.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(shareBtnObj.gameObject, false);
        }

        if (values_.Count != 0 || values_ != null)
        {
            values_.Clear();
        }

        // The trigger fires each time the panel is initialised, for ships and cloths alike.
        flashAni.SetTrigger("zhangshi");

        InitTitle();
        InitShip();

        isCanClick_ = false;
    }
    /// <summary>
    /// Picks the ship title, step or new, when shipInfo_ is set and clothInfo_ is null, and the
    /// cloth title otherwise; then scales the title from 0.1 to full size over 2 seconds.
    /// </summary>
    void InitTitle()
    {
        string curShipName = string.Empty;
        if (shipInfo_ != null && clothInfo_ == null)
        {
            curShipName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(shipInfo_.GetId()));
            if (isStep_)
            {
                NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_congritula_ship_step_next"), curShipName, curLevelConfig_.GetLevel()), titleTrans);
            }
            else
            {
                NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_congritula_get_new_ship"), curShipName), titleTrans);
            }
        }
        else
        {
            curShipName = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothName(clothInfo_.GetId()));
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_congritula_get_new_cloth"), curShipName), titleTrans);
        }

        titleTrans.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // OnComplete enables clicking, so the panel cannot be closed during the 2-second intro.
        HOTween.To(titleTrans.transform, 2f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .OnComplete(ScaleAinComplete)
        ).Play();
    }

    /// <summary>
    /// Ships are built at curLevelConfig_'s level and cloths by cloth id, both with the local
    /// player's society logo as badge.
    /// </summary>
    void InitShip()
    {
        if (shipObj != null)
        {
            shipObj.DestroyShip();
        }

        int badgeId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        ShipBehaviour curShipBeh = null;
        if (shipInfo_ != null && clothInfo_ == null)
        {
            curShipBeh = ShipFactory.GetInstance().BuildShip(shipInfo_, badgeId, curLevelConfig_.GetLevel(), 0);
        }
        else
        {
            curShipBeh = ShipFactory.GetInstance().BuildShipCloth(clothInfo_.GetId(), badgeId);
        }
        shipObj.SetShipBehaviour(curShipBeh.gameObject);

        SailBehavior[] sailBehs = curShipBeh.GetSailObjs();
        foreach (SailBehavior tmp in sailBehs)
        {
            // Render queue 3100 is later than Unity's Transparent queue at 3000, so the sails draw
            // after those objects.
            tmp.GetRealSailMat().renderQueue = 3100;
        }
    }

    void ScaleAinComplete()
    {
        isCanClick_ = true;
    }

    /// <summary>
    /// The callback runs before EndWithMask, while the panel is still active.
    /// </summary>
    public void OnClose()
    {
        if (!isCanClick_)
        {
            return;
        }
        if (UIManager.GetInstance().socialPanel_ != null) {
            NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, true);
        }
        
        if (callback_ != null) {
            callback_();
        }
        EndWithMask();
    }

    public void OnCloseAllWin() {
        UIManager.GetInstance().CloseAllUI();
    }

    /// <summary>
    /// The ship feed formats the picture URL with id and level; the cloth feed formats it with id
    /// only, and step ships get the step message with the level.
    /// </summary>
    public void OnShare()
    {
        string curId = string.Empty;
        string curName = string.Empty;
        int level = 0;
        string pictureUrl = string.Empty;
        string title = string.Empty;
        string message = string.Empty;
        if (shipInfo_ != null && clothInfo_ == null)
        {
            curId = shipInfo_.GetId().ToString();
            curName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(shipInfo_.GetId()));
            level = curLevelConfig_.GetLevel();
            pictureUrl = string.Format(GlobalConfig.GetFBFeedShipUrl(), curId ,level);
            title = LanguageManager.GetInstance().GetText("dialog_fb_feed_ship_title");

            if (isStep_)
            {
                message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_ship_step_message"), curName, level);
            }
            else
            {
                message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_ship_message"), curName);
            }            
        }
        else {
            curId = clothInfo_.GetId().ToString();
            curName = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothName(clothInfo_.GetId()));
            pictureUrl = string.Format(GlobalConfig.GetFBFeedClothUrl(), curId);
            title = LanguageManager.GetInstance().GetText("dialog_fb_feed_cloth_title");
            message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_cloth_message"), curName);
        }

        BJDebug.LogCG("pictureUrl------" + pictureUrl);
        BJDebug.LogCG("title------" + title);
        BJDebug.LogCG("message------" + message);

        SocialManager.GetInstance().Feed(title, message, pictureUrl);
    }

    /// <summary>
    /// Each row counts from 0 to its value; values_ must hold at least attrs.Length entries.
    /// </summary>
    void NumberUpAni()
    {
        for (int i = 0; i < attrs.Length; ++i)
        {
            Transform tmp = attrs[i];
            NumberAnimEffect curLabel = tmp.GetComponent<NumberAnimEffect>();
            curLabel.Play(0, values_[i]);
        }
    }

    /// <summary>
    /// Value1 shows the previous value and Value2 starts at "0" for the count-up; val2 is stored so
    /// NumberUpAni can target it.
    /// </summary>
    private void SetItem(string label, int val1, int val2, Transform item)
    {
        values_.Add(val2);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), item.FindChild(LABEL_NAME));
        NGUIUtility.SetLabelText(val1.ToString(), item.FindChild(VALUE1_NAME));
        NGUIUtility.SetLabelText("0", item.FindChild(VALUE2_NAME));
    }
}
