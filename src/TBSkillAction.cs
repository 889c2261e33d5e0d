/*
 * Record of one skill cast: the caster, the turn and the skill. It converts to and from JSON under
 * the keys castId, turn and skillId.
 */
using UnityEngine;
using MiniJson;

public class TBSkillAction {
	private int castId_;
	private int turn_;
	/// <summary>
	/// Starts false and is set only by AssignCast. It is not written to JSON, so an action built
	/// from JSON always starts uncast.
	/// </summary>
	private bool isCast_;
	private int skillId_;

	public TBSkillAction(int castId, int turn, int skillId) {
		castId_ = castId;
		turn_ = turn;
		skillId_ = skillId;
	}

	public TBSkillAction(JsonValue json) {
		castId_ = json.Get("castId").GetInt();
		turn_ = json.Get("turn").GetInt();
		skillId_ = json.Get("skillId").GetInt();
	}

	public int GetCastId() {
		return castId_;
	}

	public int GetTurn() {
		return turn_;
	}

	public void AssignCast() {
		isCast_ = true;
	}

	public bool IsCast() {
		return isCast_;
	}

	public int GetSkillId() {
		return skillId_;
	}

	public JsonValue ToJson() {
		JsonValue json = new JsonValue();
		json.Add("castId", castId_);
		json.Add("turn", turn_);
		json.Add("skillId", skillId_);
		return json;
	}
}
