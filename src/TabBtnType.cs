/// <summary>
/// Tab index of the social tab panel (GUI/Friend/MySocialTabPanel); the friend list is tab 1.
/// </summary>
public enum TabBtnType
{
    TAB_FRIEND = 1,
}
