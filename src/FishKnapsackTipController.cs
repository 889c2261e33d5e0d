using UnityEngine;

/// <summary>
/// The item notice shown while fishing: the usual knapsack notice, moved to the fish camera's
/// layer so it draws over the game.
/// </summary>
public static class FishKnapsackTipController
{
	public static KnapsackTipController CreateFish(WeakTip weakTip, SystemDelegate.GoDelegate callback)
	{
		KnapsackTipController controller = KnapsackTipController.Create(weakTip, callback);
		FishManager fishManager = FishManager.GetInstance();
		if (fishManager != null)
		{
			string layerName = LayerMask.LayerToName(fishManager.GetCamera().gameObject.layer);
			HTUtility.ChangeLayer(controller.gameObject, layerName, true);
		}
		return controller;
	}
}
