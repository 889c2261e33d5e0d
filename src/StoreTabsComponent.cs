/*
 * Returns NGUIUtility's selected and normal sprite names as the pressed and normal tab-button
 * sprites.
 */
using UnityEngine;

public class StoreTabsComponent :UITabsComponent {
	protected override string GetPressedBtnName()
	{
		return NGUIUtility.SELECT_SPRITE_NAME;
	}

	protected override string GetNormalBtnName()
	{
		return NGUIUtility.NORMAL_SPRITE_NAME;
	}
}
