/// <summary>
/// Queues arena controller creation, then the rank list controller's creation.
/// </summary>
public class ArenaRankPage : StepsPage
{
	public ArenaRankPage() : base()
    {
        steps.Enqueue(()=>
		{
			ArenaController.Create();
		}) ;
		steps.Enqueue(()=>
		{
			RankListController.Create();
		}) ;
    }
}
