/*
 * Builds one sailor-token list row from a prefab. Create instantiates and parents it, then Init
 * fills the labels, the star icon and the exchange button from a SailorTokenInfo. The button's
 * click handler depends on the token state. Started or already-owned tokens go to the bar or to
 * the sailor's story. Other tokens report false through the list callback. OnSwitch reports true
 * through the same callback, so the owning list tells the two actions apart by that flag, and End
 * detaches and destroys the row.
 */
using UnityEngine;

public class SailorTokenItemController : MonoBehaviour {
    /// <summary>
    /// The flag is true when the request comes from OnSwitch and false when it comes from
    /// OnExchange.
    /// </summary>
    public delegate void SailorTokenDelegate(SailorTokenItemController item, bool isBool);
    /// <summary>
    /// Count suffix for the title, e.g. a count of 3 renders " x3".
    /// </summary>
    private static string TITLE_NUM_FORMAT = " x{0}";
    private static string EXTRA_FORMAT = "{0}{1}";

    private static string GUI_PATH = "GUI/Sailor/SailorTokenItem";
    public Transform iconTrans;
    public Transform titleTrans;
    public Transform titleNumTrans;
    public Transform contentTrans;
    public Transform extraInfoTrans;
    public WidgetsSequence widgetsSequence; 
    public Transform switchTrans;
    public Transform exchangeTrans;
    public GameObject exchangeObj;
    public GameObject starPointObj;
    public GameObject hadGetObj;
    public Transform hadGetTrans;

    /// <summary>
    /// Both this and listCallback_ are set only in Init, which Create calls, and the click handlers
    /// read them, so rows must be made through Create.
    /// </summary>
    private SailorTokenInfo item_ = null;

    private SailorTokenDelegate listCallback_ = null;

    public GameObject exechangeBtn;
    public GameObject invitateRedTip;
	   
    public static SailorTokenItemController Create(SailorTokenInfo item,
                                                SailorTokenDelegate callback,
                                                GameObject parent) {
        // The cast expects the prefab at GUI_PATH to be a GameObject carrying this component;
        // GetComponent below relies on that too.
        GameObject controllerobj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(controllerobj, parent);
        Vector3 pos = controllerobj.transform.localPosition;
        // The offset is applied after parenting, so z = -1 is in the new parent's local space.
        pos.z = -1f;
        controllerobj.transform.localPosition = pos;
        SailorTokenItemController controller = controllerobj.GetComponent<SailorTokenItemController>();
        controller.Init(item,callback);
        return controller;
    }

    
    void Init(SailorTokenInfo item,SailorTokenDelegate callback) {
        item_ = item;

        listCallback_ = callback;

        // Rows with a count of zero or less are hidden but still fully initialised below.
        if (item_.GetNum() > 0) {
            NGUITools.SetActive(gameObject, true);
        }else{
            NGUITools.SetActive(gameObject, false);
        }

        NGUIUtility.SetPlayerIcon(iconTrans, item_.GetIconId(), false);
        NGUIUtility.SetLabelText(item_.GetName(), titleTrans);
        // The star value indexes the quality colour table, so it must lie within that array's
        // bounds.
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[item_.GetStar()], titleTrans);
        NGUIUtility.SetLabelText(string.Format(TITLE_NUM_FORMAT, item_.GetNum()), titleNumTrans);
        NGUIUtility.SetLabelText(item_.GetDesc(),contentTrans);
        NGUIUtility.SetLabelText(string.Format(EXTRA_FORMAT, LanguageManager.GetInstance().GetText("drop_copy"), item_.GetExtraInfo()), extraInfoTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_switch"), switchTrans);
       
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_had_get"), hadGetTrans);
        // The red tip is reset off here and turned back on only in the invite branch.
        NGUITools.SetActive(invitateRedTip.gameObject, false);
        SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(item_.GetID());
        // The story is looked up only when the sailor config exists; otherwise it stays null.
        Story story = sailorInfo != null ? TranscriptManager.GetInstance().GetStory(sailorInfo.GetStoryId()) : null;
        // Without a sailor config the button is hidden, yet a click handler is still assigned
        // below.
        if (sailorInfo == null) {
            NGUITools.SetActive(exechangeBtn, false);
        } 
        // Three-way choice: a started token, then an owned sailor, else invite. The first two wire
        // the same handler, OnBar when there is no story and OnTranscriptPage when there is one.
        if (item_.IsStart()) {
            if (story == null) {
                UIEventListener.Get(exechangeBtn).onClick = OnBar;
            } else {
                UIEventListener.Get(exechangeBtn).onClick = OnTranscriptPage;
            }
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("get_sailor_wanted"), exchangeTrans);
            
        }else if (item_.HasSailor()) {
            if (story == null) {
                UIEventListener.Get(exechangeBtn).onClick = OnBar;
            } else {
                UIEventListener.Get(exechangeBtn).onClick = OnTranscriptPage;
            }
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("get_sailor_wanted"), exchangeTrans);

