/*
 * Builds a military cabin by letting the player pick an entry from a build list. It then sends a
 * build request that carries the chosen cabin name id along with the slot index.
 */
using UnityEngine;

public class BuildMilitaryStrategy : BuildStrategy
{
    public BuildMilitaryStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {

    }

    public override void BuildCabin()
    {
        if (!PermitBuildCabin())
        {
            return;
        }
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
        // The list calls back into the PurchaseCabin overload that takes a CabinValueConfig. While
        // the guide is running, the list is also pushed onto the navigator UI stack.
        GameObject gameObject = CabinBuildListController.Create(1, KnapsackType.Coin, PurchaseCabin).gameObject;
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(gameObject);
        }
    }

    protected void PurchaseCabin(CabinValueConfig cabinSelectConfig)
    {
        // The selected config replaces the type default, so CheckCost charges the chosen cabin's
        // coin cost.
        cabinValueConfig_ = cabinSelectConfig;
        if (CheckCost() == -1)
        {
            return;
        }
        SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_BUILD_CABIN, OnBuildCabin);
        socketNetCommand.AddField("index", cabinInfo_.GetIndex());
        socketNetCommand.AddField("cabinNameId", cabinSelectConfig.id_);
        SocketManager.GetInstance().Send(socketNetCommand);
    }
}
