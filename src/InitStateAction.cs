/// <summary>
/// Entering this state only logs and moves the login machine on to VersionCheck.
/// </summary>
public class InitStateAction : StateAction
{
    public override void OnEnter()
    {
		BJDebug.Log("[State] Init");
        LoginManager.GetInstance().UpdateState(LoginState.VersionCheck);
    }
}
