/*
 * Shows the sailor gained at the bar. Create instantiates the prefab from Resources and calls
 * Init, which builds the sailor model playing a looping "happy" animation and starts the title
 * scale-in. With isSwitch true, a 2 s title tween is followed by hiding the hero and a chained
 * token scale, fade and spin, then the reward label. Otherwise a single 1 s tween finishes the
 * sequence. isCanClick turns true only at the end of the chain, and OnClose does nothing before
 * that. NextFrame starts the spinning light and sets up the share button.
 */
using UnityEngine;
using Holoville.HOTween;
using MiniJson;

public class BarHeroController : UIRootComponent
{
    /// <summary>
    /// Called with the displayed sailor when the panel closes.
    /// </summary>
    public delegate void BarHeroDelegate(SailorInfo sailorInfo);

    public GameObject heroParent;
    public GameObject heroObj;
    public Transform lightTrans;
    public Transform titleTrans;
    public UIPanel tokenObj;
    public Transform rewardTrans;
    public GameObject storyItem;
    public Transform closePromtTrans;
    public Transform shareTrans;
    public GameObject shareObj;

    private SailorInfo sailorInfo_;
    private KnapsackItem item_;
    private BarHeroDelegate closeCallBack_;
    private SystemDelegate.VoidDelegate callBack_;
    /// <summary>
    /// Stays false until the final tween of the active animation chain completes; SetCloseCallBack
    /// also resets it.
    /// </summary>
    private bool isCanClick = false;
    private bool isSwitch_ = false;
    /// <summary>
    /// When set, OnClose skips the BarManager animation-stopped check.
    /// </summary>
    private bool isInvitation_ = false;
    

    public BarHeroController() { }

    private static string GUI_PATH = "GUI/Sailor/BarHeroPanel";

