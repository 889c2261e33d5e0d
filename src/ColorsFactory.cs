/*
 * Holds a scene-wide colour palette that later Awake calls register as a static instance. Its
 * getters map ids, types or stars to array entries. The nobility, armament, chat and box getters
 * fall back to element 0 when the value is out of range. The pet getters have no such check. Array
 * values are set in the Inspector, and serialized values replace the field initialisers shown
 * here.
 */
using UnityEngine;

public class ColorsFactory : MonoBehaviour {
    public Color[] nobilityColors;
    public Color allDreamWorkColor;
    public Color[] armamentColors;
    public Color[] chatColors;
    public Color[] budoSuccessBox;
    public Color[] petColors;
    public Color[] petEffectColors;
    /// <summary>
    /// Six quality colours indexed directly by star, from 0 to 5, by callers such as
    /// BattleDialogueController.
    /// </summary>
    public Color[] sailorQualityColors = new Color[6] { 
            Color.white, 
            new Color(206.0f / 255f, 197.0f / 255f, 184.0f / 255f), 
            new Color(142.0f / 255f, 197.0f / 255f, 98.0f / 255f), 
            new Color(78.0f / 255f, 171.0f / 255f, 197.0f / 255f), 
            new Color(171.0f / 255f, 112.0f / 255f, 199.0f / 255f), 
            new Color(233.0f / 255f, 142.0f / 255f, 58.0f / 255f)
        };
    public Color militaryWorkColor = new Color(159f / 255f, 213f / 255f, 55.0f / 255f);
    public Color businessWorkColor = new Color(159f / 255f, 213f / 255f, 55.0f / 255f);
    public Color militaryColor = new Color(70f / 255f, 101f / 255f, 46f / 255f);
    public Color businessColor = new Color(70f / 255f, 101f / 255f, 46f / 255f);
    public Color livingColor = new Color(70f / 255f, 101f / 255f, 46f / 255f);
    public Color invalideColor = Color.grey;
    public Color noWorkColor = new Color(156.0f / 255.0f, 59.0f / 255.0f, 59.0f / 255.0f);
    public Color dreamWorkColor = new Color(232.0f / 255.0f, 132.0f / 255.0f, 3.0f / 255.0f);
    public Color fireSailorColor = new Color(112.0f / 255.0f, 174.0f / 255.0f, 180.0f / 255.0f);
    public Color expelSailorColor = new Color(204.0f / 255.0f, 101.0f / 255.0f, 83.0f / 255.0f);
    public Color employSailorColor = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
    public Color warPrizeColorCoin = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
    public Color warPrizeColorExp = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
    public Color warPrizeColorRepute = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
    public Color warPrizeColorFame = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
    public Color sailorIllustratedColorPassed = new Color(63.0f / 255, 184.0f / 255, 80.0f / 255);
    public Color sailorIllustratedColorLastPassed = new Color(255.0f / 255, 170.0f / 255, 48.0f / 255);
    public Color listSelectedColor = new Color(106.0f / 255, 228.0f / 255, 228.0f / 255);

    private static ColorsFactory instance_ = null;

    /// <summary>
    /// Logs an error if an instance already exists but still replaces it, so the last Awake wins.
    /// </summary>
    void Awake() {
        if(instance_){
            BJDebug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }
    /// <summary>
    /// Returns null until some ColorsFactory has run Awake.
    /// </summary>
    public static ColorsFactory GetInstance()
    {
        return instance_;
    }

    /// <summary>
    /// Ids start at 1: id 1 returns element 0, and id 0 or any id above Length also returns element
    /// 0.
    /// </summary>
    public Color GetNobilityColor(int id)
    {
        if (id < 1 || id > nobilityColors.Length) { return nobilityColors[0]; }
        return nobilityColors[id - 1];
    }
    /// <summary>
    /// The value 99 selects allDreamWorkColor; every other value gets dreamWorkColor.
    /// </summary>
    public Color GetDreamWorkColor(int val) {
        if (val == 99) {
            return allDreamWorkColor;
        }else{
            return dreamWorkColor;
        }
    }
    public Color GetArmamentColor(int id)
    {
        if (id < 1 || id > armamentColors.Length) { return armamentColors[0]; }
        return armamentColors[id - 1];
    }
    /// <summary>
    /// Types start at 0, and any type out of range falls back to element 0.
    /// </summary>
    public Color GetChatColor(int type)
    {
        if (type < 0 || type >= chatColors.Length) { return chatColors[0]; }
        return chatColors[type];
    }
    public Color GetBudoSuccessBox(int type)
    {
        if (type < 0 || type >= budoSuccessBox.Length) { return budoSuccessBox[0]; }
        return budoSuccessBox[type];
    }
    /// <summary>
    /// The star must be between 1 and petColors.Length; star 1 returns element 0 and there is no
    /// fallback.
    /// </summary>
    public Color GetPetNameColor(int star)
    {
        return petColors[star - 1];
    }
    public Color GetPetNameEffectColor(int star)
    {
        return petEffectColors[star - 1];
    }
}
