/*
 * Sets the game up from whichever scene holds this component. Awake loads config and core
 * singletons and makes sure the shared _Main, AudioObject and SailRenderCamera objects exist,
 * creating each from Resources only if none is found by name. Start runs only when Awake did that
 * work; it initialises the remaining managers, sets the game clock, opens the socket and switches
 * to the outside-ship scene.
 */
using UnityEngine;

/// <summary>
/// 作为加载游戏脚本的最顶层。目前加载，玩家和地图数据,声音角色等.
/// </summary>
public class EasierLoader : MonoBehaviour
{
	private const string kStandardDateStr = "01/01/1970 08:00:00";

    /// <summary>
    /// Set only past the IsModelFinished check, so when the game is already set up Start returns at
    /// once.
    /// </summary>
    private bool isLoadHere = false;

    private void Awake()
	{
		BJDebug.Log("awake easier");

		if (GameManager.IsModelFinished())
		{
			return;
		}

		GlobalConfigManager.Load();
		TranscriptManager.GetInstance().Init();
		isLoadHere = true;
		PlayerInfo.GetInstance();
		GameObject _mainUI = GameObject.Find("_Main");

		if (_mainUI == null)
		{
			_mainUI = (GameObject)Instantiate(Resources.Load("_Main"));
			// Renamed to drop the "(Clone)" suffix Instantiate adds, so a later GameObject.Find by
			// this name matches it.
			_mainUI.name = "_Main";
		}

		GameObject _audioObject = GameObject.Find("AudioObject");

		if (_audioObject == null)
		{
			_audioObject = (GameObject)Instantiate(Resources.Load("AudioObject"));
			_audioObject.name = "AudioObject";
		}

		GameObject sailRenderCamera = GameObject.Find("SailRenderCamera");

		if (sailRenderCamera == null)
		{
			sailRenderCamera = (GameObject)Instantiate(Resources.Load("SailRenderCamera"));
			sailRenderCamera.name = "SailRenderCamera";
		}

		// Unlike the three objects above, SceneManager is instantiated without first looking for
		// an existing one.
		Instantiate(Resources.Load("SceneManager"));
		GamePlatform.GetInstance().Init();
		LanguageManager.GetInstance().InitConfig();
		HintManager.GetInstance().Init();
	}

	private void Start()
	{
		if (!isLoadHere)
		{
			return;
		}

		SessionManager.GetInstance().Init();
		SkillManager.GetInstance().InitConfig();
		PlayerManager.GetInstance().Init();
		KnapsackManager.GetInstance().Init();
		WarShipManager.GetInstance().Init();
		WidgetHelperManager.GetInstance().InitConfig();
		MazeManager.Instance.InitConfig();
		BudoManager.GetInstance().InitConfig();
		GVGManager.GetInstance().InitConfig();
		BJDebug.Log("load easier");
		
		System.DateTime d = System.DateTime.Parse(kStandardDateStr).ToUniversalTime();
		// File times count 100 ns ticks, so dividing by 10,000,000 gives whole seconds since
		// kStandardDateStr; e.g. 25,000,000 ticks truncates to 2.
		long ct = (System.DateTime.Now.ToFileTime() - d.ToFileTime()) / (1000 * 10000);
		BJDebug.Log("cur time is" + ct);

		GameManager.GetInstance().SetCurrentTime(ct);
		PlayerInfo.GetInstance().SetTest();
		SocketManager.GetInstance().Init();
		GameManager.GetInstance().Init();

		GameManager.GetInstance().SceneToShipOutSide();
	}
}
