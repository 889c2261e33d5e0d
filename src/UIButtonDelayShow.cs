/*
 * Delays a click's action until a short grow animation ends. The click scales scaleObj to 1.1 over
 * 0.3 seconds. When the tween completes, functionName is sent to target with this object as the
 * argument, and the scale snaps back to one.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UIButtonDelayShow : MonoBehaviour
{
    public GameObject target;
    public GameObject scaleObj;
    public string functionName;
    private bool isSelected_;
    private float showTime = 0.3f;
    private Vector3 openScale = new Vector3(1.1f, 1.1f, 1.1f);

    private void OnClick()
    {
        if (enabled)
        {
            Send();
        }
    }

    private void Send()
    {
        // isSelected_ stays true while the tween runs, so clicks during that time are ignored.
        if (isSelected_)
        {
            return;
        }
        // With no function name, the click plays no animation and sends nothing.
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        HOTween.To(scaleObj.transform, showTime, new TweenParms().Prop("localScale", openScale).OnComplete(DealySend)).Play();
        isSelected_ = true;
    }

    private void DealySend()
    {
        isSelected_ = false;
        // DontRequireReceiver means no error is raised when target has no method with that name.
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        scaleObj.transform.localScale = Vector3.one;
    }
}
