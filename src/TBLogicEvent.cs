/*
 * Battle events carry the caster's agent id and a type. TBDieEvent adds a flag that is true for
 * the turn-cap event and false for a death.
 */
using UnityEngine;

public class TBLogicEvent
{
	protected int castId_;
	protected TBEventType type_;

	public TBLogicEvent (int castId, TBEventType type)
	{
		this.castId_ = castId;
		this.type_ = type;
	}

	//技能施放者

	public int GetCastAgentId() {
		return castId_;
	}
	
	public TBEventType GetType() {
		return type_;
	}
}

public class TBDieEvent : TBLogicEvent {
	protected bool isTimeUp_;

	public TBDieEvent(int castId, bool isTimeup) : base(castId, TBEventType.die) {
		isTimeUp_ = isTimeup;
	}

	public bool IsTimeup() {
		return isTimeUp_;
	}
}
