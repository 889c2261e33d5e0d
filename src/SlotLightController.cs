/*
 * Switches the machine's lights between idle, spinning and reward patterns, stopping the previous
 * set first. The big reward runs the rotating chase until its finish callback has fired
 * circleCount times. It then moves to the shine pattern, which keeps IsRewardAniming true for
 * lastingShineTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotLightController : MonoBehaviour
{
    public LightParam[] noSpinAnimParams;
    public LightParam[] spiningAnimParams;
    public LightParam[] shiningAnimParams;
    public LightParam rotatingAnimParam;
    bool isRewardAniming_ = false;

    List<LightParam> curSlotLights_ = new List<LightParam>();
    public float lastingShineTime = 3;
    public int circleCount = 2;
    float finishTime_ = 0;

    int curCount_ = 0;


    public void StartNormal()
    {
        StopPrevLights();

        foreach (LightParam animParam in noSpinAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            // Tracked so the next StopPrevLights can stop it.
            curSlotLights_.Add(animParam);
        }
    }

    public void StartSpining()
    {
        StopPrevLights();

        foreach (LightParam animParam in spiningAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            curSlotLights_.Add(animParam);
        }
    }

    public void StartBigRewardAnim()
    {
        StopPrevLights();
        curCount_ = 0;
        // Restarts at index 0 so that every pass counted by NextBigRewardAnim is a full one.
        rotatingAnimParam.slotLight.ResetIndex();
        rotatingAnimParam.slotLight.StartLightsAnim(rotatingAnimParam, NextBigRewardAnim);
        curSlotLights_.Add(rotatingAnimParam);
        isRewardAniming_ = true;


    }

    /// <summary>
    /// Called at the end of each chase pass; with circleCount 2 the second pass starts the shine.
    /// StopPrevLights in StartRewardAnim clears this callback, so counting stops there.
    /// </summary>
    void NextBigRewardAnim(GameObject go)
    {
        curCount_++;
        if (curCount_ >= circleCount)
        {
            StartRewardAnim();
        }
    }

    public void StartRewardAnim()
    {
        StopPrevLights();
        
        foreach (LightParam animParam in shiningAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            curSlotLights_.Add(animParam);
        }

        isRewardAniming_ = true;
        finishTime_ = lastingShineTime;
        StartCoroutine(DelayFinishAnim());
    }

    public System.Collections.IEnumerator DelayFinishAnim()
    {
        yield return new WaitForSeconds(finishTime_);
        isRewardAniming_ = false;
    }

    public bool IsRewardAniming()
    {
        return isRewardAniming_;
    }

    public void StopPrevLights()
    {
        foreach (LightParam animParam in curSlotLights_)
        {
            animParam.slotLight.StopAnim();
        }
        curSlotLights_.Clear();
    }
}
