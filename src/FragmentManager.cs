/*
 * Keeps an in-memory count of fragment-type knapsack items, grouped first by item type and then by
 * the item's data string, behind a static instance set in Awake. Load rebuilds the whole store
 * from a JSON array and keeps only items that IsFragment accepts. AddFragment merges items that
 * share a type and data string by adding their counts, and DecFragment subtracts from an existing
 * entry. The query methods read the same nested dictionary and return zero, null or an empty list
 * when the type or id is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class FragmentManager : MonoBehaviour
{
	private static FragmentManager instance_;

	/// <summary>
	/// The outer key is the item type and the inner key is the string from GetData; each inner
	/// entry holds one KnapsackItem whose count accumulates across additions.
	/// </summary>
	private Dictionary<KnapsackType, Dictionary<string, KnapsackItem>> fragmentData_ = new Dictionary<KnapsackType, Dictionary<string, KnapsackItem>>();


	public static FragmentManager GetInstance()
	{
		return instance_;
	}

	public void Awake()
	{
		// A second Awake logs an error but still replaces the instance, so the most recently
		// awakened component is the one returned.
		if(instance_)
			BJDebug.LogError("Constructor twice!!!");
		
		instance_ = this;
	}
	
	public void Clear()
	{
		fragmentData_.Clear();
	}

	public void Load(JsonValue jsonData)
	{
		if(jsonData.IsNull() || jsonData.GetLength() < 0)
			return;

		// Old contents are dropped only after the null check passes, so a null payload leaves the
		// store as it was.
		Clear();
		for(int i= 0; i<jsonData.GetLength(); ++i)
		{
			KnapsackItem knapsackItem = new KnapsackItem();
			knapsackItem.Init(jsonData.Get(i));
			if(!IsFragment(knapsackItem))
				continue;
			AddFragment(knapsackItem);

		}
	}

	public bool IsFragment(KnapsackItem item)
	{
		if(item.IsWarShipDesign() || item.IsClothDesign() || item.IsArtifactFragment())
			return true;
		return false;
	}

	public bool IsFragment(KnapsackType type)
	{	
		bool isFragment = false;
		if(type == KnapsackType.WarShipDesgin || type == KnapsackType.ClothDesgin || type == KnapsackType.ArtifactFragment)
			isFragment = true;
		return isFragment;
	}

	public void DecFragment(KnapsackItem item)
	{
		KnapsackType type = item.GetItemType();
		string id = item.GetData();
		Dictionary<string, KnapsackItem> items;
		KnapsackItem tmpItem;
		// Entries not in the store are ignored, and an existing entry is decremented in place
		// rather than removed here.
		if(fragmentData_.TryGetValue(type, out items) && items.TryGetValue(id, out tmpItem)){
			tmpItem.DecNum(item.GetNum());		
		}
	}

	public void AddFragment(KnapsackItem item)
	{
		KnapsackType type = item.GetItemType();

		if(fragmentData_.ContainsKey(type))
		{
			KnapsackItem curFragment = null;
			// When two items with the same type and data arrive, for example with counts 3 and
			// then 2, the first object is kept and its count becomes 5; the second object is not
			// stored.
			if(fragmentData_[type].TryGetValue(item.GetData(), out curFragment))
			{
				curFragment.AddNum(item.GetNum());
				return;
			}
		}

		string id = item.GetData();
		Dictionary<string, KnapsackItem> items;
		if(!fragmentData_.TryGetValue(type, out items)){
			items = new Dictionary<string, KnapsackItem>();
			fragmentData_[type] = items;
		}

		// The item object itself goes into the store, so later AddNum or DecNum calls on the entry
		// act on the instance the caller passed in.
		items.Add(id, item);
	}
	
	//Get total list
	public List<KnapsackItem> GetAllFragmentData()
	{
		List<KnapsackItem> lstFragment = new List<KnapsackItem>();
		// Items come out in dictionary enumeration order and are not sorted.
		foreach(var items in fragmentData_){
			foreach(var item in items.Value){
				lstFragment.Add(item.Value);
			}
		}

		return lstFragment;
	}

	//GetAssignType
	public List<KnapsackItem> GetFragmentDataByType(KnapsackType type)
	{
		List<KnapsackItem> lstFragment = new List<KnapsackItem>();
		Dictionary<string, KnapsackItem> items;
		if(fragmentData_.TryGetValue(type, out items))
			foreach(var item in items)
				lstFragment.Add(item.Value);

		return lstFragment;
	}

	public int GetNumByType(KnapsackType type, string id)
	{
		int num = 0;
		Dictionary<string, KnapsackItem> items;
		KnapsackItem item;
		if(fragmentData_.TryGetValue(type, out items) && items.TryGetValue(id, out item))
		{
			num = item.GetNum();
		}

		return num;
	}

	public KnapsackItem GetKnapsackItem(KnapsackType type, string id)
	{
		int num = 0;
		Dictionary<string, KnapsackItem> items;
		KnapsackItem item;
		if(fragmentData_.TryGetValue(type, out items) && items.TryGetValue(id, out item))
		{
			return item;
		}

		return null;
	}

}
