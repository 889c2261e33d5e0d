/*
 * Holds one guide step read from a JSON config entry: an id, a level, an action kind, a
 * localisation key for its text, two points, an event id, an indicator direction, a transaction
 * id, a state code, a guide type and an icon. Init fills every field in one pass. The remaining
 * members are read-only accessors, plus predicates that compare the action or the id with fixed
 * values. The guide manager uses these predicates to pick a controller for the step and to decide
 * on special handling.
 */
using MiniJson;

public class GuideItem
{
    /// <summary>
    /// Values come from the config's "action" integer by a plain cast, so these numbers must match
    /// the config. An integer not listed here still casts, but it then matches no predicate below.
    /// </summary>
    public enum GuideAction
    {
        ActionTalk = 0,
        ActionTouch = 1,
        ActionDrag = 2,
        ActionDelay = 3, // Time count
        ActionTalkAndTouch = 10,
        ActionTalkAndHandle = 20,
        ActionSpeedUp = 50,
        ActionCollectCoin = 51,
        ActionSelectCabin = 52,
        ActionGetRewardForTranscript = 98,
        ActionGetReward = 99,
        ActionAutoRunCMD = 100,
        ActionPause = 101, // Pause guide
        ActionPlay = 102,  // Play guide
        ActionWaitNet = 103,
        ActionWaitNetSuccess = 104,
        ActionCloseAllWin = 998,
        ActionRelocateCamera = 999,
        ActionPlayBattle = 1000,
        ActionFinishNewPlayerGuide = 1001,
        
    }

    /// <summary>
    /// Cast from the "direction" integer. The members after LeftUp take 1, 2 and 3 in declaration
    /// order, so reordering them changes what existing configs mean.
    /// </summary>
    public enum IndicatorDirection
    {

        LeftUp = 0,
        RightUp,
        RightDown,
        LeftDown,
    }

    private int id_;

    private int level_;

    private GuideAction action_;

    /// <summary>
    /// Holds an unescaped localisation key, not display text. GetLocalDesc turns it into text.
    /// </summary>
    private string desc_;

    /// <summary>
    /// A and B are two float points from the config. They are exposed unchanged through the four
    /// getters, and this class applies no range check to them.
    /// </summary>
    private float aPointX_;

    private float aPointY_;

    private float bPointX_;

    private float bPointY_;

    private int eventId_;

    private IndicatorDirection direction_;

    /// <summary>
    /// The manager groups consecutive steps that share this id. Skipping removes all queued
    /// followers with the same id, and progress is saved only when the next queued step has a
    /// different id.
    /// </summary>
    private int transactionId_;

    /// <summary>
    /// When this is above zero, the manager broadcasts a "stat_events" notification carrying this
    /// step's id as the step ends.
    /// </summary>
    private int stateCode_;

    private GuideType guideType_;

    private int icon_;

    public GuideItem()
    {
    }

    /// <summary>
    /// Reads every field from one config entry. The enum fields are cast without validation, and
    /// desc is unescaped before it is stored.
    /// </summary>
    public void Init(JsonValue jsonData) 
    {
        id_ = jsonData.Get("id").GetInt();
        level_ = jsonData.Get("level").GetInt();
        action_ = (GuideAction)jsonData.Get("action").GetInt();
        desc_ = JsonUtility.UnEscapeJavascriptString(jsonData.Get("desc").GetString());
        aPointX_ = jsonData.Get("aPointX").GetFloat();
        aPointY_ = jsonData.Get("aPointY").GetFloat();
        bPointX_ = jsonData.Get("bPointX").GetFloat();
        bPointY_ = jsonData.Get("bPointY").GetFloat();
        eventId_ = jsonData.Get("eventId").GetInt();
        direction_ = (IndicatorDirection)jsonData.Get("direction").GetInt();
        transactionId_ = jsonData.Get("transactionId").GetInt();
        stateCode_ = jsonData.Get("stateCode").GetInt();
        guideType_ = (GuideType)jsonData.Get("guideType").GetInt();
        icon_ = jsonData.Get("icon").GetInt();
    }

    public int GetID() 
    {
        return id_;
    }

