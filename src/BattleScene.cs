/*
 * Runs a live battle from a JSON description: the constructor sets the level name and the JSON,
 * and OnPostLoad adds the sound setting and hands the JSON to TBMagellanData to start the battle.
 */
using MiniJson;
using UnityEngine;

public class BattleScene : HTScene{

    private JsonValue battleJson_;
    public BattleScene(JsonValue json, string sceneName)
        : base()
    {
        name_ = sceneName;
        battleJson_ = json;
    }

    public override void OnPostLoad(HTScene lastScene)
    {
        UIManager.GetInstance().DelayEnable2DCamera();
        // The sound flag goes in as 1 or 0 and is added before StartBattle receives the JSON.
        battleJson_.Add("IsSoundOn", SessionManager.GetInstance().IsSoundOn() ? 1 : 0);
        AudioManager.GetInstance().PlayBattleMusic();
        TBMagellanData.GetInstance().StartBattle(battleJson_);
    }

    public JsonValue GetBattleJson()
    {
        return battleJson_;
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();
    }
}
