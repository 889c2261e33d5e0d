using UnityEngine;

/// <summary>
/// Creates the battle manager object while the startup scene wakes.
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
	}
}
