/*
 * Shared build flow for a closed cabin slot. The constructor captures the slot's cabin info, the
 * build value config for its cabin type and the current ship's count of active cabins of that
 * type. The subclasses override BuildCabin to check PermitBuildCabin first and then purchase.
 * PurchaseCabin checks coins and sends ON_BUILD_CABIN, and the reply goes to OnBuildCabin. The
 * default OnBuildCabin records the build, applies currency and sound, runs follow-ups for Smithy
 * and Arena, and sends group achievement stats.
 */
using System;
using UnityEngine;

public class BuildStrategy
{
    protected ClosedCabinBehavior closeCabin_;

    protected CabinInfo cabinInfo_;

    protected CabinValueConfig cabinValueConfig_;

    protected int curCabinTypeCount_;

    public BuildStrategy(ClosedCabinBehavior closeCabin)
    {
        closeCabin_ = closeCabin;
        cabinInfo_ = closeCabin_.GetInformationSource();
        // The config and the count are read once here, when the strategy is created, not at build
        // time.
        cabinValueConfig_ = CabinConfigManager.GetInstance().GetBuildingValuesByCabinType(cabinInfo_.GetCabinType());
        curCabinTypeCount_ = PlayerInfo.GetInstance().GetCurShip().GetActiveCabinTypeNumber(cabinInfo_.GetCabinType());
    }

    protected bool PermitBuildCabin()
    {
        // When CabinManager refuses, the player sees a builders-full tip and the caller stops.
        if (CabinManager.GetInstance().PermitBuild(cabinInfo_))
        {
            return true;
        }
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_full_of_builder"));
        return false;
    }

    /// <summary>
    /// Returns the coin cost, or -1 after showing a no-coin tip. For example, a costCoin_ of 500
    /// when IsCoinEnough(500) is false shows the tip and returns -1, and both purchase paths then
    /// send nothing.
    /// </summary>
    protected int CheckCost()
    {
        int costCoin_ = cabinValueConfig_.costCoin_;
        if (!PlayerInfo.GetInstance().IsCoinEnough(costCoin_))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return -1;
        }
        return costCoin_;
    }

    /// <summary>
    /// The base does nothing; each subclass supplies its own permission, sound and purchase steps.
    /// </summary>
    public virtual void BuildCabin()
    {

    }

    protected void PurchaseCabin()
    {
        if (CheckCost() == -1)
        {
            return;
        }
        // Sends only the slot index, unlike the military overload, which also sends cabinNameId.
        SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_BUILD_CABIN, OnBuildCabin);
        socketNetCommand.AddField("index", cabinInfo_.GetIndex());
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    protected virtual void OnBuildCabin(MiniJson.JsonValue json)
    {
        BJDebug.LogCG("virtual OnBuildCabin");
        // The reply must carry cabinNameId and buildEndTime, which CabinManager records against
        // this slot.
        int cabinNameId = json.Get("cabinNameId").GetInt();
        int buildEndTime = json.Get("buildEndTime").GetInt();
        CabinManager.GetInstance().BuildCabin(cabinInfo_, cabinNameId, buildEndTime);
        NetUtility.ProcessCurrency(json, true);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Build);
        // The model name is read after BuildCabin has been given the new name id, and it selects
        // the follow-ups below.
        string modelObjectName = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
        BJDebug.LogCG("cabinId:::::::::" + modelObjectName);
        // A new Smithy sends an ON_LOGIN request whose reply reloads armaments through
        // SyncArmament. A new Arena asks the navigator to show the arena object.
        if (modelObjectName == "Smithy")
        {
            SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncArmament);
            SocketManager.GetInstance().Send(socketNetCommand);
        }
        if (modelObjectName == "Arena")
        {
            NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_ARENA_OBJ);
        }
        // The four group checks run independently, so one build can send several stats. Each check
        // sends its stat only on the R2 game platform, and only when that group's metadata is
        // non-empty; the metadata value goes as achievementId in a JSON object passed to
        // MobileSDK.Stat. For example, if only IsOpenSecondGroupCabin is true and SecondGroup is
        // set, exactly one stat is sent.
        if (PlayerInfo.GetInstance().GetCurShip().IsOpenFirstGroupCabin())
        {
            BJDebug.LogCG("OpenFirstGroupCabin-----------");
            if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("FirstGroup") != string.Empty)
            {
                MiniJson.JsonValue jsonValue = MiniJson.JsonValue.Object();
                jsonValue.Add("achievementId", R2SDK.GetInstance().GetMetaData("FirstGroup"));
                string jsonString = MiniJson.JsonUtility.ToString(jsonValue);
                MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, jsonString);
            }
        }
        if (PlayerInfo.GetInstance().GetCurShip().IsOpenSecondGroupCabin())
        {
            BJDebug.LogCG("OpenSecondGroupCabin-----------");
            if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("SecondGroup") != string.Empty)
            {
                MiniJson.JsonValue jsonValue2 = MiniJson.JsonValue.Object();
                jsonValue2.Add("achievementId", R2SDK.GetInstance().GetMetaData("SecondGroup"));
                string jsonString2 = MiniJson.JsonUtility.ToString(jsonValue2);
                MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, jsonString2);
            }
        }
        if (PlayerInfo.GetInstance().GetCurShip().IsOpenThirdGroupCabin())
        {
            BJDebug.LogCG("OpenThirdGroupCabin-----------");
            if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("ThirdGroup") != string.Empty)
            {
                MiniJson.JsonValue jsonValue3 = MiniJson.JsonValue.Object();
                jsonValue3.Add("achievementId", R2SDK.GetInstance().GetMetaData("ThirdGroup"));
                string jsonString3 = MiniJson.JsonUtility.ToString(jsonValue3);
                MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, jsonString3);
            }
        }
        if (PlayerInfo.GetInstance().GetCurShip().IsOpenFourthGroupCabin())
        {
            BJDebug.LogCG("OpenFourthGroupCabin-----------");
            if (GamePlatform.GetInstance().IsR2GamePlatform() && R2SDK.GetInstance().GetMetaData("FourthGroup") != string.Empty)
            {
                MiniJson.JsonValue jsonValue4 = MiniJson.JsonValue.Object();
                jsonValue4.Add("achievementId", R2SDK.GetInstance().GetMetaData("FourthGroup"));
                string jsonString4 = MiniJson.JsonUtility.ToString(jsonValue4);
                MobileSDK.Stat(AccountType.GameCenterAchievementUnlock, jsonString4);
            }
        }
    }

    private void SyncArmament(MiniJson.JsonValue json)
    {
        // Expects the reply to hold gameProfile.armaments and hands that node to
        // ArmamentManager.Load.
        MiniJson.JsonValue json2 = json.Get("gameProfile");
        ArmamentManager.GetInstance().Load(json2.Get("armaments"));
    }
}
