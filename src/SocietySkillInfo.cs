/*
 * Holds one skill's server state: its id, times count and the time the effect expires, filled from
 * reply JSON by Init or set through the properties.
 */
using UnityEngine;
using MiniJson;

public class SocietySkillInfo {
	private int id_;
	private int curTimes_;
	private long duration_;

	public SocietySkillInfo() {
		
	}

	public void Init(JsonValue json) {
		id_ = json.Get ("id").GetInt ();
		curTimes_ = json.Get ("times").GetInt ();
		// The expiry is read as an int and widened to long, to be compared with the game's current
		// time.
		duration_ = json.Get ("duration").GetInt ();
	}
	
	public int ID {
		set {
			id_ = value;
		}
		get {
			return id_;
		}
	}
	
	public int CurTime {
		set {
			curTimes_ = value;
		}
		get {
			return curTimes_;
		}
	}
	
	public long Duration {
		set {
			duration_ = value;
		}
		get {
			return duration_;
		}
	}
}
