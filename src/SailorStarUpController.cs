/*
 * Shows the star-up result for a sailor: the model in a looping happy pose, the star count
 * changing from the old value to the new one, the two military attributes counting up, and a
 * scaling title. Init must run first. It fetches the base sailor record and the train info for the
 * previous and current star, then starts the model, the flash trigger, the star coroutine and the
 * text. The star sequence runs as a chain: the old stars shrink, and the completion of that tween
 * adds the new stars.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class SailorStarUpController : UIComponent {

    private const string GUI_PATH = "GUI/Sailor/SailorStarUp";
    private const string LABEL_FORMAT = "{0}:";
    private const string LABEL_NAME = "Label";
    private const string VALUE1_NAME = "Value1";
    private const string VALUE2_NAME = "Value2";

    public Transform titleTrans;
    public Transform[] attr;

    public GameObject preStarPoint;
    public GameObject starPoint;
    public GameObject sailorContainer_;
    public Animator flashLight_;

    public GameObject shareBtnObj;
    public Transform shareTrans;

    private SailorInfo sailorInfo_;
    private SailorInfo sailor_;
    private SailorTrainInfo lastTranInfo_;
    private SailorTrainInfo trainInfo_;
    private List<int> values_ = new List<int>();


    public static SailorStarUpController Create(SailorInfo sailorInfo)
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SailorStarUpController controller = go.GetComponent<SailorStarUpController>();
        controller.Init(sailorInfo);
        return controller;
    }

    public void Init(SailorInfo sailorInfo)
    {
        // The share button appears only when social features are open and the platform is not a
        // game-view platform.
        if (SessionManager.GetInstance().IsOpenSocial() && !GamePlatform.GetInstance().IsGameViewPlatform())
        {
            NGUITools.SetActive(shareBtnObj.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(shareBtnObj.gameObject, false);
        }

        sailorInfo_ = sailorInfo;
        sailor_ = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID());
        // With a current star of 4, lastTranInfo_ holds the values for star 3 and trainInfo_ holds
        // those for star 4.
        lastTranInfo_ = SailorManager.GetInstance().GetSailorTrainInfo(sailorInfo_.GetID(), sailorInfo_.GetStar() - 1);
        trainInfo_ = SailorManager.GetInstance().GetSailorTrainInfo(sailorInfo_.GetID(), sailorInfo_.GetStar());
        RefreshSailorModel(sailorInfo_);
        InitEffect();
        StartCoroutine(InitPreSailorStar());
        InitText();
    }

    public void RefreshSailorModel(SailorInfo sailorInfo)
    {
        // Clears earlier children so that a repeated call leaves only one model in the container.
        HTUtility.ClearChildren(sailorContainer_);
        sailorContainer_.SetActive(true);
        GameObject sailorObj = SailorModelFactory.GetInstance().GetSailorModel((int)sailorInfo.GetID());
        sailorObj = HTUtility.BuildPrefab(sailorObj, sailorContainer_.transform);
        // The model prefab must have a clip named happy; Loop keeps it playing for as long as the
        // screen is shown.
        sailorObj.animation["happy"].wrapMode = WrapMode.Loop;
        sailorObj.animation.Play("happy", PlayMode.StopAll);
        HTUtility.ChangeLayer(sailorObj, "gui", true);
    }

    /// <summary>
    /// Holds the single star prefab currently shown; AddStar replaces it, so the old stars are
    /// destroyed when the new ones are added.
    /// </summary>
    private GameObject startObj;
    System.Collections.IEnumerator InitPreSailorStar()
    {
        // The old stars start at double scale and wait 0.7 seconds. They then shrink to 0.1 over
        // 0.5 seconds before InitSailorStar takes over.
        AddStar(sailorInfo_.GetStar() - 1, preStarPoint);
        preStarPoint.transform.localScale = new Vector3(2, 2, 2);
        yield return new WaitForSeconds(0.7f);
        HOTween.To(preStarPoint.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).OnComplete(InitSailorStar)).Play();
    }

    void InitSailorStar()
    {
        AddStar(sailorInfo_.GetStar(), starPoint);
        // The new stars grow from 0.3 to 2 over 0.5 seconds.
        starPoint.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        HOTween.To(starPoint.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(2, 2, 2))).Play();
    }

    void InitText()
    {
        if(values_.Count != 0 ||  values_ != null)
            values_.Clear();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_label_share"), shareTrans);
        // attr[0] and attr[1] get the first and second military names. The previous value is shown
        // as text, while Value2 starts at "0".
        SetItem(GlobalConfig.GetPropName(sailor_.GetMilitaryName1()), lastTranInfo_.GetMilitaryValue1(), trainInfo_.GetMilitaryValue1(), attr[0]);
        SetItem(GlobalConfig.GetPropName(sailor_.GetMilitaryName2()), lastTranInfo_.GetMilitaryValue2(), trainInfo_.GetMilitaryValue2(), attr[1]);
        // values_ keeps the same order as attr, because NumberUpAni reads values_[i] for each attr
        // entry and counts it up from 0.
        values_.Add(trainInfo_.GetMilitaryValue1());
        values_.Add(trainInfo_.GetMilitaryValue2());
        NumberUpAni();

        NGUIUtility.SetLabelText(string.Empty, titleTrans);
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID());
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_star_up_num"), sailor.GetLocalName(), sailorInfo_.GetStar()), titleTrans);
        titleTrans.transform.localScale = Vector3.zero;
        // The title grows from zero to full size over 1.5 seconds; only when that finishes does
        // StarAniFinish allow closing.
        HOTween.To(titleTrans.transform, 1.5f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(StarAniFinish)).Play();
    }

    bool isAniOver_;

    void StarAniFinish()
    {
        isAniOver_ = true;
    }

    void InitEffect()
    {
        flashLight_.SetTrigger("shengji_jues");
    }

    void AddStar(int star, GameObject parent)
    {
        if (startObj != null)
        {
            startObj.transform.parent = null;
            Destroy(startObj);
            startObj = null;
        }
        startObj = Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(star))) as GameObject;
        NGUIUtility.SetParent(startObj, parent.gameObject);
    }

    void SetItem(string label, int val1, int val2, Transform item)
    {
        // LABEL_FORMAT appends a colon, so a property named Attack shows as "Attack:".
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), item.FindChild(LABEL_NAME));
        NGUIUtility.SetLabelText(val1.ToString(), item.FindChild(VALUE1_NAME));
        NGUIUtility.SetLabelText("0", item.FindChild(VALUE2_NAME));
    }

    private void NumberUpAni()
    {
        for (int i = 0; i < attr.Length; i++)
        {
            Transform item = attr[i];
            NumberAnimEffect numberAnimEffect = item.GetComponent<NumberAnimEffect>();
            numberAnimEffect.Play(0, values_[i]);
        }
    }

    public void OnShare()
    {
        string id = string.Empty;
        string name = string.Empty;
        int star = 0;
        string pictureUrl = string.Empty;
        string title = string.Empty;
        string message = string.Empty;
        // Without sailor data the feed is still sent, with every text and the picture address
        // empty.
        if (sailorInfo_ != null)
        {
            star = sailorInfo_.GetStar();
            id = sailorInfo_.GetID().ToString();
            SailorInfo tempSailor = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID());
            name = tempSailor.GetLocalName();
            // The picture address pattern is filled in with the sailor ID and the new star count.
            pictureUrl = string.Format(GlobalConfig.GetFBFeedSailorUpUrl(), id, star);
            title = LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_up_title");
            message = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_sailor_up_message"), name, star);
        }
        BJDebug.LogCG("pictureUrl------" + pictureUrl);
        BJDebug.LogCG("title------" + title);
        BJDebug.LogCG("message------" + message);
        SocialManager.GetInstance().Feed(title, message, pictureUrl);
    }

    public void OnClose()
    {
        if (!isAniOver_) return;
        End();
    }
}
