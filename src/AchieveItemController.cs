/*
 * Builds and drives one row of the achievement list. Create instantiates the row prefab under the
 * given parent, and Init fills the title, content, reward icon, reward count and progress bar from
 * the AchieveInfo. Rows still in progress show no finish marker or glow, while finished rows get a
 * looping alpha tween. Clicks pass through OnButtonDown to the callback supplied by the list, and
 * End removes the row when the list is rebuilt.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class AchieveItemController : MonoBehaviour
{
    /// <summary>
    /// Receives the tapped row, from which the list reads its AchieveInfo.
    /// </summary>
    public delegate void ItemDelegate(AchieveItemController item);

    private static string GUI_PATH = "GUI/Achieve/AchieveItemPanel";
    private static string PROGRESS_FORMAT = "{0}/{1}";
    private static string REWARD_FORMAT = "x{0}";
    public Transform titleTrans;
    public Transform contentTrans;
    public GameObject finishObj;
    public WidgetsSequence widgetsSequence;
    public StoryRewardController iconController;
    private AchieveInfo achieve_;
    private ItemDelegate callback_;
    public GameObject bg;
    public GameObject bgAnim;
    public float effectTime;
    public float effectTargetValue;
    /// <summary>
    /// Created only the first time a finished row is initialised and reused afterwards, so repeated
    /// Init calls do not stack tweens.
    /// </summary>
    private Tweener tweener_;

    //task progress
    public GameObject progressObj;
    public UILabel progressLabel;
    public UISlider progress;

    //reward
    public UISprite rewardSprite;
    public UILabel rewardText;
    public UILabel rewardNum;
    public Transform rewarBtnTran;

    public static AchieveItemController Create(AchieveInfo achieve, ItemDelegate callback, GameObject parent)
    {
        var obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
        var instance = obj.GetComponent<AchieveItemController>();
        instance.Init(achieve, callback);
        return instance;
    }

    private void Init(AchieveInfo achieve, ItemDelegate callback)
    {
        achieve_ = achieve;
        callback_ = callback;
        iconController.Init(achieve.GetItem());

        NGUIUtility.SetLabelText(achieve.GetLocalTitle(), titleTrans);
        rewardText.text = LanguageManager.GetInstance().GetText("dialog_achieve_reward_text");
        rewardSprite.spriteName = KnapsackItemHelper.Create(achieve.GetItem()).GetIcon();
        rewardNum.text = string.Format(REWARD_FORMAT, achieve.GetRewardText());
        NGUIUtility.SetLabelText(achieve.GetLocalContent(), contentTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_daily_get_reward"), rewarBtnTran);
        
        // The bar is hidden first and shown only when the achievement asks for progress.
        NGUITools.SetActive(progressObj, false);
        if (achieve_.IsDisplayProgress())
        {      
            NGUITools.SetActive(progressObj, true);
            progressLabel.text = string.Format(PROGRESS_FORMAT, CurrencyUtility.CutDownNum(achieve_.GetCurrentValue()), CurrencyUtility.CutDownNum(achieve_.GetTargetValue()));
            // Zero or negative progress gives an empty bar; otherwise the bar shows current over
            // target, so 30 of 120 gives 0.25.
            progress.sliderValue = achieve_.GetCurrentValue() <= 0 ? 0 : 1.0f * achieve_.GetCurrentValue() / achieve_.GetTargetValue();
        }
        else
        {
            NGUITools.SetActive(progressObj, false);
        }

        // In-progress rows hide the finish marker and glow and have their collider removed;
        // OnSelectItem ignores them in any case.
        if (achieve.IsStart())
        {
            NGUITools.SetActive(finishObj, false);
            NGUIUtility.RemoveBoxCollider(transform);
            bgAnim.SetActive(false);
        }
        else
        {
            bgAnim.SetActive(true);
            if (tweener_ == null)
            {
                // Loops of -1 repeat the tween endlessly, and Yoyo fades the sprite's alpha back
                // and forth toward effectTargetValue, taking effectTime seconds each way.
                tweener_ = HOTween.To(bgAnim.GetComponent<UISprite>(), effectTime,
                                          new TweenParms().Prop("alpha", effectTargetValue).Loops(-1, LoopType.Yoyo));
            }
            tweener_.Play();
            NGUITools.SetActive(finishObj, true);
        }
        widgetsSequence.Refresh();
    }
    
    public AchieveInfo GetAchieve()
    {
        return achieve_;
    }

    public void OnButtonDown(GameObject sender)
    {
        if (callback_ == null)
        {
            return;
        }
        callback_(this);
    }

    public void End()
    {
        // Destroy only takes effect at the end of the frame, so the row is unparented first to
        // take it out of the grid before RefreshList repositions the grid.
        transform.parent = null;
        Destroy(gameObject);
    }
}
