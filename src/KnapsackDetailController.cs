/*
 * Fills a panel with one row per knapsack item, taken either from an item list or from a reward.
 * Every static Create overload instantiates the panel prefab (loaded from Resources unless a
 * prefab is passed in), gets its controller and then calls one of two methods. Most call Init with
 * a list, which comes from KnapsackManager by group or material group or is passed in directly.
 * The reward overload calls InitWithReward instead. Both paths add rows through AddItem under
 * uiTable and then set repositionNow so the table lays out the new rows. OnClose closes the panel
 * through End.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KnapsackDetailController : UIComponent
{
	private const string GUI_PATH = "GUI/Global/KnapsackDetailPanel";
	public Transform emptyLabelTrans;

	public UITable uiTable;
	public UILabel lbTitle;

	public KnapsackDetailController ()
	{
	}

	public static KnapsackDetailController Create (RewardInfo reward)
	{
		GameObject obj = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
		KnapsackDetailController controller = obj.GetComponent<KnapsackDetailController> ();
		controller.InitWithReward (reward);
		return controller;
	}

	public static KnapsackDetailController Create (KnapsackGroupType type)
	{
		return Create ((GameObject)Resources.Load (GUI_PATH), KnapsackManager.GetInstance ().GetItemsByGroup (type));
	}

	public static KnapsackDetailController Create (List<KnapsackItem> data)
	{
		return Create ((GameObject)Resources.Load (GUI_PATH), data);
	}

	public static KnapsackDetailController Create (GameObject preObj, List<KnapsackItem> data)
	{
		GameObject obj = (GameObject)GameObject.Instantiate (preObj);
		KnapsackDetailController controller = obj.GetComponent<KnapsackDetailController> ();
		controller.Init (data);
		return controller;
	}

	public static KnapsackDetailController Create (KnapsackGroupType type, bool isFishMaterial)
	{
		return Create ((GameObject)Resources.Load (GUI_PATH), KnapsackManager.GetInstance ().GetItemsByMaterialGroup (type, isFishMaterial));
	}

	public static KnapsackDetailController Create (GameObject preObj, KnapsackGroupType type)
	{
		return Create (preObj, KnapsackManager.GetInstance ().GetItemsByGroup (type));
	}


	public void SetTitle (string strTitle)
	{
		lbTitle.text = strTitle;
	}

	public void Init (List<KnapsackItem> data)
	{
		// The title follows KnapsackManager's fish-material flag rather than anything in the
		// passed list.
		if (KnapsackManager.GetInstance ().GetIsFishMaterial ()) {
			lbTitle.text = LanguageManager.GetInstance ().GetText ("dialog_fish_falling_material");
		} else {
				lbTitle.text = LanguageManager.GetInstance ().GetText ("dialog_knapscak_detail_title_have");
		}


		foreach (KnapsackItem k in data) {
			KnapsackItem ty = k;
			// Only entries whose type number is below 10000, or that fall in the war or cloth
			// design ranges, become rows. Range entries are swapped for the matching fragment
			// item, keyed by the digits after the first three of the type number (a type number of
			// 12345 gives the key "45"). An entry is skipped when the lookup gives null or its
			// count is zero or less.
			if ((int)k.GetItemType () < 10000 ||
		    k.IsWarDesignRange () || k.IsClothDesignRange ()) {
					string type = ((int)k.GetItemType ()).ToString ();
					if (k.IsWarDesignRange ()) {
							ty = FragmentManager.GetInstance ()
							.GetKnapsackItem (KnapsackType.WarShipDesgin, type.Substring (3));
					} else if (k.IsClothDesignRange ()) {
							ty = FragmentManager.GetInstance ()
							.GetKnapsackItem (KnapsackType.ClothDesgin, type.Substring (3));
					}
					if (ty != null && ty.GetNum () > 0) {
							AddItem (ty);
					}
			}
		}
			// The empty notice depends on the input list's own size: it is filled with the
			// localized text and shown for an empty list, and hidden otherwise.
			if (data.Count <= 0) {
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_knapsack_no_group_item_notify"),
				                          emptyLabelTrans);
				NGUITools.SetActive (emptyLabelTrans.gameObject, true);
		} else {
				NGUITools.SetActive (emptyLabelTrans.gameObject, false);
		}
		uiTable.repositionNow = true;
	}

	public void InitWithReward (RewardInfo reward)
	{
		lbTitle.text = LanguageManager.GetInstance ().GetText ("dialog_knapscak_detail_title_have");
		// A reward panel does not show the empty notice, even when nothing below qualifies.
		NGUITools.SetActive (emptyLabelTrans.gameObject, false);

		// Coin, money and physical power each become a row only when positive; extra items are
		// added as they are, with no count check.
		if (reward.GetCoin () > 0) {
			AddItem (KnapsackItem.Create (KnapsackType.Coin, reward.GetCoin ()));
		}

		if (reward.GetMoney () > 0) {
			AddItem (KnapsackItem.Create (KnapsackType.Money, reward.GetMoney ()));
		}

		if(reward.GetPhysicalPower() > 0) {
			AddItem(KnapsackItem.Create(KnapsackType.PhysicalPower,reward.GetPhysicalPower()));
		}

		if (reward.HasExtraItems()) {
			foreach(KnapsackItem item in reward.GetItems()) {
				AddItem(item);
			}
		}
		uiTable.repositionNow = true;
	}

	private void AddItem (KnapsackItem k)
	{

		// Rows come from the second list-item prefab and are parented to the table; this class
		// keeps no reference to them.
		KnapsackListItemController item = KnapsackListItemController.Create2 (k, uiTable.gameObject);
	}

	public void OnClose (GameObject target)
	{
		End ();
	}
}
