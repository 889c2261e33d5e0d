// A page opened in steps: subclasses queue the steps in their constructor; GUIHelpManager runs one per frame.
using System.Collections.Generic;
using SystemDelegate;

public class StepsPage
{
	// Tab indices of the rankings panel (GUI/User/RanksTabPanel), in its tab order.
	public static class TabIndex
	{
		public const int arenaTab = 0;
		public const int pirateTab = 1;
		public const int fameTab = 2;
		public const int goodTab = 3;
	}

	protected Queue<VoidDelegate> steps = new Queue<VoidDelegate>();

	public StepsPage()
	{
	}

	public bool HasStep()
	{
		return steps.Count > 0;
	}

	// Runs the next queued step, if any.
	public void CallNextSteps()
	{
		if (steps.Count == 0) return;
		VoidDelegate step = steps.Dequeue();
		if (step != null) step();
	}
}
