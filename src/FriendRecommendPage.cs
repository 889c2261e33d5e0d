/*
 * 好友在线推荐界面
 * 
 *      我的社交界面->在线玩家 
 * 
 */

public class FriendRecommendPage : StepsPage
{
	public FriendRecommendPage():base()
	{
		steps.Enqueue(()=>
		{
			// Builds the social tab panel from its resource path first; the recommend panel is
			// created in the next step.
			UITabsComponent.Create("GUI/Friend/MySocialTabPanel");
		});
		steps.Enqueue(()=>
		{
			// RecommendData is read when this step runs, not when the page is constructed.
			FriendRecommendPanel.Create(FriendManager.GetInstance().RecommendData);
		});
	}
}
