using UnityEngine;

/// <summary>
/// The prefabs a maze is built from, one per kind of cell.
/// </summary>
public class MazePrefabs : MonoBehaviour
{
	public GameObject preWall;
	public GameObject preBox;
	public GameObject preEnd;
	public GameObject preNav;
}
