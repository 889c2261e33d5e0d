/*
 * While playing, each flickerInterval_ toggles normalCamera_ and turns flickerCamera_ on; once
 * playTime_ has passed since the latest Play call, the flicker camera is turned off and the normal
 * one on. Calling Play during a run only resets the start time, which extends the run.
 */
using UnityEngine;
using System.Collections;

public class FlickerAnimation : MonoBehaviour
{

    public Camera normalCamera_;
    public Camera flickerCamera_;
    public float flickerInterval_ = 1;
    public float playTime_;
    float startTime_;

    bool isPlay_ = false;

    public void Play()
    {
        startTime_ = Time.time;

        if (isPlay_)
        {
            return;
        }

        isPlay_ = true;

        StartCoroutine(FlickerImpl());
    }

    IEnumerator FlickerImpl()
    {
        while (isPlay_)
        {
            normalCamera_.enabled = !normalCamera_.enabled;
            flickerCamera_.enabled = true;

            if (Time.time - startTime_ > playTime_)
            {
                isPlay_ = false;
                flickerCamera_.enabled = false;
                normalCamera_.enabled = true;
                break;
            }

            yield return new WaitForSeconds(flickerInterval_);
        }
    }
}
