/*
 * Holds a map node's data: a position read from the JSON fields mapX and mapY, an index, and a
 * state of fight, locked or cleared, which starts as locked. The setters change state with no
 * checks. The prefab and object id lookups return empty strings unless a subclass overrides them.
 */
using UnityEngine;
using MiniJson;

public class MapNode{
	public enum MapNodeType {
		fight = 0,
		lockType = 1,
		cleared = 2,
	}
	
	protected float x_;
	protected float y_;
	protected MapNodeType type_;
	protected int index_;
	
	public MapNode ()
	{
		// Every node counts as locked until a caller assigns another state.
		type_ = MapNodeType.lockType;
	}
	
	public virtual void Init(JsonValue jsonData) {
		SetX(jsonData.Get("mapX").GetFloat());
		SetY(jsonData.Get("mapY").GetFloat());
	}
	
	public void SetX (float val)
	{
		this.x_ = val;
	}
	
	public float GetX() {
		return x_;
	}
	
	public void SetY (float val)
	{
		this.y_ = val;
	}
	
	public float GetY() {
		return y_;
	}
	
	public void SetIndex (int val)
	{
		this.index_ = val;
	}
	
	public int GetIndex() {
		return index_;
	}
	
	public void SetFightType() {
		type_ = MapNodeType.fight;
	}
	
	public void SetLockType () {
		type_ = MapNodeType.lockType;
	}
	
	public void SetClearedType() {
		type_ = MapNodeType.cleared;
	}
	
	public bool IsFight() {
		return MapNodeType.fight == type_;
	}
	
	public bool IsLock() {
		return MapNodeType.lockType == type_;
	}
	
	public bool IsCleared() {
		return MapNodeType.cleared == type_;
	}
	
	public virtual string GetPrefab() {
		return string.Empty;
	}
	
	public virtual string GetGameObjectId() {
		return string.Empty;
	}	
}
