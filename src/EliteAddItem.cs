/*
 * Builds the given prefab under a parent and returns its EliteAddItem component.
 */
using UnityEngine;

public class EliteAddItem : ListItemController 
{
	public static EliteAddItem Create(GameObject preAddPlayerItem, Transform parent)
	{
		GameObject obj = HTUtility.BuildPrefab(preAddPlayerItem, parent);
		EliteAddItem item = obj.GetComponent<EliteAddItem>();
		return item;
	}
}
