using UnityEngine;

/// <summary>
/// Living cabins are bought directly at the type's default price, with no selection list.
/// </summary>
public class BuildLivingStrategy : BuildStrategy
{
    public BuildLivingStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {

    }


    /// <summary>
    /// Only the currency and sound are applied here; the cabin name id and build end time from the
    /// reply are read but not recorded.
    /// </summary>
    protected override void OnBuildCabin(MiniJson.JsonValue json)
    {
        int cabinNameId = json.Get("cabinNameId").GetInt();
        int buildEndTime = json.Get("buildEndTime").GetInt();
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
