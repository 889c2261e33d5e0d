/*
 * On entering the idle login state, sends an EnterState message through LoginManager, then logs
 * it.
 */
using UnityEngine;

public class IdleStateAction : StateAction
{
    public override void OnEnter()
    {
        LoginManager.GetInstance().SendObjectMessage("EnterState");
		BJDebug.Log("[State] Idle");
	}
}
