/*
 * Battle event that carries skill info, a JSON payload of outcome fields and named sub-events. The
 * payload holds the target, hp and power offsets, and the crit, dodge and guard flags. Both
 * constructors call GetData, so the payload is an object afterwards and the setters can write to
 * it without checks.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class TBSkillEvent : TBLogicEvent {
	protected SkillInfo skillInfo_ = null;
	protected JsonValue data_ = null;
	protected Dictionary<string, TBSkillEvent> extrals = new Dictionary<string, TBSkillEvent>();

	public TBSkillEvent(int castId, TBEventType eventType, SkillInfo skillInfo, JsonValue data = null) : base(castId, eventType) {
		skillInfo_ = skillInfo;
		data_ = data;
		GetData();
	}

	/// <summary>
	/// The copy takes only the caster and the skill info and has the type skill; its payload and
	/// extras start empty.
	/// </summary>
	public TBSkillEvent(TBSkillEvent copiedEvent) : base(copiedEvent.GetCastAgentId(), TBEventType.skill) {
		skillInfo_ = copiedEvent.GetSkillInfo();
		GetData();
	}

	public SkillInfo GetSkillInfo() {
		return skillInfo_;
	}

	public JsonValue GetData() {
		// A missing or JSON-null payload is replaced with an empty object.
		if (data_ == null || data_.IsNull()) {
			data_ = JsonValue.Object();
		}
		return data_;
	}
	

	public void AddExtra(string name, TBSkillEvent tbEvent) {
		// Adding under an existing name replaces the earlier sub-event.
		extrals[name] = tbEvent;
	}

	public TBSkillEvent GetExtra(string name) {
		if (extrals.ContainsKey(name)) {
			return extrals[name];
		}
		return null;
	}

	public void SetTarget(int targetId) {
		data_.Add("target", targetId);
	}

	public int GetTarget() {
		return data_.Get("target").GetInt();
	}	

	public void SetHpOffset(int hpOffset) {
		data_.Add("hp", hpOffset);
	}

	public int GetHpOffset() {
		return data_.Get("hp").GetInt();
	}

	public void SetPowerOffset(int powerOffset) {
		data_.Add("power", powerOffset);
	}

	public int GetPowerOffset() {
		return data_.Get("power").GetInt();
	}

	public void SetCrit(bool isCrit) {
		data_.Add("crit", isCrit?1:0);
	}

	public void SetDodge(bool isDodge) {
		data_.Add("dodge", isDodge?1:0);
	}

	public void SetGuard(bool isGuard) {
		data_.Add("guard", isGuard?1:0);
	}

	public bool IsCrit() {
		// A missing flag counts as false; any positive value counts as true.
		if (data_.Get("crit").IsNull()) {
			return false;
		}
		return data_.Get("crit").GetInt() > 0;
	}

	public bool IsDodge() {
		if (data_.Get("dodge").IsNull()) {
			return false;
		}
		return data_.Get("dodge").GetInt() > 0;
	}

	public bool IsGuard() {
		if (data_.Get("guard").IsNull()) {
			return false;
		}
		return data_.Get("guard").GetInt() > 0;
	}

}
