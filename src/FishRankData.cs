/*
 * Holds fishing rank entries parsed from server JSON on top of ArenaRankData's own fields.
 * FishRankData carries the current week's score, the player's score and the play counts for one
 * scene, and FishLastWeekRank carries the previous week's result and its reward flag.
 */
using UnityEngine;
using SystemDelegate;

public class FishRankData : ArenaRankData {

	public int fishScore_;															
	public int myScore_;
	public int sceneId_;
	public int availableCount_;
	public int buyCount_;
	public int ticketCount_;
	public bool fishStatus_;
		
	public override void Init(MiniJson.JsonValue json) {
		base.Init(json);
		fishScore_ = json.Get("score").GetInt();
		myScore_ = json.Get("myScore").GetInt();
		sceneId_ = json.Get("sceneId").GetInt();
		availableCount_ = json.Get("availableCount").GetInt();
		buyCount_ = json.Get("hasBuyCount").GetInt();
		ticketCount_ = json.Get("fishTicket").GetInt();
		fishStatus_ = json.Get("fishStatus").GetBoolean();
	}
}

public class FishLastWeekRank : ArenaRankData {

	public int fishScore_;															
	public int sceneId_;
	public bool isReceived_;

	public override void Init(MiniJson.JsonValue json) {
		base.Init(json);
		this.fishScore_ = json.Get("score").GetInt();
		this.sceneId_ = json.Get("sceneId").GetInt();
		// The flag arrives as an int, and any positive value counts as received.
		this.isReceived_ = json.Get("isReceived").GetInt() > 0 ? true : false;
	}	
}
