/*
 * Rebuilds the inventory tab each time it becomes active, then shows the player's diamond, coin,
 * slot and pirate-coin values. Awake registers ActiveTab with the TabItemController required on
 * the same object, and ActiveTab calls Init. Init destroys the previous rows and gathers the items
 * to show into items_ from KnapsackManager, the crystal group, FragmentManager and
 * SailorTokenManager. It sorts everything except the sailor tokens, then copies the preInfoObj
 * template once per item under uiTable.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[RequireComponent(typeof(TabItemController))]
public class KnapsackInfoController : MonoBehaviour 
{
	public LanguageBasicTextPair emptyLabel;
	public UITable uiTable;
	public GameObject preInfoObj;
	public UILabel lbDiamond;
	public UILabel lbCoin;
	public UILabel lbPirateCoin;
	public UILabel lbSlot;
	public UILabel lbAmount;
	
	private TabItemController root_;
	/// <summary>
	/// Holds the rows created by the last Init; they are destroyed at the start of the next one.
	/// </summary>
	private List<GameObject> itemObjs_ = new List<GameObject>();
	private List<KnapsackItem> items_ = new List<KnapsackItem>();

	private void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
	}

	private void ActiveTab(GameObject go)
	{
		Init();
		lbDiamond.text = PlayerInfo.GetInstance().GetMoney().ToString();
		lbCoin.text = PlayerInfo.GetInstance().GetCoin().ToString();
		lbSlot.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
		lbPirateCoin.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
	}

	public void Init()
	{
		foreach(GameObject item in itemObjs_)
		{
			// DestroyImmediate removes the old rows at once rather than at the end of the frame.
			GameObject.DestroyImmediate(item);
		}
		itemObjs_.Clear();
		items_.Clear();
			List<KnapsackItem> items = KnapsackManager.GetInstance().GetItems();
			foreach(KnapsackItem item in items)
			{
				// This loop excludes type numbers of 10000 and above, sailor tokens, zero counts,
				// crystals, maze tools, fragments, pumpkin lights and the Christmas tree.
				// Crystals, fragments and tokens come back through their own loops below. The
				// Halloween items show only while Halloween is in time.
				if((int) item.GetItemType() >= 10000 || item.GetItemType() == KnapsackType.SailorToken) continue;
				if(item.GetNum()<=0) continue;
				if(KnapsackManager.GetInstance().GetItemGroupType(item.GetItemType()) == KnapsackGroupType.Crystal) continue;
				if(KnapsackManager.GetInstance().GetItemGroupType(item.GetItemType()) == KnapsackGroupType.MazeTools) continue;
				if(FragmentManager.GetInstance().IsFragment(item)) continue;
				if(HalloweenManager.GetInstance().IsPumpkinLight(item.GetItemType())) continue;
				if(item.GetItemType() == KnapsackType.ChristmasTree) continue;
				if(!HalloweenManager.GetInstance().IsHalloweenInTime() && 
				   (item.GetItemType() == KnapsackType.HalloweenFamily ||
				    item.GetItemType() == KnapsackType.HalloweenFriendship ||
				    item.GetItemType() == KnapsackType.HalloweenLove ||
				    item.GetItemType() == KnapsackType.HalloweenKnife ||
				    item.GetItemType() == KnapsackType.HalloweenPumpkin)) continue;
				Additems(item);
			}
			List<KnapsackItem> magicItems = KnapsackManager.GetInstance().GetItemsByGroup(
				KnapsackGroupType.Crystal);
			magicItems.Sort(new KnapsackGroupComparer());
			foreach(KnapsackItem item in magicItems) {
				if(item.GetNum() > 0) Additems(item);
			}
			foreach(KnapsackItem item in FragmentManager.GetInstance().GetAllFragmentData()) {
				if(item.GetNum() > 0) Additems(item);
			}
			// Sorting happens before the tokens are appended, so tokens come last, in the order
			// SailorTokenManager returns them.
			items_.Sort(new KnapsackNewGroupComparer());

			foreach(SailorTokenInfo token in SailorTokenManager.GetInstance().GetTokens())
			{
				KnapsackItem item = token.GetKnapsackItem();
				if(item.GetNum()<=0) continue;
				Additems(item);
			}

		// The template is active only while rows are copied from it and is hidden again
		// afterwards, so it does not remain visible as an extra row.
		preInfoObj.active = true;
		foreach(KnapsackItem item in items_)
		{
			AddItem(item);
		}
		preInfoObj.active = false;
		uiTable.repositionNow = true;
		
	}

	/// <summary>
	/// Only queues an item in items_; AddItem below is what creates its row.
	/// </summary>
	private void Additems(KnapsackItem k)
	{
		items_.Add(k);
	}
	
	private void AddItem(KnapsackItem k)
	{
		KnapsackInfoItemController item = KnapsackInfoItemController.Create(preInfoObj, uiTable.gameObject, k);
		itemObjs_.Add(item.gameObject);
	}
}
