/*
 * Queues one step that creates the society controller.
 */
using UnityEngine;

public class SocietyPage : StepsPage
{
    public SocietyPage() : base()
    {
        steps.Enqueue(()=>
		{
			SocietyController.Create();
		});      
    }
}
