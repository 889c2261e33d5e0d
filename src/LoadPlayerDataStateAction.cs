/*
 * Loads player data after sign-in. On success it records login statistics through SessionManager,
 * runs the logged-in loading and sends the game to the ship-outside scene. On failure it clears
 * player info and returns the login machine to Idle.
 */
using UnityEngine;

public class LoadPlayerDataStateAction : StateAction
{
	public override void OnEnter()
	{
		BJDebug.Log("[State] LoadPlayerData");

		SignInInitManager.GetInstance().SyncOtherData(
			SignInInitManager.GetInstance(),
			PostLoadSuccess, OnLoadingFail);
	}

    public void OnLoadingFail(MiniJson.JsonValue json)
    {
        PlayerInfo.Clear();
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
	
	void PostLoadSuccess (MiniJson.JsonValue json) 
	{
        // Login statistics are recorded before GameModule.LoginedLoad and the scene switch.
        SessionManager.GetInstance().LoginStatHandler();

		GameModule.LoginedLoad();
        GameManager.GetInstance().SceneToShipOutSide();
	}
}
