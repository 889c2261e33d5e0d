/// <summary>
/// Loads the live-betting window and attaches a BudoLivePageController to it. It then selects the
/// tab at the index given to the constructor, or, for index 0, looks up the BudoLiveController tab.
/// </summary>
public class BudoLivePage : IStepsPage
{
	public BudoLivePage(int tabIndex){
		tabIndex_ = tabIndex;
	}
	private int tabIndex_ = 0;
	public void Show ()
	{
		GUIManager.GetInstance().LoadWindow(SFG_Scene_Path.ABUDO_LIVE, delegate(UnityEngine.GameObject go) {  

			GUIController root = GUIController.BriefAttach<BudoLivePageController>(go) as GUIController;
			TabitemListController c = root.FindChildBehaviour<TabitemListController>("Tabitems");
			TabItemController item = null;
			if(tabIndex_ != 0)
				item = c.SelectAtIndex(tabIndex_, null);
			else
				item = c.FindTabItem<BudoLiveController>();
						
		} );
	}

}
