/// <summary>
/// Queues the map controller's creation, kept in controller_, then the elite story selection
/// controller's, in that order.
/// </summary>
public class EliteStoryPage : StepsPage{

    private MapController controller_;
    public EliteStoryPage():base(){
        steps.Enqueue(OpenMapPage);//航海图
        steps.Enqueue(OpenElitePage);//精英故事选择
    }

    public void OpenMapPage()
    {
        controller_ = MapController.Create();
    }

    public void OpenElitePage()
    {
        EliteSelectController.Create();
    }

}
