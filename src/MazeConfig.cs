/*
 * Holds one maze level read from JSON: its id, coin and exp rewards, type, time limit, a reward
 * table from item type to count, and a row-by-column grid of cell values. While filling the grid,
 * the constructor records the start and end cells. Clone copies the reward table and grid into new
 * objects, so changes to a clone do not reach the original.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class MazeConfig  {

	private const string LEVEL_KEY = "level";
	private const string DATA_KEY = "data";

	private int id;
	private int addCoin;
	private int addExp;
	private int type;
	private int timeLimit;
	private Dictionary<int, int> rewardInfo;
	private int row;
	private int column;
	private int[,] datas;
	private Vector2 startPos;
	private Vector2 endPos;


	public MazeConfig(JsonValue jsonData) {
		this.id = jsonData.Get("id").GetInt();
		this.addCoin = jsonData.Get("addCoin").GetInt();
		this.addExp = jsonData.Get("addExp").GetInt();
		this.type = jsonData.Get("type").GetInt();
		this.timeLimit = jsonData.Get("timeLimit").GetInt();

		JsonValue jsonValue = jsonData.Get("rewardInfo");
		this.rewardInfo = new Dictionary<int, int>();
		if (jsonValue != null && !jsonValue.IsNull()) {
			for (int i = 0; i < jsonValue.GetLength(); i ++) {
				JsonValue v = jsonValue.Get(i);
				if (v == null) { continue; }
				// Dictionary.Add throws if two entries share a type; null entries are skipped.
				this.rewardInfo.Add(v.Get("type").GetInt(), v.Get("num").GetInt());
				
			}
		}
		this.row = jsonData.Get("row").GetInt();
		this.column =  jsonData.Get("column").GetInt();
		this.datas = new int[row, column];
		// The "data" field is a JSON string holding one array per row.
		JsonValue jvd = MiniJson.JsonUtility.ToObject(jsonData.Get(DATA_KEY).GetString());
		for (int i = 0; i < this.row; ++i) {
			JsonValue jv = jvd.Get(i);
			for (int j = 0; j < this.column; ++j) {
				datas[i, j] = jv.Get(j).GetInt();
				// Cell 4 marks the start and cell 5 the end, each stored as (row, column); if a
				// value repeats, the last such cell in row order wins.
				if (datas[i, j] == 4) {
					this.startPos = new Vector2(i, j);
				} else if (datas[i, j] == 5) {
					this.endPos = new Vector2(i, j);
				}
			}
		}
	}
	
	/// <summary>
	/// Leaves every field unset; Clone uses it and then fills the fields.
	/// </summary>
	public MazeConfig() {
	}

	public int ID {
		get {
			return id;
		}
	}

	public int AddCoin {
		get {
			return addCoin;
		}
	}

	public int AddExp {
		get {
			return addExp;
		}
	}

	public int Type {
		get {
			return type;
		}
	}

	public int TimeLimit {
		get {
			return timeLimit;
		}
	}

	public Dictionary<int, int> RewardInfo {
		get {
			return rewardInfo;
		}
	}

	public int Row {
		get {
			return row;
		}
	}

	public int Column {
		get {
			return column;
		}
	}

	/// <summary>
	/// Returns the live grid, not a copy, so writes through it change this config; GetLevelData
	/// returns the same array.
	/// </summary>
	public int[,] Datas {
		get {
			return datas;
		}
	}

	public Vector2 StartPos {
		get {
			return startPos;
		}
	}

	public Vector2 EndPos {
		get {
			return endPos;
		}
	}

	public int[,] GetLevelData() {
		return datas;
	}

	/// <summary>
	/// pos.x is the row and pos.y the column, matching StartPos and EndPos, so pos (2,3) reads
	/// datas[2,3].
	/// </summary>
	public int GetLevelNodeData(Vector2 pos) {
		int x = (int)pos.y;
		int y = (int)pos.x;
		return datas[y,x];
	}

	public MazeConfig Clone() {
		MazeConfig result = new MazeConfig();
		result.id = this.id;
		result.addCoin = this.addCoin;
		result.addExp = this.addExp;
		result.type = this.type;
		result.timeLimit = this.timeLimit;
		result.rewardInfo = new Dictionary<int, int>();
		foreach(KeyValuePair<int, int> rewardSet in rewardInfo) {
			result.rewardInfo.Add(rewardSet.Key, rewardSet.Value);
		}
		result.row = this.row;
		result.column = this.column;
		result.datas = new int[row, column];
		for (int i = 0; i < row; ++i) {
			for (int j = 0; j < column; ++j) {
				result.datas[i,j] = this.datas[i,j];
			}
		}
		result.startPos = this.startPos;
		result.endPos = this.endPos;
		return result;
	}
}
