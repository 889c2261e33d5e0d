/*
 * Drives the ShipDeck scene lifecycle: every callback runs its base HTScene step first, then after
 * loading it spawns the sailor model and sets up cameras and the base scene, and before unloading
 * it releases sailors, pauses music and clears cached sail textures.
 */
using UnityEngine;


public class DeckScene : HTScene {
    public DeckScene()
    {
    }

    override public void Init()
    {
        base.Init("ShipDeck");
    }

    override public void OnPreLoad()
    {
        base.OnPreLoad();
    }

    override public void OnPostLoad(HTScene lastScene)
    {
        base.OnPostLoad(lastScene);
        // Loaded after the base scene; released again in OnPreUnLoad through SailorManager.
        Object.Instantiate(Resources.Load("_SailorModel"));
        UIManager.GetInstance().DelayEnable2DCamera();
        BaseSceneManager.GetInstance().Init();
    }

    override public void OnPreUnLoad(HTScene nextScene)
    {
        base.OnPreUnLoad(nextScene);
        SailorManager.GetInstance().ReleaseModel();
        // Called before the cache clear, so leaving the ship scene still has the sail textures
        // available.
        GameManager.GetInstance().ShipSceneOut();
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
    }

    override public void OnPostUnLoad()
    {
        base.OnPostUnLoad();
    }
}
