/// <summary>
/// Queues one step that opens the social tab panel at the tab index passed to the constructor.
/// </summary>
public class FriendTabPage : StepsPage
{
    private int curIndex;

    public FriendTabPage(int index)
        : base()
    {
        this.curIndex = index;
        steps.Enqueue(OpenFriendSocical);
    }

    public void OpenFriendSocical()
    {
        UITabsComponent.Create("GUI/Friend/MySocialTabPanel", curIndex);
    }
}
