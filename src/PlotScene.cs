/*
 * Scene that registers itself under SCENE_SHIP_DECK. After load it enables the 2D camera, plays
 * the main music and turns on touch; before unload it pauses music and turns touch off.
 */
using UnityEngine;

public class PlotScene : HTScene
{

    public PlotScene():base()
	{
        
	}

    public override void Init()
    {
        base.Init(HTSceneManager.SCENE_SHIP_DECK);
    }

    public override void OnPreLoad()
    {
        base.OnPreLoad();
    }


    public override void OnPostLoad( HTScene lastScene)
    {
        base.OnPostLoad(lastScene);

        UIManager.GetInstance().DelayEnable2DCamera();
        AudioManager.GetInstance().PlayMainMusic();
        GameManager.GetInstance().EnableCanTouch();
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        base.OnPreUnLoad(nextScene);

        AudioManager.GetInstance().PauseMusic();
        GameManager.GetInstance().DisableCanTouch();
    }

    public override void OnPostUnLoad()
    {
        base.OnPostUnLoad();
    }
}
