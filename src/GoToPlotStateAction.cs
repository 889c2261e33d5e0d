/*
 * Starts the login flow's move into the plot scene. On entering, it asks SignInInitManager to sync
 * the remaining data. On success it runs the logged-in loading and loads a new, initialised
 * PlotScene. On failure it clears player info and sends the login state machine back to Idle.
 */
using UnityEngine;

public class GoToPlotStateAction : StateAction
{
	public override void OnEnter()
	{
		// The log text matches the one in LoadPlayerDataStateAction, so the two states cannot be
		// told apart in the log.
		BJDebug.Log("[State] LoadPlayerData");
		
		SignInInitManager.GetInstance().SyncOtherData(
			SignInInitManager.GetInstance(),
			PostLoadSuccess,OnLoadingFail);
	}

    public void OnLoadingFail(MiniJson.JsonValue json)
    {
        // Player info is cleared before the state change, so Idle starts with no partial player
        // data.
        PlayerInfo.Clear();
        LoginManager.GetInstance().UpdateState(LoginState.Idle);
    }
	
	void PostLoadSuccess (MiniJson.JsonValue json) 
	{
		GameModule.LoginedLoad();

		// The scene is initialised here, before HTSceneManager receives it.
		PlotScene scene = new PlotScene();
		scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
	}
}
