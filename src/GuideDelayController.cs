/*
 * Guide step that blocks touch input, waits, then ends the current guide action.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GuideDelayController : UIComponent {
    private static string GUI_PATH = "GUI/Guide/GuideDelayPanel";

    GuideItem item_;
    bool mask_ = false;

    public static GuideDelayController Create(GuideItem item){
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        GuideDelayController controller = go.GetComponent<GuideDelayController>();
        
        controller.Init(item);
        
        return controller;
    }

    public override void NextFrame()
    {
        //要阻挡掉触摸事件
        SetIsMaskInput(true);

        StartCoroutine(StepCoroutine());
    }

    public IEnumerator StepCoroutine()
    {
        // Uses the item's event id as a delay in seconds, so id 3 waits 3 seconds, scaled by
        // Time.timeScale.
        yield return new WaitForSeconds((float)item_.GetEventId());
        StepCallback();
    }

    public void StepCallback()
    {
        GuideManager.GetInstance().EndAction();
    }

    public void Init(GuideItem item)
    {
        item_ = item;
    }
}
