/*
 * Scene for the SCENE_LOAD_SCENE level that brackets a GameModule unload: PreUnLoad runs before
 * the level loads, UnLoad runs after it, then the main music starts.
 */
using UnityEngine;

public class LoadScene : HTScene
{
    public LoadScene()
        : base()
    {
    }

    public override void Init()
    {
        base.Init(HTSceneManager.SCENE_LOAD_SCENE);
    }

    public override void OnPreLoad()
    {
        base.OnPreLoad();
        GameModule.PreUnLoad();
    }

    public override void OnPostLoad( HTScene lastScene)
    {
        base.OnPostLoad(lastScene);
        GameModule.UnLoad();
        AudioManager.GetInstance().PlayMainMusic();
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        base.OnPreUnLoad(nextScene);
        AudioManager.GetInstance().PauseMusic();
    }

    public override void OnPostUnLoad()
    {
        base.OnPostUnLoad();
    }
}
