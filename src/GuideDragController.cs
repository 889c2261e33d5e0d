/*
 * Guide step that puts two hand markers at point A and a marker at point B. Hand B slides from A
 * to B every 2 seconds, and a skip button can end all guides.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GuideDragController : UIComponent {
    private const string GUI_PATH = "GUI/Guide/GuideDragPanel";

    public Transform handATrans;
    public Transform handBTrans;
    public Transform bPointTrans;

    public Transform skipLabelTrans;
    public GameObject skipObject;

    GuideItem item_;

    public static GuideDragController Create(GuideItem item)
    {
        GameObject obj = (GameObject)Instantiate(((GameObject)Resources.Load(GUI_PATH)));

        GuideDragController controller = obj.GetComponent<GuideDragController>();
        controller.Init(item);

        return controller;
    }

    /// <summary>
    /// Points are set here rather than in Init because Create calls Init first and Start needs
    /// item_.
    /// </summary>
    public override void Start()
    {
        Vector3 posA = handATrans.localPosition;
        posA.x = item_.GetAPointX();
        posA.y = item_.GetAPointY();
        handATrans.localPosition = posA;

        Vector3 posB = handBTrans.localPosition;
        posB.x = item_.GetAPointX();
        posB.y = item_.GetAPointY();
        handBTrans.localPosition = posB;

        //设置b点位置
        Vector3 posC = bPointTrans.localPosition;
        posC.x = item_.GetBPointX();
        posC.y = item_.GetBPointY();
        bPointTrans.localPosition = posC;

        // Moves to B's world position, read after it was placed. Loops(-1) restarts for good,
        // jumping back to A each time.
        ABSTweenComponent tween = HOTween.To(handBTrans, 2,
            new TweenParms()
            .Prop("position", bPointTrans.position)
            .Ease(EaseType.Linear)
            .Loops(-1, LoopType.Restart));

        tween.Play();

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skip_guide"), skipLabelTrans);
    }

    /// <summary>
    /// Runs right after instantiation, before Start; GuideManager decides whether the skip button
    /// shows.
    /// </summary>
    public void Init(GuideItem item)
    {
        item_ = item;

        

        //隐藏跳武
        if (GuideManager.GetInstance().DoHideSkipObj())
        {
            skipObject.SetActive(false);
        }
        else
        {
            skipObject.SetActive(true);
        }
    }

    /// <summary>
    /// Skips every remaining guide, then closes this panel.
    /// </summary>
    public void OnSkipGuide()
    {
        GuideManager.GetInstance().SkipAllGuide();
        End();
    }
}
