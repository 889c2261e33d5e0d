/*
 * Queues the endless sea controller's creation, then the rank panel. HideMaskLayer is passed to
 * the rank panel as its GameObject callback, and it hides the shared UI mask layer when called.
 */
using UnityEngine;

/********************
 * 无尽之海页面
		从无尽之海界面进入
        同时进入排行榜及无尽之海界面
 *******************/
public class EndlessSeaPage : StepsPage
{
    public UIComponent uic_;
    public EndlessSeaPage() : base()
	{
		steps.Enqueue(()=>
		{
			EndlessSeaController controller_ = EndlessSeaController.Create();
		});

        steps.Enqueue(() =>
        {
            EndlessSeaRankController.CreateRank(HideMaskLayer);
        });

    }

    public void HideMaskLayer(GameObject go)
    {
        UIManager.GetInstance().HideMaskLayer();
    }
}
