/*
 * Drops a reward box from dropHeight above its placed position, then plays its animation, shows
 * the effect and, after rewardShowTime, reports the item through the callback. For a delay of 0.5
 * and a dropTime of 0.3, the animation starts at 0.8 seconds; a null callback is skipped.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TreasureDropBoxAnim : MonoBehaviour {

    public delegate void FinishDelegate(KnapsackItem item);

    public GameObject treasureEffect;

    public float dropHeight;
    public float dropTime;
    public EaseType dropEaseType;

    public float rewardShowTime;

    public void PlayAnimation(float delayTime, KnapsackItem item, FinishDelegate callback)
    {
        StartCoroutine(PlayAnimationImpl(delayTime, item, callback));
    }

    IEnumerator PlayAnimationImpl(float delayTime, KnapsackItem item, FinishDelegate callback)
    {

        // The placed position is the landing point, and the box is lifted before the tween starts.
        Vector3 targetPos = transform.localPosition;

        Vector3 localPos = transform.localPosition;
        localPos.y += dropHeight;
        transform.localPosition = localPos;

        //开始下落操作
        HOTween.To(transform, dropTime, new TweenParms().Prop("localPosition", targetPos).Delay(delayTime).Ease(dropEaseType)).Play();

        yield return new WaitForSeconds(delayTime + dropTime);

        animation.Play();

        treasureEffect.SetActive(true);

        yield return new WaitForSeconds(rewardShowTime);

        if (callback != null)
        {
            callback(item);
        }

    }
}
