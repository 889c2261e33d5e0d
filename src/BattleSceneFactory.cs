/// <summary>
/// Maps between battle scene identifiers and scene names. Integers index the BattleSceneName enum,
/// strings resolve back to its numeric value, and boss ids choose between two fixed scene-name
/// constants.
/// </summary>
public class BattleSceneFactory
{
    public const string BATTLE_SCENE_KEY = "BattleScene";
    public const string DRAGON_SCENE_MAIN_KEY = "DragonBattleScene";

    public const string BOSS_BATTLESCENE = "BossBattleScene";

    public const string SNOW_DRAGON_BATTLESCENE = "SnowDragonBattleScene";
    public const string LIGHTING_DRAGON_BATTLESCENE = "LightingDragonBattleScene";
    public const string FIRE_DRAGON_BATTLESCENE = "FireDragonBattleScene";
    public const string GREEN_DRAGON_BATTLESCENE = "GreenDragonBattleScene";

    public static string GetSceneName(int scene)
    {
        int[] arr = System.Enum.GetValues(typeof(BattleSceneName)) as int[];
        // Valid input is 1 through the number of enum members. For example, 0 or any larger value
        // logs and falls back to SnowBattleScene's name.
        if (scene < 1 || scene > arr.Length)
        {
            BJDebug.LogCR(" get scene name out of range " + scene);
            return BattleSceneName.SnowBattleScene.ToString();
        }

        BJDebug.LogCR("current scene name is " + ((BattleSceneName)scene).ToString());
        return ((BattleSceneName)scene).ToString();
    }

    public static string GetBossSceneName(string bossId)
    {
        // This is a substring test, so any id containing boss1, such as boss12, also maps to the
        // green dragon scene.
        string sceneName = bossId.Contains("boss1") ? GREEN_DRAGON_BATTLESCENE : BOSS_BATTLESCENE;
        BJDebug.LogCR("current scene name is " + sceneName);
        return sceneName;
    }

    public static int GetIntSceneByString(string sceneName)
    {
        // Stays -1 when no member name matches sceneName exactly; the comparison is
        // case-sensitive.
        int index = -1;
        BattleSceneName[] arr = System.Enum.GetValues(typeof(BattleSceneName)) as BattleSceneName[];
        foreach (BattleSceneName scene in arr)
        {
            if (scene.ToString().Equals(sceneName))
            {
                index = (int)scene;
                break;
            }
        }
        return index;
    }
}
