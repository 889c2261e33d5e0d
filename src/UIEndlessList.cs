using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list whose rows are filled by a callback: Init(onInitItem, count) removes the old rows,
/// clones the row template count times under this object, lets the callback fill each clone with
/// its index and lays the rows out with the grid on this object.
/// </summary>
public class UIEndlessList : MonoBehaviour
{
	public delegate void OnInitItem(GameObject go, int realIndex);

	public GameObject itemPrefab;

	private List<GameObject> items_ = new List<GameObject>();

	public void Init(OnInitItem onInitItem, int count)
	{
		foreach (GameObject item in items_)
		{
			item.transform.parent = null;
			Destroy(item);
		}
		items_.Clear();
		NGUITools.SetActive(itemPrefab, false);
		for (int i = 0; i < count; i++)
		{
			GameObject item = NGUITools.AddChild(gameObject, itemPrefab);
			NGUITools.SetActive(item, true);
			items_.Add(item);
			if (onInitItem != null)
			{
				onInitItem(item, i);
			}
		}
		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
