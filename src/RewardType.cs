using System;

/// <summary>
/// 奖励可选项
/// </summary>
[System.Serializable]
public enum RewardType
{
    /// <summary>
    /// Serializable with implicit values, so saved data holds 0 or 1; reordering swaps them.
    /// </summary>
    Local,//local可选
    World,//world可选
    Pirate = Local,
}
