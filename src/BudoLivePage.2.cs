/// <summary>
/// 竞猜页面打开
/// </summary>
public class BudoLivePage : StepsPage
{
    private UITabsComponent budoTabPanel_;
    private int budoTabIndex;

	public BudoLivePage(int index = 0)
	{
        // OpenPanel is always queued first, so budoTabPanel_ exists before OpenTab uses it.
        budoTabIndex = index;
		this.steps.Enqueue(OpenPanel);
        
        // Index 0 queues nothing more. Index 2 queues OpenPanel, DoNothing, DoNothing, OpenTab,
        // which puts tab selection two empty steps after panel creation.
        if (budoTabIndex > 0)
        {
            this.steps.Enqueue(DoNothing);
            this.steps.Enqueue(DoNothing);
            this.steps.Enqueue(OpenTab);
        }
	}

    void DoNothing()
    {
    }

    void OpenPanel()
    {
        budoTabPanel_ = UITabsComponent.Create("Budo/BudoTabPanel");
    }

    void OpenTab()
    {
        budoTabPanel_.SelectTabByIndex(budoTabIndex);
    }
}
