/*
 * Plays a one-shot treasure-hunt effect: a flash shrinks at the start of a randomly chosen path,
 * travels along it to a target marker, rises while a knife animation plays, then settles back.
 * DoAnim starts the coroutine, and callers poll IsFinish, which turns true again only after the
 * final wait.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TreasureAnim : MonoBehaviour {

    public GameObject storyPathObj;
    public GameObject btnObj;

    public Transform targetTrans;

    public Animation knifeMover;

    public Vector3 flashLightMaxSize;
    public float flashShrinkTime;
    public Transform flashLightTrans;
    public Vector3 flashLightUpOffset;
    public float flashLightUpTime;
    public float flashLightWaitTime;
    public float flashLightFocusTime;

    public UIPathParam[] paths;

    public float timePerNode;

    private Vector3 maskOriginScale;

    private bool isAnim = false;

    public void DoAnim()
    {
        StartCoroutine(DoAnimImpl());
    }

    IEnumerator DoAnimImpl()
    {
        isAnim = true;
        storyPathObj.SetActive(false);
        btnObj.SetActive(false);
        knifeMover.gameObject.SetActive(false);

        //选取路径
        UIPathParam selectPathParam = UIPathParam.Create(paths[Random.Range(0, paths.Length)], transform);
        Vector3[] path = selectPathParam.GetPath(transform.position.z);
        selectPathParam.gameObject.SetActive(false);
        
        //将光圈置入目标位置
        targetTrans.position = path[path.Length - 1];
        targetTrans.gameObject.SetActive(false);

        //在光源出生点开始缩小
        flashLightTrans.position = path[0];

        Vector3 originScale = flashLightTrans.localScale;
        flashLightTrans.localScale = flashLightMaxSize;
        HOTween.To(flashLightTrans, flashShrinkTime, new TweenParms().Prop("localScale", originScale)).Play();

        yield return new WaitForSeconds(flashShrinkTime);

        //区域强显示目标点
        targetTrans.gameObject.SetActive(true);

        //光源移动到目标位置      
        Hashtable hashParams = iTween.Hash("path", path,
            "time", timePerNode * path.Length,
            "easetype", "linear");

        // Travel time scales with node count: 5 nodes at a timePerNode of 0.2 take 1 second, and
        // the coroutine waits the same span.
        iTween.MoveTo(flashLightTrans.gameObject, hashParams);
        yield return new WaitForSeconds(timePerNode * path.Length);

        // A short snap onto the target's local position covers any gap left at the end of the path
        // move.
        HOTween.To(flashLightTrans, 0.1f, new TweenParms().Prop("localPosition", targetTrans.localPosition)).Play();
        yield return new WaitForSeconds(0.1f);

        //光源上升
        Vector3 originPos = flashLightTrans.localPosition;
        BJDebug.Log("pos is " + originPos);
        // The final argument makes the tween relative, adding flashLightUpOffset to the current
        // position; originPos is kept so the flash can return there.
        HOTween.To(flashLightTrans, flashLightUpTime, new TweenParms().Prop("localPosition", flashLightUpOffset, true)).Play();

        knifeMover.gameObject.SetActive(true);
        yield return new WaitForSeconds(flashLightWaitTime);

        knifeMover.Play();

        // The knife starts flashLightWaitTime into the rise; this wait covers the remainder, so
        // both waits together span flashLightUpTime.
        yield return new WaitForSeconds(flashLightUpTime - flashLightWaitTime);

        //光源校正位置
        HOTween.To(flashLightTrans, flashLightFocusTime, new TweenParms().Prop("localPosition", originPos)).Play();

        // Waits an extra flashLightWaitTime after the return tween before clearing the busy flag.
        yield return new WaitForSeconds(flashLightFocusTime + flashLightWaitTime);
        isAnim = false;
    }
    
    public bool IsFinish()
    {
        return !isAnim;
    }
    
   
}
