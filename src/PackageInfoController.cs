/*
 * Displays the player's inventory with currency totals at the top. Create loads the prefab and
 * calls Init, which fills the title and the diamond, coin, slot and pirate-coin labels. NextFrame
 * destroys any existing rows and rebuilds the list from the knapsack, crystal, fragment and
 * sailor-token managers. It then clones one row per item from a template object and asks the table
 * to re-layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageInfoController : UIRootComponent
{
	private static string GUI_PATH= "GUI/User/PackageInfoPanel";

	public UITable uiTable;
	public UILabel title;
	public GameObject preInfoObj;
	public UILabel lbDiamond;
	public UILabel lbCoin;
    public UILabel lbPirateCoin;
	public UILabel lbSlot;
	
	/// <summary>
	/// These are the row objects created by the last rebuild; they are kept so the next rebuild can
	/// destroy them first.
	/// </summary>
	private List<GameObject> itemObjs_ = new List<GameObject>();
	/// <summary>
	/// This is the item list for the current rebuild; it is filled by Additems and then turned into
	/// rows by AddItem.
	/// </summary>
	private List<KnapsackItem> items_ = new List<KnapsackItem>();

    public static PackageInfoController Create()
    {
        GameObject g =(GameObject) Instantiate(Resources.Load(GUI_PATH));
        PackageInfoController pkInfo = g.GetComponent<PackageInfoController>();
        pkInfo.Init();
        return pkInfo;
    }
	
	public override void NextFrame()
	{
        foreach (GameObject tmpObj in itemObjs_)
        {
            // DestroyImmediate removes the old rows at once, before new rows are added to the same
            // table in this call.
            DestroyImmediate(tmpObj);
        }
		itemObjs_.Clear();

		items_.Clear();
        List<KnapsackItem> itemList = KnapsackManager.GetInstance().GetItems();
        foreach (KnapsackItem item in itemList)
        {
            // Item types whose numeric value is 10000 or higher, and sailor tokens, are left out
            // here; tokens come back later from SailorTokenManager.
            if ((int)item.GetItemType() >= 10000 || item.GetItemType() == KnapsackType.SailorToken)
            {
                continue;
            }

            // Items with a count of zero or less are never listed.
            if (item.GetNum() <= 0)
            {
                continue;
            }
			
			// Crystals are skipped here and added again below through their own sorted pass.
			// Fragments are skipped in the same way and re-added from FragmentManager.
			if(KnapsackManager.GetInstance().GetItemGroupType(item.GetItemType())==KnapsackGroupType.Crystal)
			{
				continue;
			}

			if(KnapsackManager.GetInstance().GetItemGroupType(item.GetItemType())==KnapsackGroupType.MazeTools)
			{
				continue;
			}
			
			if(FragmentManager.GetInstance().IsFragment(item))
			{
				continue;
			}
			if(HalloweenManager.GetInstance().IsPumpkinLight(item.GetItemType()))
			{
				continue;
			}
			
			
			if(item.GetItemType() == KnapsackType.ChristmasTree)
			{
				continue;
			}
			// Halloween items are hidden only outside the event period; during the event they are
			// listed like any other item.
			if(HalloweenManager.GetInstance().IsHalloweenInTime()==false)
			{
				if(item.GetItemType() == KnapsackType.HalloweenFamily ||
				   item.GetItemType() == KnapsackType.HalloweenFriendship||
				   item.GetItemType() == KnapsackType.HalloweenLove ||
				   item.GetItemType() == KnapsackType.HalloweenKnife ||
				   item.GetItemType() == KnapsackType.HalloweenPumpkin)
				{
					continue;
				}
			}
			Additems(item);
        }
		
		#region CrystalShow
		List<KnapsackItem> crystalList = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
		// Crystals are ordered by KnapsackGroupComparer before they are appended. The later sort
		// of the whole list can still move them.
		crystalList.Sort(new KnapsackGroupComparer());
		foreach(KnapsackItem item in crystalList)
		{
			if(item.GetNum()>0)
			{
				Additems(item);
			}
		}
		#endregion

		List<KnapsackItem> sharedItems = FragmentManager.GetInstance().GetAllFragmentData();
		foreach(KnapsackItem s in sharedItems)
		{
			if(s.GetNum() >0)
			Additems(s);
		}
		// The sort runs before sailor tokens are appended, so tokens always come after every other
		// item in their original order.
		items_.Sort(new KnapsackNewGroupComparer());

		List<SailorTokenInfo> tokens = SailorTokenManager.GetInstance().GetTokens();
		foreach(SailorTokenInfo token in tokens)
		{
			KnapsackItem item = token.GetKnapsackItem();
			if(item.GetNum() >0)
			Additems(item);			
		}
		
		// The template is switched on only while rows are cloned so the clones start active, then
		// switched off so it is hidden itself.
		preInfoObj.SetActive(true);
        foreach (KnapsackItem item in items_)
        {
			AddItem(item);
        }
		preInfoObj.SetActive(false);
		// Asks UITable to lay out the new rows again.
		uiTable.repositionNow=true;

	}
	
	public void Init()
	{
		title.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_knapsack_info_title.ToString());
		lbDiamond.text = PlayerInfo.GetInstance().GetMoney().ToString();
		lbCoin.text = PlayerInfo.GetInstance().GetCoin().ToString();
		lbSlot.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
        lbPirateCoin.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
	}
	
	/// <summary>
	/// Only queues the item; AddItem is the one that builds a row.
	/// </summary>
	private void Additems(KnapsackItem item)
	{
		items_.Add(item);
	}
	
	private void AddItem(KnapsackItem item)
	{
		KnapsackInfoItemController infoItem = KnapsackInfoItemController.Create(preInfoObj,uiTable.gameObject,item);
		itemObjs_.Add(infoItem.gameObject);
	}
	
	public void OnClose()
	{
		End();
	}
}
