/*
 * Supplies the normal and selected sprite names that the tab component uses.
 */
using UnityEngine;


public class MysocialTabPanel : UITabsComponent
{

	protected override string GetNormalBtnName(){
		return NGUIUtility.NORMAL_SPRITE_NAME;
	}
	protected override string GetPressedBtnName(){
		return NGUIUtility.SELECT_SPRITE_NAME;
	}

}