    public int GetLevel() 
    {
        return level_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    /// <summary>
    /// The key is looked up at call time, so the text follows the language that is current when
    /// this is called, not the one in use when the step was loaded.
    /// </summary>
    public string GetLocalDesc()
    {
        return LanguageManager.GetInstance().GetText(desc_);
    }

    public float GetAPointX()
    {
        return aPointX_;
    }

    public float GetAPointY()
    {
        return aPointY_;
    }

    public float GetBPointX()
    {
        return bPointX_;
    }

    public float GetBPointY()
    {
        return bPointY_;
    }

    public int GetTransactionId()
    {
        return transactionId_;
    }

    /// <summary>
    /// Same test as IsTouchAction. The manager calls it both to choose the touch controller and to
    /// decide whether to run the step's event when the step ends.
    /// </summary>
    public bool IsClick()
    {
        return IsTouchAction();
    }

    public bool IsTalkAction()
    {
        return action_ == GuideAction.ActionTalk;
    }

    public bool IsTouchAction()
    {
        return action_ == GuideAction.ActionTouch;
    }

    public bool IsDragAction()
    {
        return action_ == GuideAction.ActionDrag;
    }

    public bool IsGetRewardAction()
    {
        return action_ == GuideAction.ActionGetReward;
    }

    public bool IsSpeedUpAction()
    {
        return action_ == GuideAction.ActionSpeedUp;
    }

    public bool IsSelectCabinAction()
    {
        return action_ == GuideAction.ActionSelectCabin;
    }

    public bool IsCollectCoinAction()
    {
        return action_ == GuideAction.ActionCollectCoin;
    }

    public bool IsGetRewardForTranscriptAction()
    {
        return action_ == GuideAction.ActionGetRewardForTranscript;
    }

    public bool IsAutoRunCMDAction()
    {
        return action_ == GuideAction.ActionAutoRunCMD;
    }

    public bool IsPauseAction()
    {
        return action_ == GuideAction.ActionPause;
    }


    public bool IsPlayAction()
    {
        return action_ == GuideAction.ActionPlay;
    }
    
    public bool IsWaitNetAction()
    {
        return action_ == GuideAction.ActionWaitNet;
    }

    public bool IsWaitNetSuccessAction()
    {
        return action_ == GuideAction.ActionWaitNetSuccess;
    }

    public bool IsDelayAction()
    {
        return action_ == GuideAction.ActionDelay;
    }

    public bool IsCloseAllWinAction()
    {
        return action_ == GuideAction.ActionCloseAllWin;
    }

    public bool IsRelocateCameraAction()
    {
        return action_ == GuideAction.ActionRelocateCamera;
    }

    public bool IsPlayBattleAction()
    {
        return action_ == GuideAction.ActionPlayBattle;
    }

    public bool IsFinishNewPlayerGuideAction()
    {
        return action_ == GuideAction.ActionFinishNewPlayerGuide;
    }

    public bool IsTalkAndTouchAction()
    {
        return action_ == GuideAction.ActionTalkAndTouch;
    }

    /// <summary>
    /// Groups four action kinds that share the talk-and-touch controller. For example,
    /// ActionSpeedUp (50) returns true here but false from IsTalkAndTouchAction. A plain touch step
    /// returns false here.
    /// </summary>
    public bool IsTalkAndTouch()
    {
        return IsTalkAndTouchAction() || IsSpeedUpAction() || IsSelectCabinAction() || IsCollectCoinAction();
    }

    public IndicatorDirection GetDirection()
    {
        return direction_;
    }

    public int GetEventId()
    {
        return eventId_;
    }

    public int GetStateCode()
    {
        return stateCode_;
    }

    public GuideType GetGuideType()
    {
        return guideType_;
    }

    /// <summary>
    /// This predicate and the ones below each test for a single fixed step id. The manager's
    /// HandleBreak uses them to skip a step whose goal the player has already reached.
    /// </summary>
    public bool IsBuildFirstMilitary() 
    {
        return id_ == 36;
    }

    public bool isBuildLibrary() 
    {
        return id_ == 42;
    }

    public bool isGetMainReward1() 
    {
        return id_ == 63;
    }

    public bool isBuildBar() 
    {
        return id_ == 71;
    }

    public bool isBarBuy()
    {
        return id_ == 75;
    }

    public bool isMitilaryUpgrade() 
    {
        return id_ == 125;
    }

    public bool isGetMainReward2() 
    {
        return id_ == 151;
    }

    public bool isSailorUpgrade()
    {
        return id_ == 162;
    }

    public bool isSailorTrain()
    {
        return id_ == 165;
    }

    /// <summary>
    /// These steps share the talk controller with plain talk steps, and their event is also
    /// processed when they end.
    /// </summary>
    public bool IsActionTalkAndHandle()
    {
        return action_ == GuideAction.ActionTalkAndHandle;
    }
}
