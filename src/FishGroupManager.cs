using UnityEngine;

/// <summary>
/// Builds the fish group of a fish id from its prefab, Fish/Group/FishGroup{id}.
/// </summary>
public class FishGroupManager : MonoBehaviour
{
	private const string GROUP_PATH = "Fish/Group/FishGroup{0}";

	public GameObject GetGroup(int id)
	{
		return (GameObject)Object.Instantiate(Resources.Load(string.Format(GROUP_PATH, id)));
	}
}
