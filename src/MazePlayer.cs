using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's piece on the maze grid; cells are (row, column), placed as MazeMapBuilder places
/// them. Left and right turn it a quarter, forward walks it cell by cell while held, MoveSpeed
/// cells a second. Each cell reached raises OnNextMoveEventHandler; a box there is opened, the goal
/// raises OnPassEventHandler(true) and the countdown running out raises OnPassEventHandler(false).
/// </summary>
public class MazePlayer : MonoBehaviour
{
	public Vector2 curPosIndex;
	public float MoveSpeed = 1f;

	public event SystemDelegate.VoidDelegate OnNextMoveEventHandler;
	public event SystemDelegate.BoolDelegate OnPassEventHandler;

	private MazeMapInfo map_;
	private Vector2 dir_ = new Vector2(0, 1);
	private Vector2 next_;
	private bool isForward_;
	private bool isMoving_;
	private bool hasTime_;
	private bool isEnd_;
	private List<Vector2> decals_ = new List<Vector2>();

	/// <summary>
	/// A saved run puts the player back on its saved cell and heading; otherwise it starts where
	/// the builder placed it.
	/// </summary>
	public void Init(MazeMapInfo map)
	{
		map_ = map;
		MazeDoc doc = MazeManager.Instance.Doc;
		if (doc != null && doc.IsEmpty == 0)
		{
			curPosIndex = doc.CurPos;
			SetDir(new Vector2(-Mathf.Round(doc.CurForward.z), Mathf.Round(doc.CurForward.x)));
			transform.localPosition = CellToLocal(curPosIndex);
		}
		else
		{
			Vector3 pos = transform.localPosition;
			curPosIndex = new Vector2(Mathf.Round(-pos.z / MazeMapBuilder.SIZE), Mathf.Round(pos.x / MazeMapBuilder.SIZE));
			SetDir(dir_);
		}
	}

	public bool CanDecal
	{
		get { return !decals_.Contains(curPosIndex); }
	}

	public void Awake()
	{
		EventNotificationCenter center = EventNotificationCenter.GetInstance();
		center.AddListener(MazeCtrlEvent.CLICK_EVENT_LEFT, OnLeft);
		center.AddListener(MazeCtrlEvent.CLICK_EVENT_RIGHT, OnRight);
		center.AddListener(MazeCtrlEvent.PRESSED_EVENT_FORWARD, OnForward);
		center.AddListener(MazeCtrlEvent.UNPRESSED_EVENT_FORWARD, OnStop);
		center.AddListener(MazeCtrlEvent.ITEM_SPRAY_PAINT_EVENT, OnDecal);
	}

	public void OnDestroy()
	{
		EventNotificationCenter center = EventNotificationCenter.GetInstance();
		center.RemoveListener(MazeCtrlEvent.CLICK_EVENT_LEFT, OnLeft);
		center.RemoveListener(MazeCtrlEvent.CLICK_EVENT_RIGHT, OnRight);
		center.RemoveListener(MazeCtrlEvent.PRESSED_EVENT_FORWARD, OnForward);
		center.RemoveListener(MazeCtrlEvent.UNPRESSED_EVENT_FORWARD, OnStop);
		center.RemoveListener(MazeCtrlEvent.ITEM_SPRAY_PAINT_EVENT, OnDecal);
	}

	private void OnLeft()
	{
		SetDir(new Vector2(-dir_.y, dir_.x));
	}

	private void OnRight()
	{
		SetDir(new Vector2(dir_.y, -dir_.x));
	}

	private void OnForward()
	{
		isForward_ = true;
	}

	private void OnStop()
	{
		isForward_ = false;
	}

	/// <summary>
	/// Marks the current cell, so the player can see where it has been.
	/// </summary>
	private void OnDecal()
	{
		if (!CanDecal)
		{
			return;
		}
		decals_.Add(curPosIndex);
		GameObject decal = new GameObject("decal");
		decal.transform.parent = transform.parent;
		decal.transform.localPosition = CellToLocal(curPosIndex);
	}

	private void SetDir(Vector2 dir)
	{
		dir_ = dir;
		transform.forward = new Vector3(dir.y, 0, -dir.x);
	}

	private static Vector3 CellToLocal(Vector2 cell)
	{
		return new Vector3(cell.y * MazeMapBuilder.SIZE, 0, -cell.x * MazeMapBuilder.SIZE);
	}

	public void Update()
	{
		MazeManager manager = MazeManager.Instance;
		if (map_ == null || isEnd_ || manager.IsGameOver || manager.IsPass || manager.IsGamePaused)
		{
			return;
		}
		if (manager.tickTime > 0)
		{
			hasTime_ = true;
		}
		else if (hasTime_)
		{
			Pass(false);
			return;
		}

		if (!isMoving_ && isForward_ && map_.IsWalkable(curPosIndex + dir_))
		{
			next_ = curPosIndex + dir_;
			isMoving_ = true;
		}
		if (!isMoving_)
		{
			return;
		}
		Vector3 diff = CellToLocal(next_) - transform.localPosition;
		float step = MoveSpeed * MazeMapBuilder.SIZE * Time.deltaTime;
		if (diff.magnitude > step)
		{
			transform.localPosition += diff.normalized * step;
			return;
		}
		transform.localPosition = CellToLocal(next_);
		isMoving_ = false;
		curPosIndex = next_;
		Arrive();
	}

	private void Arrive()
	{
		OpenBox();
		if (OnNextMoveEventHandler != null)
		{
			OnNextMoveEventHandler();
		}
		if (map_.IsEnd(curPosIndex))
		{
			Pass(true);
		}
	}

	/// <summary>
	/// A cell with no object of its own holds the previous cell's, so the box's own cell is
	/// checked. Each box opened uses the next treasure id the server gave at the start.
	/// </summary>
	private void OpenBox()
	{
		GameObject obj = map_.GetData(curPosIndex);
		if (obj == null || obj.name != "box")
		{
			return;
		}
		MazeTreasurePos box = obj.GetComponent<MazeTreasurePos>();
		int row = Mathf.RoundToInt(curPosIndex.x);
		int col = Mathf.RoundToInt(curPosIndex.y);
		if (box == null || box.x != row || box.y != col)
		{
			return;
		}
		MazeManager manager = MazeManager.Instance;
		manager.usedPos.Add(new MazeInt2(row, col));
		if (manager.TreasureIds.Count > 0)
		{
			string treasureId = manager.TreasureIds[0];
			manager.TreasureIds.RemoveAt(0);
			manager.SendOpenMazeBoxMsg(treasureId);
		}
		obj.name = "openedBox";
		Destroy(obj);
	}

	private void Pass(bool isPass)
	{
		isEnd_ = true;
		isForward_ = false;
		MazeManager.Instance.IsPass = isPass;
		if (OnPassEventHandler != null)
		{
			OnPassEventHandler(isPass);
		}
	}
}
