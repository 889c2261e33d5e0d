using UnityEngine;

/// <summary>
/// Builds the maze scene when it loads: the map of the current maze under mapRoot and the player
/// on it, which it hands to the run saver. It builds in Awake so the HUD and the saver find the
/// player in their Start.
/// </summary>
public class MazeSceneBuilder : MonoBehaviour
{
	public static MazeSceneBuilder Instance { get; private set; }

	public MazeMapBuilder mapBuilder;
	public MazePrefabs mazePrefabs;
	public GameObject mapRoot;
	public MazeDocSaver docSaver;

	public MazePlayer playerNode;

	public void Awake()
	{
		Instance = this;
		MazeMapInfo map = mapBuilder.NewMap(mapRoot, mazePrefabs, MazeManager.Instance.CurMazeID);
		playerNode = map.GetPlayer().AddComponent<MazePlayer>();
		playerNode.Init(map);
		docSaver.player = playerNode;
	}
}
