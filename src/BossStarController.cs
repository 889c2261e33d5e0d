/*
 * Shows a boss star panel with its localized description and, when the star succeeds, turns the
 * server reply into a boss battle. Create loads the panel prefab and calls Init, which fills the
 * description label after the base setup. OnStarSuccess picks the boss scene from the first
 * defender's ship and wraps the reply root with the star id. It then adds the star's scene to
 * battleInfo and loads the battle.
 */
using UnityEngine;
using MiniJson;

public class BossStarController : StarPublicController
{
	public UILabel desc;

	protected const string GUI_PATH_BOSS="Divine/BossStarPanel";
	
	public static BossStarController Create(StarConfig star)
	{
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH_BOSS));
		BossStarController ctrl = obj.GetComponent<BossStarController>();
		ctrl.Init(star);
		return ctrl;
	}
	
	override public void Init(StarConfig star)
	{
		base.Init(star);
		NGUIUtility.SafeSetLabelText(desc, LanguageManager.GetInstance().GetText(star_.GetStarDesc()));
	}
	
	override protected void OnStarSuccess(JsonValue json)
	{
        JsonValue defend = json.Get("root").Get("defendUserInfos").Get(0).Get("ship").Get("boss");
        string bossSceneName = string.Empty;
        bossSceneName = BattleSceneFactory.GetBossSceneName(defend.GetString());
        JsonValue battleJson = StarChepterController.Wrap(json.Get("root"),star_.GetStarId());
        // The scene entry is added after Wrap, so it goes into the battleInfo object that Wrap
        // produced and that BattleScene receives.
        battleJson.Get("battleInfo").Add("scene",star_.GetScene());
		BattleScene scene = new BattleScene(battleJson, bossSceneName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
}
