/*
 * Wraps the "Fish" level for one fish scene id and its JSON. Create and CreateContinue differ only
 * in isContinue_, which OnPostLoad uses to choose between starting a new game and continuing one
 * with the same JSON. OnPostLoad first sets up FishManager with the scene id and the current user,
 * hands it the rank data for that id, then starts play and marks the weak tip state as fishing.
 * OnPreUnLoad clears that mark, pauses music, clears cached textures and kills HOTween tweens.
 */
using MiniJson;
using UnityEngine;

public class FishScene : HTScene
{
    private bool isContinue_;

    private JsonValue json_;

    private int fishSceneId_;

    public FishScene()
        : base()
	{
	}


    public static FishScene Create(int fishSceneId, JsonValue json)
    {
        FishScene scene = new FishScene();
        scene.Init(fishSceneId, json);
        return scene;
    }

    public static FishScene CreateContinue(int fishSceneId, JsonValue json)
    {
        FishScene scene = new FishScene();
        scene.InitContinue(fishSceneId, json);
        return scene;
    }

    public void Init(int fishSceneId, JsonValue json)
    {
        base.Init("Fish");
        fishSceneId_ = fishSceneId;
        json_ = json;

        isContinue_ = false;
    }


    public void InitContinue(int fishSceneId, JsonValue json)
    {
        base.Init("Fish");
        fishSceneId_ = fishSceneId;
        isContinue_ = true;
        json_ = json;
    }

    public override void OnPreLoad()
    {

    }
    public override void OnPostLoad( HTScene lastScene)
    {
        // Runs before the rank data is set and before play starts, in that order.
        FishManager.GetInstance().Init(fishSceneId_, PlayerInfo.GetInstance().GetUserId());
        FishManager.GetInstance().SetRankData(FishRankManager.GetInstance().GetRankInfo(fishSceneId_));
        UIManager.GetInstance().DelayEnable2DCamera();
        AudioManager.GetInstance().PlayFishMusic();
        if (isContinue_)
        {
            FishManager.GetInstance().ContinueGame(json_);
        }
        else
        {
            FishManager.GetInstance().StartGame(json_);
        }
        WeakTipManager.GetInstance().SetIsFishState(true);
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
        // Kills every running HOTween tween, not only those started by this scene.
        Holoville.HOTween.HOTween.Kill();
        WeakTipManager.GetInstance().SetIsFishState(false);
    }

    public override void OnPostUnLoad()
    {

    }
}
