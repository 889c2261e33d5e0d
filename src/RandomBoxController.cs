/*
 * Shows a reward box popup: Create clones the prefab, and Init wires the close button, spins the
 * light, titles and colours the panel by box type and fills the grid with one entry per reward
 * item. Start scales the panel in from zero; closing runs the callback first, then scales it out
 * before End.
 */
using UnityEngine;
using Holoville.HOTween;

public class RandomBoxController : UIComponent
{
    private static string GUI_PATH = "GUI/Gift/RandomBox";
    private KnapsackType type_;

    private SystemDelegate.VoidDelegate callback_;
    private RewardInfo rewardInfo_;
    /// <summary>
    /// The light turns through 720 degrees every 6 seconds.
    /// </summary>
    private float fTime_ = 6f;
    private float fZRotation_ = 720f;
    public GameObject closeObj;
    public Transform openTrans;
    public UILabel titleLabel;
    public Transform lightTrans;
    public UIGrid grid;
    public GameObject preObj;

    /// <summary>
    /// tops, bottoms and effects are parallel arrays: SetTitleLabel uses one index into all three
    /// for the title's gradient and effect colours.
    /// </summary>
    private Color[] tops = {new Color(1f, 240f/255f, 158f/255f, 1), 
                            new Color(188f/255f, 208f/255f, 1f, 1),
                            new Color(226f/255f, 188f/255f, 1f, 1),};
    private Color[] bottoms ={ new Color(233f/255f, 169f/255f, 45f/255f, 1),
                               new Color(44f/255f, 217f/255f, 170f/255f, 1),
                               new Color(217f/255f, 44f/255f, 182f/255f, 1)};
    private Color[] effects = { new Color(64f/255f, 29f/255f, 1f/255f, 1),
                                new Color(10f/255f, 18f/255f, 48f/255f, 1),
                                new Color(48f/255f, 10f/255f, 43f/255f, 1)};
    
    public static RandomBoxController Create(KnapsackType type, RewardInfo rewardInfo, SystemDelegate.VoidDelegate callback)
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
        RandomBoxController ctrl = obj.GetComponent<RandomBoxController>();
        ctrl.Init(type, rewardInfo, callback);
        return ctrl;
    }

    private void Init(KnapsackType type, RewardInfo rewardInfo, SystemDelegate.VoidDelegate callback)
    {
        this.type_ = type;
        this.callback_ = callback;
        this.rewardInfo_ = rewardInfo;
        UIEventListener.Get(closeObj).onClick = OnClose;
        // From starts at z 720 and runs back to the current rotation; Loops(-1) repeats it without
        // end.
        HOTween.From(lightTrans, fTime_, new TweenParms().Prop("rotation", new Vector3(0, 0, fZRotation_)).Ease(EaseType.Linear).Loops(-1)).Play();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_open_special_box_name"), openTrans);
        InitTitle();
        InitReward();
    }


    // Use this for initialization
    void Start()
    {
        transform.localScale = Vector3.zero;
        HOTween.To(transform, 0.6f, new TweenParms().Prop("localScale", Vector3.one)).Play();
    }

    /// <summary>
    /// 设置title的label
    /// </summary>
    void InitTitle()
    {
        // Each of the three promotion drop types picks its title key and colour set 0, 1 or 2; any
        // other type leaves the prefab's title as it is.
        switch (type_)
        {
            case KnapsackType.PromotionDrop1:
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_prop_hight_box"), titleLabel.transform);
                SetTitleLabel(0);
                break;
            case KnapsackType.PromotionDrop2:
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_prop_rare_box"), titleLabel.transform);
                SetTitleLabel(1);
                break;
            case KnapsackType.PromotionDrop3:
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_prop_extreme_box"), titleLabel.transform);
                SetTitleLabel(2);
                break;

        }
    }

    private void SetTitleLabel(int index)
    {
        titleLabel.gradientTop = tops[index];
        titleLabel.gradientBottom = bottoms[index];
        titleLabel.effectColor = effects[index];
    }

    /// <summary>
    /// 设置礼品内容
    /// </summary>
    private void InitReward()
    {
        // preObj is active only while cloning so each StoryRewardController copy starts active;
        // Reposition then lays out the new children once all are added.
        NGUITools.SetActive(preObj.gameObject, true);
        foreach (KnapsackItem item in rewardInfo_.GetItems())
        {
            StoryRewardController ret = StoryRewardController.CreateByPrefab(preObj, item, false);
            NGUIUtility.SetParent(ret.gameObject, grid.gameObject);
        }
        NGUITools.SetActive(preObj.gameObject, false);
        grid.Reposition();
    }

    void OnClose(GameObject go)
    {
        if (this.callback_ != null)
        {
            this.callback_();
        }
        // The callback runs before the 0.3-second shrink, so the caller reacts at once rather than
        // after the animation.
        HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(AniComplete)).Play();
    }

    void AniComplete()
    {
        End();
    }
}
