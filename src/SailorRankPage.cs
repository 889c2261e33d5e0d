/// <summary>
/// Queues the sailor illustrated controller's creation, then the sailor rank list controller's, in
/// that order.
/// </summary>
public class SailorRankPage : StepsPage
{
    public SailorRankPage() : base()
    {
        steps.Enqueue(() =>
        {
            SailorIllustratedController.Create();
        });
        steps.Enqueue(() =>
        {
            SailorRankListController.Create();
        });
    }
}
