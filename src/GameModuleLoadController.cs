/*
 * Drives the config loading screen shown before player login. It unloads and re-preloads game
 * modules, then asks the server over the socket which config files need syncing. It works through
 * that queue one file at a time, either fetching each file over HTTP from the URL the server sent
 * or requesting it over the socket, and moves the progress slider after each file. Entries synced
 * over the socket are collected and applied one per frame from Update, while HTTP files are saved
 * and the manager state is written at once. Module loading then runs as four steps one frame
 * apart, and every path ends by setting the login state and closing the panel.
 */
using UnityEngine;

using System;
using System.IO;
using System.IO.Compression;
using System.Text;

using System.Collections;
using System.Collections.Generic;

using MiniJson;

public class GameModuleLoadController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/Init/GameModuleLoadPanel";

	/// <summary>
	/// Attempts per file in downloadFormUrl; a failed request or a save that throws uses up one
	/// attempt, and running out ends the whole load through OnSyncConfigFail.
	/// </summary>
	private const int DOWNLOAD_CONFIG_RETRY_COUNT = 3;

	public Transform titleTxt;
	public Transform progressTxt;
	public UISlider progress;
	public Transform foreground;
	public GameObject foregroundBg1;
	public GameObject foregroundBg2;

	public enum State
	{
		None,
		UpdateConfig,
		LoadConfig,
		Finish,
	}
	
	private State state_;

	/// <summary>
	/// maxNum_ is the number of synced config entries to apply and currentNum_ is the next index to
	/// apply; currentNum_ keeps counting through the module load steps after that.
	/// </summary>
	private int maxNum_ = 0;
	private int currentNum_ = 0;
	private JsonValue configJson_;
	
	public int maxSyncNum = 10;
	/// <summary>
	/// Counts files already handled, derived as totalCount minus the queue length after a dequeue,
	/// and feeds the progress slider.
	/// </summary>
	private int currentSyncIndex_ = 0;//same as file index

	private Queue<JsonValue> serverConfigQueue_ = new Queue<JsonValue>();
	/// <summary>
	/// Collects every config entry returned by socket syncs so they can be applied together once
	/// the last file answers.
	/// </summary>
	private JsonValue SyncJson_;

	private SocketNetCommand loadCommand_;

	/// <summary>
	/// Static, so a URL from an earlier load stays in use when a later server reply carries none.
	/// </summary>
	private static string downloadUrl = string.Empty;
	private const int LOAD_CONFIG_COUNT = 4;
	private int totalCount = 0;
	/// <summary>
	/// Set from the server reply: true fetches files over HTTP, false requests them over the
	/// socket.
	/// </summary>
	private bool downloadType = false;

	/// <summary>
	/// Instantiates the panel prefab from Resources and runs Init, which sends the server request
	/// at once.
	/// </summary>
	public static GameModuleLoadController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load (GUI_PATH));
		GameModuleLoadController controller = go.GetComponent<GameModuleLoadController>();
		controller.Init();
		return controller;
	}
	
	public void Init()
	{
		// In develop mode, switching to a different server drops the cached config record and
		// reinitialises the manager, so files cached for the last server are not reused.
		if(SessionManager.GetInstance().GetLastAreaId() != SessionManager.GetInstance().GetCurrentServerId() && SystemConstant.DEVELOP_MODE)
		{
			BJDebug.Log("remove it configs");
			HTUtility.RemoveConfig("GameConfigConfigFile");
			ConfigFileManager.GetInstance().Init();
		}
		currentNum_ = 0;
		maxNum_ = 0;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_game_module_load_title"), titleTxt);
		progress.sliderValue = 0;

	    // Modules are unloaded before PreLoad so a repeated login starts from an empty module
	    // state.
	    GameModule.PreUnLoad();
		GameModule.UnLoad();
		GameModule.PreLoad();
		currentSyncIndex_ = 0;
		SyncJson_ = MiniJson.JsonValue.Array();
		//update server config file md5,that can download form CDN;
		ConfigFileManager.GetInstance().UpdateConfigMD5();
		// Everything after this is driven by the reply callbacks; nothing further happens until
		// the server answers.
		RequestAllConfig();
	}

	private void RequestAllConfig()
	{
		loadCommand_ = new SocketNetCommand( NetProtocol.ON_LOAD_SERVER_CONFIG, new SystemDelegate.NetDelegate(OnLoadSuccess), new SystemDelegate.NetDelegate(OnLoadFail));
		SocketManager.GetInstance().Send( loadCommand_ );
	}
	
	/// <summary>
	/// The reply sets the download mode and URL. The queue and its total are read from
	/// ConfigFileManager only after it has processed the reply, and totalCount must be set before
	/// RequestSync derives indexes from it.
	/// </summary>
	public void OnLoadSuccess( MiniJson.JsonValue jsonData )
	{	
		ConfigFileManager.GetInstance().HanldServerConfig(jsonData);

		BJDebug.LogCG("OnLoadSuccess: "+MiniJson.JsonUtility.ToString(jsonData));
		if(!jsonData.Get("downloadType").IsNull())
		{
			downloadType =jsonData.Get("downloadType").GetInt() > 0;
		}
		if(!jsonData.Get("downloadUrl").IsNull())
		{
			downloadUrl =jsonData.Get("downloadUrl").GetString();
			Debug.Log("downloadUrl: + "+downloadUrl);
		}
		serverConfigQueue_ = ConfigFileManager.GetInstance().GetServerConfig();
		totalCount = ConfigFileManager.GetInstance().GetServerConfigConut();
		SetProgress();

		SocketManager.GetInstance().CloseWaitLayer();

		RequestSync();
	}
	public void OnLoadFail(MiniJson.JsonValue jsonData)
	{
	}
	private void RequestSync()
	{
		// Only the foreground bar's look changes here: a tiled sprite 40 high during the event
		// window, otherwise a sliced sprite 16 high.
		if(HalloweenManager.GetInstance().IsHalloweenInTime())
		{
			foregroundBg1.SetActive(false);
			foregroundBg2.SetActive(true);

			UISprite sprite = foreground.GetComponent<UISprite>();
			sprite.type = UIBasicSprite.Type.Tiled;
			sprite.spriteName = "waz";
			sprite.height = 40;
		}
		else
		{
			foregroundBg1.SetActive(true);
			foregroundBg2.SetActive(false);

			UISprite sprite = foreground.GetComponent<UISprite>();
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.spriteName = "dl";
			sprite.height = 16;
		}
		
		// An empty queue means there is nothing to sync, so the bar is shown full and module
		// loading starts directly.
		if(serverConfigQueue_.Count == 0)
		{
			totalCount = 0;
			SetProgress();
			LoadConfigs();
			return ;
		}
		JsonValue json = serverConfigQueue_.Dequeue();

		// Each call handles exactly one queued entry. The next call comes from the download
		// coroutine or from the sync reply, so files are processed strictly one after another.
		if(downloadType)
		{
			JsonValue configJson = json.Get("configs");
			// In HTTP mode only the first config id of the entry names the file to fetch.
			string fileName = configJson.Get(0).Get("configId").GetString();

			var md5 = ConfigFileManager.GetInstance().GetServerConfigFileMd5(fileName);
			// The server's MD5 for the file is recorded and passed on, so the coroutine can skip a
			// download when the local copy already matches.
			ConfigFileManager.GetInstance().UpdateConfigMD5(fileName,md5);
			StartCoroutine(downloadFormUrl(fileName, md5));
		}
		else
		{
			loadCommand_ = new SocketNetCommand( NetProtocol.ON_SYNC_CONFIG, new SystemDelegate.NetDelegate(OnSyncConfig), new SystemDelegate.NetDelegate(OnSyncConfigFail));
			loadCommand_.UnAddGID();
			loadCommand_.SetField(json);
			loadCommand_.SetIsConfigRequest(true);
			SocketManager.GetInstance().Send( loadCommand_ );
		}
	}

	/// <summary>
	/// Example: with totalCount 5, the first file leaves 4 in the queue, so currentSyncIndex_ is 1
	/// and the bar reads 0.2. A local copy whose MD5 equals the server's is used without any
	/// request.
	/// </summary>
	private IEnumerator downloadFormUrl(string name, string fileMD5)
	{
		currentSyncIndex_ = totalCount - serverConfigQueue_.Count;
		string downloadFullUrl = downloadUrl + name + ".json";

		var isSuccess = false;
		var localFileMD5 = HTUtility.GetExternalConfigMD5(name);
		if(!string.IsNullOrEmpty(localFileMD5) && localFileMD5 == fileMD5 )
		{
			BJDebug.LogCG("[GameModuleLoadController]: Http download file "+downloadFullUrl+" has been download");
			isSuccess = true;
		}
		else
		{
			for(var i = 0; i < DOWNLOAD_CONFIG_RETRY_COUNT; i++)
			{
				BJDebug.LogCG("[GameModuleLoadController]: Http download file "+downloadFullUrl);
				WWW myWWW = new WWW(downloadFullUrl);
				yield return myWWW;
				if (myWWW.error != null)
				{
					BJDebug.LogCG("myWWW"+myWWW.error);
				}
				else
				{
					try
					{
						HTUtility.SaveByteConfig(name, myWWW.bytes);
					}
					catch(Exception e)
					{
						BJDebug.LogCG(e.ToString());
						// A save that throws counts as a failed attempt and moves on to the next
						// try.
						continue;
					}
					isSuccess = true;
					break;
				}
			}
		}
		if(!isSuccess)
		{
			OnSyncConfigFail(null);
			yield break;
		}
		// Clamped so the slider never goes past 1.
		if(currentSyncIndex_ > totalCount)
		{   
			currentSyncIndex_ = totalCount;
		}
		SetProgress();

		// HTTP files skip UpdateConfigs: once the last one is saved, the manager state is saved
		// and module loading begins.
		if(currentSyncIndex_ >= totalCount)
		{
			ConfigFileManager.GetInstance().Save();
			LoadConfigs();
		}
		else
		{
			RequestSync();
		}
	}
	/// <summary>
	/// Uses the same index rule as the download path. Each reply's configs array is appended, and
	/// only after the last file are all entries handed to UpdateConfigs in one batch.
	/// </summary>
	public void OnSyncConfig( MiniJson.JsonValue jsonData )
	{
		currentSyncIndex_ = totalCount - serverConfigQueue_.Count;
		JsonValue json = jsonData.Get("configs");
		for(int i = 0; i < json.GetLength(); i++)
		{
			SyncJson_.Add(json.Get(i));
		}
		if(currentSyncIndex_ > totalCount)
		{   
			currentSyncIndex_ = totalCount;
		}
		SetProgress();

		if(currentSyncIndex_ >= totalCount)
		{
			UpdateConfigs(SyncJson_);
		}
		else
		{
			RequestSync();
		}
	}
	
	/// <summary>
	/// Any sync or download failure aborts the whole load. The cached config record and the pending
	/// queue are cleared so the next attempt starts over, and login returns to Idle.
	/// </summary>
	public void OnSyncConfigFail( MiniJson.JsonValue jsonData )
	{
		WeakTipController.Create( LanguageManager.GetInstance().GetText("unable_to_load_the_config") );
		HTUtility.RemoveConfig("GameConfigConfigFile");
		ConfigFileManager.GetInstance().ClearServerConfigQueue();
		LoginManager.GetInstance().UpdateState(LoginState.Idle);
		End();
	}
	
	/// <summary>
	/// A null or empty batch goes straight to module loading; otherwise Update applies the batch
	/// one entry per frame.
	/// </summary>
	private void UpdateConfigs( JsonValue configJson)
	{
		if(configJson != null && configJson.GetLength() > 0)
		{
			currentNum_ = 0;
			configJson_ = configJson;
			maxNum_ = configJson.GetLength();
			state_ = State.UpdateConfig;
			BJDebug.Log("[SyncConfigStateAction] sync config file success");
		}
		else
		{
			BJDebug.Log ("[SyncConfigStateAction] no need to sync config file");
			LoadConfigs();
		}
	}
	
	public void Update()
	{
		if(state_ != State.UpdateConfig)
		{
			return ;
		}
		StepUpdateConfigs();
	}
	
	/// <summary>
	/// Applies one entry per call, so a batch of N entries takes N frames. The call after the last
	/// entry starts LoadConfigs, which leaves the UpdateConfig state. An exception on any entry
	/// aborts through OnFailLoad.
	/// </summary>
	private void StepUpdateConfigs()
	{	
		if(currentNum_ >= maxNum_)
		{
			LoadConfigs();
			return ;
		}
		try
		{
			ConfigFileManager.GetInstance().UpdateConfig(configJson_.Get(currentNum_));
			IncCurrentNum();
		}
		catch(Exception e)
		{
			BJDebug.Log( e.ToString() );
			OnFailLoad();
		}
	}
	
	/// <summary>
	/// Runs LoadA now and chains LoadB, LoadC and LoadD through coroutines that each wait one frame
	/// first, so the loads run in that order on successive frames; an exception stops the chain
	/// through OnFailLoad.
	/// </summary>
	public void LoadConfigs()
	{
		state_ = State.LoadConfig;
		try
		{
			GameModule.LoadA();
			IncCurrentNum();
			StartCoroutine(LoadStep());
		}
		catch(Exception e)
		{
			BJDebug.Log( e.ToString() );
			OnFailLoad();
		}
	}
	public IEnumerator LoadStep()
	{
		yield return 1;

		try
		{
			GameModule.LoadB();
			IncCurrentNum();
			StartCoroutine(LoadSecStep());
		}
		catch(Exception e)
		{
			BJDebug.Log( e.ToString() );
			OnFailLoad();
		}
	}

	public IEnumerator LoadSecStep()
	{
		yield return 1;
		
		try
		{
			GameModule.LoadC();
			IncCurrentNum();
			StartCoroutine(LoadThirdStep());
		}
		catch(Exception e)
		{
			BJDebug.Log( e.ToString() );
			OnFailLoad();
		}
	}

	public IEnumerator LoadThirdStep()
	{
		yield return 1;
		
		try
		{
			GameModule.LoadD();
			IncCurrentNum();
			StartCoroutine(LoadFourStep());
		}
		catch(Exception e)
		{
			BJDebug.Log( e.ToString() );
			OnFailLoad();
		}
	}

	public IEnumerator LoadFourStep()
	{
		yield return 1;
		OnSuccessLoad();
	}

	public void IncCurrentNum()
	{
		currentNum_ ++;
	}
	
	public void OnSuccessLoad()
	{
		state_ = State.Finish;
		LoginManager.GetInstance().UpdateState( LoginState.PlayerLogin );
		End();
	}
	
	/// <summary>
	/// Modules are unloaded so a partly loaded set is not left behind, and login returns to Idle
	/// behind the error dialog.
	/// </summary>
	public void OnFailLoad()
	{
		state_ = State.Finish;
		GameModule.PreUnLoad();
		GameModule.UnLoad();
		UIConfirmController.CreateRootPanel(null, LanguageManager.GetInstance().GetText("dialog_config_data_error_notify"));
		LoginManager.GetInstance().UpdateState( LoginState.Idle );
		End();
	}

	/// <summary>
	/// Example: 2 of 5 files handled gives 0.4 on the slider; a totalCount of 0 shows the bar full
	/// instead of dividing by zero.
	/// </summary>
	private void SetProgress()
	{
		int percent = 0;
		if(totalCount == 0)
		{
			progress.sliderValue = 1;
			percent = 100;
		}
		else
		{
			float value = Convert.ToSingle( (currentSyncIndex_ / Convert.ToSingle(totalCount)) );
			progress.sliderValue = value;
			percent = Convert.ToInt32(value * 100);
		}
	}
}