    /// <summary>
    /// Init runs inside this call, so the animations start before NextFrame.
    /// </summary>
    public static BarHeroController Create(SailorInfo sailorInfo, bool isSwitch)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        BarHeroController _instance = obj.GetComponent<BarHeroController>();
        _instance.Init(sailorInfo, isSwitch);
        return _instance;
    }

    public override void NextFrame()
    {
        // The light starts at 0.2 scale and grows to full size in 0.5 s. The From tween spins it
        // in from z = 720 linearly over 6 s, looping forever (-1).
        lightTrans.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        HOTween.To(lightTrans, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))).Play();
        HOTween.From(lightTrans, 6, new TweenParms()
        .Prop("rotation", new Vector3(0, 0, 720))
        .Ease(EaseType.Linear)
        .Loops(-1)).Play();

        // The social panel is hidden while this panel is open; OnClose shows it again.
        if (UIManager.GetInstance().socialPanel_ != null)
        {
            NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, false);
        }
        // With isSwitch true, the share button is hidden even if Init showed it. The close-prompt
        // and share labels are set only in the other branch.
        if (isSwitch_ == true)
        {
            NGUITools.SetActive(shareObj.gameObject, false);

        }
        else
        {
            if (SessionManager.GetInstance().IsOpenSocial() && !GamePlatform.GetInstance().IsGameViewPlatform())
            {
                NGUITools.SetActive(shareObj.gameObject, true);
            }
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_click_screen_back"), closePromtTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_label_share"), shareTrans);
        }
    }

    private void Init(SailorInfo sailorInfo, bool isSwitch)
    {
        // While the guide is running, the panel is pushed onto the navigator stack.
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(gameObject);
        }
        isSwitch_ = isSwitch;
        sailorInfo_ = sailorInfo;
        if (SessionManager.GetInstance().IsOpenSocial() && !GamePlatform.GetInstance().IsGameViewPlatform())
        {
            NGUITools.SetActive(shareObj.gameObject, true);

        }
        else
        {

            NGUITools.SetActive(shareObj.gameObject, false);
        }
        InitHero();

        isCanClick = false;
        if (isSwitch_ == true)
        {
            PlayHadSailorAni();
        }
        else
        {
            PlayNoHadSailorAni();
        }

    }


    void InitHero()
    {
        HTUtility.ClearChildren(heroObj);
        // The model comes from the factory by sailor icon and is instantiated under heroObj before
        // its animation is set.
        GameObject sailor = SailorModelFactory.GetInstance().GetSailorModel(sailorInfo_.GetIcon());
        sailor = HTUtility.BuildPrefab(sailor, heroObj.transform);
        sailor.animation["happy"].wrapMode = WrapMode.Loop;
        sailor.animation.Play("happy", PlayMode.StopAll);
        HTUtility.ChangeLayer(sailor, "gui", true);
    }

    void InitToken()
    {
        NGUIUtility.SetLabelText(string.Empty, rewardTrans);
        BarRewardInfo barInfo = new BarRewardInfo();
        // The reward is looked up by sailor id together with that sailor's current token count in
        // BarManager; the freshly constructed BarRewardInfo is replaced at once.
        barInfo = BarManager.GetInstance().GetBarRewardInfoById((int)sailorInfo_.GetID(), BarManager.GetInstance().GetTokenNumById((int)sailorInfo_.GetID()));

        KnapsackItem item = barInfo.GetItem();
        item_ = item;
        // storyItem is a template: it is activated only long enough to be cloned by
        // CreateByPrefab, and the clone is reparented under tokenObj.
        storyItem.gameObject.SetActive(true);
        StoryRewardController story = StoryRewardController.CreateByPrefab(storyItem, item, false);
        NGUIUtility.SetParent(story.gameObject, tokenObj.gameObject);
        storyItem.gameObject.SetActive(false);
        HandleToken();

    }

    void HandleToken()
    {
        // The token starts at 1.5x scale and 0.3 alpha. It shrinks to 1 over 1 s, fades in over
        // 0.6 s and spins in from -720° over 0.6 s; the fade's completion triggers
        // TokenAinComplete.
        tokenObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        HOTween.To(tokenObj.transform, 1.0f, new TweenParms().Prop("localScale", Vector3.one)).Play();
        tokenObj.alpha = 0.3f;
        HOTween.To(tokenObj, 0.6f, new TweenParms()
        .Prop("alpha", 1)
        .OnComplete(TokenAinComplete)).Play();

        HOTween.From(tokenObj.transform, 0.6f, new TweenParms()
        .Prop("rotation", new Vector3(0, 0, -720))
        .Ease(EaseType.Linear)).Play();
    }

    void TokenAinComplete()
    {
        NGUITools.SetActive(rewardTrans.gameObject, true);
        // The text is unescaped, then formatted with {0} as the sailor's local name and {1} as the
        // reward item count.
        string str = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("bar_get_token_reward_name"));
        NGUIUtility.SetLabelText(string.Format(str, sailorInfo_.GetLocalName(), item_.GetNum()), rewardTrans);
        rewardTrans.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
           
        // When this scale-in completes, TokenAinShowOver enables closing.
        HOTween.To(rewardTrans.transform, 1.0f, new TweenParms()
        .Prop("localScale", Vector3.one)
        .OnComplete(TokenAinShowOver)).Play();

    }

    void TokenAinShowOver()
    {
        isCanClick = true;

    }
    /// <summary>
    /// This also clears isCanClick, and only the animation chain sets it back. It must therefore be
    /// called before that chain completes, or OnClose keeps returning early.
    /// </summary>
    public void SetCloseCallBack(BarHeroDelegate closeCallBack)
    {
        closeCallBack_ = closeCallBack;
        isCanClick = false;
    }

    public void SetCallBack(SystemDelegate.VoidDelegate callBack)
    {
        callBack_ = callBack;
    }

    /// <summary>
    /// Taken when isSwitch is true: a 2 s title scale-in, then ScaleAinComplete hides the hero and
    /// starts the token sequence.
    /// </summary>
    void PlayHadSailorAni()
    {
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("bar_congratulations_you_get"), sailorInfo_.GetLocalName()), titleTrans);
        titleTrans.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        HOTween.To(titleTrans.transform, 2.0f, new TweenParms()
        .Prop("localScale", Vector3.one)
        .OnComplete(ScaleAinComplete)).Play();

    }
    /// <summary>
    /// A 1 s title scale-in, after which the panel becomes closable directly.
    /// </summary>
    void PlayNoHadSailorAni()
    {
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("bar_congratulations_you_get"), sailorInfo_.GetLocalName()), titleTrans);
        titleTrans.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        HOTween.To(titleTrans.transform, 1.0f, new TweenParms()
        .Prop("localScale", Vector3.one)
        .OnComplete(SailorLabelScaleOver)).Play();
    }

    void ScaleAinComplete()
    {
        NGUITools.SetActive(heroParent.gameObject, false);
        InitToken();

    }
    void SailorLabelScaleOver()
    {
        isCanClick = true;

    }
    public void SetIsInvitation()
    {
        isInvitation_ = true;
    }
    /// <summary>
    /// The back action goes through OnClose, so it obeys the same gates.
    /// </summary>
    public override void BackEnd()
    {
        OnClose();
 }

    /// <summary>
    /// Closing requires both the BarManager animation-stopped check (skipped for invitations) and
    /// isCanClick. Each callback is nulled after it runs, so it fires at most once, with callBack_
    /// before closeCallBack_.
    /// </summary>
    public void OnClose()
    {
        if ((!isInvitation_) && (!BarManager.GetInstance().GetIsCurAniStop()))
        {
            return;
        }

        if (!isCanClick)
        {
            return;

        }

        if (callBack_ != null)
        {
            callBack_();
            callBack_ = null;
        }
        if (closeCallBack_ != null)
        {
            closeCallBack_(sailorInfo_);
            closeCallBack_ = null;
        }
        if (UIManager.GetInstance().socialPanel_ != null)
        {
            NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, true);

        }
        EndWithMask();
    }

    public void OnCloseAllWin()
    {
        UIManager.GetInstance().CloseAllUI();
    }

    public void OnShare()
    {


        string sid = sailorInfo_.GetID().ToString();
        // The picture URL is the configured feed template formatted with the sailor id; the title
        // and message come from localized text.
        string pictureUrl = string.Format(GlobalConfig.GetFBFeedSailorUrl(), sid);
        BJDebug.LogCG("pictureUrl------" + pictureUrl);
        string name = LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_title");
        string sailorName = sailorInfo_.GetLocalName();
        string message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_message"),sailorName);

        BJDebug.LogCG("message------" + message);
        SocialManager.GetInstance().Feed(name, message, pictureUrl);
    }
    /// <summary>
    /// Shows the hero again and then calls OnClose, which still applies its gates.
    /// </summary>
    void FeedSendMsgCallback()
    {
        NGUITools.SetActive(heroParent.gameObject, true);
        OnClose();
    }

    void FeedSendMsgCancelback()
    {
        NGUITools.SetActive(heroParent.gameObject, true);
    }


}
