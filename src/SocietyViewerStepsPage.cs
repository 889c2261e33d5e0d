/// <summary>
/// Queues the society controller's creation, then the society info viewer's, as two steps in that
/// order.
/// </summary>
public class SocietyViewerStepsPage : StepsPage
{
    public SocietyViewerStepsPage() : base()
    {
        steps.Enqueue(OpenSociety);//船团
        steps.Enqueue(OpenInfo);//船团信息
    }

    public void OpenSociety()
    {
        SocietyController.Create();
    }

    public void OpenInfo()
    {
        SocietyInfoViewer.Create();
    }
}
