/*
 * Puts a dialog prefab under a parent, pauses the main player's game and plays a list of talk keys
 * one line at a time, switching between the left and right panels. Init fills in the data and
 * portraits, then assigns the end check to IsDelete: true destroys the dialog, and false runs
 * MainLogic, which starts the ShowTalk coroutine. OnContinue is ignored until a line has finished
 * animating; after that it hides both panels and runs the end check again. OnDestroy clears the
 * battle talk flag, resumes the game and calls the destroy callback with true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class BattleDialogController : MonoBehaviour
{
    private const string GUI_PATH = "TBShipBattle/UI/BattleDialog";
    /// <summary>
    /// NGUI colour-tag format; ShowTalk puts the player's name into it and uses the result in place
    /// of each "[name]" in a line.
    /// </summary>
    private const string PIRATE_NAME_COLOR_FORMAT = "[c581d1]{0}[-]";

    /// <summary>
    /// Index of the next talk to show. ShowTalk increments it only when its animation ends, so 0
    /// means no line has finished yet, and OnContinue relies on that.
    /// </summary>
    private int talkOrder_ = 0;
    private IEnumerator showTalk_;
    private bool isLeftFirst_ = false;
    /// <summary>
    /// True while ShowTalk is animating, so that OnContinue cannot skip ahead in the middle of a
    /// line.
    /// </summary>
    private bool isRun_ = false;
    private SystemDelegate.BoolDelegate destroyCall_;
    /// <summary>
    /// Stops OnContinue from doing anything before Init has set up the data and the panels.
    /// </summary>
    protected bool init_ = false;
    private TBMagellanPlayer mainPlayer_;

    private List<string> talks_ = new List<string>();

    public DialogInterface leftObj = new DialogInterface();
    public DialogInterface rightObj = new DialogInterface();
    
    /// <summary>
    /// Sets both the length of the background scale tween and the real-time wait in ShowTalk.
    /// </summary>
    public float openTime = 0.3f;


    // static func
    public static BattleDialogController Create(GameObject parent,
        string leftIcon, string leftName, string rightIcon, string rightName, List<string> talks, bool isFirst)
    {
        GameObject prefab = Resources.Load(GUI_PATH) as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);

        BattleDialogController script = obj.GetComponent<BattleDialogController>();

        script.Init(leftIcon, leftName, rightIcon, rightName, talks, isFirst);
        return script;
    }
    /// <summary>
    /// Stores the callback and calls it at once with false; OnDestroy calls it later with true.
    /// </summary>
    public void SetDestroyCallback(SystemDelegate.BoolDelegate func)
    {
        if (func != null)
        {
            destroyCall_ = func;
            destroyCall_(false);
        }
    }

    /// <summary>
    /// A setter used as a command: true destroys the object at once, which runs OnDestroy, and
    /// false shows the next line.
    /// </summary>
    public bool IsDelete
    {
        set
        {
            if (value)
            {
                DestroyImmediate(this.gameObject);
            }
            else
            {
                MainLogic();
            }
        }
    }

    /// <summary>
    /// mainPlayer_ is set and the game paused before IsDelete runs, so an empty talk list that
    /// destroys the dialog at once still reaches RecoveryGame in OnDestroy.
    /// </summary>
    public void Init(string leftIcon, string leftName, string rightIcon, string rightName, List<string> talks, bool isFirst)
    {
        mainPlayer_ = (TBMagellanPlayer)(TBMagellanData.GetInstance().GetBridge());

        InitData(talks, isFirst);
        InitGUI(leftIcon, leftName, rightIcon, rightName);

        // Pause Timeline
        mainPlayer_.PauseGame();

        init_ = true;

        IsDelete = CheckIsEndOrNoData();
    }

    public void InitData(List<string> talks, bool isFirst)
    {
        talks_.Clear();
        talks_ = new List<string>(talks);
        talkOrder_ = 0;
        isLeftFirst_ = isFirst;
    }
    public void InitGUI(string leftIcon, string leftName, string rightIcon, string rightName)
    {
        leftObj.Init(leftIcon, leftName);
        rightObj.Init(rightIcon, rightName);
        ResetToBegining(leftObj);
        ResetToBegining(rightObj);
    }    
    public void MainLogic()
    {
        isRun_ = true;

        // logic
        bool isLeft = !((talkOrder_ % 2 == 0) ^ isLeftFirst_);

        // Keeps the enumerator so that OnPass can stop this coroutine.
        showTalk_ = ShowTalk(isLeft);
        StartCoroutine(showTalk_);
    }

    private IEnumerator ShowTalk(bool isLeft)
    {
        DialogInterface obj = isLeft ? leftObj : rightObj;

        obj.obj.SetActive(true);
        // Talk entries are language keys, translated here before the name is put in.
        string showString = LanguageManager.GetInstance().GetText(talks_[talkOrder_]);
        showString = showString.Replace("[name]", string.Format(PIRATE_NAME_COLOR_FORMAT, PlayerInfo.GetInstance().GetUserName()));
        NGUIUtility.SafeSetLabelText(obj.talk, showString);

        // Grows the background's y scale from the 0 that ResetToBegining set up to 1. The update
        // ignores the time scale, so it still plays after PauseGame.
        HOTween.To(
            obj.backGround.transform,
            openTime,
            new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))
                            .UpdateType(UpdateType.TimeScaleIndependentUpdate));

        // Measures the wait in real time to match the time-scale-independent tween, then yields
        // frames until more than openTime seconds have passed.
        float nowtime = Time.realtimeSinceStartup;

        yield return 1;
        while (true)
        {
            yield return 1;
            if (Time.realtimeSinceStartup - nowtime > openTime) { break; }
        }

        // enable talk
        obj.notify.SetActive(true);
        obj.icon.gameObject.SetActive(true);
        obj.name.gameObject.SetActive(true);
        obj.talk.gameObject.SetActive(true);
        talkOrder_++;
        isRun_ = false;
    }
    /// <summary>
    /// Returns early before Init, before the first line has finished, or while a line is animating.
    /// Otherwise it hides both sides and either ends the dialog or shows the next line.
    /// </summary>
    public void OnContinue()
    {
        if (!init_) { return; }

        if (talkOrder_ == 0) { return; }
        if (isRun_) { return; }

        ResetToBegining(leftObj);
        ResetToBegining(rightObj);
        IsDelete = CheckIsEndOrNoData();
    }
    public void OnDestroy()
    {
        TBBattleContext.GetInstance().SetIsTalk(false);

        if (mainPlayer_ != null)
        {
            mainPlayer_.RecoveryGame();
        }

        if (destroyCall_ != null)
        {
            destroyCall_(true);
        }
    }
    /// <summary>
    /// Stops the running line and destroys the dialog; OnDestroy still resumes the game and calls
    /// the callback.
    /// </summary>
    public void OnPass()
    {
        StopCoroutine(showTalk_);
        DestroyImmediate(this.gameObject);
    }

    // private func
    private void ResetToBegining(DialogInterface obj)
    {
        // Hides the panel's contents and sets the background's y scale to 0, so that ShowTalk can
        // grow it from nothing, then turns off the whole panel.
        obj.icon.gameObject.SetActive(false);
        obj.name.gameObject.SetActive(false);
        obj.talk.gameObject.SetActive(false);
        obj.notify.SetActive(false);
        obj.backGround.SetActive(true);
        // animation
        obj.backGround.transform.localScale = new Vector3(1f, 0f, 1f);

        obj.obj.SetActive(false);
    }
    /// <summary>
    /// True once every talk has been shown, or at once for an empty list. With 3 talks it becomes
    /// true after the third ShowTalk sets talkOrder_ to 3.
    /// </summary>
    protected bool CheckIsEndOrNoData()
    {
        return (talkOrder_ >= talks_.Count);
    }

    /// <summary>
    /// Serializable so that a panel's objects and labels can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class DialogInterface
    {
        public GameObject obj;
        public UISprite icon;
        public GameObject backGround;
        public GameObject notify;
        public UILabel name;
        public UILabel talk;

        public void Init(string iconName, string localName)
        {
            NGUIUtility.SafeSetSprite(icon, iconName);
            NGUIUtility.SafeSetLabelText(name, localName);
        }
    }
}
