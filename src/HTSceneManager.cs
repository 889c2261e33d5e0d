/*
 * Keeps one scene manager alive across Unity level loads and drives HTScene switches. LoadScene
 * records the target scene and either jumps to the loading level or starts LoadSceneAsync, which
 * runs the old scene's OnPreUnLoad and the new scene's OnPreLoad, loads the level asynchronously,
 * then runs the post hooks before swapping curScene_. It also tracks whether the player's ship and
 * a visited friend's ship show the deck or the cabin. Pause and quit events go through
 * OnBackgroundImpl, which on return to foreground resyncs the server time and then basic data
 * through a chain of socket callbacks.
 */
using MiniJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HTSceneManager  : MonoBehaviour {
    /// <summary>
    /// Level names; the scene classes pass the same strings to Init, for example "OnBattle" in
    /// BattlePlayerScene and "Fish" in FishScene.
    /// </summary>
    public const string SCENE_STARTUP = "StartupScene";
    public const string SCENE_LOADING = "Loading";
    public const string SCENE_LOAD_SCENE = "LoadScene";
    public const string SCENE_SHIP_INSIDE = "ShipInside";
    public const string SCENE_ON_BATTLE = "OnBattle";
    public const string SCNEE_FISH = "Fish";
    public const string SCENE_MAZE = "MazePlay";
    public const string SCENE_FRIEND_PEEP = "FriendPeep";
    public const string SCENE_PLOT = "PlotScene";
    public const string SCENE_SHIP_DECK = "ShipDeck";

    public bool isPeepMode = false;
	public bool battleSpeedUp = false;

    /// <summary>
    /// curScene_ is the scene in force; sceneToWait_ is the target of a load in progress and
    /// becomes curScene_ in LoadFinished.
    /// </summary>
    private HTScene curScene_;
    private HTScene sceneToWait_;
    /// <summary>
    /// Assigned in Awake, so GetInstance returns null before then.
    /// </summary>
    protected static HTSceneManager instance_;

    /// <summary>
    /// The player's own ship sub scene, starting on the deck; IsShipInside and IsInDeckSubScene
    /// read it.
    /// </summary>
    SubScene basecene = SubScene.ShipDeck;

    // 标识船舱里面（显示船员）还是船舱外
    SubScene friendSubScene_;

    /// <summary>
    /// True from LoadScene until LoadFinished; while it is set, GetCurrentScene reports the target
    /// scene.
    /// </summary>
    bool isLoadingScene_ = false;
    bool isLoadingSubScene_ = false;

    public HTSceneManager():base()
    {

    }

    public static HTSceneManager GetInstance()
    {  
        return instance_;
    
    }

    /// <summary>
    /// Seeds curScene_ with a plain HTScene named SCENE_STARTUP, so the first LoadSceneAsync has an
    /// old scene to unload. DontDestroyOnLoad keeps this object, its state and its coroutines
    /// through later level loads.
    /// </summary>
    public void Awake()
    {
        instance_ = this;
        HTScene scene = new HTScene();
        scene.Init(SCENE_STARTUP);
        curScene_ = scene;
        DontDestroyOnLoad(gameObject);
        isLoadingScene_ = false;
        isLoadingSubScene_ = false;
    }

    public void Start() 
    {
       
}

    /// <summary>
    /// True only on the deck of either ship scene: ShipInside with basecene on ShipDeck, or
    /// FriendPeep with friendSubScene_ on ShipDeck.
    /// </summary>
    public bool IsInDeckSubScene()
    {
        bool isDeck = false;
        if (curScene_.GetName() == SCENE_SHIP_INSIDE
            && basecene == SubScene.ShipDeck)
        {
            isDeck = true;
        }

        if (curScene_.GetName() == SCENE_FRIEND_PEEP
            && friendSubScene_ == SubScene.ShipDeck)
        {
            isDeck = true;
        }
        return isDeck;
    }

    /// <summary>
    /// Outside ShipInside this always returns true; inside it, the result is false on the deck and
    /// true in the cabin.
    /// </summary>
    public bool IsDoCameraAnim()
    {
         if (curScene_.GetName() == SCENE_SHIP_INSIDE)
        {
            return IsShipInside();
        }
        else
        {
            return true;
        }

    }

    // 设置船员出现的地方
    public void SetSubScene(SubScene scene)
    {
        basecene = scene;
    }

    public SubScene GetSubScene()
    {
        return basecene;
    }

    //设置船员出现的地方
    public void SetFriendSubScene(SubScene scene)
    {
        friendSubScene_ = scene;
    }

    public SubScene GetFriendSubScene()
    {
        return friendSubScene_;
    }

    // 当前是在船舱里面，还是船舱外面？位置与摄像机距离参数不同
    public bool IsShipInside()
    {
        if (basecene == SubScene.ShipDeck)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool IsLoadingScene()
    {
        return isLoadingScene_;
    }

    public void SetLoadingScene(bool val)
    {
        isLoadingScene_ = val;
    }

    public bool IsLoadingSubScene()
    {
        return isLoadingSubScene_;
    }

    public void SetLoadingSubScene(bool val)
    {
        isLoadingSubScene_ = val;
    }

    /// <summary>
    /// During a load this returns the incoming scene, while GetLoadingScene still returns the scene
    /// being left.
    /// </summary>
    public HTScene GetCurrentScene()
    {
        if (isLoadingScene_)
        {
            return sceneToWait_;
        }
        return curScene_;
    }
    
    public HTScene GetLoadingScene()
    {
        return curScene_;
    }

    public void SetWaitScene(HTScene scene)
    {
        sceneToWait_ = scene;
    }

    public HTScene GetWaitScene()
    {
        return sceneToWait_;
    }

    /// <summary>
    /// Runs after the new scene's OnPostLoad, which receives the old curScene_ as lastScene.
    /// </summary>
    public void LoadFinished()
    {
        curScene_ = sceneToWait_;
        SetLoadingScene(false);
    }

    /// <summary>
    /// The target and the loading flag are set before branching, so both paths see them. Scenes
    /// that do not load directly go through the SCENE_LOADING level, and LoadSceneAsync is not
    /// started here.
    /// </summary>
    public void LoadScene(HTScene scene)
    {
        sceneToWait_ = scene;
        SetLoadingScene(true);
        if (!scene.IsLoadDirect())
        {
            Application.LoadLevel(SCENE_LOADING);
            return;
        }
        StartCoroutine(LoadSceneAsync(scene));
    }

    public IEnumerator LoadSceneAsync(HTScene scene)
    {
        // Both pre hooks run before the level changes, so they still see the old level's objects.
        curScene_.OnPreUnLoad(scene);
        scene.OnPreLoad();
        sceneToWait_ = scene;
        Debug.Log(scene.GetName());
        AsyncOperation isDone = Application.LoadLevelAsync(scene.GetName());
        // Yielding the AsyncOperation resumes this coroutine once the level has finished loading.
        yield return isDone;
        StartCoroutine(OnPostLoad());
    }

    /// <summary>
    /// The old scene's OnPostUnLoad comes before the new scene's OnPostLoad. curScene_ is still the
    /// old scene at this point, which is why it is passed as lastScene.
    /// </summary>
    public IEnumerator OnPostLoad()
    {
        curScene_.OnPostUnLoad();
        sceneToWait_.OnPostLoad(curScene_);
        LoadFinished();
        BJDebug.Log("[HTSceneManager] UnloadUnusedAssets Begin");
        // Yielding a plain value waits one frame before UnloadUnusedAssets and one frame after it,
        // then a full GC collection runs.
        yield return 2;
        BJDebug.Log("[HTSceneManager] UnloadUnusedAssets .....");
        Resources.UnloadUnusedAssets();
        yield return 2;
        System.GC.Collect();
        BJDebug.Log("[HTSceneManager] UnloadUnusedAssets End");
     }

    /// <summary>
    /// The platform pause and screen lock run before the readiness check below, so they happen even
    /// while GameManager is missing.
    /// </summary>
    public void OnBackgroundImpl(bool isBackground)
    {
        if (isBackground)
        {
            GamePlatform.GetInstance().Pause();
            GamePlatform.GetInstance().EnableLockScreen(true);
        }
        else
        {
            GamePlatform.GetInstance().EnableLockScreen(false);
        }
        // Socket and resync work only runs once GameManager exists and its model is finished.
        if (GameManager.GetInstance() == null || !GameManager.IsModelFinished())
        {
            return;
        }
        if (isBackground)
        {
            BJDebug.Log("[HTSceneManager] Enter Background");
            SocketManager.GetInstance().OnEnterBackground();
        }
        else
        {
            BJDebug.Log("[HTSceneManager] Recovery from Background" + PlayerInfo.GetInstance().GetUserId());
            // With no user id, it returns before socket recovery.
            if (PlayerInfo.GetInstance().GetUserId() == null || string.IsNullOrEmpty(PlayerInfo.GetInstance().GetUserId()))
            {
                return;
            }
            SocketManager.GetInstance().OnRecoveryFromBackground();
            // Test players and a paused game skip the resync. Otherwise recovery is locked here
            // and unlocked only in SyncBasicOver, after both the time sync reply and the login
            // reply have arrived.
            if (!PlayerInfo.GetInstance().IsTest() && !GameManager.GetInstance().IsInPause())
            {
                GameManager.GetInstance().LockRecoveryFromBackground();
                if (!GamePlatform.GetInstance().IsLogined())
                {
                    GamePlatform.GetInstance().Login();
                }
                SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SYNC_TIME, OnPauseLoginOver);
                command.SetIsBlock(false);
                SocketManager.GetInstance().Send(command);
            }
        }

    }

    /// <summary>
    /// Applies the server time from "tc" when it is present, then requests basic data either way.
    /// </summary>
    public void OnPauseLoginOver(JsonValue jsonData)
    {
        if (!jsonData.Get("tc").IsNull())
        {
            long now = jsonData.Get("tc").GetLong();
            GameManager.GetInstance().SetCurrentTime(now);
        }

        SyncBasicData();
    }

    public void SyncBasicData()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncBasicOver);
        command.SetIsBlock(false);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Last link of the resync chain: it loads basic data, pulls gifts, lifts the recovery lock and
    /// then processes all tasks.
    /// </summary>
    public void SyncBasicOver(JsonValue json)
    {
        SignInInitManager.GetInstance().LoadBasicData(json);
        GiftManager.GetInstance().Pull();

        GameManager.GetInstance().UnLockRecoveryFromBackground();
        TaskManager.GetInstance().ProcessAllTask();
    }

    public void OnApplicationPause(bool pause)
    {
        OnBackgroundImpl(pause);
    }

    /// <summary>
    /// Quitting takes the same path as entering background.
    /// </summary>
    public void OnApplicationQuit()
    {
        OnBackgroundImpl(true);
    }


    /// <summary>
    /// Only builds the scene; the caller still has to load it. The story's exact runtime type picks
    /// the SetStory overload, so story must not be null, and a subclass of Story or EliteStory sets
    /// no story.
    /// </summary>
    public HTScene LoadBattleScene(int sourceType,JsonValue json,object story)
    {
        BattleParams param = new BattleParams((BattleSourceType)sourceType,json);
        if(story.GetType() == typeof(Story))
        {
            param.SetStory((Story)story);
        }
        else if(story.GetType() == typeof(EliteStory))
        {
            param.SetStory((EliteStory)story);
        }
        BattlePlayerScene scene = BattlePlayerScene.Create(param);
        return scene;
    }

    /// <summary>
    /// Builds a BattlePlayerScene whose params carry the revert and win flags through an object
    /// initializer; the scene is not loaded here.
    /// </summary>
    public HTScene LoadBattleScene(int sourceType, JsonValue json, bool isRevert, bool isVideo, bool isWin)
    {
        BattlePlayerScene scene = BattlePlayerScene.Create(new BattleParams((BattleSourceType)sourceType, json){
                isRevert_ = isRevert,
                isVideo_ = true,
                isWin_ = isWin
        });
        return scene;        
    }


    /// <summary>
    /// Matches on a substring, so any current scene name containing DragonBattleScene counts.
    /// </summary>
    public bool IsDragonScene()
    {
        return curScene_.GetName().Contains("DragonBattleScene");
    }

    /// <summary>
    /// Exact type test: BattlePlayerScene derives from HTScene, not from BattleScene, so a replay
    /// scene gives false.
    /// </summary>
    public bool IsBattleScene(  )
    {
        return curScene_.GetType() == typeof(BattleScene);
    }
}
