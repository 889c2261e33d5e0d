/// <summary>
/// Queues the map controller's creation, kept in controller_, then the treasure controller's
/// creation. The treasure controller is handed that map controller, so it depends on the first
/// step.
/// </summary>
public class TreasurePage : StepsPage
{
	private MapController controller_;

    public TreasurePage() : base()
    {
        steps.Enqueue(OpenMapPage);//航海图
        steps.Enqueue(OpenTreasurePage);//宝箱
    }

    public void OpenMapPage()
    {
        controller_ = MapController.Create();
    }

    public void OpenTreasurePage()
    {
        TreasureController.Create(controller_);
    }

}