            NGUITools.SetActive(invitateRedTip.gameObject, false);
        } else {
            UIEventListener.Get(exechangeBtn).onClick = OnExchange;
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_invite"), exchangeTrans);

            NGUITools.SetActive(invitateRedTip.gameObject, true);
        }
        NGUITools.SetActive(hadGetObj.gameObject, item_.HasSailor());
        
        // A new star prefab, chosen by star value, is instantiated under starPointObj on every
        // Init.
        GameObject starPrefab = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(item_.GetStar())));
        NGUIUtility.SetParent(starPrefab, starPointObj);
        
        // Runs last so the sequence sees the final label texts and active states.
        widgetsSequence.Refresh();
    }

    public void OnBar(GameObject go)
    {
        for (int i = 0; i < 4; i++) {
            Transform parentTrans = transform;
            if (parentTrans == null) {
                return;
            }
            parentTrans = parentTrans.parent;
        }
        // Sends SelecFirst to the fourth ancestor; DontRequireReceiver keeps it silent when no
        // component there handles the message.
        gameObject.transform.parent.parent.parent.parent.gameObject.SendMessage("SelecFirst",SendMessageOptions.DontRequireReceiver);
    }

    public void OnSwitch() {
        listCallback_(this,true);
    }

    public void OnExchange(GameObject go) {
        listCallback_(this,false);
    }

    public void OnTranscriptPage(GameObject go)
    {
        // Sailor and story are looked up again at click time instead of reusing what Init saw.
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(item_.GetID());
        if (sailor == null) {
            return;
        }
        Story story = TranscriptManager.GetInstance().GetStory(sailor.GetStoryId());
        int curStoryId = PlayerInfo.GetInstance().GetStoryId();

        if (story == null) {
            return;
        }

        // Story ids are compared as progress, e.g. a player at story 12 clicking a story-15 sailor
        // gets a tip naming that story's chapter and nothing opens.
        if (curStoryId < story.GetStoryId()) {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("transcript_no_pass_yet"), 
                LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(story.GetChapterId()))));
            return;
        }


        // Star info for the chapter is requested first; only when its callback runs does the story
        // page open with a bar-page delegate and IsSelectBarSecond get set.
        TranscriptManager.GetInstance().BegStarInfo(this, story.GetChapterId(), delegate () {
            StoryController.Create(story, TranscriptManager.GetInstance().GetOpenPageDelegate(SessionManager.Page.Bar, story));
            SessionManager.GetInstance().IsSelectBarSecond = true;
        });
    }

    public SailorTokenInfo GetItem() {
        return item_;
    }
	
    public void End(){
        // Unity's Destroy takes effect at the end of the frame, so clearing the parent first
        // removes the row from the parent's hierarchy at once.
        transform.parent = null;
        GameObject.Destroy(gameObject);
    }
}
