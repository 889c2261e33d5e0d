/*
 * Cabin behaviour for working cabins whose changes go through the server. ResetCabin sends a
 * remove request by index. The reply then fires the cabin's sailors, cleans the info, refreshes
 * the view, applies the currency change and plays a sound. OnUpgrade applies the currency change
 * and passes the server's build end time to CabinManager. Select forwards to the overridable
 * SelectImpl.
 */
using UnityEngine;
using MiniJson;

public class WorkingCabinBehavior : CabinBehavior {

    public WorkingCabinBehavior() {
    }

    protected static string LV_PREFIX = "  LV.";

    public override void Init(CabinInfo info) {
        base.Init(info);
    }

    public void Select() {
        SelectImpl();
    }
    protected virtual void SelectImpl() { }

    public override void SetInformationSource(CabinInfo info) {
        base.SetInformationSource(info);
    }

    public override void ResetCabin() {
        var command = new SocketNetCommand(NetProtocol.ON_REMOVE_CABIN, OnResetCabin);
        command.AddField("index", GetInformationSource().GetIndex());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Sailors are fired before Clean, while the info still lists them.
    /// </summary>
    private void OnResetCabin(MiniJson.JsonValue json) {
        SailorManager.GetInstance().FireAllSailors(GetInformationSource());

        GetInformationSource().Clean();
        CabinManager.GetInstance().RefreshCabin(GetInformationSource());
        NetUtility.ProcessCurrency(json, true);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildRemove);
    }

    public void AddSailor(SailorInfo sailor) {
    }

    public void RemoveSailor(SailorInfo sailor) {
    }

    /// <summary>
    /// buildEndTime is read from the server reply and passed as given.
    /// </summary>
    public void OnUpgrade(MiniJson.JsonValue json) {
        NetUtility.ProcessCurrency(json, false);
        var buildEndTime = json.Get("buildEndTime").GetInt();
        CabinManager.GetInstance().UpgradeCabin(GetInformationSource(), buildEndTime);
    }
}
