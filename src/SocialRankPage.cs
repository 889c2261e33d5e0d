/// <summary>
/// Queues the sailor illustrated controller's creation, then the sailor rank list controller's, in
/// that order.
/// </summary>
public class SocialRankPage : StepsPage
{
    public SocialRankPage() : base()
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
