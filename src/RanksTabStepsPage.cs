/*
 * Builds a step queue that first opens the user info screen and then the ranks tab panel. For an
 * index above zero, it also selects that tab. The DoNothing entries take up queue steps between
 * the actions.
 */
using UnityEngine;

public class RanksTabStepsPage : StepsPage
{
    UITabsComponent ranksTabPanel_;

    int ranksTabIndex;

    public RanksTabStepsPage(int index = 0)
    {
        // 添加具体的步骤队列
        steps.Enqueue(new SystemDelegate.VoidDelegate(OpenUserPanel));
        steps.Enqueue(new SystemDelegate.VoidDelegate(DoNothing));

        ranksTabIndex = index;
		
        steps.Enqueue(new SystemDelegate.VoidDelegate(OpenPanel));
        
        if (ranksTabIndex > 0)
        {
            steps.Enqueue(new SystemDelegate.VoidDelegate(DoNothing));
            steps.Enqueue(new SystemDelegate.VoidDelegate(DoNothing));
            steps.Enqueue(new SystemDelegate.VoidDelegate(OpenTab));
        }
    }

    void DoNothing()
    {

    }

    void OpenUserPanel()
    {
        UserInfoController.Create();
    }

    void OpenPanel()
    {
        ranksTabPanel_ = UITabsComponent.Create("GUI/User/RanksTabPanel");
    }

    /// <summary>
    /// Reads ranksTabPanel_, so OpenPanel must have run earlier in the queue.
    /// </summary>
    void OpenTab()
    {
        ranksTabPanel_.SelectTabByIndex(ranksTabIndex);
    }
}
