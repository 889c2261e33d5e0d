/*
 * Builds armament config keys and picks the reinforce stone that matches an armament's level.
 */
using UnityEngine;

public class ArmamentUtility
{
    #region Key
    /// <summary>
    /// GetKey(7, 2) gives "7_2_0"; the two-argument form uses level 0.
    /// </summary>
    private const string KEY_FORMAT = "{0}_{1}_{2}";
    public static string GetKey(int id, int step)
    {
        return GetKey(id, step, 0);
    }

    public static string GetKey(int id, int step, int level)
    {
        return string.Format(KEY_FORMAT, id, step, level);
    }
    #endregion
    
    /// <summary>
    /// Thresholds are inclusive: a level equal to ArmamentPrimaryReinforceMaxLevel still gets stone
    /// 1, and any level above the medium maximum gets stone 3.
    /// </summary>
    public static KnapsackType GetKnapsackTypeForLevel(ArmamentItem item)
	{
		if (item.GetLevel() <= GlobalConfigManager.ArmamentPrimaryReinforceMaxLevel)
		{
			return KnapsackType.ArmamentReinforceStone1;
		}
		
		if (item.GetLevel() <= GlobalConfigManager.ArmamentMediumReinforceMaxLevel)
		{
			return KnapsackType.ArmamentReinforceStone2;
		}
		
		return KnapsackType.ArmamentReinforceStone3;
	}
}
