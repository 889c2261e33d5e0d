/// <summary>
/// Queues one step that opens the social tab panel with its TAB_FRIEND tab selected.
/// </summary>
public class FriendSocialPage : StepsPage
{
	public FriendSocialPage() : base()
    {
        steps.Enqueue(OpenSocical);//乘客
		
    }

    public void OpenSocical()
    {
        UITabsComponent.Create("GUI/Friend/MySocialTabPanel", (int)TabBtnType.TAB_FRIEND);
    }
}
