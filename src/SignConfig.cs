/*
 * Data for one row of the sign table, read from its id, name, astrologyId and astrologyName
 * fields, plus a node state that starts locked and changes only through the setters.
 */
using UnityEngine;
using MiniJson;

public class SignConfig {

	/// <summary>
	/// Row position in the loaded table, set by DivineManager before Init.
	/// </summary>
	private int index_;

	private DivineMapNodeType type_;

	private int astrologyId_;
	private string astrologyName_;

	private int signId_;
	private string signName_;

	public void Init(JsonValue jsonData) {
		// Init resets the node state to locked, so calling it again discards an earlier fight or
		// cleared state.
		type_ = DivineMapNodeType.locked;

		astrologyId_ = jsonData.Get("astrologyId").GetInt();
		astrologyName_ = jsonData.Get("astrologyName").GetString();

		signId_ = jsonData.Get("id").GetInt();
		signName_ = jsonData.Get("name").GetString();
	}

	public void SetIndex(int val) {
		index_ = val;
	}

	public int GetIndex() {
		return index_;
	}

	public int GetAstrologyId() {
		return astrologyId_;
	}

	public string GetAstrologyName() {
		return astrologyName_;
	}

	public int GetSignId() {
		return signId_;
	}

	public string GetSignName() {
		return signName_;
	}

	public void SetFightType() {
		type_ = DivineMapNodeType.fight;
	}

	public void SetLockType() {
		type_ = DivineMapNodeType.locked;
	}

	public void SetClearedType() {
		type_ = DivineMapNodeType.cleared;
	}

	public bool IsFight() {
		return DivineMapNodeType.fight == type_;
	}

	public bool IsLock() {
		return DivineMapNodeType.locked == type_;
	}

	public bool IsCleared() {
		return DivineMapNodeType.cleared == type_;
	}

}
