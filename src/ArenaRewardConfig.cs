/*
 * Holds one row of the arena reward table, read from JSON by Init and indexed by rank in
 * ArenaManager.
 */
using MiniJson;
using UnityEngine;

public class ArenaRewardConfig
{
    public int rank_;
    public int repute_;
    public int coin_;
    public int money_;

    public ArenaRewardConfig()
	{
	    
	}

	public void Init(JsonValue requireJson)
	{
	    rank_ = requireJson.Get("rank").GetInt();
	    repute_ = requireJson.Get("repute").GetInt();
        coin_ = requireJson.Get("coin").GetInt();
		money_ = requireJson.Get("money").GetInt();
	}
}
