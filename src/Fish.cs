/*
 * A fish that a net may catch. ComputeCatch rolls against the configured catch rate scaled by the
 * scene rate. On success it marks the fish caught and starts Caught. Caught moves the fish under
 * the manager's holder and swaps the normal model for the struggle prefab. It reports the catch,
 * schedules the score tip and destroys the fish when the struggle animation finishes.
 */
using UnityEngine;
using System.Collections;

public class Fish : MonoBehaviour
{
    public int id_;
    public GameObject struggle_;
    public GameObject normal_;
    private bool isCaught_ = false;

    static private float delayEffectTime = 1f;

    public bool ComputeCatch(FishNet net)
    {
        // A fish already caught returns true without rolling again, so it is reported caught only
        // once.
        if (isCaught_)
        {
            return isCaught_;
        }

        // With caughtRate 0.3 and scene rate 0.5, finalRate is 0.15, so about 15% of rolls catch.
        // A finalRate of 1 or more always catches.
        float rate = UnityEngine.Random.value;

        FishConfig fishConfig = FishManager.GetInstance().GetFishConfig(id_);
        float finalRate = fishConfig.caughtRate_ * FishManager.GetInstance().GetSceneRate();

        if (rate < finalRate)
        {
            isCaught_ = true;
            StartCoroutine(Caught());
        }

        return isCaught_;
    }

    private IEnumerator Caught()
    {
        Vector3 fishPos = transform.position;
        // World position, scale and rotation are saved before reparenting and written back.
        // lossyScale is written into localScale.
        Vector3 fishScale = transform.lossyScale;
        Vector3 angles = transform.eulerAngles;
        transform.parent = FishManager.GetInstance().GetFishHolder();
        transform.position = fishPos;
        transform.localScale = fishScale;
        transform.eulerAngles = angles;
        GameObject struggleObj = HTUtility.BuildPrefab(struggle_, transform);

        // Stops any iTween motion so the fish stays where it was caught.
        iTween.Stop(this.gameObject);
        Destroy(normal_);

        BJAnimController animController = struggleObj.GetComponent<BJAnimController>();

        FishManager.GetInstance().CaughtFish(this);

        StartCoroutine(DelayPlayEffect());
        
        while (!animController.IsFinish())
        {
            // A plain value yield resumes on the next frame, so this polls once per frame.
            yield return 2;
        }


        Destroy(this.gameObject);
    }

    private IEnumerator DelayPlayEffect()
    {
        // This coroutine runs on the fish, so it stops if the fish is destroyed within
        // delayEffectTime.
        yield return new WaitForSeconds(delayEffectTime);

        GameObject fishTipEffectObj = HTUtility.BuildPrefab(FishManager.GetInstance().GetPreFishTipEffect(), null);
        FishTipEffect fishTipEffect = fishTipEffectObj.GetComponent<FishTipEffect>();
        FishConfig fishConfig = FishManager.GetInstance().GetFishConfig(id_);
        fishTipEffect.Init(fishConfig.score_,FishManager.GetInstance().GetSceneId());

        fishTipEffectObj.transform.position = this.transform.position;
        Vector3 pos = fishTipEffectObj.transform.position;
        // The tip keeps the fish's x and z but is placed at y = -1.
        pos.y = -1f;
        fishTipEffectObj.transform.position = pos;
    }

    public bool IsCaught()
    {
        return isCaught_;
    }
}
