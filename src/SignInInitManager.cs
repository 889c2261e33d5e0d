using UnityEngine;
using MiniJson;

/// <summary>
/// Loads the player's own data after sign-in and on resyncs: the basic profile of a 20004-style
/// reply, then the ship's cabins (21100) and sailors (21200). Requests run one after the other,
/// and the ship is filled only when both lists are in, in the order FriendInfoFetchHelper uses:
/// sailors, cabins, then PostLoad, which links sailors to their work cabins.
/// GetInstance is null until Awake has run.
/// </summary>
public class SignInInitManager : MonoBehaviour
{
	private const short CODE_BASIC = 20004;
	private const short CODE_CABINS = 21100;
	private const short CODE_SAILORS = 21200;

	private static SignInInitManager instance_;

	public static SignInInitManager GetInstance()
	{
		return instance_;
	}

	void Awake()
	{
		instance_ = this;
	}

	/// <summary>
	/// The level is derived from the new exp right after the profile, so callers comparing the
	/// level before and after this call see the change. The profile also carries the player's
	/// equipment, fleet, knapsack and artifacts, each a full snapshot, the main task it is on, the
	/// level gifts it has taken and the treasure hunts left today.
	/// </summary>
	public void LoadBasicData(JsonValue json)
	{
		if(!json.Get("d").IsNull()) SocketManager.GetInstance().SetDay(json.Get("d").GetInt());
		PlayerInfo.GetInstance().LoadBasic(json);
		PlayerInfo.GetInstance().LoadedPostInit();
		JsonValue profile = json.Get("gameProfile");
		ArmamentManager.GetInstance().Load(profile.Get("armaments"));
		WarShipManager.GetInstance().Load(profile);
		KnapsackManager.GetInstance().Load(profile.Get("knapsacks"));
		ArtifactManager.GetInstance().Load(profile);
		MainTaskManager.GetInstance().Load();
		TaskManager.GetInstance().LoadLevelReward(profile.Get("levelRewardInfo"));
		TranscriptManager.GetInstance().FetchTreasureCount(profile);
	}

	/// <summary>
	/// Everything the login reply lacks: cabins, then sailors. success gets the sailors reply.
	/// </summary>
	public void SyncOtherData(MonoBehaviour mono, SystemDelegate.NetDelegate success, SystemDelegate.NetDelegate fail)
	{
		Request(mono, CODE_CABINS, cabins =>
			Request(mono, CODE_SAILORS, sailors =>
			{
				LoadShipData(cabins.Get("cabins"), sailors.Get("sailors"));
				Call(success, sailors);
			}, fail), fail);
	}

	/// <summary>
	/// Basic data first, then the cabins alone; the sailors kept from before are linked again.
	/// </summary>
	public void SyncBasicAndCabinData(MonoBehaviour mono, SystemDelegate.NetDelegate success, SystemDelegate.NetDelegate fail)
	{
		Request(mono, CODE_BASIC, basic =>
		{
			LoadBasicData(basic);
			Request(mono, CODE_CABINS, cabins =>
			{
				PlayerInfo.GetInstance().GetCurShip().ClearCabin();
				PlayerInfo.GetInstance().LoadCabins(cabins.Get("cabins"));
				PlayerInfo.GetInstance().PostLoad();
				Call(success, cabins);
			}, fail);
		}, fail);
	}

	public void SyncAllData(MonoBehaviour mono, SystemDelegate.NetDelegate success, SystemDelegate.NetDelegate fail)
	{
		Request(mono, CODE_BASIC, basic =>
		{
			LoadBasicData(basic);
			SyncOtherData(mono, success, fail);
		}, fail);
	}

	/// <summary>
	/// Both lists are cleared before reloading, so nothing from an earlier load stays behind.
	/// </summary>
	public void LoadShipData(JsonValue cabinsJson, JsonValue sailorsJson)
	{
		PlayerInfo player = PlayerInfo.GetInstance();
		player.GetCurShip().ClearSailors();
		player.LoadSailors(sailorsJson);
		player.GetCurShip().ClearCabin();
		player.LoadCabins(cabinsJson);
		player.PostLoad();
	}

	private void Request(MonoBehaviour mono, short code, SystemDelegate.NetDelegate success, SystemDelegate.NetDelegate fail)
	{
		SocketNetCommand command = mono == null
			? new SocketNetCommand(code, success, fail)
			: new SocketNetCommand(mono, code, success, fail);
		SocketManager.GetInstance().Send(command);
	}

	private static void Call(SystemDelegate.NetDelegate callback, JsonValue json)
	{
		if (callback != null)
		{
			callback(json);
		}
	}
}
