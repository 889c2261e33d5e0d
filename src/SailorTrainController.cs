/*
 * Provides the tab page for training one sailor with its tokens and, once enough training is done,
 * raising its star. RefreshUI sets sailorInfo_, and ReSelectSailor draws that sailor after loading
 * trainInfo_ for its id and current star; SetState then shows the train button, the advance button
 * or neither. OnTrain uses isLock_ to stop double sends and sends ON_SAILOR_TRAIN. The success
 * handler reloads the sailor from the response, reloads trainInfo_ for the possibly new star,
 * tells the owner through the delegate whether the star rose, redraws the page and flashes
 * saveEffect. sailorInfo_ and trainInfo_ must describe the same sailor and star, so ReSelectSailor
 * and the success handler reload trainInfo_ whenever the sailor or its star may have changed.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class SailorTrainController : TabItemController
{
    public Transform trainLabelTrans;
    public Transform advancedLabelTrans;    

    public GameObject dataObj;
    public GameObject noDataObj;
    public Transform noDataDescTrans;
    public Transform trainCountLabelTrans;
    public Transform trainCountTrans;
    public Transform haveLabelTrans;
    public Transform consumeLabelTrans;
    public Transform tokenIconTrans;
    public GameObject tokenIconObj;

    /// <summary>
    /// This sprite is faded to an alpha of effectTargetValue over effectTime seconds after a
    /// successful training; see RefreshTrainButton.
    /// </summary>
    public UISprite saveEffect;
    public float effectTime;
    public float effectTargetValue;

    /// <summary>
    /// propTrans1 and propTrans2 show each property's base value plus its per-training extra; the
    /// propLabTrans fields hold the property names.
    /// </summary>
    public Transform propLabTrans1;
    public Transform propTrans1;
    public Transform propLabTrans2;
    public Transform propTrans2;
    public GameObject[] propsObjs;
    
    public GameObject trainBtnObj;
    public GameObject advancedBtnObj;

    public UILabel needTrainLeftTimesLabel;


    protected List<SailorTrainListItemController> sailorItems_ = new List<SailorTrainListItemController>();

    private SailorTrainListItemController currentItem_;


    private Dictionary<string, Transform> battleTransDic_ = new Dictionary<string, Transform>();
        
    private SocketNetCommand loadCommand_;

    private BattlePropInfo trainBattle_;    
    /// <summary>
    /// True from the moment OnTrain takes the lock until that attempt is refused or the request's
    /// success or failure handler runs, so a second tap cannot send a second request.
    /// </summary>
    private bool isLock_;


    private SailorInfo sailorInfo_;

    /// <summary>
    /// The sailor the pending request was sent for. The success handler compares it with
    /// sailorInfo_ to tell whether the selection changed while the request was waiting.
    /// </summary>
    private SailorInfo trainSailor_;

    /// <summary>
    /// Training rules for sailorInfo_ at its current star. It is null until a sailor is drawn.
    /// </summary>
    private SailorTrainInfo trainInfo_;


    /// <summary>
    /// The argument is true only when the response shows a higher star than the sailor had before.
    /// </summary>
    public delegate void SailorChgDelegate(bool isStarUp);

    private SailorChgDelegate stateChgDelegate_;

    /// <summary>
    /// Starts true. OnTrain returns early when it is false, and AniEndPlay sets it back to true.
    /// </summary>
    private bool isEndPlay_ = true;

    /// <summary>
    /// Non-null while the flash tween runs. RefreshTrainButton starts no new tween until
    /// LanchNormal clears it.
    /// </summary>
    private Tweener tweener_;


    private const string GUI_PATH = "GUI/Sailor/SailorTrainPanel";
    private static string LABEL_FORMAT = "{0}: ";
    private static string ADD_FORMAT = "{0} [8cc763]+{1}[-]";
    /// <summary>
    /// For example, 7 trainings done out of 10 needed shows "7/10".
    /// </summary>
    private static string NUM_FORMAT = "{0}/{1}";
    private static int LIMIT_STAR = 4;
    private const string SET_COLOR_RED = "[ff4669]{0}[-]";
    private const string SET_COLOR_BLACK = "[30200b]{0}[-]";
    /// <summary>
    /// Puts the token name text first, then the owned count in an NGUI colour tag.
    /// </summary>
    private static string SAILOR_FORMAT = "{0} [9fd537]X{1}[-]";

    /*
     * 静态方法
     */
    public static SailorTrainController Create(SailorTrainController.SailorChgDelegate stateChgDelegate)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        SailorTrainController controller = obj.GetComponent<SailorTrainController>();
        controller.Init(stateChgDelegate);
        return controller;
    }

    private void Init(SailorTrainController.SailorChgDelegate stateChgDelegate)
    {
        this.stateChgDelegate_ = stateChgDelegate;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_train"), trainLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_train_add_star"), advancedLabelTrans);
    }

    /// <summary>
    /// Clears the selection and reloads token counts each time the tab opens, so the page stays
    /// empty until RefreshUI is given a sailor.
    /// </summary>
    public override void ActiveTab()
    {
        NGUITools.SetActive(gameObject, true);
        sailorInfo_ = null;
        SailorTokenManager.GetInstance().ReLoad();
        base.ActiveTab();
    }

    public override void NextFrame()
    {     
        base.NextFrame();
    }

    public override void NextSecFrame()
    {

    }

    public override void InActiveTab()
    {
        base.InActiveTab();
        NGUITools.SetActive(gameObject, false);
    }       
        

    /// <summary>
    /// Releases the lock and redraws the current sailor. The success handler also calls it to
    /// redraw the page with fresh data.
    /// </summary>
    public void OnGiveUp()
    {
        this.trainBattle_ = null;
        UnLock();
        ReSelectSailor();
    }

    /// <summary>
    /// The lock is taken before the checks, and every refusal after that point releases it again.
    /// At 5 stars or more with the needed training count reached, nothing can be done. When the
    /// sailor has fewer tokens than one training costs, the request is still sent if the training
    /// count already reaches the needed count, which is the state where SetState shows the advance
    /// button; otherwise the shortage tip is shown. Once a request is sent, only
    /// TrainRequestSuccess or TrainRequestFail releases the lock.
    /// </summary>
    public void OnTrain()
    {
        if (this.sailorInfo_ == null)
        {
            return;
        }
        if (IsLock())
        {
            return;
        }
        BJDebug.Log("isEndPlay_" + isEndPlay_);
        if (!isEndPlay_)
        {
            return;
        }

        SailorInfo info = sailorInfo_;
        Lock();       
        if (info.GetStar() >= 5 && info.GetTrainCount() >= this.trainInfo_.GetNeedTrainCount())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_count_notify"));
            UnLock();
            return;
        }
        if (SailorTokenManager.GetInstance().GetTokenNumById(info.GetID()) < trainInfo_.GetOnceTrainCount())
        {
            if (info.GetTrainCount() >= this.trainInfo_.GetNeedTrainCount())
            {
                TrainRequest();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_token_notify"));
                UnLock();
            }
            return;
        }
        TrainRequest();       
    }

    private void TrainRequest()
    {
        // Kept so that the response can be matched to the sailor it was sent for, even if the
        // selection changes in the meantime.
        this.trainSailor_ = this.sailorInfo_;
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_SAILOR_TRAIN, TrainRequestSuccess, TrainRequestFail);
        command.AddField("sailorId", this.sailorInfo_.GetID());
        SocketManager.GetInstance().Send(command);
    }

    private void TrainRequestSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        // The selection changed while the request was waiting. Only the trained sailor is updated
        // and the red tips are reset, and the page showing the other sailor is left alone.
        if (this.sailorInfo_ != this.trainSailor_)
        {
            this.trainSailor_.Init(jsonData.Get("sailor"));
            RedTipManager.GetInstance().ResetSailorRed();
            RedTipManager.GetInstance().ResetNavigationRed();
            UnLock();
            return;
        }
        // The star is read before Init overwrites sailorInfo_, so the delegate below can tell
        // whether training raised it.
        int oldStar = this.sailorInfo_.GetStar();       

        sailorInfo_.Init(jsonData.Get("sailor"));
        RedTipManager.GetInstance().ResetSailorRed();
        RedTipManager.GetInstance().ResetNavigationRed();
        int newStar = sailorInfo_.GetStar();
        // The training rules are reloaded for the new star, because the needed count and the
        // per-training cost can differ after advancing.
        this.trainInfo_ = SailorManager.GetInstance().GetSailorTrainInfo(sailorInfo_.GetID(), sailorInfo_.GetStar());
        string str = LanguageManager.GetInstance().GetText("dialog_label_sailor_token");
        string temp = LanguageManager.GetInstance().GetText(SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID()).GetName());
        str = string.Format(str,temp);
        string msg =string.Format(SAILOR_FORMAT, str, SailorTokenManager.GetInstance().GetTokenNumById(sailorInfo_.GetID()));
        NGUIUtility.SetLabelText(msg, haveLabelTrans);
                
        string consumeStr = LanguageManager.GetInstance().GetText("consume_sailor_token_label");
        string numberStr = string.Format(SET_COLOR_RED, this.trainInfo_.GetOnceTrainCount());
        string consumeMsg = string.Format(consumeStr, numberStr);
        NGUIUtility.SetLabelText(string.Format(SET_COLOR_BLACK, consumeMsg), consumeLabelTrans);
        // Reports true when the star rose, for example from 3 to 4, and false when it stayed the
        // same.
        stateChgDelegate_((newStar - oldStar) > 0 ? true : false);        
        SetState();
        // OnGiveUp redraws the whole page through ReSelectSailor with the new counts and the new
        // trainInfo_.
        OnGiveUp();
        RefreshTrainButton();        
        UnLock();
    }

    private void AniEndPlay()
    {
        isEndPlay_ = true;
    }

    /// <summary>
    /// Only the two known status codes show a tip. Any failure releases the lock so the player can
    /// try again.
    /// </summary>
    private void TrainRequestFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == NetStatusCode.SAILOR_TRAIN_NO_ENOUGH_COUNT)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_count_notify"));
        }
        else if (statusCode == NetStatusCode.SAILOR_TRAIN_NO_ENOUGH_TOKEN)
        {            
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_token_notify"));
        }
        UnLock();
    }

    /// <summary>
    /// Starts the flash only if none is already running: saveEffect is shown and its alpha is
    /// tweened, and LanchNormal runs when the tween completes.
    /// </summary>
    private void RefreshTrainButton()
    {
        if (tweener_ == null)
        {
            saveEffect.gameObject.SetActive(true);
            tweener_ = HOTween.To(saveEffect, effectTime, new TweenParms().Prop("alpha", effectTargetValue).OnComplete(LanchNormal));
            tweener_.Play();
        }
    }

    /// <summary>
    /// Ends the flash. The tween is killed and cleared so the next success can start a new one, and
    /// the sprite is hidden with its alpha reset for the next flash.
    /// </summary>
    private void LanchNormal()
    {
        if (tweener_ != null)
        {
            tweener_.Kill();
            tweener_ = null;
            saveEffect.gameObject.SetActive(false);
            saveEffect.alpha = 255;
        }      
    }

    /// <summary>
    /// Builds a light tip from the sailor's local name and the chapter of its story. GetChapterName
    /// falls back to a fixed text when no chapter matches the story id.
    /// </summary>
    private void OnSailorDescShow(GameObject go)
    {
        SailorInfo info = SailorTokenManager.GetInstance().GetSailorByID(this.sailorInfo_.GetID());
        string msg = string.Format(LanguageManager.GetInstance().GetText("light_tip_illustrated_icon_select_info"), info.GetLocalName(), GetChapterName(info.GetStoryId()));
        LightTipController.Create(msg, 20, go.transform.position);
    }

    private string GetChapterName(int storyId)
    {
        string name;
        Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
        if (chapter != null)
        {
            name = chapter.GetLocalName();
        }
        else
        {
            name = LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
        }
        return name;
    }
        

    /// <summary>
    /// At 5 stars or more, the consume label and both buttons are hidden. Below that, reaching the
    /// needed training count swaps the train button for the advance button. Otherwise the label
    /// shows how many trainings remain; for example, needing 10 with 7 done gives 3.
    /// </summary>
    private void SetState()
    {
        if (sailorInfo_ == null)
        {
            return;
        }
        if (sailorInfo_.GetStar() >= 5)
        {
            this.needTrainLeftTimesLabel.text = string.Empty;
            NGUITools.SetActive(this.consumeLabelTrans.gameObject, false);
            NGUITools.SetActive(this.advancedBtnObj, false);
            NGUITools.SetActive(this.trainBtnObj,false);
        }
        else
        {
            NGUITools.SetActive(this.consumeLabelTrans.gameObject, true);
            if (sailorInfo_.GetTrainCount() >= this.trainInfo_.GetNeedTrainCount())
            {
                this.needTrainLeftTimesLabel.text = LanguageManager.GetInstance().GetText("dialog_can_add_star");
                NGUITools.SetActive(this.trainBtnObj, false);
                NGUITools.SetActive(this.advancedBtnObj, true);
            }
            else
            {
                this.needTrainLeftTimesLabel.text = string.Format(LanguageManager.GetInstance().GetText("dialog_can_add_star_left_times"), this.trainInfo_.GetNeedTrainCount() - sailorInfo_.GetTrainCount());
                NGUITools.SetActive(this.trainBtnObj, true);
                NGUITools.SetActive(this.advancedBtnObj, false);
            }            
        }
        
    }

    public void RefreshUI(SailorInfo sailorInfo)
    {
        this.sailorInfo_ = sailorInfo;
        this.trainBattle_ = null;
        ReSelectSailor();
    }

    /// <summary>
    /// With no sailor, only the empty view and its text are shown, and SetState then returns at
    /// once. Otherwise trainInfo_ is loaded for the current id and star before anything reads it.
    /// </summary>
    private void ReSelectSailor()
    {
        if (sailorInfo_ == null)
        {
            NGUITools.SetActive(this.dataObj, false);
            NGUITools.SetActive(this.noDataObj, true);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_no_data_info"), noDataDescTrans);
        }
        else
        {            
            trainInfo_ = SailorManager.GetInstance().GetSailorTrainInfo(sailorInfo_.GetID(), sailorInfo_.GetStar());               
            NGUITools.SetActive(this.dataObj, true);
            NGUITools.SetActive(this.noDataObj, false);
            
            NGUITools.SetActive(this.tokenIconObj, true);
            // Each property is its base value plus its per-training extra times the trainings
            // done; a base of 100, an extra of 5 and 3 trainings give 115.
            int value1 = this.trainInfo_.GetMilitaryValue1() + this.trainInfo_.GetMilitaryExtra1() * sailorInfo_.GetTrainCount();
            int value2 = this.trainInfo_.GetMilitaryValue2() + this.trainInfo_.GetMilitaryExtra2() * sailorInfo_.GetTrainCount();
            NGUIUtility.SetLabelText(value1.ToString(), this.propTrans1);
            NGUIUtility.SetLabelText(value2.ToString(), this.propTrans2);

            NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_train")), trainCountLabelTrans);

            string str = LanguageManager.GetInstance().GetText("dialog_label_sailor_token");
            string temp = LanguageManager.GetInstance().GetText(SailorTokenManager.GetInstance().GetSailorByID(sailorInfo_.GetID()).GetName());
            str = string.Format(str, temp);
            string msg = string.Format(SAILOR_FORMAT,str,SailorTokenManager.GetInstance().GetTokenNumById(sailorInfo_.GetID()));
            NGUIUtility.SetLabelText(msg, haveLabelTrans);

            string consumeStr = LanguageManager.GetInstance().GetText("consume_sailor_token_label");
            string numberStr = string.Format(SET_COLOR_RED, this.trainInfo_.GetOnceTrainCount());
            string consumeMsg = string.Format(consumeStr, numberStr);
            NGUIUtility.SetLabelText(string.Format(SET_COLOR_BLACK, consumeMsg), consumeLabelTrans);

            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT , sailorInfo_.GetTrainCount(), this.trainInfo_.GetNeedTrainCount()), trainCountTrans);

            ResetSailorProp();
        }
        SetState();
    }

    /// <summary>
    /// The icon and property names come from the token manager's sailor entry for this id, not from
    /// sailorInfo_ itself.
    /// </summary>
    private void ResetSailorProp()
    {
        SailorInfo info = SailorTokenManager.GetInstance().GetSailorByID(this.sailorInfo_.GetID());
        NGUIUtility.SetPlayerIcon(tokenIconTrans, info.GetIcon(), false);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(info.GetMilitaryName1())), this.propLabTrans1);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, GlobalConfig.GetPropName(info.GetMilitaryName2())), this.propLabTrans2);
    }

    private void UnLock()
    {
        this.isLock_ = false;
    }

    private void Lock()
    {
        this.isLock_ = true;
    }

    private bool IsLock()
    {
        return this.isLock_;
    }
}
