/*
 * Spawns a coin-tip prefab under a parent and animates it, then destroys it. Create instantiates
 * the prefab, parents it and calls Init. Init takes the 3D camera and starts the PlayAnim
 * coroutine. PlayAnim runs a scale tween alongside a sequence: three hops through local points,
 * then a flight to a world position derived from a viewport coordinate. When the sequence
 * completes, Finish removes the object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class CoinTipEffect : MonoBehaviour {

    public float time = 1.2f;

    public Vector3 targetVec;

    public Vector3 raiseOffset;
    public float raiseTime = 1.0f;
    public float delayTime = 0.7f;

    public Vector3[] animPoint;

    private Camera camera_;

    private bool isFinish_ = false;

    /// <summary>
    /// The prefab must carry a CoinTipEffect component, because Init is called on the component
    /// found on the new instance.
    /// </summary>
    public static CoinTipEffect Create(GameObject preObj,GameObject parent)
    {
        // Create GameObject instance
        GameObject container = (GameObject)Instantiate(preObj);

        // Add the new panel to the controller
        NGUIUtility.SetParent(container, parent);

        container.transform.localRotation = Quaternion.identity;

        // Finally return the new controller
        CoinTipEffect coin = container.GetComponent<CoinTipEffect>();

        coin.Init();

        return coin;
    }

    private void Init()
    {
        camera_ = UIManager.GetInstance().GetCamera3D();
        isFinish_ = false;
        StartCoroutine(PlayAnim());
    }

    public IEnumerator PlayAnim()
    {
        // The camera is read and the tweens are built only after this 0.1 s wait, not on the spawn
        // frame.
        yield return new WaitForSeconds(0.1f);;
        Vector3 raiseTargetPos = camera_.ViewportToWorldPoint(targetVec);
        Debug.Log("raiseTargetPos:" + raiseTargetPos);
        // Finish runs when the last appended tween ends, so the object lives exactly as long as
        // the sequence.
        Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));

        transform.localScale = new Vector3(80, 80, 80);
        // This scale tween is not part of the sequence. It runs in parallel, from the fixed 80
        // scale toward raiseOffset, which is used here as a target scale.
        HOTween.To(transform, raiseTime, new TweenParms().Prop("localScale", raiseOffset));
        // Only the first three entries of animPoint are used, and the array must hold at least
        // three.
        for (int i = 0; i < 3; ++i)
        {

            playAction.Append(HOTween.To(transform, raiseTime, new TweenParms().Prop("localPosition", animPoint[i])));
        }

        // targetVec is a viewport coordinate, converted above to the world position flown to.
        playAction.Append(HOTween.To(transform, time, new TweenParms().Prop("position", raiseTargetPos)));
        playAction.Play();
    }

    public void Finish()
    {
        isFinish_ = true;
        Destroy(gameObject);
    }


    void Update()
    {
	
	}
}
