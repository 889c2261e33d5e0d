/*
 * Holds one maze level read from JSON: a level name, a row-by-column grid of cell codes, the grid
 * positions of the start and end cells, and item counts per knapsack type. Init fills it from a
 * JSON object. Save writes the same keys in the same nested layout, so its output can be passed to
 * Init again. Clone makes a copy whose grid is a new array.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class MazeLevelConfig
{
    public string level;
    public int row;
    public int column;
    /// <summary>
    /// Indexed [row, column]. Each value is a cell code compared against MazeManager.MapType.
    /// </summary>
    public int[,] datas;
    /// <summary>
    /// Stored as (row, column), not (x, y). If the grid has several Start cells, the last one
    /// scanned wins; the same holds for End.
    /// </summary>
    public Vector2 startPos;
    public Vector2 endPos;
    private Dictionary<KnapsackType, int> knapsackMap = new Dictionary<KnapsackType, int>();


    private static string LEVEL_KEY = "level";
    private static string DATA_KEY = "data";

    public void Init(JsonValue json)
    {
        level = json.Get(LEVEL_KEY).GetString();
        row = json.Get("row").GetInt();
        column = json.Get("column").GetInt();
        datas = new int[row, column];
        JsonValue rows = json.Get(DATA_KEY);
        for (int i = 0; i < row; i++)
        {
            JsonValue r = rows.Get(i);
            for (int j = 0; j < column; j++)
            {

                datas[i, j] = r.Get(j).GetInt();
                if (datas[i, j] == (int)MazeManager.MapType.Start)
                {
                    startPos = new Vector2(i, j);
                }
                else if (datas[i, j] == (int)MazeManager.MapType.End)
                {
                    endPos = new Vector2(i, j);
                }
            }
        }

        knapsackMap.Clear();
        JsonValue knapsackJson = json.Get("knapsacks");
        for (int i = 0; i < knapsackJson.GetLength(); i++)
        {
            JsonValue iterm = knapsackJson.Get(i);
            KnapsackType type = (KnapsackType)iterm.Get("type").GetInt();
            int num = iterm.Get("num").GetInt();
            // Uses indexer assignment, so a type listed twice keeps its last num.
            knapsackMap[type] = num;
        }
    }

    public int[,] GetLevelData()
    {
        return datas;
    }

    /// <summary>
    /// pos.x is taken as the row and pos.y as the column, matching startPos: pos (2, 5) reads
    /// datas[2, 5].
    /// </summary>
    public int GetLevelNodeData(Vector2 pos)
    {
        int x = (int)pos.y;
        int y = (int)pos.x;
        return datas[y, x];
    }

    //保存
    public JsonValue Save()
    {
        JsonValue json = new JsonValue();
        json.Add(LEVEL_KEY, level);
        json.Add("row", row);
        json.Add("column", column);
        JsonValue array = JsonValue.Array();
        for (int i = 0; i < row; i++)
        {
            JsonValue r = JsonValue.Array();
            for (int j = 0; j < column; j++)
            {
                // Rows are written in order, one array per row, mirroring the nested arrays Init
                // reads.
                r.Add(datas[i, j]);
            }
            array.Add(r);
        }
        json.Add(DATA_KEY, array);
        JsonValue knapsacks = JsonValue.Array();
        foreach (KeyValuePair<KnapsackType, int> pair in knapsackMap)
        {
            JsonValue knapsack = new JsonValue();
            knapsack.Add("type", (int)pair.Key);
            knapsack.Add("num", pair.Value);
            knapsacks.Add(knapsack);
        }
        json.Add("knapsacks", knapsacks);
        return json;
    }

    public MazeLevelConfig Clone()
    {
        MazeLevelConfig level = new MazeLevelConfig();
        level.level = this.level;
        level.row = this.row;
        level.column = this.column;
        // A new array is filled cell by cell, so editing the clone's grid leaves this grid
        // unchanged.
        level.datas = new int[row, column];
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                level.datas[i, j] = this.datas[i, j];
            }
        }
        return level;
    }
}
