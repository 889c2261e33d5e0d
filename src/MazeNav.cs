/*
 * Finds a route through the current maze grid, either by depth-first search that places sphere
 * markers along the route, or by A* that returns a linked chain of nodes. Both searches copy the
 * column count, row count and cell array of the configuration from MazeManager into shared fields.
 * IsWalkable and IsEnd read those fields, so they only work after a search has set them. Cells
 * holding 1 are treated as blocked, and cells holding 5 as the exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MazeNav : MonoBehaviour
{
	private static MazeNav instance;

	int col;
	int row;
	/// <summary>
	/// Cells are indexed as [x, y] of a position; each search writes this array, and IsWalkable and
	/// IsEnd read it.
	/// </summary>
	int[,] datas;
	Vector2[] dirs = new Vector2[4];

	/// <summary>
	/// Spheres created by FindPath; ClearWayPoint destroys them before each new set is made.
	/// </summary>
	public List<GameObject> wayPoints = new List<GameObject> ();

	public static MazeNav Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;

		dirs [0] = new Vector2 (-1, 0); //left
		dirs [1] = new Vector2 (0, 1);  //up
		dirs [2] = new Vector2 (1, 0);  //right
		dirs [3] = new Vector2 (0, -1); //down
	}

	public void ClearWayPoint ()
	{
		if (wayPoints.Count >= 0) {
			foreach (var item in wayPoints) {
				Destroy (item); 
			}
			wayPoints.Clear ();
		}
	}

	public void FindPath (Vector2 curPos)
	{
		MazeConfig config = MazeManager.Instance.CurConfig.Clone ();
		if (config == null) {
			return;
		}
		this.col = config.Column;
		this.row = config.Row;
		// datas and config.Datas are the same array, so the -1 visit marks written below are also
		// seen by IsWalkable and IsEnd.
		datas = config.Datas;

		Stack<NavNode> stack = new Stack<NavNode> ();

		var node = new NavNode (curPos, null);
		NavNode wayPoint = null;

		// The stack makes the search depth-first: neighbours are pushed left, up, right, down, so
		// the down neighbour is popped first.
		stack.Push (node); 

		BJDebug.Log ("start time  === " + Time.realtimeSinceStartup);
		while (stack.Count != 0) {
			node = stack.Pop ();

			if (IsEnd (node.pos)) {      //找到出口 
				BJDebug.Log ("出口");
				wayPoint = node;
				stack.Clear ();
				break;
			}

			if (IsWalkable (node.pos)) {  //当前位置可走
				for (int i = 0; i < 4; i++) {   //看看上下左右是否可走
					var temp = node.pos + dirs [i];
					int col = Mathf.RoundToInt (temp.x); 
					int row = Mathf.RoundToInt (temp.y);

					if (col < 0 || row < 0 || row >= this.col || col >= this.row) {
						continue;
					} 
					// A visited cell holds -1, which IsWalkable still accepts because it only
					// rejects 1, so visited cells are filtered out here.
					if (config.Datas [col, row] == -1) {
						continue;
					} 

					if (!IsWalkable (temp)) {   //周围某个格子可走 
						continue;
					}

					stack.Push (new NavNode (temp, node));
				}
			}

			// Every popped cell, walkable or not, is marked here, so after this point it is never
			// pushed again as a neighbour.
			config.Datas [Mathf.RoundToInt (node.pos.x), Mathf.RoundToInt (node.pos.y)] = -1;    //标记为已走过
		}


		BJDebug.Log ("end time  === " + Time.realtimeSinceStartup);

		ClearWayPoint ();
		// Walks back from the exit through pre links and stops at the node with no pre, so the
		// start cell gets no sphere. If no exit was found, wayPoint is null and only the old
		// markers are cleared.
		while (wayPoint != null && wayPoint.pre != null) {
			// Grid x maps to world -z and grid y to world x: with SIZE 1, cell (2, 3) lands at (3,
			// 0.15, -2).
			Vector3 pos = new Vector3 (wayPoint.pos.y * MazeMapBuilder.SIZE, 0.15f, -wayPoint.pos.x * MazeMapBuilder.SIZE);
			GameObject obj = GameObject.CreatePrimitive (PrimitiveType.Sphere);
			obj.transform.localScale = new Vector3 (0.3f, 0.3f, 0.3f);
			obj.transform.position = pos;
			wayPoints.Add (obj);

			wayPoint = wayPoint.pre;
		}
	}

	public ANode AStarPathFind (Vector2 curPos)
	{
		MazeConfig config = MazeManager.Instance.CurConfig.Clone ();
		if (config == null) {
			return null;
		}
		this.col = config.Column;
		this.row = config.Row;
		datas = config.Datas;

		List<ANode> openList = new List<ANode> ();
		List<ANode> closeList = new List<ANode> ();

		ANode cur = null;
		ANode next = null;

		//开始节点
		int col = Mathf.RoundToInt (curPos.x);
		int row = Mathf.RoundToInt (curPos.y);
		var start = new ANode (new Int2 (col, row), null);

		Vector2 endPos = config.EndPos;
		BJDebug.Log (endPos.x + "," + endPos.y);
		col = Mathf.RoundToInt (endPos.x);
		row = Mathf.RoundToInt (endPos.y);
		var end = new ANode (new Int2 (col, row), null);

		openList.Add (start);

		List<Int2> dirs = new List<Int2> ();
		dirs.Add (new Int2 (-1, 0)); //left  
		dirs.Add (new Int2 (0, 1));  //up  
		dirs.Add (new Int2 (1, 0));  //right 
		dirs.Add (new Int2 (0, -1)); //down 

		BJDebug.Log ("开始a*寻路: start Time == " + Time.realtimeSinceStartup);
		ANode endNode = null;
		while (openList.Count > 0) {  
			// Sorting by F ascending puts the cheapest open node first; List.Sort is unstable, so
			// tied nodes come out in no fixed order.
			openList.Sort (sortItem);    
			cur = openList [0];  
			openList.RemoveAt (0);  
			closeList.Add (cur);

			for (int i = 0; i < 4; ++i) { 
				Int2 tempPos = cur.pos + dirs [i];
				if (!IsWalkable (tempPos)) {
					continue;
				}
				// This lambda compares with Int2's overloaded ==, which matches x and y rather
				// than references.
				if (closeList.Find (c => c.pos == tempPos) != null) {
					continue;
				}
					
				// A fresh node is built on every visit; when the cell is already open, the
				// existing open node is used for the comparison.
				next = new ANode (tempPos);
				if (openList.Find (c => c.pos == tempPos) == null) {   //判断next节点是否已经在openList中
					next.pre = cur;
					next.G = CalcG (cur, next);
					next.H = CalcH (end, next);
					next.CalcF ();
					openList.Add (next);
				} else {                                               //如果next节点已经在openList中
					next = openList.Find (c => c.pos == tempPos);
					int tempG = CalcG (cur, next);
					if (tempG < next.G) {
						next.pre = cur;
						next.G = tempG;
						next.CalcF ();
					}
				}

				// The search stops as soon as the exit is generated as a neighbour, before that
				// node is taken from the open list.
				if (IsEnd (next.pos)) { 
					endNode = next;
					break;
				}
			}

			if (endNode != null) {
				BJDebug.Log ("找到终点 ： End Time ==  " + Time.realtimeSinceStartup); 
				break;
			}
		}

		ANode realEnd = null;
		if (endNode != null) {
			// Follows pre links back to the start and sets each earlier node's next, so the
			// returned node is the start and next leads to the exit. For S, A, E: A.next = E,
			// S.next = A, realEnd = S.
			var node = endNode;
			while (node != null) {
				ANode temp = node;
				node = node.pre;  

				if (node != null) {
					node.next = temp;
				} else {
					realEnd = temp;
				}
			}
		} else {
			BJDebug.Log ("没有找到路径");
		}

		// Returns null when the open list empties without reaching a cell holding 5.
		return realEnd;
	}

	/// 计算代价（cur 移动到 next的代价）
	public int CalcG (ANode curNode, ANode nextNode)
	{
		int offsetX = Mathf.Abs (nextNode.pos.x - nextNode.pos.x);
		int offsetY = Mathf.Abs (nextNode.pos.y - nextNode.pos.y);
		int coeff = (offsetX + offsetY == 2) ? 10 : 14;
		int offsetG = (curNode != null) ? curNode.G : 0;
		return coeff + offsetG;
	}

	/// 估算接下来要走的节点到near的代价
	public int CalcH (ANode end, ANode node)
	{
		int offsetX = Mathf.Abs (node.pos.x - end.pos.x);
		int offsetY = Mathf.Abs (node.pos.y - end.pos.y);
		// Manhattan distance times 10: for a node at (1, 2) and an end at (4, 6), the result is (3
		// + 4) * 10 = 70.
		int h = offsetX + offsetY;
		return h * 10;
	}

	static int sortItem (ANode a, ANode b)
	{
		if (a.F > b.F)
			return 1;
		else if (a.F < b.F)
			return -1;
		return 0;
	}

	/// <summary>
	/// Rounds to the nearest cell, rejects negative indices and indices past the stored dimensions,
	/// then accepts any cell value other than 1.
	/// </summary>
	bool IsWalkable (Vector2 pos)
	{
		int col = Mathf.RoundToInt (pos.x);
		int row = Mathf.RoundToInt (pos.y);
		if (row < 0 || col < 0) {
			return false;
		}
		if (row >= this.col || col >= this.row) {
			return false;
		}	
		if (datas [col, row] != 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same test as the Vector2 overload, without the rounding.
	/// </summary>
	bool IsWalkable (Int2 pos)
	{
		int col = pos.x;
		int row = pos.y;
		if (row < 0 || col < 0) {
			return false;
		}
		if (row >= this.col || col >= this.row) {
			return false;
		}	
		if (datas [col, row] != 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Bounds checks are the same as in IsWalkable; returns true only for a cell holding 5.
	/// </summary>
	bool IsEnd (Vector2 pos)
	{
		int col = Mathf.RoundToInt (pos.x);
		int row = Mathf.RoundToInt (pos.y);
		if (row < 0 || col < 0) {
			return false;
		}
		if (row >= this.col || col >= this.row) {
			return false;
		}	
		if (datas [col, row] == 5) {
			return true;
		}
		return false;
	}

	bool IsEnd (Int2 pos)
	{
		int col = pos.x;
		int row = pos.y;
		if (row < 0 || col < 0) {
			return false;
		}
		if (row >= this.col || col >= this.row) {
			return false;
		}	
		if (datas [col, row] == 5) {
			return true;
		}
		return false;
	}

	#region 直接用深度优先实现路径计算

	/// <summary>
	/// A depth-first search node: a grid position plus the node it was pushed from, so the route
	/// can be read back from the exit.
	/// </summary>
	private class NavNode
	{
		public Vector2 pos;
		public NavNode pre;

		public NavNode (Vector2 pos, NavNode pre)
		{
			this.pos = pos;
			this.pre = pre;
		}
	}

	#endregion

	#region A*

	/// <summary>
	/// An A* node: G is the cost so far, H is the estimate to the exit, and CalcF sums them into F.
	/// pre points back during the search, and next points forward once AStarPathFind has reversed
	/// the route.
	/// </summary>
	public class ANode
	{
		public int F { get; set; }

		public int G { get; set; }

		public int H { get; set; }

		public Int2 pos;
		public ANode pre;
		public ANode next;
		public ANode start;
		public ANode end;

		public ANode (Int2 pos, ANode pre)
		{
			this.pos = pos;
			this.pre = pre;
		}

		public ANode (Int2 pos)
		{
			this.pos = pos;
		}

		public void CalcF ()
		{
			F = G + H;
		}
	}

	#endregion


	/// <summary>
	/// An integer grid coordinate used by A*; + returns a new instance, so adding a direction never
	/// changes a node's own position.
	/// </summary>
	public class Int2
	{
		public int x;
		public int y;

		public Int2 (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override bool Equals (object obj)
		{
			Int2 int2 = (Int2)obj;
			return (x == int2.x && y == int2.y);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public static bool operator == (Int2 lhs, Int2 rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y;
		}

		public static bool operator != (Int2 lhs, Int2 rhs)
		{
			return lhs.x != rhs.x || lhs.y != rhs.y;
		}

		public static Int2 operator + (Int2 lhs, Int2 rhs)
		{
			return new Int2 (lhs.x + rhs.x, lhs.y + rhs.y);
		}
	}
}
