/**********************************
 * 抢收排名页面
 * 
 *      抢收页面->抢收排名
 * 
 **********************************/

public class RobRankPage : StepsPage
{
	private RobTabController tabController_;
	public RobRankPage() : base()
    {
        steps.Enqueue(() => 
		{
			// The tab controller is kept so the next step can place the rank list inside it.
			tabController_ = RobTabController.Create();
		} );

		steps.Enqueue(()=>
		{
			// Builds the rank list in the tab controller's preRankList, so this step must run
			// after the first one.
			RobRankListController controller_ = RobRankListController.CreateRobRankList(tabController_.preRankList);
		}) ;
    }
}
