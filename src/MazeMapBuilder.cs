/*
 * Builds the scene objects for the current maze from MazeManager's CurConfig grid, placing one
 * prefab per cell under a parent object. It returns them wrapped in a MazeMapInfo together with
 * the player and end objects. The player's sailor model comes from the sailor under
 * MazeManager.CurSailorID, and its transform is kept so a "SailorScale" broadcast can rescale it
 * later. Box cells consult MazeManager.Doc: when Doc.IsEmpty is 0, MazeManager takes over the
 * Doc's box positions, IDs and reward tallies, and boxes at recorded positions are left out.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class MazeMapBuilder : MonoBehaviour {
    Transform tran;
	/// <summary>
	/// World spacing between neighbouring cells.
	/// </summary>
	public static int SIZE = 3;

    public MazeMapInfo NewMap(GameObject parent, MazePrefabs mazePrefabs, int level)
    {
        // The listener stays registered until this component is destroyed.
        EventNotificationCenter.GetInstance().AddListener<float>("SailorScale", OnSailorScale);

        Vector3 vec3 = new Vector3();

        int[,] datas = MazeManager.Instance.CurConfig.Datas;
        GameObject player = null;
        GameObject end = null;
        GameObject obj = null;
        GameObject[,] objs = new GameObject[datas.GetLength(0), datas.GetLength(1)];
        for (int i = 0; i < datas.GetLength(0); i++)
        {
            // Rows go along negative z and columns along x. With SIZE 3, cell (2, 3) is placed at
            // (9, 0, -6) local to parent.
            vec3.z = -i * SIZE;
            for (int j = 0; j < datas.GetLength(1); j++)
            {
                vec3.x = j *SIZE;
                if (datas[i, j] == (int)MazeManager.MapType.Wall)
                {
                    obj = BuildPrefab(mazePrefabs.preWall, parent, vec3);
                    obj.name = "wall";
                }
                else if (datas[i, j] == (int)MazeManager.MapType.Start)
                {
                    // A second Start cell aborts the build, and the method returns null instead of
                    // a map.
                    if (player != null)
                    {
                        BJDebug.LogError("有两个开始点");
                        return null;
                    }
					player = BuildPrefab((GameObject)Resources.Load("Maze/Prefabs/player"), parent, vec3);
                    // Sailors has to contain CurSailorID. The model is looked up by the icon of
                    // the matching SailorTokenManager entry.
                    SailorInfo info = MazeManager.Instance.Sailors[MazeManager.Instance.CurSailorID];
                    SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByID(info.GetID());
                    GameObject playerMode = BuildPrefab(SailorModelFactory.GetInstance().GetSailorModel(sailor.GetIcon()), player, Vector3.zero);
                    tran = playerMode.transform;
                    // Initial model scale. OnSailorScale replaces it whenever "SailorScale" is
                    // broadcast.
                    tran.localScale = new Vector3(0.009f, 0.009f, 0.009f);
                    player.name = "player";
                    obj = player;
                }
                else if (datas[i, j] == (int)MazeManager.MapType.End)
                {
                    obj = BuildPrefab(mazePrefabs.preEnd, parent, vec3);
                    obj.name = "end";
                    end = obj;
                }
                else if (datas[i, j] == (int)MazeManager.MapType.Nav)
                {
                    obj = BuildPrefab(mazePrefabs.preNav, parent, vec3);
                    obj.name = "nav";
                }
                else if (datas[i, j] == (int)MazeManager.MapType.Box)
                {
                    MazeTreasurePos mazePos = null;
                    if (MazeManager.Instance.Doc.IsEmpty == 0)
                    {
                        // These assignments run for every Box cell, replacing MazeManager's lists
                        // and tally with the Doc's before the used-cell check.
                        MazeManager.Instance.usedPos = MazeManager.Instance.Doc.TreasurePoses;
                        MazeManager.Instance.TreasureIds = MazeManager.Instance.Doc.TreasureIds;
                        MazeManager.Instance.TreasureData = MazeManager.Instance.Doc.TreasureData;
                        bool isUsedBox = false;
                        foreach (MazeInt2 pos in MazeManager.Instance.usedPos)
                        {
                            // usedPos stores (row, column), matching i and j here.
                            if (pos.x == i && pos.y == j)
                            {
                                isUsedBox = true;
                                break;
                            }
                        }
                        
                        if (!isUsedBox)
                        {
                            obj = BuildPrefab(mazePrefabs.preBox, parent, vec3);
                            mazePos = obj.AddComponent<MazeTreasurePos>();
                            mazePos.x = i;
                            mazePos.y = j;
                            obj.name = "box";
                        }
                    }
                    else
                    {
                        obj = BuildPrefab(mazePrefabs.preBox, parent, vec3);
                        mazePos = obj.AddComponent<MazeTreasurePos>();
                        mazePos.x = i;
                        mazePos.y = j;
                        obj.name = "box";
                    }
                }
                objs[i, j] = obj;
            }
        }
        MazeMapInfo map = new MazeMapInfo(objs, player, end);
        return map;
    }

    GameObject BuildPrefab(GameObject prefab, GameObject parent, Vector3 pos)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;

        Transform t = go.transform;
        // Setting transform.parent keeps the world transform and rewrites the local rotation and
        // scale. The prefab's own local values are therefore saved first and restored afterwards,
        // while position is set directly in parent space.
        Vector3 scale = t.localScale;
        Quaternion rotation = t.localRotation;

        t.parent = parent.transform;
        t.localPosition = pos;
        t.localRotation = rotation;
        t.localScale = scale;

        return go;
    }

    private void OnSailorScale(float f)
    {
        // tran is null until a Start cell has been built, so earlier broadcasts are ignored.
        if (tran != null)
        {
            tran.localScale = new Vector3(f, f, f);
        }
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<float>("SailorScale", OnSailorScale);
    }
}
