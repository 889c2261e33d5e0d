/*
 * Plays back a stored arena or rob battle log. OnReplay first makes sure the log is on the device,
 * and if it is not, fetches it from the server with the command for the chosen mode. ReplayImpl
 * then parses the log, switches to the matching page and loads a battle scene flagged as a local
 * video.
 */
using UnityEngine;
using System;

public class LogReplayHelper {
	const short ROB_FETCH_LOG_COMMAND = 21905;
	const short ARENA_FETCH_LOG_COMMAND = 21302;

	LogInfo logInfo_;
	bool isFetchRobLog_ = false;

	public LogReplayHelper( LogInfo logInfo ,bool isFetchRobLog) {
		logInfo_ = logInfo;
		isFetchRobLog_ = isFetchRobLog;
	}
	
	// 播放战报
	public void OnReplay() {
		
		// The flag passed to the constructor picks the rob or the arena fetch command.
		short cmd = isFetchRobLog_ ? ROB_FETCH_LOG_COMMAND : ARENA_FETCH_LOG_COMMAND;
		
		// A missing log is fetched, and the success callback replays it without repeating the
		// scene-loading check below.
		if ( ! logInfo_.HasLog() ) {
			SocketNetCommand command = new SocketNetCommand( cmd, OnFetchLogSuccess, OnFetchLogFail );
			command.AddField( "gpId", PlayerInfo.GetInstance().GetUserId() );
			command.AddField( "id", logInfo_.GetId() );
			SocketManager.GetInstance().Send( command );
			return;
		}
		
		if ( HTSceneManager.GetInstance().IsLoadingScene() ) {
			return;
		}
		
		ReplayImpl();
	}
	
	void OnFetchLogSuccess( MiniJson.JsonValue json ) {
		logInfo_.SaveLogToLocal( json.Get( "log" ) );
		ReplayImpl();
	}
	
	void OnFetchLogFail( MiniJson.JsonValue json ) {
		WeakTipController.Create( LanguageManager.GetInstance().GetText( "arena_info_replay_fail" ) );
	}
	
	/// <summary>
	/// The stored log holds a JSON string under log, which is parsed a second time. Any exception
	/// leaves json as far as it got, and the check below shows the failure tip when no non-empty
	/// log array is found.
	/// </summary>
	void ReplayImpl() {
		MiniJson.JsonValue json = null;
		try {
			json = HTUtility.LoadBattleLog( logInfo_.GetBattleLog() );
			json = MiniJson.JsonUtility.ToObjectFromJS( json.Get( "log" ).GetString() );
		} catch ( Exception ) {}
		
		if ( json == null || json.IsNull() || json.Get( "log" ).IsNull() || json.Get( "log" ).GetLength() <= 0 ) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText( "arena_info_replay_fail" ) );
			return;
		}
		
		if (isFetchRobLog_) {
			if( !GuideManager.GetInstance().IsWorking()){
			SessionManager.GetInstance().SetPage( SessionManager.Page.Rob );
			}
		} else {
			if( !GuideManager.GetInstance().IsWorking()){
			SessionManager.GetInstance().SetPage( SessionManager.Page.Arena );
			}
		}
		
		// The player's side is seat 0 when they attacked and seat 1 otherwise, and this seat is
		// passed to Wrap.
		int comesSeat = logInfo_.IsAttack() ? 0 : 1;
		BJDebug.Log( "[LogReplayHelper] : " + MiniJson.JsonUtility.ToString( json ) );
		
		json = BattleArenaController.Wrap( json.Get( "log" ), comesSeat );
		json.Add("isLocalVideo",1);
		string sceneName = BattleSceneFactory.GetSceneName( json.Get( "battleInfo" ).Get( "scene" ).GetInt() );
		BattleScene scene = new BattleScene( json, sceneName );
		HTSceneManager.GetInstance().LoadScene( scene );
		
	}
}
