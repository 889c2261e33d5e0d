/*
 * Shows the player's own ship in the ShipInside level. After load it spawns the sailor prefab and
 * the sailor model, sets up the 2D and 3D cameras, builds the cabin or the deck model depending on
 * HTSceneManager.IsShipInside, and enables touch. Before unload it releases the models, pauses
 * music and disables touch.
 */
using System;
using UnityEngine;

public class ShipInsideScene : HTScene
{

    public ShipInsideScene():base()
	{
 
	}

    public override void Init()
    {
        base.Init(HTSceneManager.SCENE_SHIP_INSIDE);
    }

    public override void OnPreLoad()
    {
        base.OnPreLoad();
    }

    public override void OnPostLoad( HTScene lastScene)
    {
        base.OnPostLoad(lastScene);

        //加载海贼王模型
        UnityEngine.Object.Instantiate(Resources.Load("_SailorModel"));
        SailorManager.GetInstance().CreateModel();

        UIManager.GetInstance().DelayEnable2DCamera();
        UIManager.GetInstance().Init3DCamera();
        if (HTSceneManager.GetInstance().IsShipInside())
        {
            CabinManager.GetInstance().CreateModel();
        }
        else
        {
            DeckManager.GetInstance().CreateModel();
        }
        GameManager.GetInstance().EnableCanTouch();
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        base.OnPreUnLoad(nextScene);

        // Both the cabin and the deck models are released, whichever one was built, along with the
        // sailors.
        CabinManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();
        GameManager.GetInstance().ShipSceneOut();
        DeckManager.GetInstance().ReleaseModel();

        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
        GameManager.GetInstance().DisableCanTouch();
    }

    public override void OnPostUnLoad()
    {
        base.OnPostUnLoad();
    }

}
