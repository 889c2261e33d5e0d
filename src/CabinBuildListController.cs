/*
 * Shows a scrollable list of cabins that can be built or rebuilt at a given level. Init records
 * the mode and the callback, sets the title and the change-card count, then RefreshList creates
 * one item per military cabin config, skipping the cabin being rebuilt. Selecting an item checks
 * the player's money when the item needs it, passes the item's config to the callback and closes
 * the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CabinBuildListController : UIRootComponent 
{
	public Transform titleTrans;
	public UIGrid uiGrid;
	
	protected List<CabinBuildListItemController> items_ = new List<CabinBuildListItemController>();

	private static string LIST_PATH = "GUI/Cabin/CabinBuildListPanel";
	/// <summary>
	/// Overload for plain building; -1 means no cabin is excluded from the list.
	/// </summary>
	public static CabinBuildListController Create(int level, KnapsackType type, CabinDelegate callback)
	{
		return Create(-1, level, type, callback);
	}

	public static CabinBuildListController Create(int cabinId, int level, KnapsackType type, CabinDelegate callback)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(LIST_PATH));
		CabinBuildListController ctrl = obj.GetComponent<CabinBuildListController>() as CabinBuildListController;
		ctrl.Init(cabinId, level, type, callback);
		return ctrl;
	}
	
	private CabinBuildListItemController currentItem_ = null;
	private int level_ = 0;
	private KnapsackType type_ = KnapsackType.Coin;
	private CabinDelegate callback_ = null;
	private int originCabinId_;

	public delegate void CabinDelegate(CabinValueConfig config);
	
	public void Init(int cabibId, int level, KnapsackType type, CabinDelegate callback)
	{
		originCabinId_ = cabibId;
		level_ = level;
		type_ = type;
		callback_ = callback;
		// Coin mode gets the build title; every other type uses the rebuild title.
		if (type_ == KnapsackType.Coin) 
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_list_title"), titleTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_rebuild_list_title"), titleTrans);
		}

		// NUM_FORMAT shows a card count of 3 as "x 3".
		NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum(KnapsackType.CabinChangeCard)), numTrans);

		RefreshList();
	}
	
	public override void NextFrame()
	{
		DetectDragPanelMove();
	}
	
	/// <summary>
	/// Requires at least one item in items_.
	/// </summary>
	public void OnBuildFirst()
	{
		OnSelectItem(items_[0]);
	}
	
	public void OnSelectItem(CabinBuildListItemController item)
	{
		// Only money items are checked against the player's money; card and coin items go straight
		// to the callback.
		if (item.GetItemType() == KnapsackType.Money) 
		{		
			if (!PlayerInfo.GetInstance().IsMoneyEnough(item.RebuildCostMoney())) 
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}
		}
		callback_.Invoke(item.GetConfig());
		// Coin mode closes with End and other modes close with EndWithMask; OnClose follows the
		// same rule.
		if (type_ == KnapsackType.Coin) 
		{
			End();
		}
		else
		{
			EndWithMask();
		}
	}
	
	#region dynamic
	public Transform numTrans;
	private static string NUM_FORMAT = "x {0}";
	
	private void RefreshList()
	{
		List<CabinValueConfig> configs = CabinConfigManager.GetInstance().GetMilitaryValues();

		for (int i=0; i<configs.Count; ++i) 
		{
			if (originCabinId_ != -1 && originCabinId_ == configs[i].id_) // 如果是重建当前仓室，则不显示该仓室
			{
				continue;
			}
			// Each item shows the config for the same cabin type at the requested level, not the
			// listed config itself.
			CabinValueConfig nextConfig = CabinConfigManager.GetInstance().GetLevelValueConfigByType(configs[i].type_, level_);
			CabinBuildListItemController item = CabinBuildListItemController.Create(type_, nextConfig, OnSelectItem, uiGrid.gameObject);
			items_.Add(item);
		}

		uiGrid.Reposition();
		
		StartCoroutine(DelayReset());
	}
	
	/// <summary>
	/// Yielding a plain value waits one frame, so the drag panel resets after the grid reposition
	/// has taken effect.
	/// </summary>
	private IEnumerator DelayReset()
	{
		yield return 5;
		
		dragPanel.ResetPosition();
	}

	public void OnClose(GameObject target)
	{
		if (type_ == KnapsackType.Coin) 
		{
			End();
		}
		else
		{
			EndWithMask();
		}
	}

	#endregion

	public void OnKnapsack()
	{
		KnapsackDetailController.Create(KnapsackGroupType.Card);
	}

}
