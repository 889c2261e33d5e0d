using UnityEngine;

/// <summary>
/// Creates the battle manager object and starts the session, socket and texts while the startup scene wakes.
/// </summary>
public class StartUpManager : MonoBehaviour
{
	public StartUpManager()
	{
		
	}

    void Awake() 
    {
        BJDebug.Log("awake start up");
	    GameObject.Instantiate(Resources.Load("WarFare/_BattleManager"));
	    // The session, the application's logs, the socket and the texts are read before the login screen starts.
	    SessionManager.GetInstance().Init();
	    ApplicationManager.GetInstance().Init();
	    SocketManager.GetInstance().Init();
	    LanguageManager.GetInstance().InitConfig();
	    HintManager.GetInstance().Init();
	}
}
