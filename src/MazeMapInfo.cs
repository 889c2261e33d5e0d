/*
 * Wraps the built maze's scene objects and answers grid queries for movement. The grid codes come
 * from MazeManager's CurConfig, captured once in the constructor, so queries keep using the maze
 * that was current when this object was made.
 */
using UnityEngine;

public class MazeMapInfo
{
    GameObject[,] datas_;
    GameObject player_;
    GameObject end_;
    MazeConfig curLevelConfig;

    public MazeMapInfo(GameObject[,] datas, GameObject player, GameObject end)
    {
        datas_ = datas;
        player_ = player;
        end_ = end;
        curLevelConfig = MazeManager.Instance.CurConfig;
    }

    public GameObject[,] GetDatas()
    {
        return datas_;
    }

    public GameObject GetPlayer()
    {
        return player_;
    }

    public GameObject GetEnd()
    {
        return end_;
    }

    public GameObject GetData(Vector2 meshPos)
    {
        // meshPos.x is the row index and meshPos.y the column, as in the builder's objs array.
        return datas_[(int)meshPos.x, (int)meshPos.y];
    }

    public bool IsEnd(Vector2 pos)
    {
        // Positions are rounded to the nearest cell, so (1.6, -0.4) becomes (2, 0). Anything
        // outside the grid is neither end nor walkable.
        int x = Mathf.RoundToInt(pos.x);
        int y = Mathf.RoundToInt(pos.y);

        if (y < 0 || x < 0)
            return false;
        if (y >= curLevelConfig.Column || x >= curLevelConfig.Row)
            return false;
        if (curLevelConfig.Datas[x, y] == (int)MazeManager.MapType.End)
            return true;
        return false;
    }

    public bool IsWalkable(Vector2 pos)
    {
        int x = Mathf.RoundToInt(pos.x);
        int y = Mathf.RoundToInt(pos.y);

        if (y < 0 || x < 0)
            return false;
        if (y >= curLevelConfig.Column || x >= curLevelConfig.Row)
            return false;
        // Every code except Wall counts as walkable, including Box, Start, End and Nav.
        if (curLevelConfig.Datas[x, y] != (int)MazeManager.MapType.Wall)
            return true;
        return false;
    }
}
