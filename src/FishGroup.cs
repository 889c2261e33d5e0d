using UnityEngine;

/// <summary>
/// A group of fish that swims one path together and is destroyed at its end. FishManager spawns
/// one group at a time and places the next one GetZSize further back.
/// </summary>
public class FishGroup : MonoBehaviour
{
	public float speed = 1f;
	public float zSize = 1f;

	/// <summary>
	/// The path is placed at the given depth; the swim takes path length / (speed × scene rate)
	/// seconds.
	/// </summary>
	public virtual void StartSwim(FishPathParam pathParam, float depth, float sceneSpeedRate)
	{
		Vector3[] path = pathParam.GetPath(depth);
		transform.position = path[0];
		float length = 0;
		for (int i = 1; i < path.Length; i++)
		{
			length += Vector3.Distance(path[i - 1], path[i]);
		}
		float time = length / Mathf.Max(0.01f, speed * sceneSpeedRate);
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", time, "easetype", "linear",
		                                      "movetopath", false, "oncomplete", "OnSwimEnd"));
	}

	public virtual int GetEmergeRate()
	{
		return 0;
	}

	public float GetZSize()
	{
		return zSize;
	}

	public void OnSwimEnd()
	{
		Destroy(gameObject);
	}
}
