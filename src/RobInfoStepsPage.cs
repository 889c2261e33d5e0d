/*
 * Queues two steps on the StepsPage queue: first open the rob tab, then open the rob info list on
 * the given tab. The second step reads the tab controller stored by the first, so the order
 * matters.
 */
using UnityEngine;

public class RobInfoStepsPage : StepsPage
{
    private static float finalDepth = -200;
    private RobTabController tabController_;
    private RobLogType infoType_;
    public RobInfoStepsPage( RobLogType infoType)
    {
        infoType_ = infoType;
        steps.Enqueue( OpenRobTab);
        steps.Enqueue( OpenRobInfo);
    }

    void OpenRobTab()
    {
        tabController_ = RobTabController.Create();
    }

    void OpenRobPanel()
    {
        RobController.Create( tabController_); 
    }

    void OpenRobInfo()
    {
        RobInfoListController ctrler = RobInfoListController.Create( tabController_.preRobInfoItem, infoType_);
    }
}
