/*
 * Shows a friend's ship in the FriendPeep level. On load it spawns the sailor prefab, then builds
 * either the friend's deck model or a cabin model from FriendManager's FriendPlayerInfo, depending
 * on the friend sub scene, and enables touch. On unload it releases the cabin, sailor and deck
 * models, resets the friend sub scene to ShipInside and disables touch.
 */
using System;
using UnityEngine;

public class FriendPeepScene : HTScene
{
    public FriendPeepScene()
        : base()
    {
    }

    public override void Init()
    {
        base.Init(HTSceneManager.SCENE_FRIEND_PEEP);
    }

    public override void OnPreLoad()
    {
        base.OnPreLoad();
    }

    public override void OnPostLoad(HTScene lastScene)
    {
        base.OnPostLoad(lastScene);

        //加载海贼王模型
        UnityEngine.Object.Instantiate(Resources.Load("_SailorModel"));

        UIManager.GetInstance().Init3DCamera();
        if (HTSceneManager.GetInstance().GetFriendSubScene() == SubScene.ShipDeck)
        {
            DeckManager.GetInstance().CreateFriendModel();
        }
        else
        {
            FriendPlayerInfo fpInfo = FriendManager.GetInstance().GetFriendPlayerInfo();
            CabinManager.GetInstance().CreateModel(fpInfo);
        }

        UIManager.GetInstance().DelayEnable2DCamera();
        AudioManager.GetInstance().PlayMainMusic();
        GameManager.GetInstance().EnableCanTouch();
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        base.OnPreUnLoad(nextScene);

        CabinManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();
        DeckManager.GetInstance().ReleaseModel();
        HTSceneManager.GetInstance().SetFriendSubScene(SubScene.ShipInside);

        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
        GameManager.GetInstance().DisableCanTouch();
        // The friend data is kept only when the next scene has the same name, as when this scene
        // is loaded again.
        if (nextScene.GetName() != GetName())
        {
            FriendManager.GetInstance().SetNullFriendPlayerInfo();
        }
    }

    public override void OnPostUnLoad()
    {
        base.OnPostUnLoad();
    }
}
