/*
 * Scene for the "MazePlay" level. Create stores a maze scene id and JSON through Init, which also
 * names the scene. On load it plays the fish music and enables the 2D camera; on unload it pauses
 * music and clears cached sail textures.
 */
using MiniJson;
using UnityEngine;

class MazeScene : HTScene
{
    private JsonValue json_;
    
    private int mazeSceneId_;
    public MazeScene(): base()
	{
	}

    public static MazeScene Create(int mazeSceneId, JsonValue json)
    {
        MazeScene scene = new MazeScene();
        scene.Init(mazeSceneId, json);
        return scene;
    }

    public void Init(int mazeSceneId, JsonValue json)
    {
        base.Init("MazePlay");
        mazeSceneId_ = mazeSceneId;
        json_ = json;
    }

    public override void OnPreLoad()
    {

    }
    public override void OnPostLoad(HTScene lastScene) 
    {
        AudioManager.GetInstance().PlayFishMusic();
        UIManager.GetInstance().DelayEnable2DCamera();
    }

    public override void OnPreUnLoad(HTScene nextScene) 
    {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
    }

    public override void OnPostUnLoad()
    {

    }
}
