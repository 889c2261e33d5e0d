using UnityEngine;

public static class ShipUtility
{
    public const int LEVELCOUNT = 100;

    public const int STEPCOUNT = 100;
    
    /// <summary>
    /// 战船id从100开始。
    /// </summary>
    public const int WARSHIP_BEGIN_ID = 100;

    /// <summary>
    /// 船只初始等级。
    /// </summary>
    public const int BEGIN_WARSHIP_LEVEL = 1;
    
    /// <summary>
    /// 船只重级初始化.
    /// </summary>
    public const int BEGIN_WARSHIP_STEP = 0;

    /// <summary>
    /// 无服装的情况服装 ID 定为 0。
    /// </summary>
    public const int NO_CLOTH_ID = 0;

    /// <summary>
    /// Packs id, level and step into one int, e.g. 105, 3, 7 gives 1050307; level and step must be
    /// 0–99 to stay unique, and ids above about 214 overflow int.
    /// </summary>
    public static int GetHashId(int id, int level, int step)
    {
        return id * LEVELCOUNT * STEPCOUNT + level * STEPCOUNT + step;
    }
}
