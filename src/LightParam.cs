/*
 * Inspector-set timing, chase length and mode for one SlotLight run.
 */
using UnityEngine;

[System.Serializable]
public class LightParam
{
    public float delayTime;
    public float time = 1;
    public int openCount = 3;
    public SlotLight slotLight;
    public SlotLightType slotType;
}
