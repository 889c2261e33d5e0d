/*
 * Builds a living cabin. After the builder check it plays a sound and buys through the base
 * PurchaseCabin, and the server reply lands in this class's OnBuildCabin.
 */
using UnityEngine;

public class BuildLivingStrategy : BuildStrategy
{
    public BuildLivingStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {

    }


    /// <summary>
    /// Records the new cabin and its build end time, then applies the currency and sound.
    /// </summary>
    protected override void OnBuildCabin(MiniJson.JsonValue json)
    {
        int cabinNameId = json.Get("cabinNameId").GetInt();
        int buildEndTime = json.Get("buildEndTime").GetInt();
        // Unlike the base handler, this one skips the per-model follow-ups and the group
        // achievement stats.
        CabinManager.GetInstance().BuildCabin(cabinInfo_, cabinNameId, buildEndTime);
        NetUtility.ProcessCurrency(json, true);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Build);
    }

    public override void BuildCabin()
    {
        if (!PermitBuildCabin())
        {
            return;
        }
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
        PurchaseCabin();
    }
}
