/// <summary>
/// Queues arena controller creation, then builds the info list inside that controller's
/// preArenaInfoPanel_, so the order matters.
/// </summary>
public class ArenaInfoPage : StepsPage
{
	private ArenaController controller_;

    public ArenaInfoPage(): base(){
        steps.Enqueue(()=>
		{
			controller_ = ArenaController.Create();
		});
        steps.Enqueue(()=>
		{
			ArenaInfoListUI.CreateListUI(controller_.preArenaInfoPanel_);
		});
    }
}
