/// <summary>
/// Queues the society controller's creation, then the devote rank controller's, as two ordered
/// steps.
/// </summary>
public class DevoteRankPage : StepsPage
{
    public DevoteRankPage() : base()
    {
        steps.Enqueue(() => 
        {
            SocietyController.Create();
        });
        steps.Enqueue(() =>
        {
            SocietyDevoteRankController.Create();
        });
    }
}
