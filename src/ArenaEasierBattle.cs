/*
 * Starts an arena battle request as soon as an instance is created. Create hands the rank data,
 * callback and try flag to Init, and Init sends the ON_BATTLE command straight away. On success
 * the response updates the player's daily arena count, re-runs task processing and is then passed
 * whole to the caller's callback. On failure a tip appears for two status codes, and any other
 * code is ignored.
 */
using System;
using SystemDelegate;
using MiniJson;
using UnityEngine;
using Holoville.HOTween;

public class ArenaEasierBattle
{
	
	private ArenaRankData prepareToAttack_;
	private JsonValue battleLog_;
	private bool isWin_;
	private bool isTry_; //是否是试用battle
	private NetDelegate startReplayCallback_;
	
	public ArenaEasierBattle()
	{
	    
	}

	/// <summary>
	/// The object is not idle after Create returns, because Init has already sent the network
	/// command.
	/// </summary>
	public static ArenaEasierBattle Create(ArenaRankData arenaRankData, NetDelegate callback, bool isTry)
	{
	    ArenaEasierBattle arenaEasierBattle = new ArenaEasierBattle();
	    arenaEasierBattle.Init(arenaRankData, callback, isTry);
	    return arenaEasierBattle;
	}

	public void Init(ArenaRankData arenaRankData, NetDelegate callback, bool isTry)
	{
	    prepareToAttack_ = arenaRankData;
	    isTry_ = isTry;
	    startReplayCallback_ = callback;
	    
	    StartBattle();
	}
	
	private void StartBattle()
	{
	    SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_BATTLE, OnStartReplay, OnStartReplayFail);
	    socketNetCommand.AddField(KeyName.gpId, PlayerInfo.GetInstance().GetUserId());
	    socketNetCommand.AddField(KeyName.targetGpId, prepareToAttack_.id_);
	    // The "isTry" field is added only inside this branch, so whenever it is sent its value is
	    // 1.
	    if (isTry_)
	    {
	        socketNetCommand.AddField("isTry", isTry_ ? 1 : 0);
	    }

	    SocketManager.GetInstance().Send(socketNetCommand);
	}

	private void OnStartReplay(JsonValue json)
	{
	    // The daily count and task processing are updated before the callback runs, so the
	    // callback sees current player state.
	    PlayerInfo.GetInstance().SetArenaTodayNum(json.Get(KeyName.arenaTodayNum).GetInt());
	    TaskManager.GetInstance().ProcessAllTask();
	    startReplayCallback_(json);
	}
	
	private void OnStartReplayFail(JsonValue json)
	{
	    // The failure payload carries its status code under "sc". A code that matches neither
	    // check shows nothing.
	    int type = json.Get("sc").GetInt();
	    if (type == NetStatusCode.ARENA_STAT_RUNNING)
	    {
	        WeakTipController.Create(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_stat_running));
	    }
	    
	    if (type == NetStatusCode.ARENA_NOT_RECOVER_COOL)
	    {
	        WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_not_recover_cool"));
	    }
	}
	
	private bool IsNpc(string id)
	{
	    // The id needs at least three characters, because Substring(0, 3) throws on anything
	    // shorter.
	    string s = id.Substring(0, 3);
	    if (s.Equals("npc"))
	    {
	        return true;
	    }
	    
	    return false;
	}
}
