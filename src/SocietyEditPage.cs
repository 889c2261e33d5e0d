/// <summary>
/// Queues the society controller, then the society edit controller, as ordered steps.
/// </summary>
public class SocietyEditPage : StepsPage
{
    public SocietyEditPage()
        : base()
    {
		steps.Enqueue(()=>
		{
			SocietyController.Create();
		});
		steps.Enqueue(()=>
		{
			SocietyEditController.Create();
		});
    }
}
