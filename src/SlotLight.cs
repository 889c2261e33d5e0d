/*
 * Animates a set of light objects in one of three modes. Shine alternates the blue and yellow sets
 * on each tick. The other modes light a moving window of openCount lights along a sequence built
 * by ReadyCandidate, turning one off behind as one turns on ahead. StartAnim bumps a run counter
 * and starts a coroutine. StopAnim clears the flag, so running coroutines exit at their next tick,
 * and turns every light off.
 */
using System.Collections;
using UnityEngine;

public class SlotLight : MonoBehaviour
{
    public GameObject[] lights;
    public GameObject[] blueLights;
    public GameObject[] yellowLights;
    GameObject[] curLights_;
    GameObject[] curCloseLights_;
    public float delayTime;
    public float time = 1;
    public int openCount = 3;  

    public SlotLightType slotType;

    public bool isAnim_ = false;

    private int animCount_ = 0;


    int nextOpenIndex_=0;

    IEnumerator DelaySwitch()
    {
        nextOpenIndex_ = 0;
        curLights_ = blueLights;
        curCloseLights_ = yellowLights;
        // Snapshot of the run counter, taken before the delay. The next StartAnim increments it,
        // which ends this coroutine, so only the newest pattern runs.
        int animCount = animCount_;
        yield return new WaitForSeconds(delayTime);
        while (isAnim_ && animCount == animCount_)
        {

            foreach (GameObject light in curLights_)
            {
                light.SetActive(true);
            }
            foreach (GameObject closeLight in curCloseLights_)
            {
                closeLight.SetActive(false);
            }

            GameObject[] tempLights = curLights_;
            curLights_ = curCloseLights_;
            curCloseLights_ = tempLights;

            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// Invoked once per full pass of the chase, when the last position in the sequence is lit.
    /// </summary>
    UIEventListener.VoidDelegate finishCallback_;
    IEnumerator DelayNextOpen()
    {
        int animCount = animCount_;
        yield return new WaitForSeconds(delayTime);
        while (isAnim_ && animCount == animCount_)
        {
            // Turns off the light openCount steps behind, wrapping a negative offset by adding
            // lights.Length; null entries are skipped.
            if (curLights_[GetUnlitIndex()] != null)
            {
                curLights_[GetUnlitIndex()].SetActive(false);
            }
            if (curLights_[nextOpenIndex_] != null)
            {
                curLights_[nextOpenIndex_].SetActive(true);
            }
            if (nextOpenIndex_ >= curLights_.Length - 1 && finishCallback_ != null)
            {
                finishCallback_(gameObject);
            }
            nextOpenIndex_ = (nextOpenIndex_ + 1) % curLights_.Length;
            yield return new WaitForSeconds(time);
        }
    }


    /// <summary>
    /// Lets the next StartAnim begin the chase from the first light instead of continuing where it
    /// stopped.
    /// </summary>
    public void ResetIndex()
    {
        nextOpenIndex_ = 0;
    }

    public void StopAnim()
    {
        isAnim_ = false;
        finishCallback_ = null;
        foreach (GameObject light in lights)
        {
            light.SetActive(false);
        }
        foreach (GameObject light in blueLights)
        {
            light.SetActive(false);
        }
        foreach (GameObject light in yellowLights)
        {
            light.SetActive(false);
        }
    }

    public void StartAnim()
    {
        isAnim_ = true;
        animCount_++;
        CalRealIndex();
        ReadyCandidate();
        if (slotType == SlotLightType.shine)
        {
            StartCoroutine(DelaySwitch());
        }
        else
        {
            StartCoroutine(DelayNextOpen());
        }
        
    }

    public void StartLightsAnim(LightParam animParam, UIEventListener.VoidDelegate finishCallback)
    {
        // Stopping first clears the old callback and darkens every light before the new parameters
        // apply.
        StopAnim();
        delayTime = animParam.delayTime;
        time = animParam.time;
        openCount = animParam.openCount;
        slotType = animParam.slotType;
        finishCallback_ = finishCallback;
        StartAnim();
    }

    private void ReadyCandidate()
    {
        int i = 0;
        if (slotType == SlotLightType.circle)
        {
            // Circle mode runs forward through the lights, back again, then through openCount
            // empty slots, during which nothing new lights while the trailing lights go out; e.g.
            // 8 lights and openCount 3 give 19 entries.
            curLights_ = new GameObject[lights.Length * 2 + openCount];
            for (i = 0; i < lights.Length; i++)
            {
                curLights_[i] = lights[i];
            }

            for (i = 0; i < lights.Length; i++)
            {
                curLights_[lights.Length + i] = lights[lights.Length - i - 1];
            }

            for (i = 0; i < openCount; i++)
            {
                curLights_[lights.Length * 2 + i] = null;

            }
        }
        else if (slotType == SlotLightType.loop)
        {
            curLights_ = new GameObject[lights.Length];
            for (i = 0; i < lights.Length; i++)
            {
                curLights_[i] = lights[i];
            }
        }
    }

    /// <summary>
    /// Maps a leftover index to the same physical light in the forward half: with 8 lights, 10
    /// becomes 5 because entry 10 is lights[5], and 16 or more restarts at 0.
    /// </summary>
    private void CalRealIndex()
    {
        if (nextOpenIndex_ >= lights.Length * 2)
        {
            nextOpenIndex_ = 0;
        }
        else if (nextOpenIndex_ >= lights.Length)
        {
            nextOpenIndex_ = lights.Length * 2 - nextOpenIndex_ - 1;
        }

    }

    private int GetUnlitIndex()
    {
        int index = nextOpenIndex_ - openCount;
        if (index < 0)
        {
            index = lights.Length + index;
        }
        return index;
    }

}
