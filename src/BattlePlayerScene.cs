/*
 * Replays a recorded battle from BattleParams in the "OnBattle" level. Create builds the scene,
 * and Init names it and keeps the params. Once the level loads, OnPostLoad starts the camera, the
 * battle music and the replay. A failed replay shows a confirm dialog that sends the player back
 * to the ship outside scene. Leaving the scene pauses music and clears cached sail textures.
 */
using MiniJson;
using UnityEngine;

public class BattlePlayerScene : HTScene
{

    protected JsonValue resultJson_;
    protected BattleParams battleParams_;

    public BattlePlayerScene(): base()
	{
        
	}

    public static BattlePlayerScene Create(BattleParams battleParams)
    {
        BattlePlayerScene scene = new BattlePlayerScene();
        scene.Init(battleParams);
        return scene;
    }

    public void Init(BattleParams battleParams)
    {
        base.Init("OnBattle");
        battleParams_ = battleParams;
    }

    public BattleParams GetBattleParam()
    {
        return battleParams_;
    }

    public override void OnPreLoad()
    {
        
    }

    public override void OnPostLoad(HTScene lastScene)
    {
        UIManager.GetInstance().DelayEnable2DCamera();
        AudioManager.GetInstance().PlayBattleMusic();
        ReplayImpl();
    }

    public override void OnPreUnLoad(HTScene nextScene) 
    {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
    }

    public override void OnPostUnLoad()
    {

    }

    protected void ReplayImpl()
    {
        // DoReplay reports failure as false, and OnConfirmFailPlay, the dialog's confirm callback,
        // makes the scene change.
        bool isSuc = BattleManager.GetInstance().DoReplay(battleParams_);
        if (!isSuc)
        {
            ConfirmDlg.CreateInfo(OnConfirmFailPlay, LanguageManager.GetInstance().GetText("arena_info_replay_fail"), true);
            return;
        }
    }

    private void GuideBack()
    {
        // Same replay and failure handling as ReplayImpl.
        bool isSuc = BattleManager.GetInstance().DoReplay(battleParams_);
        if (!isSuc)
        {
            ConfirmDlg.CreateInfo(OnConfirmFailPlay, LanguageManager.GetInstance().GetText("arena_info_replay_fail"), true);
            return;
        }
    }

    private void OnConfirmFailPlay(GameObject go)
    {
        GameManager.GetInstance().SceneToShipOutSide();
    }

}
